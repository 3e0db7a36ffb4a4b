/*
 * One touch dot for the gesture screens. The constructor fetches a normal and a done circle image,
 * and InitDot spawns a sprite at a screen position. SetConnected swaps between the two images.
 * UpdateEffect is called each frame by the gesture classes and spawns a flare when none exists:
 * one kind for connected dots, another for the first dot. CleanUp destroys what was spawned.
 */
using System;
using UnityEngine;

public class WinCardDot
{

	/// <summary>
	/// InitDot and Size read this image, so they must run before CleanUp sets it to null.
	/// </summary>
	protected MGUIElements.MImageDisplay mCircleDislay;
	protected MGUIElements.MImageDisplay mCircleDoneDislay;

	public GameObject mSpriteObj;
	public EffectSprite mSprite;
	public GameObject mEffectObj;

	public bool mbConnected;
	public bool mbFirst;
	
	public WinCardDot()
	{
		mCircleDislay = MGUIManager.Instance.GetWindowRes("GUI_MainMenu02", "wincard_touch_dot");
		mCircleDoneDislay = MGUIManager.Instance.GetWindowRes("GUI_MainMenu02", "wincard_touch_dot_done");
	}

	/// <summary>
	/// Dot size in screen pixels, scaled from 960-wide design pixels; a 40-pixel circle at 1440
	/// wide gives 60. The gesture classes use it to size hit zones.
	/// </summary>
	public Vector2 Size
	{
		get
		{
			return new Vector2(GetScreenScale(mCircleDislay.pixelSize.x), GetScreenScale(mCircleDislay.pixelSize.y));
		}
	}

	protected virtual float GetScreenScale(float designSize)
	{
		float fScale = Screen.width / 960.0f;
		return (designSize * fScale);
	}

	public void CleanUp()
	{
		if (null != mSpriteObj)
		{	
			UnityEngine.GameObject.Destroy(mSpriteObj);
		}

		if (null != mEffectObj)
		{
			UnityEngine.GameObject.Destroy(mEffectObj);
		}

		mSpriteObj = null;
		mEffectObj = null;
		mSprite = null;
		mCircleDislay = null;
		mCircleDoneDislay = null;
	}

	public void InitDot(Vector3 center, bool bFirst)
	{
		Vector3 spriteSize = new Vector3(GetScreenScale(mCircleDislay.pixelSize.x), GetScreenScale(mCircleDislay.pixelSize.y), 0.0f);
		// init blank EffectSprite
		mSpriteObj = UnityEngine.Object.Instantiate(Resources.Load("Cards/BlankSprite")) as GameObject;
		if (null != mSpriteObj)
		{
			mSprite = mSpriteObj.GetComponent<EffectSprite>();
			if (null != mSprite)
			{
				mSprite.InitSprite(null, spriteSize);
				mSprite.SetSpriteTexture(mCircleDislay);
				mSprite.SetPos(center);
			}
		}

		mbFirst = bFirst;
		if (mbFirst)
		{
			// The first dot gets its flare at once, made square from the sprite width.
			mEffectObj = UnityEngine.Object.Instantiate(Resources.Load("Effect/FX_flare_24"), mSprite.GetPos(), Quaternion.Euler(0, 0, 0)) as GameObject;
			mEffectObj.transform.localScale = new Vector3(spriteSize.x * 1.0f, spriteSize.x * 1.0f, 0.0f);
		}
	}

	public void SetConnected(bool bConn)
	{
		mbConnected = bConn;
		if (bConn)
		{
			mSprite.SetSpriteTexture(mCircleDoneDislay);
		}
		else
		{
			mSprite.SetSpriteTexture(mCircleDislay);
		}
	}

	public void UpdateEffect()
	{
		// Only a null check guards each branch, so a first dot that already has its FX_flare_24
		// keeps it after connecting instead of switching to FX_flare_26.
		if (mbConnected)
		{
			if (null == mEffectObj)
			{
				mEffectObj = UnityEngine.Object.Instantiate(Resources.Load("Effect/FX_flare_26"), mSprite.GetPos(), Quaternion.Euler(0, 0, 0)) as GameObject;
				mEffectObj.transform.localScale = new Vector3(Size.x * 1.0f, Size.x * 1.0f, 0.0f);
			}
		}
		else if (mbFirst)
		{
			if (null == mEffectObj)
			{
				mEffectObj = UnityEngine.Object.Instantiate(Resources.Load("Effect/FX_flare_24"), mSprite.GetPos(), Quaternion.Euler(0, 0, 0)) as GameObject;
				mEffectObj.transform.localScale = new Vector3(Size.x * 1.0f, Size.x * 1.0f, 0.0f);
			}
		}
	}
}
