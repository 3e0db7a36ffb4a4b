/*
 * Main battle season panel with two sub-buttons, 1v1 and GvG, each able to show a count badge.
 * SetPKAlarm puts its badge on the 1v1 button and SetDefAlarm on the GvG button, both through
 * SetAlarm.
 */
using UnityEngine;
using MGUIElements;

namespace MGUIWindows
{
    public class DlgBattleSeasonMain : HorizontalMovablePanel
    {
        public CardOperateSubBtn mBtn1v1;
        public CardOperateSubBtn mBtnGvG;

        protected CtrlMainFuncAlarm mPKAlarm;
        protected CtrlMainFuncAlarm mDefAlarm;

        public DlgBattleSeasonMain(float VerticalMargin, float HorizontalMargin)
        {
            Load("WindowLayouts/BattleSeasonMain");

            // Centred in the area right of HorizontalMargin and below VerticalMargin. Unlike the
            // other season panels, it starts at its shown position rather than its hide position.
            mFixedPosX = HorizontalMargin + (Screen.width - HorizontalMargin - mRect.width) / 2;
            mFixedPosY = VerticalMargin + (Screen.height - mRect.height - VerticalMargin) / 2;
            mHidePosX = -mRect.width;

            SetScreenPos(new Vector3(mFixedPosX, mFixedPosY, 0));
        }

        public void SetPKAlarm(uint nCount)
        {
            SetAlarm(ref mPKAlarm, mBtn1v1, nCount);
        }

        public void SetDefAlarm(uint nCount)
        {
            SetAlarm(ref mDefAlarm, mBtnGvG, nCount);
        }

        protected void SetAlarm(ref CtrlMainFuncAlarm alarm, MWindow btn, uint nCount)
        {
            // A badge is created on the first non-zero count, placed at the button's top-right
            // corner, and kept afterwards; a zero count only hides it.
            if (nCount > 0)
            {
                if (alarm == null)
                {
                    // alarm is passed by ref, so the new badge is stored in the caller's field and
                    // reused on later calls.
                    alarm = new CtrlMainFuncAlarm();
                    alarm.mRect.x = btn.mRect.x + btn.mRect.width - alarm.mRect.width;
                    alarm.mRect.y = btn.mRect.y;
                    mChildren.Add(alarm);
                }
                alarm.Show(true);
                alarm.SetText(nCount.ToString());
            }
            else if (alarm != null)
            {
                alarm.Show(false);
            }
        }

        public override MWindow CreateGroup(string winName)
        {
            if (winName == "Btn1v1Battle")
            {
                mBtn1v1 = new CardOperateSubBtn();
                return mBtn1v1;
            }
            else if (winName == "BtnGVGBattle")
            {
                mBtnGvG = new CardOperateSubBtn();
                return mBtnGvG;
            }
            return base.CreateGroup(winName);
        }
    }
}
