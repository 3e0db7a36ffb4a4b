/*
 * Provides panels that slide horizontally and panels that fade out. HorizontalMovablePanel moves
 * its x linearly between mHidePosX and mFixedPosX over mAnimTime seconds, and advances the slide
 * inside OnDraw. One subclass adds vertical drag scrolling of a single content window, with
 * inertia, spring-back and arrow hints. The three fadable classes share one timer: StartFadeOut
 * arms a countdown and then a fade, OnDraw runs it down, IsFadeOut reports the end, and
 * RestoreFade disarms it and resets alpha through the FadeChildren hook.
 */
using UnityEngine;

namespace MGUIElements
{
	public class HorizontalMovablePanel : MWindowGame
	{
		protected enum EAnimState
		{
			EAnim_None,
			EAnim_MoveIn,
			EAnim_MoveOut
		}

		/// <summary>
		/// Seconds elapsed in the current slide; MoveIn and MoveOut reset it to 0.
		/// </summary>
		private float mCurAnimTime;
		protected float mAnimTime = 0.6f;
		/// <summary>
		/// Shown position; mHidePosX is the x of the hidden position. They stay 0 unless a subclass
		/// assigns them.
		/// </summary>
		protected float mFixedPosX;
		protected float mFixedPosY;
		protected float mHidePosX;
		protected EAnimState mAnimState;

		public HorizontalMovablePanel()
		{
		}
		
		public float Width
		{
			get { return mRect.width; }
		}
		
		public float Height
		{
			get { return mRect.height; }
		}

		public bool IsMoving()
		{
			return (mAnimState != EAnimState.EAnim_None);
		}

		public bool IsHideing()
		{
			// This is an exact float comparison, so it is true only once a slide-out has snapped
			// to mHidePosX or the position was set exactly there.
			return mScreenPos.x == mHidePosX;
		}

		public virtual void MoveIn()
		{
			mAnimState = EAnimState.EAnim_MoveIn;
			// Restarting at 0 means a slide-in always starts from mHidePosX, even if a slide-out
			// was halfway through.
			mCurAnimTime = 0.0f;
		}

		public void MoveOut()
		{
			mAnimState = EAnimState.EAnim_MoveOut;
			mCurAnimTime = 0.0f;
		}

		public override void OnDraw()
		{
			if (mAnimState == EAnimState.EAnim_MoveIn)
			{
				mCurAnimTime += Time.deltaTime;
				float posX = 0.0f;

				if (mCurAnimTime >= mAnimTime)
				{
					posX = mFixedPosX;
					mAnimState = EAnimState.EAnim_None;
				}
				else
				{
					// Example: with hide -300, fixed 0, mAnimTime 0.6 and elapsed 0.3, x = -300 +
					// 300 * 0.3 / 0.6 = -150.
					posX = mHidePosX + (mFixedPosX - mHidePosX) * mCurAnimTime / mAnimTime;
				}

				Vector3 posV3 = new Vector3(posX, mFixedPosY, 0.0f);
				// The SetScreenPos inherited from MWindowGame moves the rect and the children
				// together.
				SetScreenPos(posV3);
			}
			else if (mAnimState == EAnimState.EAnim_MoveOut)
			{
				mCurAnimTime += Time.deltaTime;
				float posX = 0.0f;

				if (mCurAnimTime >= mAnimTime)
				{
					posX = mHidePosX;
					mAnimState = EAnimState.EAnim_None;
				}
				else
				{
					posX = mFixedPosX + (mHidePosX - mFixedPosX) * mCurAnimTime / mAnimTime;
				}

				Vector3 posV3 = new Vector3(posX, mFixedPosY, 0.0f);
				SetScreenPos(posV3);
			}

			// The position is updated before drawing, so this frame draws at the new x.
			base.OnDraw();
		}
	}

	public class HorizontalMoveVerticalScrollPanel : HorizontalMovablePanel
	{
		protected CtrlVerticalScrollArrow mArrowUp;
		protected CtrlVerticalScrollArrow mArrowDown;
		/// <summary>
		/// This is the content window that scrolls vertically inside this panel. The spring-back
		/// branch of OnUpdateScroll requires it to be non-null.
		/// </summary>
		protected MWindow mMovableWin;
		protected float mMovableWinVel;
		protected bool mbMoving;
		protected float mMovableWinBounceBackVel;

