/*
 * Root of a sprite hierarchy built from an XML layout resource. Load parses the root spritegroup
 * node into a name, depth, rect and texture path, then instantiates a blank sprite prefab sized to
 * that rect. Each child node is built recursively through CreateChild and InitLayout, which parent
 * the child under this object. SetScreenPos converts a top-left GUI-style position into a centred
 * world position.
 */
using UnityEngine;
using System.Xml;

namespace MGUIElements
{
	public class GameSpriteGroup : SpriteGroup
	{
		public GameSpriteGroup()
		{

		}

		public void SetScreenPos(Vector3 Pos)
		{
			Vector3 ScreenPos = Pos;
			ScreenPos.x = Pos.x + mSprite.Size.width / 2.0f;
			// Flips y from top-down GUI coordinates and moves to the sprite centre. Example: Pos
			// (100, 50), sprite 200×80, screen height 640 gives x = 200 and y = 640 − 50 − 40 =
			// 550.
			ScreenPos.y = Screen.height - Pos.y - mSprite.Size.height / 2.0f;
			mGObject.transform.position = ScreenPos;
		}

		public void SetPos(Vector3 Pos)
		{
			mGObject.transform.position = Pos;
		}

		public Vector3 GetPosition()
		{
			return mGObject.transform.position;
		}

		public void Load(string resPath)
		{
			TextAsset docAsset = Resources.Load(resPath) as TextAsset;
			XmlDocument doc = new XmlDocument();
			// With no resolver, external DTDs and entities referenced by the XML are not fetched.
			doc.XmlResolver = null;
			doc.LoadXml(docAsset.text);
			XmlNode RootNode = doc.SelectSingleNode("spritegroup");

			ParseNode(RootNode);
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
						// With no texture group or element, the sprite exists but its renderer is
						// hidden.
						Show(false);
					}
				}
			}

			//save children
			XmlNodeList children = RootNode.SelectNodes("spritegroup");
			foreach(XmlNode childNode in children)
			{
				SpriteGroup child = CreateChild(childNode.Attributes["name"].Value);
				child.InitLayout(this, childNode);
				mChildren.Add(child);
			}
		}
	}
}
