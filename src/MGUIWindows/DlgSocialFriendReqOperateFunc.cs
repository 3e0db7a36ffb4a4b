/*
 * The friend-request action panel uses the same right-side sliding placement as the other action
 * panels. Its button group keeps the five buttons it finds by layout name in fields.
 */
using UnityEngine;
using MGUIElements;

namespace MGUIWindows
{
    class CtrlSocialFriendReqOperateBtnList : MWinGroup
    {
        MWinImageBtn mBackBtn;
        MWinImageBtn mFriendReqDelBtn;
        MWinImageBtn mFriendReqDelAllBtn;
        MWinImageBtn mFriendAcceptBtn;
        MWinImageBtn mFriendAcceptAllBtn;
        public CtrlSocialFriendReqOperateBtnList()
        {
        }
        public override MWindow CreateImage(string winName)
        {
            // Each matched name gets its own image button; unmatched names fall back to the base
            // factory.
            if (winName == "btnSocialFriendBack")
            {
                mBackBtn = new MWinImageBtn();
                return mBackBtn;
            }
            else if (winName == "btnSocialFriendReqDel")
            {
                mFriendReqDelBtn = new MWinImageBtn();
                return mFriendReqDelBtn;
            }
            else if (winName == "btnSocialFriendReqDelAll")
            {
                mFriendReqDelAllBtn = new MWinImageBtn();
                return mFriendReqDelAllBtn;
            }
            else if (winName == "btnSocialFriendReqAccept")
            {
                mFriendAcceptBtn = new MWinImageBtn();
                return mFriendAcceptBtn;
            }
            else if (winName == "btnSocialFriendReqAcceptAll")
            {
                mFriendAcceptAllBtn = new MWinImageBtn();
                return mFriendAcceptAllBtn;
            }
            return base.CreateImage(winName);
        }
    }

    public class DlgSocialFriendReqOperateFunc : HorizontalMovablePanel
    {
        CtrlSocialFriendReqOperateBtnList mBtnList;
        public DlgSocialFriendReqOperateFunc(float VerticalMargin)
        {
            Load("WindowLayouts/SocialFriendReqOperateFunc");
            // The panel sits flush with the right edge when shown and at x equal to the screen
            // width, just off screen, when hidden; it starts in the hidden spot.
            mFixedPosX = Screen.width - mRect.width;
            mFixedPosY = VerticalMargin + GetScreenScale(20.0f);
            mHidePosX = Screen.width;
            SetScreenPos(new Vector3(mHidePosX, mFixedPosY, 0.0f));
        }
        public override MWindow CreateGroup(string winName)
        {
            // The custom button group replaces the plain group for "BtnList".
            if (winName == "BtnList")
            {
                mBtnList = new CtrlSocialFriendReqOperateBtnList();
                return mBtnList;
            }
            return base.CreateGroup(winName);
        }
    }
}
