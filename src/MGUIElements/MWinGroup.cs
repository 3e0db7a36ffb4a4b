/*
 * Builds a container window that owns a list of child windows and passes position, callback, input
 * and drawing on to each one. InitLayout reads the direct "Window" children of an XML node and
 * builds each one through a switch over the control type. Subclasses can override the per-type
 * creators. It then calls each child's own InitLayout, which builds the tree recursively. Drawing
 * opens a GUI group at mRect, so children draw relative to the group's origin. Input goes to the
 * children first, and the group's own base handling runs only if no child used the event.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace MGUIElements
{
	public class MWinGroup : MWindow
	{
		/// <summary>
		/// Children draw and receive input in list order, so an earlier child that uses an event
		/// hides it from the later ones.
		/// </summary>
		public List<MWindow> mChildren = new List<MWindow>();

		public MWinGroup()
		{
		}

		public void SetTextColor(Color c)
		{
			if (mStaticText != null)
			{
				mStaticText.TextColor = c;
			}
		}
			
		/// <summary>
		/// The path is split at the first '/': "a/b/c" gives name "a" and remaining path "b/c". A
		/// child named "a" is searched for "b/c". Any child not named "a" is searched for "b/c" as
		/// well, not for the full path. A path with no '/' or a leading '/' is taken whole as the
		/// name.
		/// </summary>
		public override MWindow FindWindow(string findPath)
		{
			int separator = findPath.IndexOf('/');
			string name = string.Empty;

			if (separator > 0)
			{
				name = findPath.Substring(0, separator);
				if (separator + 1 < findPath.Length)
				{
					findPath = findPath.Substring(separator + 1);
				}
			}
			else
			{
				name = findPath;
				findPath = string.Empty;
			}

			foreach (MWindow window in mChildren)
			{
				if (window.mWinName == name)
				{
					return findPath == string.Empty ? window : window.FindWindow(findPath);
				}

				MWindow win = window.FindWindow(findPath);
				if (win != null) return win;
			}

			return null;
		}

		public override void SetScreenPos(Vector3 Pos)
		{
			// The children get mScreenPos as it stands after the base call, so this call must come
			// first.
			base.SetScreenPos(Pos);

			foreach (MWindow window in mChildren)
			{
				window.SetScreenPos(mScreenPos);
			}
		}

		public override void SetCallback(IGUICallback callback)
		{
			mCallback = callback;

			foreach (MWindow window in mChildren)
			{
				window.SetCallback(mCallback);
			}
		}

		public override void OnInput()
		{
			if (!mbShow)
			{
				return;
			}
				
			// An event that another window already marked Used is ignored.
			if (Event.current.type == EventType.Used)
			{
				return;
			}

			foreach (MWindow window in mChildren)
			{
				window.OnInput();

				// Once a child uses the event, the later children and this group's own base
				// handling never see it.
				if (Event.current.type == EventType.Used)
				{
					return;
				}
			}

			BaseOnInput();
		}

		/// <summary>
		/// Gives subclasses that replace OnInput a way to reach MWindow.OnInput while skipping
		/// MWinGroup's child loop.
		/// </summary>
		public void BaseOnInput()
		{
			base.OnInput();
		}
				
		protected virtual void OnDrawChildren()
		{
			if (!mbShow)
			{
				return;
			}

			foreach (MWindow window in mChildren)
			{
				window.OnDraw();
			}
		}

		public override void OnDraw()
		{
			if (!mbShow)
			{
				return;
			}

			ResolveSkin();
			// Children's rects are relative to mRect from here until the matching EndGroup below.
			GUI.BeginGroup(mRect);

			if (mImageDislay != null)
			{
				GUI.DrawTextureWithTexCoords(new Rect(0.0f, 0.0f, mRect.width, mRect.height),
					mImageDislay.mTexture, mImageDislay.texCoords);
			}

			// The text tint is applied only around DrawString and then reverted, so it does not
			// carry over to the children.
			Color oldC = GUI.color;

			if (mStaticText != null)
			{
				GUI.color = mStaticText.TextColor;
			}

			DrawString(Vector2.zero);

			GUI.color = oldC;

			OnDrawChildren();

			GUI.EndGroup();
		}

		/// <summary>
		/// These creators are hooks for subclasses; here winName is not used.
		/// </summary>
		public virtual MWindow  CreateGroup(string winName)
		{
			return new MWinGroup();
		}

		public virtual MWindow  CreateLabel(string winName)
		{
			return new MWinLabel();
		}

		public virtual MWindow  CreateImage(string winName)
		{
			return new MWinImage();
		}

		public virtual MWindow  CreateButton(string winName)
		{
			return new MWinButton();
		}

		public virtual MWindow  CreateTextField(string winName)
		{
			return new MWinTextField();
		}

		public virtual MWindow  CreatePasswordField(string winName)
		{
			return new MWinPasswordField();
		}

		public MWindow  CreateChild(MGUICtrlType ctrlType, string winName)
		{
			switch (ctrlType)
			{
			case MGUICtrlType.MGUI_Group:
				return CreateGroup(winName);

			case MGUICtrlType.MGUI_Label:
				return CreateLabel(winName);

			case MGUICtrlType.MGUI_Image:
				return CreateImage(winName);

			case MGUICtrlType.MGUI_Button:
				return CreateButton(winName);

			case MGUICtrlType.MGUI_TextField:
				return CreateTextField(winName);

			case MGUICtrlType.MGUI_PasswordField:
				return CreatePasswordField(winName);

			default:
				// An unknown control type falls back to a plain MWindow.
				return new MWindow();
			}
		}

		public override void InitLayout(XmlNode win)
		{
			base.InitLayout(win);
			// Only the direct "Window" children are read here; deeper levels are built by each
			// child's own InitLayout.
			XmlNodeList subWindowNode = win.SelectNodes("Window");

			foreach (XmlNode node in subWindowNode)
			{
				string name = node.Attributes["name"].Value;
				// Enum.Parse throws if the "type" value is not a member name. A missing attribute
				// gives a null indexer result and fails on .Value.
				MGUICtrlType type = (MGUICtrlType)System.Enum.Parse(
					System.Type.GetType("MGUIElements.MGUICtrlType"),
					node.Attributes["type"].Value);
				MWindow w = CreateChild(type, name);
				w.InitLayout(node);

				mChildren.Add(w);
			}
		}
	}
}