		public HorizontalMoveVerticalScrollPanel()
		{
		}

		/// <summary>
		/// Bounce speed grows by half the screen width per second on each call. Example:
		/// Screen.width 1000 and a reset speed of 300 become 310 after dt 0.02, which moves the
		/// content 6.2 px.
		/// </summary>
		protected float GetReBounceBackVel(float deltaTime)
		{
			mMovableWinBounceBackVel += Screen.width * 0.5f * deltaTime;
			return mMovableWinBounceBackVel;
		}

		protected void MoveMovableWin(float deltaY)
		{
			if (mMovableWin == null)
			{
				return;
			}

			float win_y = mMovableWin.mRect.y + deltaY;

			// The move is accepted only if the top stays above 10% of the panel height and the
			// bottom still reaches 90% of it. Example: panel height 500 and content height 1000
			// allow y in [-550, 50). A move outside that range is dropped whole, not clamped.
			if (win_y < mRect.height * 0.1f && (win_y + mMovableWin.mRect.height) >= 0.9f * mRect.height)
			{
				mMovableWin.mRect.y = win_y;
				mMovableWin.SetScreenPos(mScreenPos);
			}
		}

		public override bool OnMouseMove(Vector2 delta)
		{
			Vector3 point = new Vector3(Event.current.mousePosition.x, Event.current.mousePosition.y, 0);

			if (Contains(point))
			{
				MoveMovableWin(delta.y);
				// The drag speed in px/s drives inertia after release. Example: delta 5 over dt
				// 0.02 gives 250.
				mMovableWinVel = delta.y / Time.deltaTime;
				mbMoving = true;
			}

			// Each drag event resets the spring-back speed, whether or not the pointer is inside
			// the panel.
			mMovableWinBounceBackVel = Screen.width * 0.3f;

			return true;
		}

		public virtual void OnMouseBtnUp()
		{
			mbMoving = false;
		}

		/// <summary>
		/// The down arrow shows while the content's bottom is below the panel's bottom, and the up
		/// arrow shows while its top is above the panel's top. Each arrow is created once and added
		/// to mChildren; after that it is only shown or hidden, and its position is never reset.
		/// </summary>
		protected void UpdateArrow()
		{
			if (mMovableWin != null)
			{
				if (mMovableWin.mRect.y + mMovableWin.mRect.height > mRect.height)
				{
					if (mArrowDown == null)
					{
						mArrowDown = new CtrlVerticalScrollArrow(mRect.width, "WindowLayouts/UIScrollDown");   
						mArrowDown.mRect.x = (mRect.width - mArrowDown.mRect.width) / 2.0f;
						mArrowDown.mRect.y = mRect.height - mArrowDown.mRect.height;
						mChildren.Add(mArrowDown);
					}

					mArrowDown.Show(true);
				}
				else if (mArrowDown != null)
				{
					mArrowDown.Show(false);
				}

				if (mMovableWin.mRect.y < 0)
				{
					if (mArrowUp == null)
					{
						mArrowUp = new CtrlVerticalScrollArrow(mRect.width, "WindowLayouts/UIScrollUp");   
						mArrowUp.mRect.x = (mRect.width - mArrowUp.mRect.width) / 2.0f;
						mArrowUp.mRect.y = 0;
						mChildren.Add(mArrowUp);
					}

					mArrowUp.Show(true);
				}
				else if (mArrowUp != null)
				{
					mArrowUp.Show(false);
				}
			}
		}

