/*
 * Animates a skill or buff caption drawn with immediate-mode GUI. The constructor turns the text
 * into glyph images once, splitting it into two lines at the first '·' unless that character is at
 * position 0. Each OnDraw call adds Time.deltaTime to the elapsed time, interpolates scale and
 * alpha between main keyframes, and draws the caption centred on a fixed point. From 0.5 s a
 * second keyframe track draws the same glyphs again over the first, at a growing scale and falling
 * alpha. IsAlive turns false once elapsed time passes the last main keyframe, so callers poll it
 * to drop finished captions.
 */
using UnityEngine;
using System.Collections.Generic;
using MGUIElements;

public class CardBattleSkillBuffDisplay
{
	/// <summary>
	/// One animation key: time is seconds since creation, compared with the elapsed time that
	/// OnDraw accumulates; scale multiplies glyph pixel size; alpha replaces the font colour's
	/// alpha.
	/// </summary>
	public struct stKeyFrame
	{
		public float time;
		public float scale;
		public float alpha;
		public stKeyFrame(float t, float s, float a)
		{
			time = t;
			scale = s;
			alpha = a;
		}
	}
	
	public string mText;
	
	private Vector3 mPosition;
	float mTimePast = 0;
	MFontDisplay mFont;
	MFontDisplay mFontLine2;

	int mnCurIdx = 0;
	int mnCurEffectIdx = 0;
	List<stKeyFrame> mListFrame = new List<stKeyFrame>();
	List<stKeyFrame> mListFrameEffect = new List<stKeyFrame>();
	protected Color mFontColor = Color.white;
	
	public CardBattleSkillBuffDisplay(Vector3 pos, string text, Color fontColor)
	{		
		mPosition = pos;
		mText = text;
		mFontColor = fontColor;

		char sp = '·';
		// The separator itself is dropped: "A·B" draws "A" on the first line and "B" on the
		// half-size second line. When the separator is absent or leads the text, the whole text is
		// one line.
		int spIndex = text.IndexOf(sp);
		if(spIndex > 0)
		{
			mFont = new MFontDisplay();
			// Glyph scale follows a 960-pixel design width, so a 1920-pixel-wide screen gets 1.2 ×
			// 2 = 2.4.
			MGUIManager.Instance.GetSkillFontString(text.Substring(0, spIndex), 1.2f * Screen.width / 960.0f, ref mFont);
			mFontLine2 = new MFontDisplay();
			MGUIManager.Instance.GetSkillFontString(text.Substring(spIndex + 1), 1.2f * Screen.width / 960.0f, ref mFontLine2);
		}
		else
		{
			mFont = new MFontDisplay();
			MGUIManager.Instance.GetSkillFontString(text, 1.2f * Screen.width / 960.0f, ref mFont);
		}

		// Main track: starts at 2.5× size, shrinks to 1.3× by 0.5 s, holds until 1.1 s, then fades
		// to alpha 0.2 by 1.5 s.
		mListFrame.Add(new stKeyFrame(0,2.5f,1.0f));
		mListFrame.Add(new stKeyFrame(0.5f,1.3f,1.0f));
		mListFrame.Add(new stKeyFrame(1.1f,1.3f,1.0f));
		mListFrame.Add(new stKeyFrame(1.5f,1.3f,0.2f));

		// Effect track: from 0.5 s to 1.5 s the echo grows from 1.3× to 1.8× while its alpha drops
		// from 0.6 to 0.1.
		mListFrameEffect.Add(new stKeyFrame(0.5f,1.3f,0.6f));
		mListFrameEffect.Add(new stKeyFrame(1.5f,1.8f,0.1f));
	}
	
	public bool IsAlive()
	{
		// The last main key is 1.5 s, so the caption lives while accumulated time is at most 1.5
		// s.
		return mTimePast <= mListFrame[mListFrame.Count - 1].time;
	}

	protected void DrawFont(Vector2 pos, float scale, float alpha)
	{
		Color oldTextColor = GUI.color;
		Color newTextColor = mFontColor;
		newTextColor.a = alpha;
		GUI.color = newTextColor;

		foreach(MImageDisplay elem in mFont.listElement)
		{
			GUI.DrawTextureWithTexCoords(new Rect(pos.x, pos.y, elem.pixelSize.x * scale, elem.pixelSize.y * scale), elem.mTexture, elem.texCoords);
			pos.x += elem.pixelSize.x * scale;
		}
		GUI.color = oldTextColor;
	}

