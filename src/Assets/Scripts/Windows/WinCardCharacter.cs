/*
 * Drives one character sprite in the card battle. Init takes HP and the frame list, builds a
 * sprite from the first frame and puts it on one of two sides by whether the id is nonzero. Update
 * is called each frame and reads mCurState. In Attack it steps through the frames, and for nonzero
 * ids it spawns an energy effect once the last frame shows; in Init it snaps back to frame 0.
 * PlayAttackAnim, RestoreAnim and PlayDead set that state, and TakeDamage calls PlayDead when HP
 * reaches zero. CleanUp destroys the spawned objects and makes Update do nothing until Init runs
 * again.
 */
using System;
using UnityEngine;

public class WinCardCharacter
{
	/// <summary>
	/// Update acts on these states: Attack advances frames, Init resets to frame 0, and Dead gets
	/// no per-frame work.
	/// </summary>
	public enum MECharacterState
	{
		MECharacter_Init,
		MECharacter_Attack,
		MECharacter_Dead,
	}

	private SoundMgr mSoundMgr;
	public MECharacterState mCurState;
	/// <summary>
	/// Index into mAnimation.mFrameRes of the frame on screen; while attacking, Update never moves
	/// it past Count - 1.
	/// </summary>
	public int mCurFrameIdx;
	/// <summary>
	/// Seconds since the last frame change, compared against mAnimation.frametime.
	/// </summary>
	protected float mfFrameTimePast;

	protected GameObject mCharacterSpriteObj;
	protected EffectSprite mCharacterSprite;
	protected MGameDefines.MWinCardAnim mAnimation;

	protected GameObject mEnergyEffectObj;
	/// <summary>
	/// Pixel size of the first frame, set in Init and reused to place the energy effect.
	/// </summary>
	public Vector3 mSpriteSize = new Vector3(0.0f, 0.0f, 0.0f);

	protected uint mNpcId;
	protected float mfHP;
	protected float mfHPMax;

	public uint CurHP
	{
		get
		{
			// Zero or negative HP reads as 0, and the cast truncates, so 12.7 HP reads as 12.
			return ((mfHP > 0.0f) ? (uint)mfHP : 0);
		}
	}

	public uint MaxHP
	{
		get
		{
			return ((mfHPMax > 0.0f) ? (uint)mfHPMax : 0);
		}
	}

	/// <summary>
	/// Scales a size laid out for a 960-pixel-wide screen to the real width; at 1920 wide, 10
	/// becomes 20.
	/// </summary>
	protected virtual float GetScreenScale(float designSize)
	{
		float fScale = Screen.width / 960.0f;
		return (designSize * fScale);
	}

	public void Init(uint nId, float hpMax, MGameDefines.MWinCardAnim anim, SoundMgr soundMgr)
	{
		mSoundMgr = soundMgr;
		mNpcId = nId;
		mAnimation = anim;
		mfHP = hpMax;
		mfHPMax = hpMax;

		// With no frames, HP is still set but no sprite is made.
		if (anim.mFrameRes.Count <= 0)
		{
			return;
		}

		MGUIElements.MImageDisplay imgRes = MGUIManager.Instance.GetWindowRes(anim.mFrameRes[0].Group, anim.mFrameRes[0].Element);
		if (null == imgRes)
		{
			return;
		}
		mSpriteSize = new Vector3(imgRes.pixelSize.x, imgRes.pixelSize.y, 0.0f);
		mCharacterSpriteObj = UnityEngine.Object.Instantiate(Resources.Load("Cards/BlankSprite")) as GameObject;
		if (null != mCharacterSpriteObj)
		{
			mCharacterSprite = mCharacterSpriteObj.GetComponent<EffectSprite>();
			if (null != mCharacterSprite)
			{
				mCharacterSprite.InitSprite(null, mSpriteSize);
				mCharacterSprite.SetSpriteTexture(anim.mFrameRes[0].Group, anim.mFrameRes[0].Element);
				mCharacterSprite.SetSoundMgr(mSoundMgr);
			}
		}

		mCharacterSprite.SetColor(Color.clear);

		// A nonzero id sits 10 design pixels in with z 1, and id 0 sits 200 in with z -1; half the
		// sprite size is added on both axes. At 960 wide with a 100x150 frame, a nonzero id gives
		// (60, 75, 1).
		if (mNpcId > 0)
		{
			mCharacterSprite.transform.localPosition = new Vector3(GetScreenScale(10.0f) + mSpriteSize.x / 2.0f, mSpriteSize.y / 2.0f, 1.0f);
		}
		else
		{
			mCharacterSprite.transform.localPosition = new Vector3(GetScreenScale(200.0f) + mSpriteSize.x / 2.0f, mSpriteSize.y / 2.0f, -1.0f);
		}
		mCharacterSprite.SetLocal();
	}

	/// <summary>
	/// Resets the state to Init but leaves HP and mCurFrameIdx as they were.
	/// </summary>
	public void CleanUp()
	{
		if (null != mCharacterSpriteObj)
		{	
			UnityEngine.GameObject.Destroy(mCharacterSpriteObj);
			mCharacterSpriteObj = null;
			mCharacterSprite = null;
		}

		if (null != mEnergyEffectObj)
		{	
			UnityEngine.GameObject.Destroy(mEnergyEffectObj);
			mEnergyEffectObj = null;
		}

		mAnimation = null;

		mCurState = MECharacterState.MECharacter_Init;
	}

