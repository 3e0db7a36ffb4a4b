/*
 * Shows a dialogue line at the bottom of the battle screen: a speaker name plus body text that a
 * typewriter effect reveals glyph by glyph. DlgBattleSceneBottom lays out both labels for a left-
 * or right-side speaker, docks itself to the screen's bottom edge, and passes the text to
 * CtrlTalkContent. CtrlTalkContent expands percent-sign tokens, then draws only as many glyphs as
 * the time since SetValue allows. The printing state lives in the content control, so StopPrinting
 * and IsPrinting on the dialog only forward to it.
 */
using UnityEngine;
using System;
using MGUIElements;
using MGameDefines;
using MSLAES;

namespace MGUIWindows
{
	public class CtrlTalkContent : MWinLabel
	{
		/// <summary>
		/// Time.time when SetValue ran; the reveal count is measured from this moment.
		/// </summary>
		float mAnimTime;
		/// <summary>
		/// Seconds per revealed glyph; zero or less means the whole text is shown at once.
		/// </summary>
		float mPrintSpeed;
		/// <summary>
		/// Highest reveal count reached so far, so the count only grows between SetValue calls.
		/// </summary>
		int mDisplayedCount;
		/// <summary>
		/// Applied to every glyph's width and height and to each line height when drawing.
		/// </summary>
		public float mScale = 1.2f;
		
		public CtrlTalkContent ()
		{
			
		}
		
		/// <summary>
		/// True only while there is text and the reveal has not finished or been stopped;
		/// DrawString clears the speed once every glyph is out.
		/// </summary>
		public bool IsPrinting
		{
			get
			{
				return ( mStaticText.Value.Length > 0 && mPrintSpeed > 0f );
			}
		}
		
		/// <summary>
		/// A null content is ignored and leaves the previous text, timer and reveal state
		/// unchanged.
		/// </summary>
		public void SetValue( string content, float printSpeed )
		{
			if( content == null )
			{
				return;
			}
			
			string destContent = string.Empty;
			// Every whole %SHAKE% marker is removed first, and the vibration is requested once no
			// matter how many markers there were.
			if( content.Contains( "%SHAKE%" ))
			{
				content = content.Replace( "%SHAKE%", string.Empty );
				MSceneData.Instance.AppendViberate( 0.5f, true );
			}
			
			// Text before the first percent sign is copied as is; with no percent sign, the whole
			// string is the result and the loop below does not run.
			int startIdx = content.IndexOf ("%");
			if (startIdx >= 0) 
			{
				destContent += content.Substring (0, startIdx);
			} 
			else 
			{
				destContent = content;
			}
			// Walks the percent-delimited segments. For "a%x%b%y", "a" is copied, then "%x%", then
			// the gap "b", and finally the unmatched "%y" is copied and the loop ends.
			while (startIdx >= 0) 
			{
				int endIdx = content.IndexOf("%", startIdx + 1);
				if (endIdx > startIdx) 
				{
					// The segment keeps its percent signs; only the word MAIN inside it is
					// replaced with the character name, and a SHAKE inside it is dropped and
					// triggers a vibration.
					string valueTxt = content.Substring (startIdx, endIdx - startIdx + 1);
					if (valueTxt.Contains ("MAIN")) 
					{
						valueTxt = valueTxt.Replace ("MAIN", MSceneData.Instance.mAccountData.sCharName);
					} 
					else if( valueTxt.Contains( "SHAKE" ))
					{
						valueTxt = valueTxt.Replace( "SHAKE", string.Empty );
						MSceneData.Instance.AppendViberate( 0.5f, true );
					}
					destContent += valueTxt;
				} 
				else 
				{
					// A percent sign with no partner ends the scan, and the rest of the string is
					// copied literally.
					destContent += content.Substring (startIdx);
					break;
				}
				
				// Plain text between this segment and the next percent sign is copied; adjacent
				// segments such as "%A%%B%" have no gap, so nothing is added.
				startIdx = content.IndexOf ("%", endIdx + 1);
				if (startIdx < 0) 
				{
					destContent += content.Substring (endIdx + 1);
				} 
				else if (startIdx > endIdx + 1) 
				{
					destContent += content.Substring (endIdx + 1, startIdx - endIdx - 1);
				}
			}
			
			SetText( destContent );
			
			// Resetting the timer and count restarts the reveal for every new line of text.
			mAnimTime = Time.time;
			mPrintSpeed = printSpeed;
			mDisplayedCount = 0;
		}
		
		public void StopPrinting()
		{
			mPrintSpeed = 0;
		}
		
