/*
 * Plain data holders for GUI imagery. One records an atlas path as a group and element, and one is
 * a group mapping element names to MImageElement entries. MImageDisplay ties a texture to UV
 * coordinates, a pixel size and a color. MFontDisplay holds one line of such displays, and
 * MFontArea stacks those lines with overall dimensions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MGUIElements
{
	[Serializable]
	public class MGUITexturePath
	{
		public string Group = string.Empty;
		public string Element = string.Empty;
	}

	public class MImageGroup
	{
		public string sTexPath;
		public Dictionary<string, MImageElement> mDictElements = new Dictionary<string, MImageElement>();
	}


	public class MImageDisplay
	{
		public string msResKey;
		public Texture2D mTexture;
		public Rect texCoords;
		public Vector2 pixelSize;
		public Color txtColor = Color.white;
		public MImageDisplay(string sResKey, Texture2D tex, Rect coords, Vector2 size)
		{
			msResKey = sResKey;
			mTexture = tex;
			texCoords = coords;
			pixelSize = size;
		}

		/// <summary>
		/// Leaves msResKey null, so the finalizer returns nothing to MGUIManager for displays built
		/// this way.
		/// </summary>
		public MImageDisplay(Texture2D tex, Rect coords, Vector2 size)
		{
			mTexture = tex;
			texCoords = coords;
			pixelSize = size;
		}

		/// <summary>
		/// Only displays made with a resource key hand that key back to MGUIManager.ReturnRes when
		/// they are collected.
		/// </summary>
		~MImageDisplay()
		{
			mTexture = null;
			if (null != msResKey)
			{
				MGUIManager.Instance.ReturnRes(msResKey);
			}
		}

		/// <summary>
		/// Does not clear msResKey, so a reset display still returns its resource key when
		/// finalized.
		/// </summary>
		public void Reset()
		{
			mTexture = null;
			texCoords = new Rect(0,0,0,0);
			pixelSize = Vector2.zero;
			txtColor = Color.white;
		}
	};

	public class MFontDisplay
	{
		public float width = 0f;
		public float height = 0f;
		public List<MImageDisplay> listElement = new List<MImageDisplay>();

		/// <summary>
		/// Only empties the list; the MImageDisplay objects themselves are not reset.
		/// </summary>
		public void CleanUp()
		{
			width = 0f;
			height = 0f;
			listElement.Clear();
		}
	};

	public class MFontArea
	{
		public float width;
		public float height;
		public List<MFontDisplay> textLines = new List<MFontDisplay>();

		public void CleanUp()
		{
			width = 0f;
			height = 0f;
			textLines.Clear();
		}
	};
}
