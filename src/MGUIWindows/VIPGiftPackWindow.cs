/*
 * Lists one VIP gift pack per VIP rank in a scrolling column. Each row shows the pack name, a text
 * summary of its contents, its price, and a buy button that reports the rank through the click
 * callback. CtrlVIPGiftPackItemList rebuilds and stacks the rows. CtrlVIPGiftPackItemContainer
 * makes that list the movable content of a vertical scroll control.
 */
using UnityEngine;
using System.Collections.Generic;           //to support list
using MGUIElements;
using SPCmdCode;
using CSNetBase;
using MGameDefines;
using MNetwork;


namespace MGUIWindows
{
    public class CtrlVIPGiftPackItemBtn : MWinImageBtn
    {
        public uint mnVipRank;
        /// <summary>
        /// The argument is the rank copied from the pack in CtrlVIPGiftPackItem.SetData.
        /// </summary>
        public override void OnClick()
        {
            if (mCallback != null)
                mCallback.OnClicked(mWinName, mnVipRank);
        }
    }

    class CtrlVIPGiftPackItem : MWindowGameCtrl
    {
        VIPGiftPackInfo mpackdata;
        MWinImage mPackIcon;
        MWinLabel mPackName;
        MWinLabel mPackDesc;
        MWinLabel mPackCashPrice;

        public CtrlVIPGiftPackItemBtn mbtnVIPPackBuy;

        /// <summary>
        /// The CreateImage and CreateLabel overrides below supply the named controls; SetData needs
        /// mPackName, mPackDesc, mPackCashPrice and mbtnVIPPackBuy to exist.
        /// </summary>
        public CtrlVIPGiftPackItem()
        {
            Load("WindowLayouts/VIPGiftPackItem");
        }

        public void SetData(VIPGiftPackInfo pack)
        {
            mpackdata = pack;
            string packname = MLDB.Instance.GetString("CtrlVIPGiftPackItem_packname");
            // The localized string is a format pattern, and the rank is its {0} argument.
            packname = string.Format(packname, pack.Rank);
            mPackName.SetText(packname);

            string packcontent = string.Empty;
            // Items with a zero count or no MLDB definition are skipped. Every other item adds its
            // name, "x", its count and ";", so two items give e.g. "Ax3;Bx1;". A GMoney label and
            // amount follow when GMoney is positive. The icon control is not filled here.
            foreach(ItemBase itembase in pack.lItems)
            {
                ItemData itemdata = new ItemData();
                if (itembase.nItemCount > 0 && MLDB.Instance.GetItemData(itembase.nItemID, ref  itemdata))
                {
                    packcontent += itemdata.Name;
                    packcontent += "x" + itembase.nItemCount.ToString() + ";";
                }
            }
            if (pack.GMoney > 0)
            {
                packcontent += MLDB.Instance.GetString("GMoney") + pack.GMoney.ToString();
            }
            mPackDesc.SetText(packcontent);
            mPackCashPrice.SetText(pack.Price.ToString());

            // Ties the buy button's click argument to this pack's rank.
            mbtnVIPPackBuy.mnVipRank = pack.Rank;
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "PackIcon")
            {
                mPackIcon = new MWinImage();
                return mPackIcon;
            }
            else if (winName == "btnVIPPackBuy")
            {
                mbtnVIPPackBuy = new CtrlVIPGiftPackItemBtn();
                return mbtnVIPPackBuy;
            }

            return base.CreateImage(winName);
        }

        public override MWindow CreateLabel(string winName)
        {
            if (winName == "PackName")
            {
                mPackName = new MWinLabel();
                return mPackName;
            }
            else if (winName == "PackDesc")
            {
                mPackDesc = new MWinScaleLabel(0.8f);
                return mPackDesc;
            }
            else if (winName == "PackCashPrice")
            {
                mPackCashPrice = new MWinLabel();
                return mPackCashPrice;
            }
            
            return base.CreateLabel(winName);
        }
    
    }

    class CtrlVIPGiftPackItemList : MWinGroup
    {
        public CtrlVIPGiftPackItemList()
        {
        }

        /// <summary>
        /// Skips ranks with no gift packs and shows only the first pack of each rank. Rows stack
        /// with a screen-scaled 5-pixel gap, the final gap is removed from the height, and an empty
        /// result leaves the rect unchanged.
        /// </summary>
        public void ResetItems(List<VIPRankInfo> lRanks)
        {
            mChildren.Clear();
            
            float curY = 0;
            foreach (VIPRankInfo rankInfo in lRanks)
            {
                if (rankInfo.lGiftPacks.Count <= 0)
                    continue;

                CtrlVIPGiftPackItem itemWin = new CtrlVIPGiftPackItem();
                itemWin.SetData(rankInfo.lGiftPacks[0]);

                mChildren.Add(itemWin);

                itemWin.mRect.y = curY;
                curY += itemWin.mRect.height + GetScreenScale(5);
            }

            if(mChildren.Count > 0)
            {
                mRect.width = mChildren[0].mRect.width ;
                mRect.height = curY - GetScreenScale(5);
            }
        }
    }

    public class CtrlVIPGiftPackItemContainer : MWinVirticalScrollCtrl
    {
        CtrlVIPGiftPackItemList mItemList;

        public CtrlVIPGiftPackItemContainer()
        {
            mItemList = new CtrlVIPGiftPackItemList();
            // The list is both a child and the window the scroll control moves.
            mMovableWin = mItemList;
            mChildren.Add(mItemList);
        }

        public void ResetItems(List<VIPRankInfo> lRanks)
        {
            mItemList.ResetItems(lRanks);
        }
    }
}
