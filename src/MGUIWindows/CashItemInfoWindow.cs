/*
 * Builds the rows of a cash shop list. Each row is loaded from a layout and filled from a
 * CashItemData record and its item definition in MLDB. Its buy button reports the shop ID through
 * the click callback. CtrlCashItemItemList rebuilds the rows and stacks them vertically.
 * CtrlCashItemContainer wraps that list in a vertical scroll control and can scroll to, or return,
 * the row of a given item ID.
 */
using UnityEngine;
using System.Collections.Generic;           //to support list
using MGUIElements;
using CSNetBase;

namespace MGUIWindows
{
    public class CtrlCashItemBuyBtn : MWinImageBtn
    {
        public uint mnShopID;
        /// <summary>
        /// The argument is the shop ID set by CtrlCashItemItem.SetData, or 0 when the item was not
        /// found.
        /// </summary>
        public override void OnClick()
        {
            if (mCallback != null)
                mCallback.OnClicked(mWinName, mnShopID);
        }
    }

    class CtrlCashItemItem : MWindowGameCtrl
    {
        MGameDefines.ItemData mItemdata;
        MWinImage mItemIcon;
        MItemCntLabel mItemCount;
        MWinLabel mItemName;
        MWinScaleLabel mItemDesc;
        MWinLabel mItemCashPrice;

        public CtrlCashItemBuyBtn mbtnCashItemBuy;
        
        /// <summary>
        /// The CreateImage and CreateLabel overrides below create the typed child controls for
        /// their known names; SetData needs those fields to exist.
        /// </summary>
        public CtrlCashItemItem()
        {
            Load("WindowLayouts/CashItem");
        }

        /// <summary>
        /// Returns the item ID of the looked-up definition, not the shop ID used as the list key.
        /// </summary>
        public uint GetItemId()
        {
            return mItemdata.ItemID;
        }


        public void SetData(CashItemData item)
        {
            mItemdata = new MGameDefines.ItemData();
            if (MLDB.Instance.GetItemData(item.ItemData.nItemID, ref mItemdata))
            {
                mItemIcon.InitImage(mItemdata.IconGroup , mItemdata.IconElement);
                // For money items the row shows the AddGMoney amount instead of the stack count.
                if (mItemdata.ItemType == (uint)EItemTypes.iMoney)
                    mItemCount.SetText(item.AddGMoney.ToString());
                else
                    mItemCount.SetText(item.ItemData.nItemCount.ToString());
                mItemName.SetText(mItemdata.Name);
                mItemDesc.SetText(mItemdata.ItemDesc);
                mItemCashPrice.SetText(item.nNeedCash.ToString());

                mbtnCashItemBuy.mnShopID = item.ShopID;
            }
            else
            {
                // An unknown item hides the icon, blanks every label except the description and
                // sets the button's shop ID to 0.
                mItemIcon.Show(false);
                mItemCount.SetText(string.Empty);
                mItemName.SetText(string.Empty);
                mItemCashPrice.SetText(string.Empty);
                mbtnCashItemBuy.mnShopID = 0;
            }
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "ItemIcon")
            {
                mItemIcon = new MWinImage();
                return mItemIcon;
            }
            else if (winName == "btnCashItemBuy")
            {
                mbtnCashItemBuy = new CtrlCashItemBuyBtn();
                return mbtnCashItemBuy;
            }

            return base.CreateImage(winName);
        }

