/*
 * Builds the challenge-battle status display, in which each side has only an HP bar and a
 * time-left number sits between them. WinCardFightStatus loads its layout, and its CreateChild
 * override captures the player panel, the enemy panel and the time text during parsing. The
 * constructor then moves the player panel to the top right, with the offset taken from the enemy
 * panel's rect, and right-aligns it. SetTimeText renders the number as per-digit sprites through
 * UpdateNumberList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MGUIElements;
using MGUIWindows;

public class WinCardPlayerFightStatus : SpriteGroup
{	
	FightCardStatusBar mHP;
	bool mAlignRight;
	
	/// <summary>
	/// Only "hpbar" is captured; every other child name falls through to the base.
	/// </summary>
	public override SpriteGroup CreateChild(string sName)
	{
		if(sName == "hpbar")
		{
			mHP = new FightCardStatusBar();
			return mHP;
		}
		
		return base.CreateChild(sName);
	}
	
	public void SetAlign(bool bRight)
	{
		mAlignRight = bRight;
		mHP.mbAlignRight = bRight;
	}
	
	public void MoveIn()
	{
		if(mAlignRight)
			mSprite.PlaySpriteAnim("fightstatusmoveinright");
		else
			mSprite.PlaySpriteAnim("fightstatusmovein");
	}
	
	public void SetHP(uint nHP, uint nMaxHP)
	{
		// A zero maximum is ignored, which avoids dividing by zero.
		if(nMaxHP == 0)
			return ;
		mHP.SetBarValue(nHP / (float)nMaxHP);
	}
}

public class WinCardFightStatus : GameSpriteGroup
{
	public WinCardPlayerFightStatus mPlayerStatus;
	public WinCardPlayerFightStatus mEnemyStatus;
	SpriteGroup mtxtTimeLeft;
	
	List<SpriteGroup> mTimeTxt = new List<SpriteGroup>();
	
	public WinCardFightStatus()
	{
		Load("WindowLayouts/Sprite_wincardstatus");
		
		// 屏幕左右对齐
		mPlayerStatus.mGObject.transform.localPosition = new Vector3((mRect.width/2 - mEnemyStatus.mRect.width/2),
				(mRect.height/2 - mEnemyStatus.mRect.height/2), mEnemyStatus.mDepth);
		// A right-aligned player bar keeps its right edge fixed as HP drops.
		mPlayerStatus.SetAlign(true);
		mPlayerStatus.mSprite.SetLocal();
		mtxtTimeLeft.mGObject.transform.localPosition = new Vector3(0, 0, mtxtTimeLeft.mDepth);
	}
	                   
	public override SpriteGroup CreateChild(string sName)
	{
		if(sName == "playerfightstatus")
		{
			mPlayerStatus = new WinCardPlayerFightStatus();
			return mPlayerStatus;
		}
		if(sName == "enemyfightstatus")
		{
			mEnemyStatus = new WinCardPlayerFightStatus();
			return mEnemyStatus;
		}
		if(sName == "txtTimeLeft")
		{
			mtxtTimeLeft = new SpriteGroup();
			return mtxtTimeLeft;
		}
		
		return base.CreateChild (sName);
	}
	
	public override void PostParseNode()
	{
		// A full screen width makes the corner offset in the constructor land on the screen's
		// right edge.
		mRect.width = Screen.width;
	}
	
	/// <summary>
	/// Reuses or creates one BlankSprite per character and hides the unused ones. It places the
	/// sprites left to right from (x, y) under the given parent.
	/// </summary>
	protected void UpdateNumberList(float x, float y, Transform parent, List<SpriteGroup> listgroup, MFontDisplay fontDisplay)
	{
        int i= 0;
		foreach (MImageDisplay imgDisp in fontDisplay.listElement)
		{
			if(i < listgroup.Count)
			{
				SpriteGroup sg = listgroup[i];
				Vector3 size = new Vector3(imgDisp.pixelSize.x, imgDisp.pixelSize.y, 0);
                sg.mSprite.ResizeSprite(size);
                sg.mSprite.SetSpriteTexture(imgDisp);
				sg.Show(true);
			}
			else
			{
				// 创建
                SpriteGroup sg = new SpriteGroup();
                sg.mGObject = (GameObject.Instantiate(Resources.Load("Cards/BlankSprite"), Vector3.zero, Quaternion.identity)) as GameObject;
                if (sg.mGObject != null)
                {
                    sg.mSprite = sg.mGObject.GetComponent<EffectSprite>();
                    if (sg.mSprite != null)
                    {
                        Vector3 size = new Vector3(imgDisp.pixelSize.x, imgDisp.pixelSize.y, 0);
                        sg.mSprite.InitSprite(null, size);
                        sg.mSprite.SetSpriteTexture(imgDisp);
                        sg.mGObject.transform.parent = parent;
                    }
                    listgroup.Add(sg);
                    mChildren.Add(sg);
                }
			}	
			++i;
        }
		
		for(int j=i;j<listgroup.Count;++j)
		{
			listgroup[j].Show(false);
		}
		
		foreach (SpriteGroup child in listgroup)
        {
            child.mGObject.transform.localPosition = new Vector3(x, y, mDepth - 0.1f);
            x += child.mSprite.Size.width;
			child.mSprite.SetLocal();
        }
	}
	
	public void SetTimeText(uint nTimeLeft)
	{
		MFontDisplay font = new MFontDisplay();
        // Renders the seconds with the "sm" image font at full scale; 45, for example, yields two
        // digit sprites starting at a scaled (-15, -10) offset from the time label.
        MGUIManager.Instance.GetImageFont("sm", nTimeLeft.ToString(), GetScreenScale(1.0f), ref font);
		UpdateNumberList(GetScreenScale(-15), GetScreenScale(-10), mtxtTimeLeft.mGObject.transform, mTimeTxt, font);
	}
}
