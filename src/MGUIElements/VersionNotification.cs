/*
 * Two centered on-screen notices, each drawing a 271×46 pixel piece of the "GameLoading" texture
 * resource. The two classes differ only in the source row they cut: 600 for the version notice and
 * 650 for the no-network notice. Each constructor builds an MImageDisplay from that region and
 * computes the screen rectangle once. OnDraw then blits the region every time it is called.
 */
using UnityEngine;
using MGUIGui;
using MGUIElements;
using MGameDefines;
using MGUIManagement;

namespace MGUIElements
{
	public class VersionNotification
	{
		private UnityEngine.Rect mRect;
		private MImageDisplay mImageDislay;

		public VersionNotification()
		{
			float width = 271;
			float height = 46;
			Texture2D appTex = Resources.Load("GameLoading") as Texture2D;
			mImageDislay = new MImageDisplay(appTex, GetTexCoords(0, 600, width, height), new Vector2(width, height));
			// Centered using the screen size at construction, so a later resolution change does
			// not move it.
			mRect = new Rect((Screen.width - width) / 2, (Screen.height - height) / 2, width, height);
		}

		protected UnityEngine.Rect GetTexCoords(float x, float y, float w, float h)
		{
			// Converts a top-left pixel rectangle in a 1024-pixel-square atlas to UVs with a
			// bottom-up origin; e.g. y=600, h=46 gives v=(1024-600-46)/1024=378/1024≈0.369 and
			// height 46/1024.
			return new UnityEngine.Rect(x / 1024.0f, (1024 - y - h) / 1024.0f, w / 1024.0f, h / 1024.0f);
		}

		public void OnDraw()
		{
			if (null != mImageDislay)
			{
				GUI.DrawTextureWithTexCoords(mRect, mImageDislay.mTexture, mImageDislay.texCoords, true);
			}
		}
	}

	public class NoNetworkNotification
	{
		private UnityEngine.Rect mRect;
		private MImageDisplay mImageDislay;

		public NoNetworkNotification()
		{
			float width = 271;
			float height = 46;
			Texture2D appTex = Resources.Load("GameLoading") as Texture2D;
			// The same 271×46 size as the version notice, cut 50 pixels lower in the atlas.
			mImageDislay = new MImageDisplay(appTex, GetTexCoords(0, 650, width, height), new Vector2(width, height));
			mRect = new Rect((Screen.width - width) / 2, (Screen.height - height) / 2, width, height);
		}

		protected UnityEngine.Rect GetTexCoords(float x, float y, float w, float h)
		{
			return new UnityEngine.Rect(x / 1024.0f, (1024 - y - h) / 1024.0f, w / 1024.0f, h / 1024.0f);
		}

		public void OnDraw()
		{
			if (null != mImageDislay)
			{
				GUI.DrawTextureWithTexCoords(mRect, mImageDislay.mTexture, mImageDislay.texCoords, true);
			}
		}
	
	}

}
