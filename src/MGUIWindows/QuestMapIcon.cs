/*
 * A map marker on the quest map. After loading its layout, the map's status chooses an animated or
 * static effect, which title image shows and its colour, and a proceed or pass tag; the title is
 * the map name plus its enter level. SetMapIcon must run before SetScale, because it snapshots the
 * children's base rects that SetScale multiplies while setting every child's alpha. Drawing adds
 * the effect only when the icon is nearly opaque, greys unopened maps, and tints the GUI colour
 * with the alpha. Clicks report the map id.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using CSNetBase;
using MGUIElements;
using UnityEngine;

namespace MGUIWindows
{
	public class QuestMapIcon : MWindowGameCtrl
	{
		private uint mnMapId;
		/// <summary>
		/// The status is cast from the uint in CardMapInfo. It drives the constructor branches and
		/// the grey tint.
		/// </summary>
		private ENetMapStatus mnMapStatus;
		
		private MWinImageBtn mMapIcon;
		private LoopIconEffectDisplay mIconEffect;
		private MWinImage mtxtMapTitle;
		private MWinImage mtxtMainMapTitle;
		private MWinImage mproceedTagImg;
		private MWinImage mpassTagImg;
		
		private float mfAlpha = 1.0f;
		private List<Rect> mChildBaseRect = new List<Rect>();
		
		public QuestMapIcon( CardMapInfo mapInfo )
		{
			Load( "WindowLayouts/QuestMapIcon" );
			mproceedTagImg.Show( false );
			mpassTagImg.Show( false );
			
			// Unopened maps get id 0, so their clicks report 0.
			mnMapStatus = (ENetMapStatus)mapInfo.nMapStatus;
			if( mnMapStatus != ENetMapStatus.ENetMap_Not_Open )
			{
				mnMapId = mapInfo.nMapId;
			}
			else
			{
				mnMapId = 0;
			}

			// Current and Next are handled identically: an animated effect, a yellow title and the
			// proceed tag.
			if( mnMapStatus == ENetMapStatus.ENetMap_Current )
			{
				mIconEffect = new MapIconEffectDisplay(mMapIcon.mRect);

				mtxtMapTitle.SetTextColor( Color.yellow );
				// Ids 100 to 199 show the main title image instead of the regular one. For
				// example, 105 / 100 is 1, while 205 / 100 is 2.
				if( mnMapId / 100 == 1 )
				{
					mtxtMapTitle.Show( false );
					mtxtMainMapTitle.Show( true );
				}
				else
				{
					mtxtMapTitle.Show( true );
					mtxtMainMapTitle.Show( false );
				}
				mproceedTagImg.Show( true );
				mpassTagImg.Show( false );
			}
			else if( mnMapStatus == ENetMapStatus.ENetMap_Next )
			{
				mIconEffect = new MapIconEffectDisplay(mMapIcon.mRect);

				mtxtMapTitle.SetTextColor( Color.yellow );
				if( mnMapId / 100 == 1 )
				{
					mtxtMapTitle.Show( false );
					mtxtMainMapTitle.Show( true );
				}
				else
				{
					mtxtMapTitle.Show( true );
					mtxtMainMapTitle.Show( false );
				}
				mproceedTagImg.Show( true );
				mpassTagImg.Show( false );
			}
			else
			{
				// Any other status, including unopened, gets a static effect, a white title, the
				// grey title backgrounds and the pass tag.
				mIconEffect = new StaticMapIconEffectDisplay(mMapIcon.mRect);

				mtxtMapTitle.SetTextColor( Color.white );
				if( mnMapId / 100 == 1 )
				{
					mtxtMapTitle.Show( false );
					mtxtMainMapTitle.Show( true );

					mtxtMainMapTitle.InitImage( "GUI_MainMenu" , "mapicon_name_bg_main_g" );
				}
				else
				{
					mtxtMapTitle.Show( true );
					mtxtMapTitle.InitImage( "GUI_MainMenu" , "mapicon_name_bg_g" );

					mtxtMainMapTitle.Show( false );
				}
				mproceedTagImg.Show( false );
				mpassTagImg.Show( true );
			}
			// Both title images get the same text, such as the name plus "  LV 12", whichever of
			// them is visible.
			string mapTitle = mapInfo.sMapName + "  LV " + mapInfo.EnterLv;
			mtxtMapTitle.SetText( mapTitle );
			mtxtMainMapTitle.SetText( mapTitle );
		}
		
		public uint MapID
		{
			get { return mnMapId; }
		}

		/// <summary>
		/// SetScale indexes these rects by child, so this must run before any SetScale call. A
		/// second call appends another copy that is never read.
		/// </summary>
		public void SetMapIcon( string iconGroup , string iconElement )
		{
			mMapIcon.InitImage( iconGroup , iconElement );
			foreach( MWindow win in mChildren )
			{
				mChildBaseRect.Add( win.mRect );
			}
		}

		public override void OnClick()
		{
			if( mCallback != null )
			{
				// Reports the map id, which is 0 for unopened maps.
				mCallback.OnClicked( mWinName, mnMapId );
			}
		}
		
		public override void OnMousePressed()
		{
			mMapIcon.OnMousePressed();
		}
		
		public override void OnMouseReleased()
		{
			mMapIcon.OnMouseReleased();
		}
		
		public override MWindow CreateImage(string winName)
		{
			if( winName == "mapicon" )
			{
				mMapIcon = new MWinImageBtn();
				return mMapIcon;
			}
			else if( winName == "txtMapTitle" )
			{
				mtxtMapTitle = new MWinImage();
				return mtxtMapTitle;
			}
			else if( winName == "txtMainMapTitle" )
			{
				mtxtMainMapTitle = new MWinImage();
				return mtxtMainMapTitle;
			}
			else if( winName == "proceedTagImg" )
			{
				mproceedTagImg = new MWinImage();
				return mproceedTagImg;
			}
			else if( winName == "passTagImg" )
			{
				mpassTagImg = new MWinImage();
				return mpassTagImg;
			}
			
			return base.CreateImage( winName );
		}	
		
		public override void OnDraw()
		{
			// The effect is skipped while the icon's alpha is at or below 0.9, such as for
			// non-target icons during zoom-in.
			if( mIconEffect != null && mfAlpha > 0.9f )
			{
				// The effect rect is the icon position plus the inner button's offset and size.
				mIconEffect.SetRect( new Rect( mRect.x + mMapIcon.mRect.x, mRect.y + mMapIcon.mRect.y, mMapIcon.mRect.width, mMapIcon.mRect.height));
				mIconEffect.OnDraw();
			}

			// GUI.color is global Unity state, so it is saved and restored to keep this tint off
			// later drawing.
			Color oldColor = GUI.color;
			
			Color c = oldColor;
			if ( ENetMapStatus.ENetMap_Not_Open == mnMapStatus ) 
			{
				// Unopened maps draw grey; the alpha comes from mfAlpha in every case.
				c = Color.grey;
			}
			c.a = mfAlpha;
			GUI.color = c;

			base.OnDraw();
			
			GUI.color = oldColor;
		}
		
		public void SetScale( float fScale, float fAlpha )
		{
			// A negative alpha is clamped to 0; values above 1 pass through unchanged.
			mfAlpha = fAlpha < 0.0f ? 0.0f : fAlpha;
			for( int i=0; i<mChildren.Count; i++)
			{
				mChildren[i].mRect.x = mChildBaseRect[i].x * fScale;
				mChildren[i].mRect.y = mChildBaseRect[i].y * fScale;
				mChildren[i].mRect.width = mChildBaseRect[i].width * fScale;
				mChildren[i].mRect.height = mChildBaseRect[i].height * fScale;
				// Each child is cast to MWinImage and gets the alpha on both its image and its
				// text.
				MWinImage winImg = (MWinImage)mChildren[i];
				if( winImg != null )
				{
					winImg.SetImgAlpha( mfAlpha );
					winImg.SetTextAlpha( mfAlpha );
				}
			}
		}
	}
}
