/*
 * A small right-aligned dialog with a single process button, placed 10 scaled units below the
 * given margin. SetFast only attaches the press and release listener. Because the button's
 * full-screen flag defaults to true and its exception list starts empty, it accepts taps anywhere
 * on screen.
 */
using MGUIElements;
using UnityEngine;

namespace MGUIWindows
{
    public class DlgSeasonFightProcessBtn : MWindowGame
    {
        CtrlProcessBtn mProcessBtn;

        public DlgSeasonFightProcessBtn(float fVerticalMargin)
        {
            Load("WindowLayouts/SeasonFightProcessBtn");

            mRect.x = Screen.width - mRect.width;
            mRect.y = fVerticalMargin + GetScreenScale(10);

            SetScreenPos(new Vector3(mRect.x, mRect.y, 0));
        }

        public void SetFast(IProcessBtnPress callback)
        {
            // Leaves the image, position and capture mode as the layout and field defaults set
            // them.
            mProcessBtn.mPressCallback = callback;
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "ProcessBtn")
            {
                mProcessBtn = new CtrlProcessBtn();
                return mProcessBtn;
            }

            return base.CreateImage(winName);
        }
    }
}
