/*
 * Single-tap gesture. Init shows a flickering prompt and one dot at the first point of a random
 * gesture from group 1, with a hit zone three dot-sizes wide. OnMousePressed arms the gesture only
 * when the press lands in that zone, and OnMouseRelease then marks the dot connected and sets
 * mbComplete. Update keeps the prompt flickering and refreshes the dot's flare. Once complete, it
 * swaps the prompt for a clear sprite. IsCompleted turns true only after that sprite's animation
 * ends.
 */
using System;
using UnityEngine;

public class WinCardGesture1Pt : IWinCardGesture
{
	protected MGUIElements.MImageDisplay mBKDislay;
	private GameObject mCenterSpriteObj;
	private GameObject mBackgroundSpriteObj;

	/// <summary>
	/// Center of the prompt, reused as the position of the clear sprite.
	/// </summary>
	private Vector3 mPosCenter = Vector3.zero;
	private WinCardDot mTouchDot;

	private bool mbPressed;
	protected bool mbComplete;

	/// <summary>
	/// Three dot-sizes square, centered on the dot; a 60-pixel dot at (800, 300) gives Rect(710,
	/// 210, 180, 180).
	/// </summary>
	protected Rect mDotZone = new Rect(0, 0, 0, 0);

	public WinCardGesture1Pt()
	{
		mBKDislay = MGUIManager.Instance.GetWindowRes("GUI_MainMenu02", "wincard_txt_click");
	}

	protected virtual float GetScreenScale(float designSize)
	{
		float fScale = Screen.width / 960.0f;
		return (designSize * fScale);
	}

	public void CleanUp()
	{
		if (null != mCenterSpriteObj)
		{	
			UnityEngine.GameObject.Destroy(mCenterSpriteObj);
			mCenterSpriteObj = null;
		}

		if (null != mBackgroundSpriteObj)
		{	
			UnityEngine.GameObject.Destroy(mBackgroundSpriteObj);
			mBackgroundSpriteObj = null;
		}

		if (null != mTouchDot)
		{
			mTouchDot.CleanUp();
			mTouchDot = null;
		}
		mBKDislay = null;

	}

	protected void ShowCenterSprite()
	{
		// Keeps the clear sprite from being made twice.
		if (null != mCenterSpriteObj)
		{
			return;
		}

		MGUIElements.MImageDisplay imgRes = MGUIManager.Instance.GetWindowRes("GUI_MainMenu02", "wincard_gesture_clear");
		if (null != imgRes)
		{
			// init blank EffectSprite
			mCenterSpriteObj = UnityEngine.Object.Instantiate(Resources.Load("Cards/BlankSprite"), mPosCenter, Quaternion.Euler(0, 0, 0)) as GameObject;
			EffectSprite effectsprt = mCenterSpriteObj.GetComponent<EffectSprite>();
			effectsprt.InitSprite(null, new Vector3(imgRes.pixelSize.x, imgRes.pixelSize.y, 0.0f));
			effectsprt.SetSpriteTexture(imgRes);
			effectsprt.PlaySpriteAnim("showgestureclear");
			mCenterSpriteObj.renderer.enabled = true;
		}
	}

	public void Init()
	{
		// init background
		mPosCenter = new Vector3(Screen.width - GetScreenScale(200.0f) - mBKDislay.pixelSize.x / 2.0f, GetScreenScale(360.0f) + mBKDislay.pixelSize.y / 2.0f, -3.1f);
		// init blank EffectSprite
		mBackgroundSpriteObj = UnityEngine.Object.Instantiate(Resources.Load("Cards/BlankSprite"), mPosCenter, Quaternion.Euler(0, 0, 0)) as GameObject;
		EffectSprite effectsprt = mBackgroundSpriteObj.GetComponent<EffectSprite>();
		effectsprt.InitSprite(null, new Vector3(mBKDislay.pixelSize.x, mBKDislay.pixelSize.y, 0.0f));
		effectsprt.SetSpriteTexture(mBKDislay);

		// backgroud flicker animation
		effectsprt.PlaySpriteAnim("gesturebkflicker");

		// first touch circle
		MGameDefines.MWinCardGestureGroup grpData = MLDB.Instance.mDictWinCardGestureGroup[1u];
		// Dot coordinates are design pixels offset from (width - 240, 200) and then scaled; at 960
		// wide, a point (40, 30) lands at (760, 230). Only the first dot of the chosen gesture is
		// used.
		int gestureIdx = UnityEngine.Random.Range(0, grpData.Gestures.Count);
		Vector3 p0 = grpData.Gestures[gestureIdx].Dots[0];
		Vector3 firstPos = new Vector3(Screen.width - GetScreenScale(240.0f) + GetScreenScale(p0.x), GetScreenScale(200.0f) + GetScreenScale(p0.y), -3.0f);
		mTouchDot = new WinCardDot();
		mTouchDot.InitDot(firstPos, true);
		mDotZone = new Rect(firstPos.x - mTouchDot.Size.x * 3.0f / 2.0f, firstPos.y - mTouchDot.Size.y * 3.0f / 2.0f, mTouchDot.Size.x * 3.0f, mTouchDot.Size.y * 3.0f);
	}

	public void OnMouseMove()
	{
	}

	public void OnMousePressed()
	{
		Vector3 mpos = Input.mousePosition;
		// mbPressed is never reset, so after one press in the zone, a release anywhere completes
		// the gesture.
		if (mDotZone.Contains(mpos))
		{
			mbPressed = true;
		}
	}

	public void OnMouseRelease()
	{
		if (!mbPressed)
		{
			return;
		}
		if (null != mTouchDot)
		{
			mTouchDot.SetConnected(true);
		}
		mbComplete = true;
	}

	public bool IsCompleted()
	{
		if (null == mCenterSpriteObj)
		{
			return false;
		}
		// Needs both the flag and a finished clear animation; it is false until Update has created
		// the sprite.
		return (mbComplete && !(mCenterSpriteObj.GetComponent<EffectSprite>().IsPlaying()));
	}

	public void Update()
	{
		// Restarts the flicker each time it ends, so it loops.
		if (null != mBackgroundSpriteObj && 
			!mBackgroundSpriteObj.GetComponent<EffectSprite>().IsPlaying())
		{
			mBackgroundSpriteObj.GetComponent<EffectSprite>().PlaySpriteAnim("gesturebkflicker");
		}

		if (null != mTouchDot)
		{
			mTouchDot.UpdateEffect();
		}

		// Creating the clear sprite makes this false afterwards; if its image is missing, the call
		// repeats every frame.
		if (mbComplete && null == mCenterSpriteObj)
		{
			if (null != mBackgroundSpriteObj)
			{	
				UnityEngine.GameObject.Destroy(mBackgroundSpriteObj);
				mBackgroundSpriteObj = null;
			}
			ShowCenterSprite();
		}
	}

}
