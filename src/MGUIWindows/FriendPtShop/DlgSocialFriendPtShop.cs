/*
 * Right-side movable shop panel for friend point items. The constructor loads the layout, whose
 * item group and button list are captured by CreateGroup. It sizes both to the screen height below
 * the vertical margin and starts the panel hidden past the right edge. ResetItems rebuilds the
 * item list through the group's container and re-applies the panel's screen position to the group.
 */
namespace MGUIWindows
{
    using UnityEngine;
    using MGUIElements;
    using MGameDefines;
    using CSNetBase;

    public class DlgSocialFriendPtShop : HorizontalMovablePanel
    {

        private CtrlFriendPtItemGroup mFriendPtItemGroup;

        private CtrlSocialFriendPtShopBtnList mBtnList;

        public DlgSocialFriendPtShop(float VerticalMargin, float HorizontalMargin)
        {
            this.Load("WindowLayouts/SocialFriendPtShop");
            this.mRect.height = Screen.height - VerticalMargin;
            this.mBtnList.mRect.height = this.mRect.height;
            // The resting X right-aligns the panel inside the horizontal margin with a 5-unit gap,
            // so a 1280-wide screen, a 400-wide panel, a margin of 80 and scale 1 give 795.
            this.mFixedPosX = Screen.width - base.GetScreenScale(5f) - this.mRect.width - HorizontalMargin;
            this.mFixedPosY = VerticalMargin + base.GetScreenScale(20f);
            this.mHidePosX = Screen.width;
            base.SetScreenPos(new Vector3(this.mHidePosX, this.mFixedPosY, 0f));
        }

        public void ResetItems(FriendPtItemList itemlist)
        {
            this.mFriendPtItemGroup.mFriendPtItemListContainer.ResetItems(itemlist);
            this.mFriendPtItemGroup.SetScreenPos(this.mScreenPos);
        }

        public override MWindow CreateGroup(string winName)
        {
            if (winName == "FriendPtItemContainer")
            {
                this.mFriendPtItemGroup = new CtrlFriendPtItemGroup();
                return this.mFriendPtItemGroup;
            }
            else if (winName == "BtnList")
            {
                this.mBtnList = new CtrlSocialFriendPtShopBtnList();
                return this.mBtnList;
            }
            return base.CreateGroup(winName);
        }
    }
}
