/*
 * Holds a single button at the right edge that reads Back or Done. It starts hidden just past the
 * right screen edge, and its fixed position puts its right edge on the screen edge, 20 scaled
 * units below the given margin.
 */
using MGUIElements;
using UnityEngine;

namespace MGUIWindows
{
    public class DlgCardOptionBackBtn : HorizontalMovablePanel
    {
        public MWinImageBtn mBackBtn = null;

        public DlgCardOptionBackBtn(float VerticalMargin)
        {
            Load("WindowLayouts/CardOptionBackBtn");

            mFixedPosX = Screen.width - mRect.width;
            mFixedPosY = VerticalMargin + GetScreenScale(20f);
            mHidePosX = Screen.width;

            SetScreenPos(new Vector3(mHidePosX, mFixedPosY, 0f));
        }

        public void UpdateStatus(bool bDone)
        {
            // True swaps in the done sprite and label and false restores the back ones; the button
            // is created from the layout, so Load must already have run.
            if (bDone)
            {
                mBackBtn.InitImage("GUI_MainMenu_New", "edit_btn_done");
                mBackBtn.SetText("Done");
            }
            else
            {
                mBackBtn.InitImage("GUI_MainMenu", "btn_back");
                mBackBtn.SetText("Back");
            }
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "btnBack")
            {
                mBackBtn = new MWinImageBtn();
                return mBackBtn;
            }
            return base.CreateImage(winName);
        }
    }
}
