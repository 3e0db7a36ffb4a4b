/*
 * A label that draws its text with the "sm" image font. It offers a second SetText that takes a
 * size factor, passed through GetScreenScale. Both versions keep the raw text, swap slashes for
 * 's' before rendering, and replace the single display line.
 */
using System;
using MGUIElements;
using UnityEngine;

namespace MGUIWindows
{
    public class MTeamStatusLabel : MWinLabel
    {
        public MTeamStatusLabel()
            : base()
        {
        }

        public override void SetText(string sText)
        {
            if (mStaticText == null)
            {
                mStaticText = new MGUIStaticText();
            }

            if (mFontArea == null)
            {
                mFontArea = new MFontArea();
            }

            mStaticText.Value = sText;

            // The lookup string uses 's' for each slash, so "1/3" renders from "1s3". The stored
            // value keeps the original.
            string text = sText.Replace("/", "s");
            MFontDisplay cFont = new MFontDisplay();
            MGUIManager.Instance.GetImageFont("sm", text, GetScreenScale(1.0f), ref cFont);

            mFontArea.height = cFont.height;
            mFontArea.width = cFont.width;
            mFontArea.textLines.Clear();
            mFontArea.textLines.Add(cFont);
        }

        /// <summary>
        /// Identical to the one-argument version except for the size factor. SetText(s, 1.0f)
        /// produces the same result as SetText(s).
        /// </summary>
        public void SetText(string sText, float scale)
        {
            if (mStaticText == null)
            {
                mStaticText = new MGUIStaticText();
            }

            if (mFontArea == null)
            {
                mFontArea = new MFontArea();
            }

            mStaticText.Value = sText;

            string text = sText.Replace("/", "s");
            MFontDisplay cFont = new MFontDisplay();
            // The factor goes through the same screen scaling as the default of 1.0. For example,
            // 0.5 asks for half the normal scaled size.
            MGUIManager.Instance.GetImageFont("sm", text, GetScreenScale(scale), ref cFont);

            mFontArea.height = cFont.height;
            mFontArea.width = cFont.width;
            mFontArea.textLines.Clear();
            mFontArea.textLines.Add(cFont);
        }
    }
}
