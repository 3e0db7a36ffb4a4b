/*
 * Floating text drawn with GUI that drifts and fades over its lifetime. One constructor takes
 * numeric damage and draws nothing when the damage is not positive. The others take text with
 * either a custom lifetime or a horizontal drift instead of a vertical one. Each OnDraw reduces
 * the time left, recomputes alpha and moves the position. IsAlive tells the caller when to drop
 * the display.
 */
using UnityEngine;

namespace MGUIElements
{
	public class DamgeDisplay
	{
		float mLifetime = 2.0f;
		float mTimeLeft;
		float mAlpha = 1.0f;
		/// <summary>
		/// In pixels per second; GUI y grows downward, so a negative value drifts the text upward.
		/// </summary>
		float mVerticalSpeed = -30f;
		MFontDisplay mFont = null;

		// the text itself
		string mDamageText;
		float mHorizonSpeed = 0;
		Vector3 mPosition;
		
		public DamgeDisplay(string fontName, Vector3 pos, float fAtkDamage)
		{
			mPosition = pos;
			mTimeLeft = mLifetime;
			if(fAtkDamage > 0)
			{
				mFont = new MFontDisplay();
				mDamageText = fAtkDamage.ToString();
				// Glyph size follows a 960-pixel design width through GetScreenScale.
				MGUIManager.Instance.GetImageFont(fontName, mDamageText, GetScreenScale(1), ref mFont);
			}

		}

		public DamgeDisplay(string fontName, Vector3 pos, string txt, float fLifeTime)
		{
			mPosition = pos;
			mLifetime = fLifeTime;
			mTimeLeft = fLifeTime;
			mFont = new MFontDisplay();
			mDamageText = txt;
			MGUIManager.Instance.GetImageFont(fontName, mDamageText, GetScreenScale(1), ref mFont);
		}

		public DamgeDisplay(string fontName, Vector3 pos, float horizonSpeed, string txt)
		{
			mPosition = pos;
			mTimeLeft = mLifetime;
			mFont = new MFontDisplay();
			mDamageText = txt;
			MGUIManager.Instance.GetImageFont(fontName, mDamageText, GetScreenScale(1), ref mFont);
			// This variant moves only sideways, at the given speed.
			mVerticalSpeed = 0f;
			mHorizonSpeed = horizonSpeed;
		}
		
		protected virtual float GetScreenScale(float designSize)
		{
			return designSize * (Screen.width / 960.0f);
		}

		public bool IsAlive()
		{
			return mTimeLeft > 0f;
		}
		
		public void OnDraw()
		{
			if(mAlpha > 0)
			{
				mTimeLeft -= Time.deltaTime;
				// Alpha falls with the square of the remaining fraction: with a 2 s lifetime and 1
				// s left, alpha = 1 / 4 = 0.25.
				mAlpha = mTimeLeft * mTimeLeft / (mLifetime * mLifetime);

				mPosition.x += mHorizonSpeed * Time.deltaTime;
				mPosition.y += mVerticalSpeed * Time.deltaTime;
			}

			// Despite the name, this holds the top y coordinate of the glyph row.
			float right = mPosition.y;
			Color oldCol = GUI.color;
			Color newCol = oldCol;
			newCol.a = mAlpha;
			GUI.color = newCol;

			if(mFont != null)
			{
				// Measure the text
				float left = mPosition.x - mFont.width / 2f;
				foreach(MImageDisplay elem in mFont.listElement)
				{
					GUI.DrawTextureWithTexCoords(new Rect(left, right, elem.pixelSize.x, elem.pixelSize.y), elem.mTexture, elem.texCoords);
					left += elem.pixelSize.x;
				}
			}
			GUI.color = oldCol;
		}
	}
}
