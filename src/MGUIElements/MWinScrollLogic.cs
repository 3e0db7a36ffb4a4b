/*
 * Provides scroll controls and their arrow hints. The two arrow classes load a layout from
 * Resources, shrink to fit the scroll control while keeping their aspect ratio, and pulse their
 * alpha. MWinVirticalScrollCtrl and MWinHorizonScrollCtrl move one content window, mMovableWin,
 * inside their rect by dragging, keep it moving with decaying inertia after release, and show
 * arrows while the content extends past an edge. Only the vertical control springs the content
 * back into place. In each OnDraw the scroll update runs before drawing; MWinVirticalScrollGame
 * adds loading and direct positioning.
 */
using System.Xml;
using UnityEngine;

namespace MGUIElements
{
	public class CtrlVerticalScrollArrow : MWindowGameCtrl
	{
		protected float mfCurAlpha = 1.0f;
		protected float mfCurDirection = 1.0f;

		public CtrlVerticalScrollArrow(float scroll_w, string path)
		{
			// Load runs first so the layout's rect is known before scaling. Example: a 200x50
			// arrow with scroll_w 100 becomes 100x25.
			Load(path);

			if (mRect.width > scroll_w)
			{
				mRect.height = scroll_w * mRect.height / mRect.width;
				mRect.width = scroll_w;
			}
		}

		public override void OnDraw()
		{
			if (!mbShow)
			{
				return;
			}

			// Alpha moves back and forth between 0 and 1 at 1 per second. Since the direction
			// flips only after a step, it can pass 1 or 0 by up to one frame's dt.
			if(mfCurAlpha >= 1.0f)
			{
				mfCurDirection = -1.0f;
			}
			else if(mfCurAlpha <= 0)
			{
				mfCurDirection = 1.0f;
			}

			mfCurAlpha += mfCurDirection * Time.deltaTime;
			Color oldv = GUI.color;
			Color newv = GUI.color;
			newv.a = mfCurAlpha;
			GUI.color = newv;
			// The base draw uses the pulsing alpha, and the old color is restored so siblings are
			// unaffected.
			base.OnDraw();
			GUI.color = oldv;
		}
	}

	public class CtrlHorizonScrollArrow : MWindowGameCtrl
	{
		protected float mfCurAlpha = 1.0f;
		protected float mfCurDirection = 1.0f;

		public CtrlHorizonScrollArrow(float scroll_h, string path)
		{
			Load(path);

			// This is the same fit as the vertical arrow, but scaled by height. Example: 40x80
			// with scroll_h 40 becomes 20x40.
			if (mRect.height > scroll_h)
			{
				mRect.width = scroll_h * mRect.width / mRect.height;
				mRect.height = scroll_h;
			}
		}

		public override void OnDraw()
		{
			if (!mbShow)
			{
				return;
			}

			if(mfCurAlpha >= 1.0f)
			{
				mfCurDirection = -1.0f;
			}
			else if(mfCurAlpha <= 0)
			{
				mfCurDirection = 1.0f;
			}

			mfCurAlpha += mfCurDirection * Time.deltaTime;
			Color oldv = GUI.color;
			Color newv = GUI.color;
			newv.a = mfCurAlpha;
			GUI.color = newv;
			base.OnDraw();
			GUI.color = oldv;
		}
	}

	public class MWinVirticalScrollCtrl : MWinGroup
	{
		protected CtrlVerticalScrollArrow mArrowUp;
		protected CtrlVerticalScrollArrow mArrowDown;
		protected MWindow mMovableWin;
		protected float mMovableWinVel;
		protected float mMovableWinBounceBackVel;

		public MWinVirticalScrollCtrl()
		{
		}

		protected float GetReBounceBackVel(float deltaTime)
		{
			mMovableWinBounceBackVel += Screen.width * 0.5f * deltaTime;
			return mMovableWinBounceBackVel;
		}

		protected virtual void MoveMovableWin(float deltaY)
		{
			if (mMovableWin == null)
			{
				return;
			}

			float win_y = mMovableWin.mRect.y + deltaY;

			// This is the same 10% overscroll rule as HorizontalMoveVerticalScrollPanel; it is
			// virtual so subclasses can change the limits.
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
				mMovableWinVel = delta.y / Time.deltaTime;
			}

			mMovableWinBounceBackVel = Screen.width * 0.3f;

			return true;
		}

		/// <summary>
		/// Unlike the panel version, this re-centres the arrows on every call, so they follow later
		/// changes to mRect. Their size is still fixed when they are created.
		/// </summary>
		public void UpdateArrow()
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

					mArrowDown.mRect.x = (mRect.width - mArrowDown.mRect.width) / 2.0f;
					mArrowDown.mRect.y = mRect.height - mArrowDown.mRect.height;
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

