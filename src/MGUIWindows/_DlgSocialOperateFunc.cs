/*
 * Provides a side panel of social actions, with a back button from its layout, that rests flush
 * with the right screen edge and starts parked just past it. Also provides a button that carries
 * an account number and reports it when clicked.
 */
namespace MGUIWindows
{
    using UnityEngine;
    using MGUIElements;

    internal class CtrlSocialOperateBtnList : MWinGroup
    {
        private MWinImageBtn mBackBtn;
        public CtrlSocialOperateBtnList()
        {

        }

        //========================================================================
        public override MWindow CreateImage(string winName)
        {
            if (winName == "btnSocialBack")
            {
                mBackBtn = new MWinImageBtn();
                return mBackBtn;
            }
            return base.CreateImage(winName);
        }
    }

    public class DlgSocialOperateFunc : HorizontalMovablePanel
    {
        private CtrlSocialOperateBtnList mBtnList;

        /// <summary>
        /// The fixed position puts the panel's right side flush with the screen edge, a scaled 20
        /// units below the top margin.
        /// </summary>
        public DlgSocialOperateFunc(float VerticalMargin)
        {
            Load("WindowLayouts/SocialOperateFunc");
            mFixedPosX = UnityEngine.Screen.width - mRect.width;
            mFixedPosY = VerticalMargin + GetScreenScale(20F);

            mHidePosX = UnityEngine.Screen.width;
            Vector3 pos = new Vector3(mHidePosX, mFixedPosY, 0);
            SetScreenPos(pos);
        }

        //================
        public override MWindow CreateGroup(string winName)
        {
            if (winName == "BtnList")
            {
                mBtnList = new CtrlSocialOperateBtnList();
                return mBtnList;
            }
            return base.CreateGroup(winName);
        }
    }

    public class CtrlFriendItemDetailBtn : MWinImageBtn
    {
        public uint mnASN;

        public CtrlFriendItemDetailBtn()
        {

        }

        /// <summary>
        /// Reports the account number only while the button is enabled; the base click handling
        /// runs either way.
        /// </summary>
        public override void OnClick()
        {
            if (mCallback != null && mbEnabled)
            {
                mCallback.OnClicked(mWinName, mnASN);
            }
            base.OnClick();
        }
    }
}
