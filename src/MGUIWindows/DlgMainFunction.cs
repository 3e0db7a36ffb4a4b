/*
 * Creates a right-edge panel that hosts the main function button list and relays layout and badge
 * calls to it. It rests flush with the right screen edge below the given vertical margin, and it
 * is stretched to reach the bottom of the screen. The list is created by CreateGroup while the
 * layout loads, and every relay method depends on that having happened.
 */
using UnityEngine;
using MGUIElements;

namespace MGUIWindows
{
    public class DlgMainFunction : HorizontalMoveVerticalScrollPanel
	{
        public CtrlMainFunctionList mFuncList;

        public DlgMainFunction(float fVerticalMargin)
		{
            Load("WindowLayouts/MainFunction");

            mFixedPosX = Screen.width - mRect.width;
            mFixedPosY = fVerticalMargin;
            // The hidden position puts the whole panel just past the right edge of the screen.
            mHidePosX = Screen.width;

            Vector3 pos = new Vector3(mFixedPosX, mFixedPosY, 0);
            mRect.height = Screen.height - mFixedPosY;

            // The panel starts at its resting, visible position rather than hidden.
            SetScreenPos(pos);
		}

        public void SetMailAlarm(uint nCnt)
        {
            mFuncList.SetMailAlarm(nCnt);
        }

        public void SetFriendAlarm(uint nCnt)
        {
            mFuncList.SetFriendAlarm(nCnt);
        }

        public void SetActionAlarm(CtrlMainFunctionList.EBtnStatus status, uint itemCnt)
        {
            mFuncList.SetActionAlarm(status, itemCnt);
        }

        public void SetPKAlarm(CtrlMainFunctionList.EBtnStatus status, uint itemCnt)
        {
            mFuncList.SetPKAlarm(status, itemCnt);
        }

        public void SetFormationAlarm(uint itemCnt)
        {
            mFuncList.SetFormationAlarm(itemCnt);
        }

        public void SetAccomplishAlarm(uint nCnt)
        {
            mFuncList.SetAccomplishAlarm(nCnt);
        }

        public override void OnDraw()
        {
            // Scrolling is updated before the base draw on every OnDraw call.
            OnUpdateScroll();
            base.OnDraw();
        }

        public override MWindow CreateGroup(string winName)
        {
            if (winName == "BtnList")
            {
                mFuncList = new CtrlMainFunctionList();
                // The list is also the part that the base panel moves and scrolls.
                mMovableWin = mFuncList;

                return mMovableWin;
            }
            return base.CreateGroup(winName);
        }

        public void UpdateStatus(CtrlMainFunctionList.EShowStatus eStatus)
        {
            mFuncList.UpdateLayout(eStatus);
        }

	}
}
