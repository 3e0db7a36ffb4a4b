/*
 * Creates a left-edge panel holding the daily event button and a count badge on it. The panel
 * rests 10 scaled units from the left edge below the given margin, and it starts at its hidden
 * position, one panel width off-screen to the left.
 */
using MGUIElements;
using UnityEngine;

namespace MGUIWindows
{
    public class DlgMainMenuLeft : HorizontalMoveVerticalScrollPanel
    {
        protected MWinImageBtn mBtnEvent;
        protected CtrlMainFuncAlarm mTakableCnt;

        public DlgMainMenuLeft(float fVerticalMargin)
        {
            Load("WindowLayouts/MainMenuLeft");

            mFixedPosX = GetScreenScale(10);
            mFixedPosY = fVerticalMargin;
            mHidePosX = -mRect.width;

            Vector3 pos = new Vector3(mHidePosX, mFixedPosY, 0);

            SetScreenPos(pos);
        }

        /// <summary>
        /// A positive count creates the badge on first use, or otherwise updates and shows it; zero
        /// hides it. The badge sits at the top, right-aligned to the event button's width, so
        /// CreateImage must already have bound that button.
        /// </summary>
        public void SetAlarmCnt(uint nCnt)
        {
            if (nCnt > 0)
            {
                if (mTakableCnt != null)
                {
                    mTakableCnt.SetText(nCnt.ToString());
                    mTakableCnt.Show(true);
                }
                else
                {
                    mTakableCnt = new CtrlMainFuncAlarm();
                    mTakableCnt.mRect.x = mBtnEvent.mRect.width - mTakableCnt.mRect.width;
                    mTakableCnt.mRect.y = 0;
                    mTakableCnt.SetText(nCnt.ToString());
                    mChildren.Add(mTakableCnt);
                }
            }
            else
            {
                if (mTakableCnt != null)
                    mTakableCnt.Show(false);
            }
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "btn_daily_event")
            {
                mBtnEvent = new MWinImageBtn();
                return mBtnEvent;
            }
            return base.CreateImage(winName);
        }
    };
}
