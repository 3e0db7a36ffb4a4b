/*
 * Adds variants of the group window. One draws a skin "box" background behind its children. Three
 * others load their own layout: they read a TextAsset from Resources, take the first "Window"
 * under the "Window_Layout" root, and build themselves with InitLayout. MWindowGame and
 * MWindowPanel place their rect origin at the given position directly, instead of calling the base
 * SetScreenPos.
 */
using System.Xml;
using UnityEngine;

namespace MGUIElements
{
	public class MWinGroupBox : MWinGroup
	{
		public MWinGroupBox()
		{
		}

		public override void OnDraw()
		{
			if (!mbShow)
			{
				return;
			}

			ResolveSkin();
			GUI.BeginGroup(mRect);
			// The box covers the whole group, because inside BeginGroup the point (0,0) is mRect's
			// corner.
			GUI.Box(new Rect(0.0f, 0.0f, mRect.width, mRect.height), string.Empty, mSkin.GetStyle("box"));

			DrawString(Vector2.zero);
			OnDrawChildren();
			GUI.EndGroup();
		}
	}

	public class MWindowGameCtrl : MWinGroup
	{
		public MWindowGameCtrl()
		{
		}

		public void Load(string resPath)
		{
			// The `as` cast yields null for a missing or non-text resource, and oAsset.text then
			// throws.
			TextAsset oAsset = Resources.Load(resPath) as TextAsset;
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(oAsset.text);
			XmlNode layoutNode = doc.SelectSingleNode("Window_Layout");
			XmlNode win = layoutNode.SelectSingleNode("Window");

			InitLayout(win);
		}
	}

	public class MWindowGame : MWinGroup
	{
		public MWindowGame()
		{
		}

		public override void SetScreenPos(Vector3 Pos)
		{
			// Pos becomes the rect origin directly, and children are placed from the same
			// position.
			mRect.x = Pos.x;
			mRect.y = Pos.y;
			mScreenPos = Pos;

			foreach (MWindow window in mChildren)
			{
				window.SetScreenPos(mScreenPos);
			}
		}

		public void Load(string resPath)
		{
			TextAsset oAsset = Resources.Load(resPath) as TextAsset;
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(oAsset.text);
			XmlNode layoutNode = doc.SelectSingleNode("Window_Layout");
			XmlNode win = layoutNode.SelectSingleNode("Window");

			InitLayout(win);
		}
	}

	public class MWindowPanel : MWinGroupBox
	{
		public MWindowPanel()
		{
		}

		public override void SetScreenPos(Vector3 Pos)
		{
			mRect.x = Pos.x;
			mRect.y = Pos.y;
			mScreenPos = Pos;

			foreach (MWindow window in mChildren)
			{
				window.SetScreenPos(mScreenPos);
			}
		}

		public void Load(string resPath)
		{
			TextAsset oAsset = Resources.Load(resPath) as TextAsset;
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(oAsset.text);
			XmlNode layoutNode = doc.SelectSingleNode("Window_Layout");
			XmlNode win = layoutNode.SelectSingleNode("Window");

			InitLayout(win);
		}
	}
}
