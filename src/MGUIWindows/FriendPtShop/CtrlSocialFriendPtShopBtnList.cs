/*
 * Button column of the friend point shop. When the layout asks for "btnSocialFriendShopBack", it
 * creates that back button as an image button and keeps a reference to it.
 */
namespace MGUIWindows
{
    using UnityEngine;
    using MGUIElements;
    using MGameDefines;

    public class CtrlSocialFriendPtShopBtnList : MWinGroup
    {
        private MWinImageBtn mbtnSocialFriendShopBack;

        public CtrlSocialFriendPtShopBtnList()
        {
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "btnSocialFriendShopBack")
            {
                this.mbtnSocialFriendShopBack = new MWinImageBtn();
                return this.mbtnSocialFriendShopBack;
            }
            return base.CreateImage(winName);
        }
    }
}