					mArrowUp.mRect.x = (mRect.width - mArrowUp.mRect.width) / 2.0f;
					mArrowUp.mRect.y = 0;
					mArrowUp.Show(true);
				}
				else if (mArrowUp != null)
				{
					mArrowUp.Show(false);
				}
			}
		}

		/// <summary>
		/// Inertia and spring-back match HorizontalMoveVerticalScrollPanel. The spring-back branch
		/// requires mMovableWin to be non-null. Arrows are updated by OnDraw, not here.
		/// </summary>
		public virtual void OnUpdateScroll()
		{
			if (!mbMouseMove)
			{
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
		}

		public override void OnDraw()
		{
			// The scroll update and arrow update come before the base draw, so each frame shows
			// the new position.
			OnUpdateScroll();
			UpdateArrow();
			base.OnDraw();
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

			// While the mouse-move flag is set, children are skipped so a drag does not trigger
			// them.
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

	public class MWinHorizonScrollCtrl : MWinGroup
	{
		protected float mMovableWinVel;
		protected MWindow mMovableWin;
		protected CtrlHorizonScrollArrow mArrowLeft;
		protected CtrlHorizonScrollArrow mArrowRight;

		public MWinHorizonScrollCtrl()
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

		protected virtual void MoveMovableWin(float deltaX)
		{
			if (mMovableWin == null)
			{
				return;
			}

			float win_X = mMovableWin.mRect.x + deltaX;

			// A move is accepted while the left edge stays below 0 and the right edge still
			// reaches the control's width. Example: width 300 and content 900 allow x in [-600,
			// 0). A move past 0 snaps to 0. Other moves, including landing exactly on 0, are
			// dropped.
			if (win_X < 0 && (win_X + mMovableWin.mRect.width) >= mRect.width)
			{
				mMovableWin.mRect.x = win_X;
				mMovableWin.SetScreenPos(mScreenPos);
			}
			else if (win_X > 0)
			{
				mMovableWin.mRect.x = 0;
				mMovableWin.SetScreenPos(mScreenPos);
			}
		}

		public override bool OnMouseMove(Vector2 delta)
		{
			Vector3 point = new Vector3(Event.current.mousePosition.x, Event.current.mousePosition.y, 0);

			if (Contains(point))
			{
				MoveMovableWin(delta.x);
				mMovableWinVel = delta.x / Time.deltaTime;
			}

			// Unlike the vertical control, there is no spring-back speed to reset here.
			return true;
		}

		protected void UpdateArrow()
		{
			if (mMovableWin != null)
			{
				// The right arrow shows while the content's right edge is beyond the control's
				// width, and the left arrow while its left edge is below 0.
				if (mMovableWin.mRect.x + mMovableWin.mRect.width > mRect.width)
				{
					if (mArrowRight == null)
					{
						mArrowRight = new CtrlHorizonScrollArrow(mRect.height, "WindowLayouts/UIScrollRight");   
						mArrowRight.mRect.x = mRect.width - mArrowRight.mRect.width;
						mArrowRight.mRect.y = (mRect.height - mArrowRight.mRect.height) / 2.0f;
						mChildren.Add(mArrowRight);
					}

					mArrowRight.Show(true);
				}
				else if (mArrowRight != null)
				{
					mArrowRight.Show(false);
				}

				if (mMovableWin.mRect.x < 0)
				{
					if (mArrowLeft == null)
					{
						mArrowLeft = new CtrlHorizonScrollArrow(mRect.height, "WindowLayouts/UIScrollLeft");   
						mArrowLeft.mRect.x = 0;
						mArrowLeft.mRect.y = (mRect.height - mArrowLeft.mRect.height) / 2.0f;
						mChildren.Add(mArrowLeft);
					}

					mArrowLeft.Show(true);
				}
				else if (mArrowLeft != null)
				{
					mArrowLeft.Show(false);
				}
			}
		}

		public virtual void OnUpdateScroll()
		{
			// This uses the same inertia as the vertical control, on x: a 10% decay per call and a
			// stop under 60 px/s. There is no spring-back.
			if (!mbMouseMove && Mathf.Abs(mMovableWinVel) > 60.0f)
			{
				float velDeltaY = mMovableWinVel * Time.deltaTime;
				MoveMovableWin(velDeltaY);
				mMovableWinVel *= 0.9f;

				if (Mathf.Abs(mMovableWinVel) < 60.0f)
				{
					mMovableWinVel = 0;
				}
			}

			UpdateArrow();
		}

		public override void OnDraw()
		{
			OnUpdateScroll();
			base.OnDraw();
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

			// Events outside the rect are ignored, except MouseUp, so a drag released outside
			// still reaches the base handling.
			if (!Contains(Event.current.mousePosition) && Event.current.type != EventType.MouseUp)
			{
				return;
			}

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

	public class MWinVirticalScrollGame : MWinVirticalScrollCtrl
	{
		public MWinVirticalScrollGame()
		{
		}

		public override void SetScreenPos(Vector3 Pos)
		{
			// Like MWindowGame, this sets the rect origin directly from Pos instead of calling the
			// base SetScreenPos.
			mRect.x = Pos.x;
			mRect.y = Pos.y;
			mScreenPos = Pos;

			foreach (MWindow window in mChildren)
			{
				window.SetScreenPos(mScreenPos);
			}
		}

		public void Load(string resPath)
		{
			// A missing or non-text resource gives null here, and oAsset.text then throws.
			TextAsset oAsset = Resources.Load(resPath) as TextAsset;
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(oAsset.text);
			XmlNode layoutNode = doc.SelectSingleNode("Window_Layout");
			XmlNode win = layoutNode.SelectSingleNode("Window");

			InitLayout(win);
		}
	}
}
