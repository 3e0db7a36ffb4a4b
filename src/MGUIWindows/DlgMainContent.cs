/*
 * A vertical main-menu list. The constructor stacks a card formation, a team status panel, the
 * next-quest button and one image per GUI_MainBanner element, centring each in the given width;
 * the total becomes the window height. The position set from outside becomes mMaxY, the top rest
 * position. Drags and decaying flings scroll the list within limits, and after release it springs
 * back toward the top rest or the screen bottom at increasing speed. Arrows appear while content
 * extends past either edge, and children get input only when no drag is in progress.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using MGUIElements;
using UnityEngine;

namespace MGUIWindows
{
	public class DlgMainContent : MWindowGame
	{
		public CtrlMainCardFromation mCardFormation;
		public CtrlOperaterTeamStatus mMainSatus;
		private CtrlMainNextQuestBtn mNextQuest;
						
		/// <summary>
		/// The resting top y, taken from the last external SetScreenPos. Scrolling calls
		/// base.SetScreenPos, so scrolling leaves this value unchanged.
		/// </summary>
		private float mMaxY;		
		private float mWinListVel = 0;
		/// <summary>
		/// Spring-back speed in px/s. Each drag resets it to 30% of the screen width, and it grows
		/// while the spring-back runs.
		/// </summary>
		private float mMovableWinBounceBackVel = 0.0f;
		
		protected CtrlVerticalScrollArrow mArrowUp;
		protected CtrlVerticalScrollArrow mArrowDown;
		
		public DlgMainContent( float width )
		{
			mRect.width = width;

			// curY is the running bottom edge. It starts with a 6-px scaled margin; each child is
			// placed at curY, and curY then grows by that child's height.
			float curY = GetScreenScale( 6 );
			mCardFormation = new CtrlMainCardFromation();
			mCardFormation.mRect.x = ( width - mCardFormation.mRect.width ) / 2;
			mCardFormation.mRect.y = curY;
			mChildren.Add( mCardFormation );
			curY += mCardFormation.mRect.height;
			
			mMainSatus = new CtrlOperaterTeamStatus();
			mMainSatus.mRect.x = ( width - mMainSatus.mRect.width ) / 2;
			mMainSatus.mRect.y = curY;
			mChildren.Add( mMainSatus );
			curY += mMainSatus.mRect.height;
			curY += GetScreenScale( 5 );
			
			mNextQuest = new CtrlMainNextQuestBtn();
			mNextQuest.mRect.x = ( width - mNextQuest.mRect.width ) / 2;
			mNextQuest.mRect.y = curY;
			mChildren.Add( mNextQuest );
			curY += mNextQuest.mRect.height;
			
			// append banner control
			AppendBanners( width,  ref curY );
			
			mRect.height = curY;
		}

		/// <summary>
		/// height is both input and output, so the banners continue the stack with a 5-px scaled
		/// gap before each one. A group without a texture path adds nothing.
		/// </summary>
		public void AppendBanners( float width , ref float height )
		{
			MImageGroup imgElementGroup = MGUIManager.Instance.GetImageGroup( "GUI_MainBanner" );
			if (imgElementGroup.sTexPath != null)
			{
				foreach( KeyValuePair<string , MImageElement> pair in imgElementGroup.mDictElements )
				{
					height += GetScreenScale( 5 );

					MWinImage winImg = new MWinImage();
					// The size comes from the element's pixel size through GetScreenScale.
					winImg.mRect.width = GetScreenScale( pair.Value.pixelSize.x );
					winImg.mRect.height = GetScreenScale( pair.Value.pixelSize.y );
					winImg.mRect.x = ( width - winImg.mRect.width ) / 2;
					winImg.mRect.y = height;
					winImg.InitImage( "GUI_MainBanner" , pair.Value.Name );
					mChildren.Add( winImg );

					height += winImg.mRect.height;
				}
			}
		}


		public override void SetScreenPos(Vector3 Pos)
		{
			mMaxY = Pos.y;

			base.SetScreenPos(Pos);
		}
		
		void MoveWinList( float deltaY )
		{
			float newY = mRect.y + deltaY;
			// The list may move down to 10% of its height past the top rest, and up while its
			// bottom stays at or below 90% of the screen height. A step outside these limits is
			// dropped, not clamped; for example, with height 2000 and mMaxY 0, y must stay under
			// 200.
			if( newY < mMaxY + 0.1f * mRect.height &&
				newY + mRect.height >= 0.9f * Screen.height )
			{
				// Calls the base directly so mMaxY is not overwritten.
				mScreenPos.y = newY;
				base.SetScreenPos(mScreenPos);
			}
		}
		
		public override bool OnMouseMove(Vector2 delta)
		{
			Vector3 mousePos = new Vector3(Event.current.mousePosition.x, Event.current.mousePosition.y, 0);
			if( Contains( mousePos ) )
			{
				MoveWinList( delta.y );

				// Fling velocity in px/s, recorded only while the pointer is inside.
				mWinListVel = delta.y / Time.deltaTime;
			}
			// Every drag resets the spring-back, so each release starts it slowly again.
			mMovableWinBounceBackVel = Screen.width * 0.3f;
			
			return true;
		}

		protected float GetReBounceBackVel( float deltaTime )
		{
			// The speed grows by half the screen width per second, each second. At width 1000 it
			// starts at 300 px/s and reaches 550 px/s after 0.5 s.
			mMovableWinBounceBackVel += Screen.width * 0.5f * deltaTime;
			return mMovableWinBounceBackVel;
		}
		
		public override void OnDraw()
		{
			if( !mbMouseMove )
			{
				// The fling runs first: it decays 10% per frame and stops below 60 px/s. The
				// spring-back waits until the fling has stopped.
				if( Mathf.Abs( mWinListVel ) > 60.0f )
				{
					float deltaY = mWinListVel * Time.deltaTime;
					MoveWinList( deltaY );

					mWinListVel *= 0.9f;
					if( Mathf.Abs( mWinListVel ) < 60.0f ) 
						mWinListVel = 0.0f;
				}
				else if( mRect.y > mMaxY )
				{
					// Pulled below the top rest: the list moves up and stops exactly at mMaxY.
					float deltaY = GetReBounceBackVel( Time.deltaTime ) * Time.deltaTime;
					mScreenPos.y -= deltaY;
					
					if( mScreenPos.y < mMaxY )
					{
						mScreenPos.y = mMaxY;
					}
					base.SetScreenPos(mScreenPos);
				}
				else if( mRect.y < mMaxY && mRect.y + mRect.height < Screen.height )
				{
					// Scrolled up with a gap under the content: the list moves down until its
					// bottom meets the screen bottom.
					float deltaY = GetReBounceBackVel( Time.deltaTime ) * Time.deltaTime;
					mScreenPos.y += deltaY;
					
					if( mScreenPos.y + mRect.height > Screen.height )
					{
						mScreenPos.y = Screen.height - mRect.height;
					}
					base.SetScreenPos(mScreenPos);				
				}				
			}
			
			UpdateArrow();

			base.OnDraw();
		}
		
		protected void UpdateArrow()
		{
			// The arrows are children positioned relative to this window, so subtracting mRect.y
			// pins the down arrow to the screen bottom while the list scrolls.
			if( mRect.y + mRect.height > Screen.height )
			{
				// Created on first need and reused afterwards; later frames only show or hide it.
				if( mArrowDown == null )
				{
					mArrowDown = new CtrlVerticalScrollArrow( mRect.width , "WindowLayouts/UIScrollDown" );
					mArrowDown.mRect.x = ( mRect.width - mArrowDown.mRect.width ) / 2;
					mArrowDown.mRect.y = Screen.height - mArrowDown.mRect.height - mRect.y;
					mChildren.Add( mArrowDown );
				}
				
				mArrowDown.Show( true );
				mArrowDown.mRect.y = Screen.height - mArrowDown.mRect.height - mRect.y;
			}
			else if( mArrowDown != null )
			{
				mArrowDown.Show( false );
			}
			
			if( mRect.y < mMaxY )
			{
				if( mArrowUp == null )
				{
					mArrowUp = new CtrlVerticalScrollArrow( mRect.width , "WindowLayouts/UIScrollUp" );
					mArrowUp.mRect.x = ( mRect.width - mArrowUp.mRect.width ) / 2;
					// Pinned at the top rest position in screen terms.
					mArrowUp.mRect.y = mMaxY - mRect.y;
					mChildren.Add( mArrowUp );
				}
				
				mArrowUp.Show( true );
				mArrowUp.mRect.y = mMaxY - mRect.y;
			}
			else if( mArrowUp != null )
			{
				mArrowUp.Show( false );
			}			
		}
				
		public override void OnInput()
		{
			if( !mbShow ) 
				return;
			if (Event.current.type == EventType.used) 
			{
				return;
			}		
			
			// Children get no input during a drag. The loop stops at the first child that uses the
			// event.
			if( !mbMouseMove )
			{
				foreach( MWindow win in mChildren )
				{
					win.OnInput();
					if (Event.current.type == EventType.used) 
					{
						return;
					}
				}			
			}
			
			// block window penetrate happenings.
			this.BaseOnInput();
		}			
	}
}
