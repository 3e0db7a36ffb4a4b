/*
 * Builds a cash shop dialog with three kinds of content: cash items, VIP gift packs and a list of
 * VIP rank descriptions. The dialog loads its layout and receives its widgets from the Create*
 * overrides during that load. Each Reset method hides every title and VIP label, shows one content
 * container and refills it. The VIP rank content goes through a vertical scroll container to a
 * list group that stacks one row per rank with gift packs. The two VIP views also fill progress
 * labels for the rank just above the player's, and the dialog sits between a hidden position at
 * the right screen edge and a centred fixed position.
 */
using CSNetBase;
using MGUIElements;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MGUIWindows
{
    /// <summary>
    /// One VIP rank row; its fields are assigned by the Create* overrides during Load.
    /// </summary>
    class CtrlVIPRankItem : MWindowGameCtrl
    {
        private MWinImage mRankImg;
        private MWinLabel mRankName;
        private MWinLabel mRankDaliyReward;
        private MWinLabel mRankRight;
        private MWinLabel mRankPack;

        public CtrlVIPRankItem()
        {
            Load("WindowLayouts/VIPRankItem");
        }

        public void SetData(VIPRankInfo rankinfo)
        {
            // The rank badge image is set only for ranks 1 to 12; other ranks keep the layout's
            // default image.
            if (rankinfo.Rank > 0 && rankinfo.Rank < 13)
            {
                mRankImg.InitImage("GUI_MainMenu05", "shop_txt_vip" + rankinfo.Rank);
            }
            
            // Format pattern with {0} as the recharge amount and {1} as the rank.
            string strRankName = MLDB.Instance.GetString("CtrlVIPRankItem_rankname");
            strRankName = string.Format(strRankName, rankinfo.RechargeAmount, rankinfo.Rank);
            mRankName.SetText(strRankName);

            string strRankReward = string.Empty;
            // Each reward with a positive count that is found in the item table adds its name,
            // "x", the count and ";", so two rewards give "Ax5;Bx2;". Any other reward is skipped.
            foreach(ItemBase itembase in rankinfo.lDaliyRewards)
            {
                MGameDefines.ItemData itemdata = new MGameDefines.ItemData();

                if(itembase.nItemCount > 0 &&
                    MLDB.Instance.GetItemData(itembase.nItemID, ref itemdata))
                {
                    strRankReward += itemdata.Name;
                    strRankReward += "x" + itembase.nItemCount.ToString()+";";
                }
            }
            mRankDaliyReward.SetText(strRankReward);

            string strRankRight = string.Empty;
            // Every positive MaxPK and MaxAction across all rights adds its localized label
            // followed by the value. The entries are joined by commas, with no leading comma.
            foreach(var right in rankinfo.lRights)
            {
                if (right.MaxPK > 0)
                {
                    if (strRankRight != string.Empty)
                    {
                        strRankRight += ",";
                    }
                    strRankRight += MLDB.Instance.GetString("CtrlVIPRankItem_right_maxpk");
                    strRankRight += right.MaxPK.ToString();
                }

                if (right.MaxAction > 0)
                {
                    if (strRankRight != string.Empty)
                    {
                        strRankRight += ",";
                    }
                    strRankRight += MLDB.Instance.GetString("CtrlVIPRankItem_right_maxaction");
                    strRankRight += right.MaxAction.ToString();
                }
            }
            mRankRight.SetText(strRankRight);

            // The package label is set only when the rank has gift packs; otherwise it keeps its
            // layout text.
            if (rankinfo.lGiftPacks.Count > 0)
            {
                mRankPack.SetText(MLDB.Instance.GetString("CtrlVIPRankItem_rankpackage"));
            }
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "RankImg")
            {
                mRankImg = new MWinImage();
                return mRankImg;
            }
            return base.CreateImage(winName);
        }

        public override MWindow CreateLabel(string winName)
        {
            if(winName == "RankName")
            {
                mRankName = new MWinLabel();
                return mRankName;
            }
            else if (winName == "RankDaliyReward")
            {
                mRankDaliyReward = new MWinScaleLabel(0.8f);
                return mRankDaliyReward;
            }
            else if (winName == "RankRight")
            {
                mRankRight = new MWinScaleLabel(0.8f);
                return mRankRight;
            }
            else if (winName == "RankPack")
            {
                mRankPack = new MWinScaleLabel(0.8f);
                return mRankPack;
            }
            return base.CreateLabel(winName);
        }
    }

    /// <summary>
    /// Vertical stack of rank rows.
    /// </summary>
    class CtrlVIPRankItemList : MWinGroup
    {
        public CtrlVIPRankItemList()
        {

        }

        public void ResetItems(List<VIPRankInfo> lRanks)
        {
            // Old rows are cleared first, so each call rebuilds the list.
            mChildren.Clear();
            float YPos = 0.0f;
            foreach (var rankInfo in lRanks)
            {
                // Ranks without gift packs get no row.
                if (rankInfo.lGiftPacks.Count <= 0)
                {
                    continue;
                }
                CtrlVIPRankItem itemCtrl = new CtrlVIPRankItem();
                itemCtrl.SetData(rankInfo);
                mChildren.Add(itemCtrl);

                itemCtrl.mRect.y = YPos;
                // Rows stack with a scaled 5 gap, and the final height removes the gap after the
                // last row, so three rows of height h give 3h plus two gaps. The width follows the
                // first row; with no rows the size is unchanged.
                YPos += itemCtrl.mRect.height + GetScreenScale(5);
            }
            if (mChildren.Count > 0)
            {
                mRect.width = mChildren[0].mRect.width;
                mRect.height = YPos - GetScreenScale(5);
            }
        }
    }

    /// <summary>
    /// Vertical scroll wrapper; the list is its only added child and the window it scrolls.
    /// </summary>
    public class CtrlVIPRankItemContainer : MWinVirticalScrollCtrl
    {
        CtrlVIPRankItemList mItemList;

        public CtrlVIPRankItemContainer()
        {
            mItemList = new CtrlVIPRankItemList();
            mMovableWin = mItemList;

            mChildren.Add(mItemList);
        }

        public void ResetItems(List<VIPRankInfo> lRanks)
        {
            mItemList.ResetItems(lRanks);
        }
    }

    public class DlgCashShop : HorizontalMovablePanel
    {
        MWinImageBtn mTabShangCheng;
        MWinImageBtn mTabLiBao;
        MWinImageBtn mTabVIP;
        MWinImage mCashItemContainerTitle;
        MWinImage mVIPItemContainerTitle;
        MWinLabel mtxtCurVIP;
        MWinLabel mnextVIPPrice;
        MWinLabel mtxtNextVIP;

        CtrlCashItemContainer mCashItemContainer;
        CtrlVIPGiftPackItemContainer mVIPGiftPackContainer;
        CtrlVIPRankItemContainer mVIPItemContainer;
        CtrlCashShopBtnList mBtnList;

        public DlgCashShop(float VerticalMargin)
        {
            Load("WindowLayouts/CashShop");
            // The fixed position is centred horizontally, a scaled 3 below the margin. The hide
            // position is the screen's right edge, which is where the dialog starts.
            mFixedPosX = (Screen.width - mRect.width) / 2.0f;
            mFixedPosY = VerticalMargin + GetScreenScale(3);
            mHidePosX = Screen.width;
            SetScreenPos(new Vector3(mHidePosX, mFixedPosY, 0));
        }

        /// <summary>
        /// Cash item view: only the cash title and cash container are shown, and all VIP labels are
        /// hidden.
        /// </summary>
        public void ResetItems(CashItemList itemlist)
        {
            mCashItemContainerTitle.Show(true);
            mVIPItemContainerTitle.Show(false);
            mtxtCurVIP.Show(false);
            mnextVIPPrice.Show(false);
            mtxtNextVIP.Show(false);

            mVIPGiftPackContainer.Show(false);
            mVIPItemContainer.Show(false);
            mCashItemContainer.Show(true);

            mCashItemContainer.ResetItems(itemlist);
            // Position and callback are applied again after the rebuild so the newly created child
            // controls receive them.
            SetScreenPos(mScreenPos);
            SetCallback(mCallback);
        }

        /// <summary>
        /// Gift pack view: fills the pack container from all ranks, then shows the progress labels
        /// for the rank one above the player's, if that rank is present.
        /// </summary>
        public void ResetVipPacks(VIPContent content)
        {
            mCashItemContainerTitle.Show(false);
            mVIPItemContainerTitle.Show(false);
            mtxtCurVIP.Show(false);
            mnextVIPPrice.Show(false);
            mtxtNextVIP.Show(false);

            mVIPGiftPackContainer.Show(true);
            mVIPItemContainer.Show(false);
            mCashItemContainer.Show(false);

            mVIPGiftPackContainer.ResetItems(content.lRanks);

            foreach(var rank in content.lRanks)
            {
                if(rank.Rank == MSceneData.Instance.mMyRecords.nVipRank + 1)
                {
                    mVIPItemContainerTitle.Show(true);
                    mtxtCurVIP.Show(true);
                    mtxtCurVIP.SetText(MSceneData.Instance.mMyRecords.nVipRank.ToString());
                    // The remaining amount shows only while the accumulated recharge is below the
                    // next rank's requirement; for example, 500 needed and 320 reached shows 180.
                    if(rank.RechargeAmount > content.nCurAccRecharge)
                    {
                        mnextVIPPrice.Show(true);
                        mnextVIPPrice.SetText((rank.RechargeAmount - content.nCurAccRecharge).ToString());
                    }
                    mtxtNextVIP.Show(true);
                    mtxtNextVIP.SetText(rank.Rank.ToString());
                    
                }
            }

            SetScreenPos(mScreenPos);
            SetCallback(mCallback);
        }

        /// <summary>
        /// Rank view: uses the same label logic as the gift pack view, but shows the rank list
        /// container instead.
        /// </summary>
        public void ResetVipRanks(VIPContent content)
        {
            mCashItemContainerTitle.Show(false);
            mVIPItemContainerTitle.Show(false);
            mtxtCurVIP.Show(false);
            mnextVIPPrice.Show(false);
            mtxtNextVIP.Show(false);

            mVIPGiftPackContainer.Show(false);
            mVIPItemContainer.Show(true);
            mCashItemContainer.Show(false);

            mVIPItemContainer.ResetItems(content.lRanks);
            foreach (var rank in content.lRanks)
            {
                if (rank.Rank == MSceneData.Instance.mMyRecords.nVipRank + 1)
                {
                    mVIPItemContainerTitle.Show(true);
                    mtxtCurVIP.Show(true);
                    mtxtCurVIP.SetText(MSceneData.Instance.mMyRecords.nVipRank.ToString());
                    if (rank.RechargeAmount > content.nCurAccRecharge)
                    {
                        mnextVIPPrice.Show(true);
                        mnextVIPPrice.SetText((rank.RechargeAmount - content.nCurAccRecharge).ToString());
                    }
                    mtxtNextVIP.Show(true);
                    mtxtNextVIP.SetText(rank.Rank.ToString());

                }
            }
            SetScreenPos(mScreenPos);
            SetCallback(mCallback);
        }

        /// <summary>
        /// Scrolling to an item and finding its buy control are delegated to the cash item
        /// container, so both act only on the cash item content.
        /// </summary>
        public void MoveToSeeItem(uint nItemId)
        {
            mCashItemContainer.MoveToSeeItem(nItemId);
        }

        public MWindow GetItemBuyItemWin(uint nItemId)
        {
            return mCashItemContainer.GetItemBuyItemWin(nItemId);
        }

        /// <summary>
        /// Exposes the back button to callers outside the dialog.
        /// </summary>
        public MWindow GetBackBtnWin()
        {
            return mBtnList.mbtnCashShopBack;
        }

        public void SetCash(long nCash)
        {
        }

        /// <summary>
        /// Each named group in the layout gets its own container type; any other name falls back to
        /// the base.
        /// </summary>
        public override MWindow CreateGroup(string winName)
        {
            if (winName == "CashItemContainer")
            {
                mCashItemContainer = new CtrlCashItemContainer();
                return mCashItemContainer;
            }
            else if (winName == "VIPGiftPackContainer")
            {
                mVIPGiftPackContainer = new CtrlVIPGiftPackItemContainer();
                return mVIPGiftPackContainer;
            }
            else if (winName == "VIPItemContainer")
            {
                mVIPItemContainer = new CtrlVIPRankItemContainer();
                return mVIPItemContainer;
            }
            else if (winName == "BtnList")
            {
                mBtnList = new CtrlCashShopBtnList();
                return mBtnList;
            }

            return base.CreateGroup(winName);
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "TabShangCheng")
            {
                mTabShangCheng = new MWinImageBtn();
                return mTabShangCheng;
            }
            else if (winName == "TabLiBao")
            {
                mTabLiBao = new MWinImageBtn();
                return mTabLiBao;
            }
            else if (winName == "TabVIP")
            {
                mTabVIP = new MWinImageBtn();
                return mTabVIP;
            }
            else if (winName == "CashItemContainerTitle")
            {
                mCashItemContainerTitle = new MWinImage();
                return mCashItemContainerTitle;
            }
            else if (winName == "VIPItemContainerTitle")
            {
                mVIPItemContainerTitle = new MWinImage();
                return mVIPItemContainerTitle;
            }
            return base.CreateImage(winName);
        }

        public override MWindow CreateLabel(string winName)
        {
            if (winName == "txtCurVIP")
            {
                mtxtCurVIP = new MSmallTeamStatusLabel();
                return mtxtCurVIP;
            }
            else if (winName == "nextVIPPrice")
            {
                mnextVIPPrice = new MSmallTeamStatusLabel();
                return mnextVIPPrice;
            }
            else if (winName == "txtNextVIP")
            {
                mtxtNextVIP = new MSmallTeamStatusLabel();
                return mtxtNextVIP;
            }
            return base.CreateLabel(winName);
        }
    }
}