        public override MWindow CreateLabel(string winName)
        {
            if (winName == "ItemCount")
            {
                mItemCount = new MItemCntLabel();
                return mItemCount;
            }
            else if (winName == "ItemName")
            {
                mItemName = new MWinLabel();
                return mItemName;
            }
            else if (winName == "ItemDesc")
            {
                mItemDesc = new MWinScaleLabel(0.8f);
                return mItemDesc;
            }
            else if (winName == "ItemCashPrice")
            {
                mItemCashPrice = new MWinLabel();
                return mItemCashPrice;
            }

            return base.CreateLabel(winName);
        }
    
    }

    class CtrlCashItemItemList : MWinGroup
    {
        public Dictionary<uint, CtrlCashItemItem> mDictCashItems = new Dictionary<uint, CtrlCashItemItem>();

        public CtrlCashItemItemList()
        {
        }

        /// <summary>
        /// Rebuilds every row from scratch. ShopID is the dictionary key, so a duplicate shop ID
        /// makes Dictionary.Add throw after that row was already added to mChildren.
        /// </summary>
        public void ResetItems(CashItemList itemlist)
        {
            mChildren.Clear();
            mDictCashItems.Clear();
            
            float curY = 0;
            foreach (CashItemData item in itemlist.Item)
            {
                CtrlCashItemItem itemWin = new CtrlCashItemItem();
                itemWin.SetData(item);

                mChildren.Add(itemWin);
                mDictCashItems.Add(item.ShopID, itemWin);

                itemWin.mRect.y = curY;
                // Rows stack top to bottom with a screen-scaled 5-pixel gap; e.g. three rows 100
                // high land at y 0, 105 and 210 when the gap scales to 5.
                curY += itemWin.mRect.height + GetScreenScale(5);
            }
            // The trailing gap is removed from the height (315 - 5 = 310 in the example) and the
            // width comes from the first row. An empty list leaves the group rect unchanged.
            if (mChildren.Count > 0)
            {
                mRect.width = mChildren[0].mRect.width ;
                mRect.height = curY - GetScreenScale(5);
            }
        }
    }

    public class CtrlCashItemContainer : MWinVirticalScrollCtrl
    {
        CtrlCashItemItemList mItemList;

        public CtrlCashItemContainer()
        {
            mItemList = new CtrlCashItemItemList();
            // The list group is both a child and the window the scroll control moves.
            mMovableWin = mItemList;
            mChildren.Add(mItemList);
        }

        public void ResetItems(CashItemList itemlist)
        {
            mItemList.ResetItems(itemlist);
        }

        /// <summary>
        /// Matches by item ID and stops at the first match in dictionary order. It scrolls the row
        /// to the top of the view, but clamps so the list bottom stays below the view bottom. With
        /// view 300, list 310 and the row at 210: newY = -210, and -210 + 310 = 100 &lt; 300, so
        /// newY = 300 - 310 + 1 = -9.
        /// </summary>
        public void MoveToSeeItem(uint nItemId)
        {
            foreach (CtrlCashItemItem itemwin in mItemList.mDictCashItems.Values)
            {
                if (itemwin.GetItemId() == nItemId)
                {
                    float newY = - itemwin.mRect.y;
                    if (newY + mMovableWin.mRect.height < mRect.height)
                        newY = mRect.height - mMovableWin.mRect.height + 1;
                    MoveMovableWin(newY);
                    break;
                }
            }
        }

        /// <summary>
        /// Returns the whole row for the first matching item ID, or null when no row has it.
        /// </summary>
        public MWindow GetItemBuyItemWin(uint nItemId)
        {
            foreach (CtrlCashItemItem itemwin in mItemList.mDictCashItems.Values)
            {
                if (itemwin.GetItemId() == nItemId)
                {
                    return itemwin;
                }
            }
            return null;
        }
    }

    public class CtrlCashShopBtnList : MWinGroup
    {
        public MWinImageBtn mbtnCashShopBack;
        MWinImageBtn mbtnCashRecharge;

        public CtrlCashShopBtnList()
        {
        }

        /// <summary>
        /// Creates the back and recharge buttons for their layout names; only the back button is
        /// exposed as a public field.
        /// </summary>
        public override MWindow CreateImage(string winName)
        {
            if (winName == "btnCashShopBack")
            {
                mbtnCashShopBack= new MWinImageBtn();
                return mbtnCashShopBack;
            }
            else if (winName == "btnCashRecharge")
            {
                mbtnCashRecharge= new MWinImageBtn();

                return mbtnCashRecharge;
            }

            return base.CreateImage(winName);
        }

    }
}