		protected override void DrawString( Vector2 rectTLPos )
		{
			if (mFontArea == null || mStaticText == null)
			{
				return;
			}
			
			if( mPrintSpeed > 0 )
			{
				// Glyphs revealed so far is elapsed time divided by speed: at 0.05 s per glyph, 1
				// s after SetValue gives 20.
				int	nDisplayCount = (int)((Time.time - mAnimTime)/mPrintSpeed);
				if( nDisplayCount > mDisplayedCount )
				{
					mDisplayedCount = nDisplayCount;
				}
				
				if( mDisplayedCount >= mStaticText.Value.Length )
				{
					mPrintSpeed = 0;
				}
			}
			else
			{
				// When printing is stopped or was never started, the full text length is used, so
				// every glyph is drawn.
				mDisplayedCount = mStaticText.Value.Length;
			}
			
			Vector2 textPos = ResolveTextPos( rectTLPos );
			float offsetY = textPos.y;
			int	displayIdx = 0;
			// The glyph counter runs across all lines. Because it is checked after each draw, the
			// first glyph appears even when the reveal count is still 0.
			foreach( MFontDisplay iter in mFontArea.textLines )
			{
				float offSetX = textPos.x;
				foreach( MImageDisplay charDisp in iter.listElement )
				{
					// The previous GUI colour is restored after each glyph so that the glyph's
					// tint does not affect other drawing.
					Color prevColor = GUI.color;				
					GUI.color = charDisp.txtColor;
					GUI.DrawTextureWithTexCoords( new Rect( offSetX, offsetY, charDisp.pixelSize.x * mScale, charDisp.pixelSize.y * mScale ), charDisp.mTexture , charDisp.texCoords );
					GUI.color = prevColor;
					
					offSetX += charDisp.pixelSize.x * mScale;
					displayIdx++;
					if( displayIdx >= mDisplayedCount )
					{
						return;
					}
				}
				// Each line moves down by its scaled height plus one pixel.
				offsetY += iter.height * mScale + 1;
			}
		}
	}
	
	/// <summary>
	/// The talk labels are assigned only in CreateLabel, for layout windows named TalkName and
	/// TalkContent; the content methods below rely on both existing.
	/// </summary>
	public class DlgBattleSceneBottom : MGUIElements.MWindowGame
	{
		MWinScaleLabel		mTalkName;
		CtrlTalkContent		mTalkContent;
	
		public	DlgBattleSceneBottom() : base()
		{
			Load ("WindowLayouts/BattleSceneBottom");
			mRect.width = Screen.width;
		}	

		public float Width
		{
			get 
			{
				return mRect.width;
			}
		}

		public float Height
		{
			get
			{
				return mRect.height;
			}
		}

		public bool	IsPrinting
		{
			get
			{
				return mTalkContent.IsPrinting;
			}
		}

		public void StopPrinting()
		{
			mTalkContent.StopPrinting();
		}
		
		/// <summary>
		/// Sets the window height, lays out the speaker on the right, starts printing, and pins the
		/// window to the screen bottom at y = Screen.height - height.
		/// </summary>
		public void SetRightContent( float height, string name, string content, float printSpeed )
		{
			mRect.height = height;
			
			float	offsetX = GetScreenScale(380f);
			
			// With name "NA", the name is cleared and the offset makes the content centred: for a
			// width of 1280 and content width 800, offsetX is 240, so x = 1280 - 800 - 240 = 240.
			if( name == "NA" )
			{
				mTalkName.SetText( string.Empty );
				offsetX = (mRect.width - mTalkContent.mRect.width)/2;
			}
			else
			{
				mTalkName.mStaticText.AlignHorizontal = MGUIAlignment.Align_Right;
				// Right-aligned name whose right edge sits offsetX (scaled 380) in from the
				// window's right edge, matching the content's right edge.
				mTalkName.mRect.x = mRect.width - offsetX - mTalkName.mRect.width;
				mTalkName.mRect.y = GetScreenScale(10f);
				mTalkName.SetText( name );
			}
			
			mTalkContent.mRect.x = mRect.width - mTalkContent.mRect.width - offsetX;
			// The content starts 10 scaled units below the name label and fills the rest of the
			// height. In the "NA" case, the name label keeps whatever y position it already had.
			mTalkContent.mRect.y = mTalkName.mRect.y + mTalkName.mRect.height + GetScreenScale(10f);
			mTalkContent.mRect.height = height - mTalkContent.mRect.y;
			mTalkContent.SetValue( content, printSpeed );
			
			Vector3	winPos = new Vector3(0, Screen.height - mRect.height, 0);
			SetScreenPos( winPos );
		}
		
		/// <summary>
		/// Mirror of SetRightContent: the name and content start offsetX (scaled 360) in from the
		/// left edge, and "NA" centres the content the same way.
		/// </summary>
		public void SetLeftContent( float height, string name, string content, float printSpeed )
		{
			mRect.height = height;
			
			float	offsetX = GetScreenScale(360f);
			
			if( name == "NA" )
			{
				mTalkName.SetText( string.Empty );
				offsetX = (mRect.width - mTalkContent.mRect.width)/2;
			}
			else
			{
				mTalkName.mStaticText.AlignHorizontal = MGUIAlignment.Align_Left;
				mTalkName.mRect.x = offsetX;
				mTalkName.mRect.y = GetScreenScale(10f);
				mTalkName.SetText( name );
			}
			
			mTalkContent.mRect.x = offsetX;
			mTalkContent.mRect.y = mTalkName.mRect.y + mTalkName.mRect.height + GetScreenScale(10f);
			mTalkContent.mRect.height = height - mTalkContent.mRect.y;
			mTalkContent.SetValue( content, printSpeed );
			
			Vector3	winPos = new Vector3(0, Screen.height - mRect.height, 0);
			SetScreenPos( winPos );
		}
		
		/// <summary>
		/// Swaps in the custom controls for the two talk windows; every other label comes from the
		/// base class.
		/// </summary>
		public override MWindow CreateLabel( string winName )
		{
			if( winName == "TalkName" )
			{
				mTalkName = new MWinScaleLabel( 1.5f );
				return mTalkName;
			}
			else if( winName == "TalkContent" )
			{
				mTalkContent = new CtrlTalkContent();
				return mTalkContent;
			}
			return base.CreateLabel (winName);
		}
	}
}
