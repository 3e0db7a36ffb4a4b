/*
 * Animated wait indicator drawn at screen centre. The constructor loads up to eight frame images
 * and stops at the first one that is missing. OnDraw shows nothing for the first 0.5 s, then
 * advances one frame every 0.125 s, wrapping to the first frame. When summing is enabled, it also
 * accumulates the time shown into mfWaited.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MGUIElements
{
	public class SystemWaitIcon
	{
		protected Rect mRect;
		protected List<MImageDisplay> mListIcon = new List<MImageDisplay>();
		protected float mfLastUpdate;
		protected int mnCurIdx;
		protected float mfDelay;

		bool mbSumTime = true;
		/// <summary>
		/// Counts only time after the initial delay, and only when summing was enabled.
		/// </summary>
		public float mfWaited = 0f;

		public SystemWaitIcon(bool bSumTime)
		{
			mbSumTime = bSumTime;
			mfDelay = 0.5f;
			for(int i=1; i<=8; i++)
			{
				MImageDisplay imgIcon = MGUIManager.Instance.GetWindowRes("GUI_MainMenu02", "wait_icon"+i.ToString());
				if(imgIcon == null)
				{
					Debug.LogError("can't get wait icon resource "+i.ToString());
					break;
				}
				mListIcon.Add(imgIcon);
			}

			// Sized and centred from the first frame, so at least one frame must have loaded.
			mRect = new Rect((Screen.width-mListIcon[0].pixelSize.x)/2.0f,
			                 (Screen.height-mListIcon[0].pixelSize.y)/2.0f,
			                 mListIcon[0].pixelSize.x,
			                 mListIcon[0].pixelSize.y);
		}

		public void OnDraw()
		{
			if(mfDelay > 0)
			{
				mfDelay -= Time.deltaTime;
				return;
			}

			if(mbSumTime)
			{
				mfWaited += Time.deltaTime;
			}

			mfLastUpdate += Time.deltaTime;
			// At 0.125 s per frame, eight frames make one full cycle each second.
			if(mfLastUpdate > 0.125)
			{
				mnCurIdx++;
				if(mnCurIdx >= mListIcon.Count)
				{
					mnCurIdx = 0;
				}
				mfLastUpdate = 0;
			}

			GUI.DrawTextureWithTexCoords(mRect, mListIcon[mnCurIdx].mTexture, mListIcon[mnCurIdx].texCoords);
		}


	}
}
