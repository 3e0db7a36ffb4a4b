/*
 * One row of the friend point shop, with an item icon, count, name, price in friend points and a
 * buy button. The factory overrides capture the widgets under their layout names. SetData fills
 * them from a shop entry by looking up the item's static data, and tells the buy button which item
 * ID it stands for.
 */
namespace MGUIWindows
{
    using UnityEngine;
    using MGUIElements;
    using MGameDefines;
    using CSNetBase;

    class CtrlFriendPtShopItem : MGUIElements.MWindowGameCtrl
    {
        private ItemData mItemdata;

        private MWinImage mItemIcon;

        private MItemCntLabel mItemCount;

        private MWinLabel mItemName;

        private MWinLabel mItemFriendPtPrice;

        private CtrlFriendPtShopItemBuyBtn mbtnItemFriendPtBuy;


        public CtrlFriendPtShopItem()
        {
            this.Load("WindowLayouts/FriendPtShopItem");
        }

        public void SetData(FriendPtItem item)
        {
            // The struct is reset to default values before the lookup writes into it by reference.
            this.mItemdata = default(ItemData);
            if (MLDB.Instance.GetItemData(item.ItemData.nItemID, ref this.mItemdata))
            {
                this.mItemIcon.InitImage(this.mItemdata.IconGroup, this.mItemdata.IconElement);
                this.mItemCount.SetText(item.ItemData.nItemCount.ToString());
                this.mItemName.SetText(this.mItemdata.Name);
                string sText = MLDB.Instance.GetString("FriendPtShopItem_FriendPt");
                // The localized pattern receives the friend point price as its {0} argument.
                sText = string.Format(sText, item.nFriendPoint);
                this.mItemFriendPtPrice.SetText(sText);
                this.mbtnItemFriendPtBuy.mItemID = item.ItemData.nItemID;
            }
            else
            {
                // Unknown item IDs hide the icon, blank the texts and set the button's item ID to
                // 0.
                this.mItemIcon.Show(false);
                this.mItemCount.SetText(string.Empty);
                this.mItemName.SetText(string.Empty);
                this.mItemFriendPtPrice.SetText(string.Empty);
                this.mbtnItemFriendPtBuy.mItemID = 0u;
            }
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "ItemIcon")
            {
                this.mItemIcon = new MWinImage();
                return this.mItemIcon;
            }
            if (winName == "btnItemFriendPtBuy")
            {
                this.mbtnItemFriendPtBuy = new CtrlFriendPtShopItemBuyBtn();
                return this.mbtnItemFriendPtBuy;
            }
            return base.CreateImage(winName);
        }

        public override MWindow CreateLabel(string winName)
        {
            if (winName == "ItemCount")
            {
                this.mItemCount = new MItemCntLabel();
                return this.mItemCount;
            }
            else if (winName == "ItemDesc")
            {
                // The "ItemDesc" label shows the item's name.
                this.mItemName = new MWinLabel();
                return this.mItemName;
            }
            else if (winName == "ItemFriendPtPrice")
            {
                this.mItemFriendPtPrice = new MWinLabel();
                return this.mItemFriendPtPrice;
            }
            return base.CreateLabel(winName);
        }
    }
}
