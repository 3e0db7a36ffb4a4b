/*
 * Builds the scrolling list of friend point shop items. The container makes the list its movable
 * window and forwards ResetItems to it. ResetItems replaces every row with a new shop item,
 * stacked top to bottom.
 */
namespace MGUIWindows
{
    using UnityEngine;
    using MGUIElements;
    using MGameDefines;
    using CSNetBase;

    class CtrlFriendPtShopItemList : MWinGroup
    {
        public CtrlFriendPtShopItemList()
        {
        }

        public void ResetItems(FriendPtItemList itemlist)
        {
            this.mChildren.Clear();
            float num = 0f;
            foreach (FriendPtItem current in itemlist.Item)
            {
                CtrlFriendPtShopItem ctrlFriendPtShopItem = new CtrlFriendPtShopItem();
                ctrlFriendPtShopItem.SetData(current);
                this.mChildren.Add(ctrlFriendPtShopItem);
                ctrlFriendPtShopItem.mRect.y = num;
                // Rows are spaced 5 scaled units apart. The list takes its width from the first
                // row and its height from the stack minus the last gap, and keeps its old size
                // when the item list is empty.
                num += ctrlFriendPtShopItem.mRect.height + base.GetScreenScale(5f);
            }
            if (this.mChildren.Count > 0)
            {
                this.mRect.width = this.mChildren[0].mRect.width;
                this.mRect.height = num - base.GetScreenScale(5f);
            }
        }
    }

    public class CtrlFriendPtItemContainer : MWinVirticalScrollCtrl
    {
        private CtrlFriendPtShopItemList mItemList;

        public CtrlFriendPtItemContainer()
        {
            this.mItemList = new CtrlFriendPtShopItemList();
            this.mMovableWin = this.mItemList;
            this.mChildren.Add(this.mItemList);
        }

        public void ResetItems(FriendPtItemList itemlist)
        {
            this.mItemList.ResetItems(itemlist);
        }
    }
}
