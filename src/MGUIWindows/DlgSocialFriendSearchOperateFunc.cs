/*
 * The search action panel: a right-side sliding panel whose button group keeps the four buttons it
 * finds by layout name.
 */
using UnityEngine;
using MGUIElements;

namespace MGUIWindows
{
    class CtrlSocialFriendSearchOperateBtnList : MWinGroup
    {
        MWinImageBtn mBackBtn;
        MWinImageBtn mApplyBtn;
        MWinImageBtn mApplyAllBtn;
        MWinImageBtn mRandomBtn;
        public CtrlSocialFriendSearchOperateBtnList()
        {
        }
        public override MWindow CreateImage(string winName)
        {
            // Matched layout names each get an image button stored in a field; other names go to
            // the base factory.
            if (winName == "btnSocialFriendBack")
            {
                mBackBtn = new MWinImageBtn();
                return mBackBtn;
            }
            else if (winName == "btnSocialFriendApply")
            {
                mApplyBtn = new MWinImageBtn();
                return mApplyBtn;
            }
            else if (winName == "btnSocialFriendApplyAll")
            {
                mApplyAllBtn = new MWinImageBtn();
                return mApplyAllBtn;
            }
            else if (winName == "btnSocialFriendSearchRandom")
            {
                mRandomBtn = new MWinImageBtn();
                return mRandomBtn;
            }
            return base.CreateImage(winName);
        }
    }

    public class DlgSocialFriendSearchOperateFunc : HorizontalMovablePanel
    {
        CtrlSocialFriendSearchOperateBtnList mBtnList;
        public DlgSocialFriendSearchOperateFunc(float VerticalMargin)
        {
            Load("WindowLayouts/SocialFriendSearchOperateFunc");
            // As in the other action panels, the panel shows flush right, hides at x equal to the
            // screen width and starts hidden, 20 scaled units below the margin.
            mFixedPosX = Screen.width - mRect.width;
            mFixedPosY = VerticalMargin + GetScreenScale(20.0f);
            mHidePosX = Screen.width;
            SetScreenPos(new Vector3(mHidePosX, mFixedPosY, 0.0f));
        }
        public override MWindow CreateGroup(string winName)
        {
            // "BtnList" in the layout becomes the custom button group.
            if(winName == "BtnList")
            {
                mBtnList = new CtrlSocialFriendSearchOperateBtnList();
                return mBtnList;
            }
            return base.CreateGroup(winName);
        }
    }
}
