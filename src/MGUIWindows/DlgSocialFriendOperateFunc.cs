/*
 * An action panel that slides in from the right edge of the screen. Its button group is built from
 * the layout and keeps the four buttons it finds by layout name in fields.
 */
using UnityEngine;
using MGUIElements;

namespace MGUIWindows
{
    class CtrlSocialFriendOperateBtnList : MWinGroup
    {
        MWinImageBtn mBackBtn;
        MWinImageBtn mSocialShopBtn;
        MWinImageBtn mFriendDeleteBtn;
        MWinImageBtn mFriendAllHiBtn;
        public CtrlSocialFriendOperateBtnList()
        {
        }
        public override MWindow CreateImage(string winName)
        {
            // Each matched layout name gets a plain image button kept in a field; unmatched names
            // go to the base factory.
            if (winName == "btnSocialFriendBack")
            {
                mBackBtn = new MWinImageBtn();
                return mBackBtn;
            }
            else if (winName == "btnSocialShop")
            {
                mSocialShopBtn = new MWinImageBtn();
                return mSocialShopBtn;
            }
            else if (winName == "btnSocialFriendDelete")
            {
                mFriendDeleteBtn = new MWinImageBtn();
                return mFriendDeleteBtn;
            }
            else if (winName == "btnSocialFriendAllHi")
            {
                mFriendAllHiBtn = new MWinImageBtn();
                return mFriendAllHiBtn;
            }
            return base.CreateImage(winName);
        }
    }

    public class DlgSocialFriendOperateFunc : HorizontalMovablePanel
    {
        CtrlSocialFriendOperateBtnList mBtnList;
        public DlgSocialFriendOperateFunc(float VerticalMargin)
        {
            Load("WindowLayouts/SocialFriendOperateFunc");
            // When shown, the panel's right edge sits flush with the screen edge; when hidden, its
            // left edge sits at the screen edge, just out of view. A screen 1000 wide and a panel
            // 200 wide give 800 and 1000. The panel starts hidden, 20 scaled units below the
            // margin.
            mFixedPosX = Screen.width - mRect.width;
            mFixedPosY = VerticalMargin + GetScreenScale(20.0f);
            mHidePosX = Screen.width;
            SetScreenPos(new Vector3(mHidePosX, mFixedPosY, 0.0f));
        }
        public override MWindow CreateGroup(string winName)
        {
            // The button group comes from the "BtnList" group in the layout.
            if (winName == "BtnList")
            {
                mBtnList = new CtrlSocialFriendOperateBtnList();
                return mBtnList;
            }
            return base.CreateGroup(winName);
        }
    }
}
