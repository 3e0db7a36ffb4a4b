/*
 * Short-lived message panels that count down and then fade. MigratorMsgPanel replaces the text
 * drawing to render each glyph in its own colour, line by line. The three subclasses load the same
 * layout, set the countdown and fade durations, set their text, and resize their height to fit the
 * text plus a margin. The two error panels look up localized text by the enum's name and fall back
 * to "Error Code: " plus that name.
 */
using UnityEngine;
using MGUIElements;

public class MigratorMsgPanel : MWinFadablePanel
{
	public MigratorMsgPanel()
		: base()
	{
		
	}
	
	protected override void DrawString(Vector2 rectTLPos)
	{
		Vector2 TextLeftTop = ResolveTextPos(rectTLPos);
		if(mFontArea != null && mStaticText != null)
		{
			float top = TextLeftTop.y;
			//-draw each line
			foreach(MFontDisplay fontLine in mFontArea.textLines)
			{
				float left = TextLeftTop.x;
				//-draw each char
				foreach(MImageDisplay elem in fontLine.listElement)
				{
					// Each glyph carries its own colour, so GUI.color is set and restored around
					// every single glyph.
					Color oldTextColor = GUI.color;
					GUI.color = elem.txtColor;
					GUI.DrawTextureWithTexCoords(new Rect(left, top, elem.pixelSize.x, elem.pixelSize.y), elem.mTexture, elem.texCoords);
					left += elem.pixelSize.x;
					GUI.color = oldTextColor;
				}
				// Lines are stacked with a 1-pixel gap below each line's height.
				top += fontLine.height + 1;
			}
		}
	}
	
}

public class NetErrorMsg : MigratorMsgPanel
{
	public NetErrorMsg(ENetAckResult eRet)
		: base()
	{	
		Load("WindowLayouts/MessageDisplay");

		mCountDownTime = 3f;
		mFadeTime = 1f;

		StartFadeOut();

		string sRetText = string.Empty;
		sRetText = MLDB.Instance.GetString(eRet.ToString());
		if(sRetText == string.Empty)
		{
			sRetText = "Error Code: " + eRet.ToString();
		}
		SetText(sRetText);

		// Placed so the panel's bottom edge sits at mid-screen. This runs after SetText, so it
		// uses the resized height.
		this.SetScreenPos(new Vector3((Screen.width - mRect.width) / 2.0f, Screen.height / 2 - mRect.height,0));
		
	}
	
	public override void SetText(string sText)
	{
		base.SetText(sText);
		if(mFontArea != null)
		{
			// The 20-pixel margin here is fixed, while MessegeDisplay and CardOpErrorMsg scale
			// theirs with screen width.
			mRect.height = mFontArea.height + 20;
		}
	}
}


public class MessegeDisplay : MigratorMsgPanel
{
	public MessegeDisplay(string Msg, float count_time)
		: base()
	{
		Load("WindowLayouts/MessageDisplay");
		mCountDownTime = count_time;
		mFadeTime = 1f;
		StartFadeOut();
		SetText(Msg);
		this.SetScreenPos(new Vector3((Screen.width - mRect.width) / 2.0f, Screen.height / 2 - mRect.height,0));
	}

	public override void SetText(string sText)
	{
		base.SetText(sText);
		if(mFontArea != null)
		{
			mRect.height = mFontArea.height + GetScreenScale(20);
		}
	}
}

public class CardOpErrorMsg : MigratorMsgPanel
{
	public CardOpErrorMsg(ECardOpResult eRet)
		: base()
	{	
		Load("WindowLayouts/MessageDisplay");
		string sText = MLDB.Instance.GetString(eRet.ToString());
		if(sText == string.Empty)
		{
			sText = "Error Code: " + eRet.ToString();
		}
		SetText(sText);
		mCountDownTime = 3f;
		mFadeTime = 1f;
		StartFadeOut();
		
		// This panel is centred vertically on the screen, unlike the other two, which sit above
		// the middle.
		this.SetScreenPos(new Vector3((Screen.width - mRect.width) / 2.0f,(Screen.height - mRect.height) / 2.0f,0));
	}
	
	public override void SetText(string sText)
	{
		base.SetText(sText);
		if(mFontArea != null)
		{
			mRect.height = mFontArea.height + GetScreenScale(20);
		}
	}
}