	public void Update()
	{	
		// Null before Init finds frames and after CleanUp.
		if (null == mAnimation)
		{
			return;
		}
		if (mCurState == MECharacterState.MECharacter_Attack)
		{
			mfFrameTimePast += Time.deltaTime;
			// transform attack state
			if (mCurFrameIdx < mAnimation.mFrameRes.Count - 1)
			{
				// Moves at most one frame per call and zeroes the timer instead of subtracting, so
				// leftover time is dropped; with frametime 0.1, a 0.15 s frame moves one frame and
				// loses 0.05.
				if (mfFrameTimePast >= mAnimation.frametime)
				{
					++mCurFrameIdx;
					MGUIElements.MImageDisplay imgRes = MGUIManager.Instance.GetWindowRes(mAnimation.mFrameRes[mCurFrameIdx].Group, mAnimation.mFrameRes[mCurFrameIdx].Element);
					// If the lookup fails, the index still advances and the previous texture
					// stays.
					if (null != imgRes)
					{
						mCharacterSprite.SetSpriteTexture(imgRes);
					}
					mfFrameTimePast = 0.0f;
				}
			}
			else if (null == mEnergyEffectObj && mNpcId > 0)
			{
				// Reached once the last frame shows; the null check spawns the effect only once
				// per attack. It sits at the sprite's width on x and 30 scaled design pixels above
				// the sprite's mid-height on y.
				Vector3 enpos = new Vector3(mSpriteSize.x, mSpriteSize.y / 2.0f + GetScreenScale(30.0f), 0.0f);
				mEnergyEffectObj = UnityEngine.Object.Instantiate(Resources.Load("Effect/WinCardEnergy"), enpos, Quaternion.Euler(0, 0, 0)) as GameObject;
			}
		}
		else if (MECharacterState.MECharacter_Init == mCurState)
		{
			// in init state
			if (0 != mCurFrameIdx && mAnimation.mFrameRes.Count > 0)
			{
				// After RestoreAnim the index is still nonzero, so this runs once to show frame 0
				// again; later calls skip it.
				mCurFrameIdx = 0;	
				MGUIElements.MImageDisplay imgRes = MGUIManager.Instance.GetWindowRes(mAnimation.mFrameRes[mCurFrameIdx].Group, mAnimation.mFrameRes[mCurFrameIdx].Element);
				if (null != imgRes)
				{
					mCharacterSprite.SetSpriteTexture(imgRes);
				}
				mfFrameTimePast = 0.0f;
			}
		}
	}

	public void TakeDamage(float fDamage)
	{
		// HP is clamped at 0, but each lethal call, even when HP is already 0, replays the death
		// animation and the sound.
		mfHP -= fDamage;
		if (mfHP <= 0.0f)
		{
			mfHP = 0.0f;
			PlayDead();
			mSoundMgr.PlaySound("neigong_attk", false);
		}
	}

	public void PlayAttackAnim()
	{
		// Restarts from frame 0 with a fresh timer; Update then does the advancing.
		mCurState = MECharacterState.MECharacter_Attack;
		mCurFrameIdx = 0;
		mfFrameTimePast = 0.0f;
	}

	public void RestoreAnim()
	{
		// Back to Init, so Update shows frame 0 again; any energy effect is removed.
		mCurState = MECharacterState.MECharacter_Init;
		if (null != mEnergyEffectObj)
		{	
			UnityEngine.GameObject.Destroy(mEnergyEffectObj);
			mEnergyEffectObj = null;
		}
	}

	/// <summary>
	/// Sets current and max HP to the same value without changing state.
	/// </summary>
	public void RestoreHP(float hpMax)
	{
		mfHP = hpMax;
		mfHPMax = hpMax;
	}

	public void PlayDead()
	{
		mCurState = MECharacterState.MECharacter_Dead;
		// The effect only exists after a finished attack with a nonzero id, so this picks the
		// death animation for that case.
		if (null != mEnergyEffectObj)
		{	
			UnityEngine.GameObject.Destroy(mEnergyEffectObj);
			mEnergyEffectObj = null;
			mCharacterSprite.PlaySpriteAnim("neigongenemydead");
		}
		else
		{
			mCharacterSprite.PlaySpriteAnim("carddead");
		}
	}

	public void PlayNGAttack()
	{
		mCharacterSprite.PlaySpriteAnim("neigongattack");
	}

	public void PlayNGDodge()
	{
		mCharacterSprite.PlaySpriteAnim("neigongdodge");
	}

	public bool IsPlaying()
	{
		return mCharacterSprite.IsPlaying();
	}

	public void MoveIn()
	{
		if (null == mCharacterSprite)
		{
			return;
		}
		// Matches Init's placement: nonzero ids use the left move-in animation.
		if (mNpcId > 0)
		{
			mCharacterSprite.PlaySpriteAnim("moveinleft");
		}
		else
		{
			mCharacterSprite.PlaySpriteAnim("moveinright");
		}
	}
}