		public virtual void OnUpdateScroll()
		{
			if (!mbMouseMove)
			{
				// Inertia moves the content by vel*dt and cuts vel by 10% per call. Example: 250,
				// 225, 202.5 and so on, until it drops under 60 px/s and is zeroed.
				if (Mathf.Abs(mMovableWinVel) > 60.0f)
				{
					float velDeltaY = mMovableWinVel * Time.deltaTime;
					MoveMovableWin(velDeltaY);
					mMovableWinVel *= 0.9f;

					if (Mathf.Abs(mMovableWinVel) < 60.0f)
					{
						mMovableWinVel = 0.0f;
					}
				}
				else
				{
					// With no inertia left, a gap above the content is pulled back so the top sits
					// at 0. Content scrolled too far up is pushed down until its bottom meets the
					// panel's bottom.
					if (mMovableWin.mRect.y > 0)
					{
						float newWinY = GetReBounceBackVel(Time.deltaTime) * Time.deltaTime;
						mMovableWin.mRect.y -= newWinY;
					

						if (mMovableWin.mRect.y < 0)
						{
							mMovableWin.mRect.y = 0;
						}

						mMovableWin.SetScreenPos(mScreenPos);
					}
					else if (mMovableWin.mRect.y < 0 && (mMovableWin.mRect.y + mMovableWin.mRect.height) < mRect.height)
					{
						float newWinY = GetReBounceBackVel(Time.deltaTime) * Time.deltaTime;
						mMovableWin.mRect.y += newWinY;
				

						if ((mMovableWin.mRect.y + mMovableWin.mRect.height) > mRect.height)
						{
							mMovableWin.mRect.y = mRect.height - mMovableWin.mRect.height;
						}

						mMovableWin.SetScreenPos(mScreenPos);
					}
				}
			}

			// Arrows are refreshed on every call, even while dragging.
			UpdateArrow();
		}

		public override void OnInput()
		{
			if (!mbShow)
			{
				return;
			}

			if (Event.current.type == EventType.Used)
			{
				return;
			}

			// While the mouse-move flag is set, children get no input and only base handling runs,
			// so a drag over a button does not press it.
			if (!mbMouseMove)
			{
				foreach (MWindow window in mChildren)
				{
					window.OnInput();

					if (Event.current.type == EventType.Used)
					{
						return;
					}
				}
			}

			BaseOnInput();
		}
	}

	public class HorizontalMoveFadablePanel : HorizontalMovablePanel
	{
		protected bool mbFadeing = false;
		protected float mCurFadeTime = 0.0f;
		protected float mCurCountDown = 0.0f;
		public float mFadeTime = 2.0f;
		public float mCountDownTime = 3.0f;

		public HorizontalMoveFadablePanel()
		{
		}

		public bool IsFading
		{
			get { return mbFadeing; }
		}

		protected virtual void FadeChildren(float alpha)
		{}

		/// <summary>
		/// Example: with mCountDownTime 3 and mFadeTime 2, nothing changes for 3 s, then alpha
		/// falls from 1 to 0 over 2 s.
		/// </summary>
		public void StartFadeOut()
		{
			mbFadeing = true;
			mCurFadeTime = mFadeTime;
			mCurCountDown = mCountDownTime;
		}

		public bool IsFadeOut()
		{
			// This is true only after StartFadeOut and once the fade time has run out.
			if (mbFadeing && mCurFadeTime <= 0.0f)
			{
				return true;
			}

			return false;
		}

		public void RestoreFade()
		{
			// This stops the timer but leaves mCurFadeTime and mCurCountDown as they were; the
			// next StartFadeOut resets them.
			mbFadeing = false;
			FadeChildren(1.0f);
		}

		public override void OnDraw()
		{
			Color oldc = GUI.color;

			if (mbFadeing)
			{
				if (mCurCountDown > 0.0f)
				{
					mCurCountDown -= Time.deltaTime;
				}
				else
				{
					mCurCountDown = 0.0f;

					if (mCurFadeTime >= 0.0f)
					{
						mCurFadeTime -= Time.deltaTime;
						Color newc = GUI.color;
						// The final step can push mCurFadeTime just below 0, giving a slightly
						// negative alpha once. Example: 0.01 - 0.02 = -0.01, so alpha is -0.005.
						// The next call then sets it to 0. Here alpha reaches the children only
						// through FadeChildren, and GUI.color is not changed.
						newc.a = mCurFadeTime / mFadeTime;
						FadeChildren(newc.a);
					}
					else
					{
						mCurFadeTime = 0.0f;
					}
				}
			}

			base.OnDraw();
			GUI.color = oldc;
		}
	}

