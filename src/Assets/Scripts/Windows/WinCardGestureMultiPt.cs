/*
 * Connect-the-dots gesture with several points. The constructor picks a gesture group by id. Init
 * shows the flickering prompt, and InitTouchCircles spawns a random gesture's dots, their hit
 * zones and static guide lines between neighbouring dots. OnMouseMove enforces the dot order:
 * entering the first zone starts a chain, then a live line follows the pointer from the last
 * reached dot and snaps into place when the next zone is entered. A release before completion
 * throws away the progress. When every dot is reached, Update removes the dots and lines and shows
 * the clear sprite, and IsCompleted waits for its animation to end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One line sprite and its object; used for static guides, finished links and the link being
/// dragged.
/// </summary>
public class WinCardDotConection
{
	public WinCardDotConection()
	{
	}
	public GameObject mSpriteObj;
	public EffectSprite mSprite;
}

public class WinCardGestureMultiPt : IWinCardGesture
{
	protected MGUIElements.MImageDisplay mStaticConnectDislay;
	protected MGUIElements.MImageDisplay mConnectDislay;
	protected MGUIElements.MImageDisplay mBKDislay;
	private GameObject mCenterSpriteObj;
	private GameObject mBackgroundSpriteObj;

	private Vector3 mPosCenter = Vector3.zero;

	protected List<WinCardDot> mListCircle = new  List<WinCardDot>();
	protected List<WinCardDotConection> mListConnection = new List<WinCardDotConection>();
	protected List<WinCardDotConection> mListStaticConnection = new  List<WinCardDotConection>();
	/// <summary>
	/// The link being dragged; null between links.
	/// </summary>
	protected WinCardDotConection mCurConn;
	/// <summary>
	/// Hit zones, matched to mListCircle by index.
	/// </summary>
	protected List<Rect> mListCircleZone = new  List<Rect>();

	/// <summary>
	/// Dots are only reached in order, so this holds 0 through Count - 1, and its Count is the
	/// index of the next dot to reach.
	/// </summary>
	protected List<int> mListReachedIdx = new  List<int>();

	protected MGameDefines.MWinCardGestureGroup mGestureGroup;

	protected bool mbComplete;

	public WinCardGestureMultiPt(uint gesturegroupId)
	{
		mGestureGroup = MLDB.Instance.mDictWinCardGestureGroup[gesturegroupId];
		mStaticConnectDislay = MGUIManager.Instance.GetWindowRes("GUI_MainMenu02", "wincard_static_line");
		mConnectDislay = MGUIManager.Instance.GetWindowRes("GUI_MainMenu02", "wincard_dynamic_line");
	}

	protected virtual float GetScreenScale(float designSize)
	{
		float fScale = Screen.width / 960.0f;
		return (designSize * fScale);
	}

	/// <summary>
	/// Removes drawn links and unmarks the dots but keeps dots, zones and static guides so the
	/// gesture can be retried; the caller clears mListReachedIdx.
	/// </summary>
	protected void ClearConnect()
	{
		foreach (var it in mListConnection)
		{
			UnityEngine.GameObject.Destroy(it.mSpriteObj);
		}
		mListConnection.Clear();
		if (null != mCurConn)
		{
			UnityEngine.GameObject.Destroy(mCurConn.mSpriteObj);
			mCurConn = null;
		}
		
		foreach (var it in mListCircle)
		{
			it.SetConnected(false);
		}
	}

	/// <summary>
	/// Tears down everything Init and InitTouchCircles spawned, but not the clear sprite, so on
	/// completion only that sprite is left.
	/// </summary>
	public void ClearDotConns()
	{
		foreach (var it in mListCircle)
		{
			it.CleanUp();
		}
		mListCircle.Clear();
		foreach (var it in mListConnection)
		{
			UnityEngine.GameObject.Destroy(it.mSpriteObj);
		}
		mListConnection.Clear();
		if (null != mCurConn)
		{
			UnityEngine.GameObject.Destroy(mCurConn.mSpriteObj);
			mCurConn = null;
		}
		mListCircleZone.Clear();
		mListReachedIdx.Clear();
		
		foreach (var it in mListStaticConnection)
		{
			UnityEngine.GameObject.Destroy(it.mSpriteObj);
		}
		mListStaticConnection.Clear();

		if (null != mBackgroundSpriteObj)
		{	
			UnityEngine.GameObject.Destroy(mBackgroundSpriteObj);
			mBackgroundSpriteObj = null;
		}
	}

	public void CleanUp()
	{
		ClearDotConns();

		if (null != mCenterSpriteObj)
		{	
			UnityEngine.GameObject.Destroy(mCenterSpriteObj);
			mCenterSpriteObj = null;
		}

		mStaticConnectDislay = null;
		mConnectDislay = null;
	}

	/// <summary>
	/// Leaves an occupied slot as it is, so each link is spawned once.
	/// </summary>
	protected void SpawnConnect(ref GameObject spriteObj, ref EffectSprite sprite)
	{
		if (null != spriteObj)
		{
			return;
		}
		Vector3 spriteSize = new Vector3(mConnectDislay.pixelSize.x, mConnectDislay.pixelSize.y, 0.0f);
		// init blank EffectSprite
		spriteObj = UnityEngine.Object.Instantiate(Resources.Load("Cards/BlankSprite")) as GameObject;
		if (null != spriteObj)
		{
			sprite = spriteObj.GetComponent<EffectSprite>();
			if (null != sprite)
			{
				sprite.InitSprite(null, spriteSize);
				sprite.SetSpriteTexture(mConnectDislay);
			}
		}
	}

	protected void SpawnStaticConnect(ref GameObject spriteObj, ref EffectSprite sprite)
	{
		if (null != spriteObj)
		{
			return;
		}
		// The size comes from mConnectDislay, the same image LocateConnect divides by, while the
		// texture is the static line.
		Vector3 spriteSize = new Vector3(mConnectDislay.pixelSize.x, mConnectDislay.pixelSize.y, 0.0f);
		// init blank EffectSprite
		spriteObj = UnityEngine.Object.Instantiate(Resources.Load("Cards/BlankSprite")) as GameObject;
		if (null != spriteObj)
		{
			sprite = spriteObj.GetComponent<EffectSprite>();
			if (null != sprite)
			{
				sprite.InitSprite(null, spriteSize);
				sprite.SetSpriteTexture(mStaticConnectDislay);
			}
		}
	}

	/// <summary>
	/// Stretches a line between two points: y-scale is distance over image height, placed at the
	/// midpoint and rotated from up toward the end. From (100, 100) to (100, 300) with a
	/// 20-pixel-high image this gives scale (1, 10), center (100, 200) and no turn. z is left out
	/// of the distance and replaced by fDepth.
	/// </summary>
	protected void LocateConnect(EffectSprite sprite, Vector3 startPos, Vector3 endPos, float fDepth)
	{
		Vector3 vecdiff = endPos - startPos;
		vecdiff.z = 0.0f;

		// A height of zero would divide by zero in the scale below.
		if (null == mConnectDislay || 0.0f == mConnectDislay.pixelSize.y)
		{
			return;
		}
		Vector2 scale = new Vector2(1.0f, vecdiff.magnitude / mConnectDislay.pixelSize.y);
		sprite.SetScale(scale);
		
		Vector3 posCenter = startPos + 0.5f * vecdiff;
		posCenter.z = fDepth;
		sprite.SetPos(posCenter);
		sprite.SetRot(Quaternion.FromToRotation(Vector3.up, vecdiff.normalized));
	}

	protected void ShowCenterSprite()
	{
		// Replaces any clear sprite that already exists instead of keeping it.
		if (null != mCenterSpriteObj)
		{
			UnityEngine.GameObject.Destroy(mCenterSpriteObj);
			mCenterSpriteObj = null;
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

	protected void InitTouchCircles()
	{
		int nRandGestureIdx = UnityEngine.Random.Range(0, mGestureGroup.Gestures.Count);
		MGameDefines.MWinCardGestureData gdat = mGestureGroup.Gestures[nRandGestureIdx];
		// spawn circle dots
		bool bFirst = true;
		foreach (var it in gdat.Dots)
		{
			// Same mapping as the single-tap gesture: design coordinates offset from (width - 240,
			// 200), then scaled.
			Vector3 ptpos = new Vector3(Screen.width - GetScreenScale(240.0f) + GetScreenScale(it.x), GetScreenScale(200.0f) + GetScreenScale(it.y), -3.0f);
			WinCardDot circleDot = new WinCardDot();
			circleDot.InitDot(ptpos, bFirst);
			mListCircle.Add(circleDot);

			if (bFirst)
			{
				bFirst = false;
			}

			// The zone is three dot-sizes square, centered on the dot.
			Rect ptzone = new Rect(ptpos.x - circleDot.Size.x * 3.0f / 2.0f, ptpos.y - circleDot.Size.y * 3.0f / 2.0f, circleDot.Size.x * 3.0f, circleDot.Size.y * 3.0f);
			mListCircleZone.Add(ptzone);
		}

		// spawn static conections
		for (int i = 1; i < gdat.Dots.Count; ++i)
		{
			// N dots give N - 1 guides, each between dot i - 1 and dot i.
			Vector3 ptpos = new Vector3(Screen.width - GetScreenScale(240.0f) + GetScreenScale(gdat.Dots[i - 1].x), GetScreenScale(200.0f) + GetScreenScale(gdat.Dots[i - 1].y), -3.0f);
			Vector3 ptpos1 = new Vector3(Screen.width - GetScreenScale(240.0f) + GetScreenScale(gdat.Dots[i].x), GetScreenScale(200.0f) + GetScreenScale(gdat.Dots[i].y), -3.0f);
			WinCardDotConection conObj = new WinCardDotConection();
			SpawnStaticConnect(ref conObj.mSpriteObj, ref conObj.mSprite);
			LocateConnect(conObj.mSprite, ptpos, ptpos1, -2.9f);
			mListStaticConnection.Add(conObj);
		}
	}

	public void Init()
	{
		// init background
		mBKDislay = MGUIManager.Instance.GetWindowRes("GUI_MainMenu02", "wincard_txt_connect");
		// Without the prompt image nothing is spawned, so there are no dots and the gesture never
		// completes.
		if (null == mBKDislay)
		{
			return;
		}

		mPosCenter = new Vector3(Screen.width - GetScreenScale(200.0f) - mBKDislay.pixelSize.x / 2.0f, GetScreenScale(360.0f) + mBKDislay.pixelSize.y / 2.0f, -3.1f);
		// init blank EffectSprite
		mBackgroundSpriteObj = UnityEngine.Object.Instantiate(Resources.Load("Cards/BlankSprite"), mPosCenter, Quaternion.Euler(0, 0, 0)) as GameObject;
		EffectSprite effectsprt = mBackgroundSpriteObj.GetComponent<EffectSprite>();
		effectsprt.InitSprite(null, new Vector3(mBKDislay.pixelSize.x, mBKDislay.pixelSize.y, 0.0f));
		effectsprt.SetSpriteTexture(mBKDislay);
		
		// backgroud flicker animation
		effectsprt.PlaySpriteAnim("gesturebkflicker");
	
		InitTouchCircles();
	}

	public void OnMouseMove()
	{
		Vector3 mpos = Input.mousePosition;
		int nCurPtIdx = mListReachedIdx.Count;
		// Every dot is reached; further movement is ignored.
		if (nCurPtIdx >= mListCircleZone.Count)
		{
			return;
		}

		if (0 == nCurPtIdx)
		{
			// Before the chain starts only the first zone counts, and entering it reaches dot 0.
			if (mListCircleZone[0].Contains(mpos))
			{
				// clear
				mListReachedIdx.Clear();
				mListReachedIdx.Add(nCurPtIdx);
				mListCircle[nCurPtIdx].SetConnected(true);
			}

			return;
		}

		if (nCurPtIdx < 1)
		{
			return;
		}

		// The live link is made on demand, one at a time, and reused on each move until it snaps.
		if (null == mCurConn)
		{
			mCurConn = new WinCardDotConection();
			SpawnConnect(ref mCurConn.mSpriteObj, ref mCurConn.mSprite);
		}
		// update current conn
		LocateConnect(mCurConn.mSprite, mListCircle[nCurPtIdx - 1].mSprite.GetPos(), mpos, -3.05f);

		// check reached circle
		if (mListCircleZone[nCurPtIdx].Contains(mpos))
		{
			// update connection end position
			LocateConnect(mCurConn.mSprite, mListCircle[nCurPtIdx - 1].mSprite.GetPos(), mListCircle[nCurPtIdx].mSprite.GetPos(), -3.05f);
			// The snapped link moves to mListConnection so the clear methods destroy it; a null
			// mCurConn makes the next move spawn a fresh one.
			mListConnection.Add(mCurConn);
			mCurConn = null;

			// reached a node
			mListReachedIdx.Add(nCurPtIdx);
			// update dot circle local
			mListCircle[nCurPtIdx].SetConnected(true);
		}

		// With 3 dots, reaching indices 0, 1 and 2 makes Count 3, which completes the gesture.
		if (mListReachedIdx.Count == mListCircleZone.Count)
		{
			mbComplete = true;
		}
	}

	public void OnMousePressed()
	{
	}

	public void OnMouseRelease()
	{
		// Once the clear sprite exists, a release no longer resets anything.
		if (null != mCenterSpriteObj)
		{
			return;
		}
		// broken
		ClearConnect();
		mListReachedIdx.Clear();
	}

	public bool IsCompleted()
	{
		if (null == mCenterSpriteObj)
		{
			return false;
		}
		return (mbComplete && !(mCenterSpriteObj.GetComponent<EffectSprite>().IsPlaying()));
	}

	public void Update()
	{
		if (null != mBackgroundSpriteObj && 
			!mBackgroundSpriteObj.GetComponent<EffectSprite>().IsPlaying())
		{
			mBackgroundSpriteObj.GetComponent<EffectSprite>().PlaySpriteAnim("gesturebkflicker");
		}

		foreach (var it in mListCircle)
		{
			it.UpdateEffect();
		}

		if (mbComplete && null == mCenterSpriteObj)
		{
			// The dots and lines are removed before the clear sprite is shown; after that
			// mCenterSpriteObj is set and this block is skipped.
			ClearDotConns();
			ShowCenterSprite();
		}
	}
}
