/*
 * Star rating display: children whose names contain "star" are collected in creation order, and
 * SetStar shows the first n of them.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using CSNetBase;

using MGUIElements;

using MGUIWindows;

using ResolutionLib;

using MGameManager;
using MGameDefines;


public class InventoryCardStarList : SpriteGroup
{
	private List<SpriteGroup> mStars = new List<SpriteGroup>();

	public InventoryCardStarList()
	{
	}

	/// <summary>
	/// For nStar 3 of five stars, indices 0-2 show and 3-4 hide; larger counts show all.
	/// </summary>
	public void SetStar(uint nStar)
	{
		uint nIndex = 0;
		foreach(SpriteGroup star in mStars)
		{
			if(nIndex < nStar)
			{
				star.Show(true);
			}
			else
			{
				star.Show(false);
			}
			++nIndex;
		}
	}

	public override SpriteGroup CreateChild(string sName)
	{
		if (sName.Contains("star"))
		{
			SpriteGroup star = new SpriteGroup();
			mStars.Add(star);
			return star;
		}
		else
		{
			return base.CreateChild(sName);
		}
	}
}