	public class MWinFadablePanel : MWindowPanel
	{
		protected bool mbFadeing = false;
		/// <summary>
		/// Becomes true on the first OnDraw; nothing shown here resets it.
		/// </summary>
		protected bool mbActive = false;
		protected float mCurFadeTime = 0.0f;
		protected float mCurCountDown = 0.0f;
		public float mFadeTime = 2.0f;
		public float mCountDownTime = 3.0f;

		public MWinFadablePanel()
		{
		}

		public bool IsFading
		{
			get { return mbFadeing; }
		}

		public bool IsActive
		{
			get { return mbActive; }
		}

		public float TimeLeft
		{
			get
			{
				if (mbFadeing)
				{
					// During a fade this is the time remaining. Before StartFadeOut it is the full
					// span, for example 3 + 2 = 5 s.
					return mCurCountDown + mCurFadeTime;
				}

				return mCountDownTime + mFadeTime;
			}
		}

		protected virtual void FadeChildren(float alpha)
		{}

		public void StartFadeOut()
		{
			mbFadeing = true;
			mCurFadeTime = mFadeTime;
			mCurCountDown = mCountDownTime;
		}

		public bool IsFadeOut()
		{
			if (mbFadeing && mCurFadeTime <= 0.0f)
			{
				return true;
			}

			return false;
		}

		public void RestoreFade()
		{
			mbFadeing = false;
			FadeChildren(1.0f);
		}

		public override void OnDraw()
		{
			mbActive = true;
			Color oldc = GUI.color;

			if (mbFadeing)
			{
				if (mCurCountDown > 0.0f)
				{
					mCurCountDown -= Time.deltaTime;
				}
				else
				{
					mCurCountDown = 0.0f;

					if (mCurFadeTime >= 0.0f)
					{
						mCurFadeTime -= Time.deltaTime;
						Color newc = GUI.color;
						newc.a = mCurFadeTime / mFadeTime;
						FadeChildren(newc.a);
						// Unlike HorizontalMoveFadablePanel, this class also tints GUI.color, so
						// the base draw fades as well. The color is restored after drawing.
						GUI.color = newc;
					}
					else
					{
						mCurFadeTime = 0.0f;
					}
				}
			}

			base.OnDraw();
			GUI.color = oldc;
		}
	}

	public class MWinFadableGame: MWindowGame
	{
		protected bool mbFadeing = false;
		protected float mCurFadeTime = 0.0f;
		protected float mCurCountDown = 0.0f;
		public float mFadeTime = 2.0f;
		public float mCountDownTime = 3.0f;

		public MWinFadableGame()
		{
		}

		public bool IsFading
		{
			get { return mbFadeing; }
		}

		protected virtual void FadeChildren(float alpha)
		{}

		public void StartFadeOut()
		{
			mbFadeing = true;
			mCurFadeTime = mFadeTime;
			mCurCountDown = mCountDownTime;
		}

		public bool IsFadeOut()
		{
			if (mbFadeing && mCurFadeTime <= 0.0f)
			{
				return true;
			}

			return false;
		}

		public void RestoreFade()
		{
			mbFadeing = false;
			FadeChildren(1.0f);
		}

		public override void OnDraw()
		{
			Color oldc = GUI.color;

			if (mbFadeing)
			{
				if (mCurCountDown > 0.0f)
				{
					mCurCountDown -= Time.deltaTime;
				}
				else
				{
					mCurCountDown = 0.0f;

					if (mCurFadeTime >= 0.0f)
					{
						mCurFadeTime -= Time.deltaTime;
						Color newc = GUI.color;
						newc.a = mCurFadeTime / mFadeTime;
						FadeChildren(newc.a);
						// As in MWinFadablePanel, GUI.color carries the fading alpha through the
						// base draw and is restored afterwards.
						GUI.color = newc;
					}
					else
					{
						mCurFadeTime = 0.0f;
					}
				}
			}

			base.OnDraw();
			GUI.color = oldc;
		}
	}
}
