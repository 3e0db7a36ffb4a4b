/*
 * Wraps the friend point item list container, which the dialog reaches through the public field.
 * The field is set only when a group named "FriendPtItemList" is created through CreateGroup.
 */
namespace MGUIWindows
{
    using UnityEngine;
    using MGameDefines;
    using MGUIElements;
    using CSNetBase;

    public class CtrlFriendPtItemGroup : MGUIElements.MWinGroup
    {
        public CtrlFriendPtItemContainer mFriendPtItemListContainer;

        public CtrlFriendPtItemGroup()
        {
        }

        public override MWindow CreateGroup(string winName)
        {
            if (winName == "FriendPtItemList")
            {
                this.mFriendPtItemListContainer = new CtrlFriendPtItemContainer();
                return this.mFriendPtItemListContainer;
            }
            return base.CreateGroup(winName);
        }
    }
}
