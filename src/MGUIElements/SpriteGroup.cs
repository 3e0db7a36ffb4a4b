/*
 * A node in a tree of sprite objects built from XML layout nodes. ParseNode reads the name, depth,
 * texture path and a rect scaled from a 960-pixel design width. InitLayout instantiates a blank
 * sprite prefab, textures it, and parents it under the parent's object, converting top-left layout
 * coordinates to centre-relative local ones. It then recurses into child spritegroup nodes.
 * CreateChild and PostParseNode are virtual hooks for subclasses. CleanUp destroys the tree
 * depth-first, and FlipDepth mirrors z across the whole subtree.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

namespace MGUIElements
{
	public class SpriteGroup
	{
		public string mName = "";

		public float mDepth = 0;
		public Rect mRect;
		public MGUITexturePath mTexPath = null;

		public List<SpriteGroup> mChildren = new List<SpriteGroup>();
		//sprite
		public GameObject mGObject = null;
		public EffectSprite mSprite = null;
		protected bool mbDepthFliped = false;

		virtual public void Show(bool bShow)
		{
			if(mGObject == null)
				return;
			// Toggles only the renderer, so the object keeps its transform and children. Does
			// nothing before the object is created.
			mGObject.renderer.enabled = bShow;
		}

		public void UpdateSpriteTex()
		{
			if(mSprite != null)
			{
				// Reapplies the current mTexPath, for use after the group or element has been
				// changed. Unlike InitLayout, it does not check for empty names.
				mSprite.SetSpriteTexture(mTexPath.Group, mTexPath.Element);
			}

		}

		virtual public SpriteGroup CreateChild(string sName)
		{
			return new SpriteGroup();
		}

		/// <summary>
		/// Converts design pixels at 960 wide to screen pixels; for example, 10 becomes 20 on a
		/// 1920-pixel-wide screen.
		/// </summary>
		protected virtual float GetScreenScale(float designSize)
		{
			return designSize * (Screen.width / 960.0f);
		}

		public virtual void PostParseNode()
		{}

		/// <summary>
		/// Requires the name and depth attributes, a Rect node with x, y, w and h, and a TexPath
		/// node with ImgGroup and ImgElem. XmlConvert parses the numbers culture-independently.
		/// </summary>
		protected void ParseNode(XmlNode spriteNode)
		{
			mName = spriteNode.Attributes["name"].Value;
			mDepth = (float)XmlConvert.ToDouble(spriteNode.Attributes["depth"].Value);
			XmlNode rectNode = spriteNode.SelectSingleNode("Rect");

			float fx = (float)XmlConvert.ToDouble(rectNode.Attributes["x"].Value);
			float fy = (float)XmlConvert.ToDouble(rectNode.Attributes["y"].Value);
			float fw = (float)XmlConvert.ToDouble(rectNode.Attributes["w"].Value);
			float fh = (float)XmlConvert.ToDouble(rectNode.Attributes["h"].Value);
			fx = GetScreenScale(fx);
			fy = GetScreenScale(fy);
			fw = GetScreenScale(fw);
			fh = GetScreenScale(fh);
			mRect = new Rect(fx, fy, fw, fh);

			XmlNode btn_img_path = spriteNode.SelectSingleNode("TexPath");
			mTexPath = new MGUITexturePath();
			mTexPath.Group = btn_img_path.Attributes["ImgGroup"].Value;
			mTexPath.Element = btn_img_path.Attributes["ImgElem"].Value;
		}

		public void InitLayout(SpriteGroup parent, XmlNode spriteNode)
		{
			ParseNode(spriteNode);
			PostParseNode();

			Object obj = Resources.Load("Cards/BlankSprite");
			mGObject = Object.Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject;
			if(mGObject != null)
			{
				mSprite = mGObject.GetComponent<EffectSprite>();
				if(mSprite != null)
				{
					Vector3 size = new Vector3(mRect.width, mRect.height, 0);
					mSprite.InitSprite(null, size);
					if(mTexPath.Group != string.Empty && mTexPath.Element != string.Empty)
					{
						mSprite.SetSpriteTexture(mTexPath.Group, mTexPath.Element);
					}
					else
					{
						Show(false);
					}
					mGObject.transform.parent = parent.mGObject.transform;
					// Converts a top-left rect inside the parent to a centre-relative local
					// position with y up. Example: parent 200×100, child at x 20, y 10, size 40×20
					// gives local x = 20 − 100 + 20 = −60 and y = 50 − 10 − 10 = 30, with z set to
					// depth.
					mGObject.transform.localPosition = new Vector3(mRect.x - parent.mRect.width/2.0f + mRect.width/2.0f
					                                               , parent.mRect.height/2.0f - mRect.y - mRect.height/2.0f
					                                               , mDepth);
					mSprite.SetLocal();
				}
			}

			//save children
			XmlNodeList children = spriteNode.SelectNodes("spritegroup");
			foreach(XmlNode childNode in children)
			{
				SpriteGroup child = CreateChild(childNode.Attributes["name"].Value);
				// The child is parented under this group's object, so this node's mGObject must
				// already exist before its children are built.
				child.InitLayout(this, childNode);
				mChildren.Add(child);
			}

		}

		public void CleanUp()
		{
			// Children are cleaned up before this node's own sprite and object are destroyed.
			foreach(SpriteGroup child in mChildren)
			{
				child.CleanUp();
			}
			mChildren.Clear();

			if(mSprite != null)
			{
				mSprite.CleanUp();
			}
			GameObject.Destroy(mGObject);
			mSprite = null;
			mGObject = null;
		}

		//for battle dragging in seperate camera
		public void FlipDepth()
		{
			if(mGObject == null)
				return;

			// Negating z mirrors the draw order for this node and, recursively, for every
			// descendant. A second call flips the order back.
			mbDepthFliped = true;
			Vector3 pos = mGObject.transform.localPosition;
			pos.z = -pos.z;
			mGObject.transform.localPosition = pos;

			foreach(SpriteGroup child in mChildren)
			{
				child.FlipDepth();
			}
		}

		public void RestoreDepth()
		{
			// Only acts after a flip; it flips the subtree back and clears the flag on this node.
			if(mbDepthFliped)
			{
				FlipDepth();
				mbDepthFliped = false;
			}
		}

	}
}
