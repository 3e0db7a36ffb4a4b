/*
 * A pannable, zoomable quest map. The constructor places one QuestMapIcon per opened map and
 * appends background pieces as icons reach further right. It then centres the view on a default
 * focus icon and records the base rects of itself and every child. In the normal state, drags and
 * decaying inertia pan the map within the screen. MoveMapIconToScreenPos runs a timed pan and
 * reports OnMapMoveDone when it ends. ZoomInMap and ZoomBackMap enter scaling states, which
 * UpdateScale animates over 0.5 s from the base rects, keeping the target icon anchored and fading
 * the others.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using CSNetBase;
using MGUIElements;
using UnityEngine;

namespace MGUIWindows
{
	public class DlgCardQuestMap : MWindowGame
	{
		public enum ECardQuestMapStatus
		{
			ECardQuestMap_Normal,
			ECardQuestMap_ScaleUp,
			ECardQuestMap_ScaleDown,
			ECardQuestMap_Scaled,
		};
		/// <summary>
		/// Normal allows panning. ScaleUp and ScaleDown are animated by UpdateScale. Scaled is the
		/// resting zoomed state, in which nothing pans until ZoomBackMap is called.
		/// </summary>
		private ECardQuestMapStatus mCurStatus;


		/// <summary>
		/// Seconds left in the current pan or scale animation. Both kinds share this field, so
		/// starting one replaces the other, and a mouse press zeroes it.
		/// </summary>
		private float mAnimTime;
		private Vector2 mInertiaMoveVel = Vector2.zero;              ///< inertia move velocity in pixel/seconds
		private Vector2 mAnimMoveVel = Vector2.zero;                 ///< animation class move velocity in pixel/seconds
		/// <summary>
		/// The icon targeted by a pan or zoom. It is cleared after OnMapMoveDone fires or when the
		/// zoom-out finishes.
		/// </summary>
		private QuestMapIcon mDestIcon;
		/// <summary>
		/// The icon to centre at start. An ENetMap_Next icon wins; otherwise the first
		/// ENetMap_Current icon is used.
		/// </summary>
		public QuestMapIcon mDefaultFocusIcon;
		
		
		/// <summary>
		/// The rightmost background piece. It starts as the layout's Map02 image and advances each
		/// time a piece is appended.
		/// </summary>
		private CtrlQuestMapPiece mMapBgPicece;
		Dictionary<uint, QuestMapIcon>  mDictMapIcon = new Dictionary<uint, QuestMapIcon>();

		public IDlgCardQuestMap mICardQuestMapCallback;
		
		private float mfScale = 1.0f;
		private float mfSrcScale = 1.0f;
		private float mfDestScale = 1.0f;
		/// <summary>
		/// The base rects and mChildBaseRect are index-aligned with mChildren, so the child list
		/// must not change after construction.
		/// </summary>
		private Rect mBaseRect;
		private List<Rect> mChildBaseRect = new List<Rect>();
		/// <summary>
		/// The target icon's screen position at zoom start. Each scale frame shifts the map so the
		/// icon stays at this position.
		/// </summary>
		Vector3 mScaleAnchor = Vector3.zero;
		
		public DlgCardQuestMap()
		{
			Load( "WindowLayouts/CardQuestMap" );
			
			foreach( CardMapInfo mapInfo in MSceneData.Instance.mUserMapInfo.MapList )
			{
                // Unopened maps get no icon and no mDictMapIcon entry, so later lookups by their
                // id do nothing.
                if( mapInfo.nMapStatus == (uint)ENetMapStatus.ENetMap_Not_Open )
                {
                    continue;
                }

                QuestMapIcon mapIcon = new QuestMapIcon(mapInfo);
				mapIcon.mRect.x = GetScreenScale( mapInfo.PosX );
				mapIcon.mRect.y = GetScreenScale( mapInfo.PosY );
				mapIcon.SetMapIcon( mapInfo.MapIconGroup , mapInfo.MapIconElement );
				mChildren.Add( mapIcon );
				
				// A duplicate map id would make Dictionary.Add throw.
				mDictMapIcon.Add( mapInfo.nMapId , mapIcon );

				// At most one piece is added per icon. For example, with a piece at x 0 and width
				// 1000, an icon at x 1600 gives fIndex 1.6; the fraction 0.6 exceeds 0.5, so a new
				// piece is placed at x 1000.
				if( mapIcon.mRect.x > mMapBgPicece.mRect.x )
				{
					float fIndex = mapIcon.mRect.x / mMapBgPicece.mRect.width;
					if( fIndex - Mathf.Floor( fIndex ) > 0.5f )
					{
						// append new picece
                        CtrlQuestMapPiece newPiece = new CtrlQuestMapPiece();
						newPiece.InitImage( "GUI_QuestMap" , "map_bg02" );
						// Rect is a struct, so the new piece copies the previous piece's size and
						// y and is then shifted right by one width.
						newPiece.mRect = mMapBgPicece.mRect;
						newPiece.mRect.x = mMapBgPicece.mRect.x + mMapBgPicece.mRect.width;
						mChildren.Add( newPiece );

						mMapBgPicece = newPiece;
						mRect.width += newPiece.mRect.width;
					}
				}

				if( mapInfo.nMapStatus == (uint)ENetMapStatus.ENetMap_Next )
				{
					mDefaultFocusIcon = mapIcon;
				}
				if( mDefaultFocusIcon == null && mapInfo.nMapStatus == (uint)ENetMapStatus.ENetMap_Current )
				{
					mDefaultFocusIcon = mapIcon;
				}
			}
			
			// reset center and limit
			float newX = ( Screen.width - mRect.width ) / 2;
			float newY = ( Screen.height - mRect.height ) / 2;;
			if( mDefaultFocusIcon != null )
			{
				// Puts the focus icon's centre at the screen centre, then clamps newX to the range
				// Screen.width - mRect.width to 0. For example, with screen 800 and an icon at x
				// 200, width 60: 400 - 200 - 30 = 170, which clamps to 0.
				newX = Screen.width / 2 - mDefaultFocusIcon.mRect.x - mDefaultFocusIcon.mRect.width / 2;
				if( newX < -mRect.width + Screen.width )
				{
					newX = -mRect.width + Screen.width;
				}
				else if( newX > 0 )
				{
					newX = 0;
				}
				
				newY = Screen.height / 2 - mDefaultFocusIcon.mRect.y - mDefaultFocusIcon.mRect.height / 2;
				if( newY < -mRect.height + Screen.height )
				{
					newY = -mRect.height + Screen.height;
				}
				else if( newY > 0 )
				{
					newY = 0;
				}
			}
			SetScreenPos( new Vector3( newX, newY, 0 ) );
			
			// Taken after positioning, this is the unscaled baseline. Zooming scales these
			// positions about the screen origin and then re-anchors on the target icon.
			mBaseRect = mRect;
			foreach( MWindow win in mChildren )
			{
				mChildBaseRect.Add( win.mRect );
			}
		}
		
		public ECardQuestMapStatus CurStatus
		{
			get
			{
				return mCurStatus;
			}
		}
		
		protected override float GetScreenScale( float designSize )
		{
			float fScale = Screen.height / 512.0f;
			return designSize * fScale;
		}
		
		public override MWindow CreateImage( string winName )
		{
			if( winName == "Map02" )
			{
                mMapBgPicece = new CtrlQuestMapPiece();
				return mMapBgPicece;
			}
			// Every other layout image also becomes a map piece, so it uses the same height-based
			// scaling.
			return new CtrlQuestMapPiece();
		}
		
		/// <summary>
		/// Each axis moves only if the result still covers the screen on that axis; otherwise that
		/// axis stays put. For example, at x = -10 a delta of +20 gives 10 &gt;= 0, so x stays at
		/// -10 rather than clamping to 0.
		/// </summary>
		void MoveMap( Vector2 delta )
		{
			float fDestY = mRect.y + delta.y;
			float fDestX = mRect.x + delta.x;
			if( fDestY >= 0 || fDestY+mRect.height <= Screen.height )
			{
				fDestY = mRect.y;
			}
			if( fDestX >= 0 || fDestX+mRect.width <= Screen.width )
			{
				fDestX = mRect.x;
			}

			SetScreenPos( new Vector3( fDestX, fDestY, 0 ) );
		}
		
		public override bool OnMouseMove( Vector2 delta )
		{
			if (ECardQuestMapStatus.ECardQuestMap_Normal == mCurStatus) 
			{
				Vector3 mousePos = new Vector3(Event.current.mousePosition.x, Event.current.mousePosition.y, 0);
				if( Contains( mousePos ) )
				{
					MoveMap( delta );
					// Velocity in pixels per second from the last drag step, kept for inertia
					// after release.
					mInertiaMoveVel = (1/Time.deltaTime) * delta;
				}	
			}
			return true;
		}

		public override void OnMousePressed()
		{
			// A press stops any running pan, including one started by MoveMapIconToScreenPos.
			mAnimTime = 0.0f;
			mAnimMoveVel = Vector2.zero;
			if (Event.current.type != EventType.used ) 
			{
				if (null != mCallback) 
				{
					// The current state is passed as the id. A true return consumes the event.
					if( mCallback.OnClicked( mWinName, (int)mCurStatus) )
					{
						Event.current.Use();
					}
				}			
			}
		}

		public override void OnDraw()
		{
			if (ECardQuestMapStatus.ECardQuestMap_Normal == mCurStatus) 
			{
				// Inertia decays 10% per frame and is zeroed below 30 px/s. For example, 100 px/s
				// drops under 30 after 12 frames.
				if( !mbMouseMove && mInertiaMoveVel.magnitude > 30.0f )
				{
					Vector2 moveDelta = mInertiaMoveVel * Time.deltaTime;
					MoveMap( moveDelta );
					
					mInertiaMoveVel *= 0.9f;
					if( mInertiaMoveVel.magnitude < 30.0f ) 
						mInertiaMoveVel = Vector3.zero;
				}

				// Timed pan. MoveMap can refuse an axis at the map edge, so the icon may stop
				// short of the requested spot.
				if( mAnimTime > 0.0f  )
				{
					mAnimTime -= Time.deltaTime;
					Vector2 moveDelta = mAnimMoveVel * Time.deltaTime;
					MoveMap( moveDelta );
				}
				else
				{
					mAnimTime = 0.0f;
					mAnimMoveVel = Vector2.zero;
					// Fires once per target because mDestIcon is then cleared. The reported point
					// is 20 unscaled pixels right of the icon.
					if( mICardQuestMapCallback != null && mDestIcon != null )
					{
						Vector3 destPos = mDestIcon.ScreenPos;
						destPos.x += mDestIcon.mRect.width + 20;
						mICardQuestMapCallback.OnMapMoveDone( destPos, mDestIcon.MapID );
						mDestIcon = null;
					}
				}
			}
			else
			{
				UpdateScale();
			}

			base.OnDraw();
		}

		/// <summary>
		/// Aims the icon's right edge at screenPos.x and its top at screenPos.y. fSpeed &lt;= 0
		/// jumps at once; otherwise the move is covered at fSpeed px/s.
		/// </summary>
		public void MoveMapIconToScreenPos( uint mapid, Vector3 screenPos , float fSpeed )
		{
			mfScale = 1.0f;
			mCurStatus = ECardQuestMapStatus.ECardQuestMap_Normal;
			if( mDictMapIcon.ContainsKey(mapid) )
			{
                QuestMapIcon mapIcon = mDictMapIcon[mapid];
				
				mAnimMoveVel = new Vector2( screenPos.x - mapIcon.mRect.width - mapIcon.ScreenPos.x, 
				                           screenPos.y - mapIcon.ScreenPos.y );

				if( fSpeed <= 0 )
				{
					MoveMap( mAnimMoveVel );
				}
				else
				{
					// For example, an offset of (300, 400) at speed 1000 gives 0.5 s at a velocity
					// of (600, 800) px/s.
					mAnimTime = mAnimMoveVel.magnitude / fSpeed; 
					mAnimMoveVel = fSpeed * mAnimMoveVel.normalized;
				}
				mDestIcon = mapIcon;
			}
		}
		
		public bool IsAnimating()
		{
			return mAnimTime > 0.0f;
		}

		/// <summary>
		/// Scales from 1 to 1.8 over 0.5 s. An unknown id keeps the previous mDestIcon and anchor.
		/// </summary>
		public void ZoomInMap( uint mapid )
		{
			mCurStatus = ECardQuestMapStatus.ECardQuestMap_ScaleUp;
			mfSrcScale = 1.0f;
			mfDestScale = 1.8f;
			mAnimTime = 0.5f;
			if( mDictMapIcon.ContainsKey(mapid) )
			{
				mDestIcon = mDictMapIcon[mapid];
				mScaleAnchor = mDestIcon.ScreenPos;
			}
		}
		
		public void ZoomBackMap()
		{
			mCurStatus = ECardQuestMapStatus.ECardQuestMap_ScaleDown;
			// Starts from the current scale, so zooming back during a zoom-in does not jump.
			mfSrcScale = mfScale;
			mfDestScale = 1.0f;
			mAnimTime = 0.5f;
			if( mDestIcon != null )
			{
				mScaleAnchor = mDestIcon.ScreenPos;
			}
		}
		
		void UpdateScale()
		{
			if( mCurStatus != ECardQuestMapStatus.ECardQuestMap_ScaleDown && mCurStatus != ECardQuestMapStatus.ECardQuestMap_ScaleUp )
			{
				return;
			}
			
			ECardQuestMapStatus oldStatus = mCurStatus;
			
			float alpha = 0.0f;
			if( mAnimTime > 0.0f )
			{
				mAnimTime -= Time.deltaTime;
				mAnimTime = mAnimTime < 0.0f ? 0.0f : mAnimTime;
				// Linear interpolation. For example, going from 1 to 1.8 with 0.2 s left gives 1 +
				// 0.8 * 0.3 / 0.5 = 1.48.
				mfScale = mfSrcScale + (mfDestScale - mfSrcScale) * (0.5f-mAnimTime) / 0.5f;
				// Alpha for the non-target icons: they fade out while zooming in and back in while
				// zooming out.
				if( mCurStatus == ECardQuestMapStatus.ECardQuestMap_ScaleUp )
				{
					alpha = mAnimTime / 0.5f;
				}
				else
				{
					alpha = 1.0f - mAnimTime / 0.5f;
				}
			}
			else
			{
				mAnimTime = 0.0f;
				mfScale = mfDestScale;
				if( mCurStatus == ECardQuestMapStatus.ECardQuestMap_ScaleUp )
					alpha = 0.0f;
				else
					alpha = 1.0f;
				// Marks completion. The transition block below turns this into Scaled or Normal.
				oldStatus = ECardQuestMapStatus.ECardQuestMap_Scaled;
			}
			// Recomputed from the base rects each frame, so scaling does not compound.
			mRect.x = mfScale * mBaseRect.x;
			mRect.y = mfScale * mBaseRect.y;
			mRect.width = mfScale * mBaseRect.width;
			mRect.height = mfScale * mBaseRect.height;

			for( int i=0; i<mChildren.Count; i++)
			{
				mChildren[i].mRect.x = mChildBaseRect[i].x * mfScale;
				mChildren[i].mRect.y = mChildBaseRect[i].y * mfScale;
				mChildren[i].mRect.width = mChildBaseRect[i].width * mfScale;
				mChildren[i].mRect.height = mChildBaseRect[i].height * mfScale;
				if( mChildren[i] is QuestMapIcon )
				{
					QuestMapIcon mapIcon = (QuestMapIcon)mChildren[i];
					if( mapIcon != mDestIcon )
					{
						mapIcon.SetScale( mfScale, alpha );
					}
					else
					{
						mapIcon.SetScale( mfScale, 1.0f );
					}
				}
			}
			SetScreenPos( new Vector3( mRect.x, mRect.y, 0 ) );
			// Shifts the whole map so the target icon returns to its anchored screen position.
			if( mDestIcon != null )
			{
				Vector3 deltaPos = mScaleAnchor - mDestIcon.ScreenPos;
				SetScreenPos( new Vector3( mRect.x+deltaPos.x, mRect.y+deltaPos.y, 0 ) );
			}
			
			// oldStatus differs only on the finishing frame. ScaleUp then reports OnMapScaleUpDone
			// and rests in Scaled, while ScaleDown returns to Normal and drops the target.
			if( oldStatus != mCurStatus )
			{
				if( mCurStatus == ECardQuestMapStatus.ECardQuestMap_ScaleUp &&
				   oldStatus == ECardQuestMapStatus.ECardQuestMap_Scaled )
				{
					Vector3 destPos = mDestIcon.ScreenPos;
					destPos.x += mDestIcon.mRect.width + GetScreenScale( 20 );
					mICardQuestMapCallback.OnMapScaleUpDone( destPos );
					mCurStatus = oldStatus;
				}
				else if( mCurStatus == ECardQuestMapStatus.ECardQuestMap_ScaleDown &&
				   oldStatus == ECardQuestMapStatus.ECardQuestMap_Scaled )
				{
					mCurStatus = ECardQuestMapStatus.ECardQuestMap_Normal;	
					mDestIcon = null;
				}
				else
				{
					mCurStatus = oldStatus;
				}
			}
		}
		
		/// <summary>
		/// The same point OnMapScaleUpDone reports: 20 scaled pixels right of the target icon.
		/// Returns the zero vector when there is no target.
		/// </summary>
		public Vector3 GetDestIconPos()
		{
			if( mDestIcon != null )
			{
				Vector3 destPos = mDestIcon.ScreenPos;
				destPos.x += mDestIcon.mRect.width + GetScreenScale( 20 );
				return destPos;
			}
			return Vector3.zero;
		}
	}
}