	protected void DrawLine2(Vector2 pos, float scale, float alpha)
	{
		Color oldTextColor = GUI.color;
		Color newTextColor = mFontColor;
		newTextColor.a = alpha;
		GUI.color = newTextColor;

		if(mFontLine2 != null)
		{
			foreach(MImageDisplay elem in mFontLine2.listElement)
			{
				// The second line is drawn at half the first line's scale, both for glyph size and
				// for horizontal advance.
				GUI.DrawTextureWithTexCoords(new Rect(pos.x, pos.y, elem.pixelSize.x * scale * 0.5f, elem.pixelSize.y * scale * 0.5f), elem.mTexture, elem.texCoords);
				pos.x += elem.pixelSize.x * scale *0.5f;
			}
		}
		

		GUI.color = oldTextColor;
	}
	
	public void OnDraw()
	{		
		if(mFont == null)
			return;

		if(mnCurIdx >= mListFrame.Count)
			return;

		mTimePast += Time.deltaTime;

		stKeyFrame thisFrame = mListFrame[mnCurIdx];
		stKeyFrame nextFrame = thisFrame;
		float alpha = thisFrame.alpha;
		float scale = thisFrame.scale;

		// On the last keyframe there is no next key, so its scale and alpha are held unchanged.
		if(mnCurIdx + 1 < mListFrame.Count)
		{
			nextFrame = mListFrame[mnCurIdx + 1];
			// Linear interpolation. For example, at 0.25 s between keys 0 and 1: scale = 2.5 +
			// (1.3 − 2.5) × 0.25 / 0.5 = 1.9, and alpha stays 1.0.
			alpha = thisFrame.alpha + (nextFrame.alpha - thisFrame.alpha) * (mTimePast - thisFrame.time) / (nextFrame.time - thisFrame.time);
			scale = thisFrame.scale + (nextFrame.scale - thisFrame.scale) * (mTimePast - thisFrame.time) / (nextFrame.time - thisFrame.time);

			// The index advances after the values for this frame are computed, and by at most one
			// key per call.
			if(mTimePast >= mListFrame[mnCurIdx + 1].time)
			{
				++mnCurIdx;
			}
		}

		Vector2 pos = Vector2.zero;
		Vector2 pos2Pos = Vector2.zero;
		
		// mPosition is the centre; pos is the top-left corner of the scaled first line.
		pos.x = mPosition.x - mFont.width * scale / 2f;
		pos.y = mPosition.y - mFont.height * scale / 2f;

		if(mFontLine2 != null)
		{
			// With a second line, the block is shifted up by half that line's drawn height, so
			// both lines together stay centred.
			pos.y -= mFontLine2.height * scale * 0.5f / 2f;
		}

		DrawFont(pos, scale, alpha);

		if(mFontLine2 != null)
		{
			pos2Pos.x = mPosition.x - mFontLine2.width * scale / 2f;
			// The second line starts directly below the first line's scaled height.
			pos2Pos.y = pos.y + mFont.height * scale;
			DrawLine2(pos2Pos, scale, alpha);
		}
		//effect block
		if(mnCurEffectIdx >= mListFrameEffect.Count)
			return;
		
		// The echo stays hidden until the effect track's first key time (0.5 s).
		if(mTimePast < mListFrameEffect[0].time)
			return;

		thisFrame = mListFrameEffect[mnCurEffectIdx];
		nextFrame = thisFrame;
		float effectAlpha = thisFrame.alpha;
		float effectScale = thisFrame.scale;
		
		if(mnCurEffectIdx + 1 < mListFrameEffect.Count)
		{
			nextFrame = mListFrameEffect[mnCurEffectIdx + 1];
			effectAlpha = thisFrame.alpha + (nextFrame.alpha - thisFrame.alpha) * (mTimePast - thisFrame.time) / (nextFrame.time - thisFrame.time);
			effectScale = thisFrame.scale + (nextFrame.scale - thisFrame.scale) * (mTimePast - thisFrame.time) / (nextFrame.time - thisFrame.time);
			
			if(mTimePast >= mListFrameEffect[mnCurEffectIdx + 1].time)
			{
				++mnCurEffectIdx;
			}
		}

		// This offset keeps the echo's centre on the main caption's centre. With width 100, scale
		// 1.3 and effectScale 1.8, pos.x moves by 100 × (−0.5) / 2 = −25.
		pos.x = pos.x + mFont.width * (scale - effectScale) / 2.0f;
		pos.y = pos.y + mFont.height * (scale - effectScale) / 2.0f;
		
		DrawFont(pos, effectScale, effectAlpha);

		if(mFontLine2 != null)
		{
			pos2Pos.x = pos2Pos.x + mFontLine2.width * (scale - effectScale) / 2.0f;
			pos2Pos.y = pos2Pos.y + mFontLine2.height * (scale - effectScale) / 2.0f;
			DrawLine2(pos2Pos, effectScale, effectAlpha);
		}
	}
}
