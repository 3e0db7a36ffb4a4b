/*
 * Builds the main-menu button that shows one account brief status. The fields used after Load are
 * assigned only in CreateImage and CreateLabel, which match layout element names, so Load must
 * create them before the constructor reads them. The constructor asks the scene data for a status
 * and picks a banner image. Only the map status also fills in a chapter name and a progress
 * percentage. Each draw pulses the colour of the click hint image, and a click forwards the window
 * name to the callback.
 */
using System.Xml.Serialization;
using MGameDefines;
using MGUIElements;
using UnityEngine;

namespace MGUIWindows
{
	public class CtrlMainNextQuestBtn : MWindowGameCtrl
	{
		private MWinImage mcurrentStatus;            
		private MWinImage mclickToGo;
		private MWinLabel mbriefMapChapterName;
		private MWinLabel mbriefMapRate;

		/// <summary>
		/// Starts white. OnDraw moves the green and blue channels together between 0 and 1 while
		/// red and alpha stay at 1, so the hint fades between white and red.
		/// </summary>
		private Color mFontColor = Color.white;
		/// <summary>
		/// This is a per-frame step, not a time-based one. It flips sign at each end, so each
		/// direction of the fade takes about 100 frames.
		/// </summary>
		private float mfColorDelta = 0.01f;
		
		public CtrlMainNextQuestBtn()
		{
			Load( "WindowLayouts/MainNextQuestBtn" );

			// The returned status picks the banner. A status not matched below leaves the labels
			// and the image as the layout set them.
			MEAccountBriefStatus status = MSceneData.Instance.GenOneBriefStatus();

			if( status == MEAccountBriefStatus.MEAccountBrief_Map )
			{
				// Only the first map brief entry is read. fProgress is a fraction that is
				// truncated, so 0.456 becomes (int)45.6 = 45 and the text "45 %".
				string briefMapChapterName = MSceneData.Instance.mAccountBrief.MapBrief[0].sChapterName;
				mbriefMapChapterName.SetText( briefMapChapterName );
				string briefMapRate = ((int)( MSceneData.Instance.mAccountBrief.MapBrief[0].fProgress * 100.0f )).ToString() + " %";
				mbriefMapRate.SetText( briefMapRate );

				mcurrentStatus.InitImage( "GUI_MainMenu02", "banner_briefmap" );
			}
			else if( status == MEAccountBriefStatus.MEAccountBrief_MakeFriend )
			{
				// Non-map statuses blank both labels, so the banner image alone identifies the
				// status.
				mbriefMapChapterName.SetText( string.Empty );
				mbriefMapRate.SetText( string.Empty );

				mcurrentStatus.InitImage( "GUI_MainMenu02", "banner_makefriend" );
			}
			else if( status == MEAccountBriefStatus.MEAccountBrief_GoActionMap )
			{
				mbriefMapChapterName.SetText( string.Empty );
				mbriefMapRate.SetText( string.Empty );

				mcurrentStatus.InitImage( "GUI_MainMenu02", "banner_getcard" );
			}
			else if( status == MEAccountBriefStatus.MEAccountBrief_EnhanceCard )
			{
				mbriefMapChapterName.SetText( string.Empty );
				mbriefMapRate.SetText( string.Empty );

				mcurrentStatus.InitImage( "GUI_MainMenu02", "banner_enhance" );
			}
			else if( status == MEAccountBriefStatus.MEAccountBrief_RecoverHealth )
			{
				mbriefMapChapterName.SetText( string.Empty );
				mbriefMapRate.SetText( string.Empty );

				mcurrentStatus.InitImage( "GUI_MainMenu02", "banner_heal" );
			}
			else if( status == MEAccountBriefStatus.MEAccountBrief_SeasonBattle )
			{
				mbriefMapChapterName.SetText( string.Empty );
				mbriefMapRate.SetText( string.Empty );

				mcurrentStatus.InitImage("GUI_MainMenu02", "banner_seasonbattle");
			}
			else if (MEAccountBriefStatus.MEAccountBrief_RandomBoss == status)
			{
                mbriefMapChapterName.SetText(string.Empty);
                mbriefMapRate.SetText(string.Empty);

                mcurrentStatus.InitImage("GUI_MainMenu02" , "banner_randomboss");
			}
		}

		public override void OnClick()
		{
			// Passes 0 as the id, so the listener can tell this button apart only by mWinName.
			if( mCallback != null )
			{
				mCallback.OnClicked( mWinName, 0 );
			}
		}
		
		public override void OnDraw()
		{
			// Color is a struct, so changing the field's channel in place persists across frames.
			mFontColor.g += mfColorDelta;

			// Clamp and reverse the step. For example, 0.995 plus 0.01 gives 1.005, which is
			// clamped to 1, and the step becomes -0.01.
			if( mFontColor.g <= 0.0f )
			{
				mfColorDelta = 0.01f;
				mFontColor.g = 0.0f;
			}
			else if( mFontColor.g >= 1.0f )
			{
				mfColorDelta = -0.01f;
				mFontColor.g = 1.0f;
			}

			// Blue follows green, so the colour stays on the line between white and red.
			mFontColor.b = mFontColor.g;
			
			mclickToGo.SetImageColor( mFontColor );

			base.OnDraw();
		}
		
		/// <summary>
		/// Named images go into fields for later use. Any other name falls back to the base.
		/// </summary>
		public override MWindow CreateImage(string winName)
		{
			if( winName == "currentStatus" )
			{
				mcurrentStatus = new MWinImage();
				return mcurrentStatus;
			}
			else if( winName == "clickToGo" )
			{
				mclickToGo = new MWinImage();
				return mclickToGo;
			}
			
			return base.CreateImage( winName );
		}
		
		public override MWindow CreateLabel(string winName)
		{
			if( winName == "briefMapChapterName" )
			{
				mbriefMapChapterName = new MWinLabel();
				return mbriefMapChapterName;
			}
			else if( winName == "briefMapRate" )
			{
				mbriefMapRate = new MWinLabel();
				return mbriefMapRate;
			}

			return base.CreateLabel( winName );
		}
	}
}
