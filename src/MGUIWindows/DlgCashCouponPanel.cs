/*
 * Builds a cash-coupon purchase panel. The panel loads its layout, and the Create* overrides
 * called during that load hand back the widget objects that the fields then hold. ResetItems
 * passes a coupon list through the vertical scroll container to a grid group, which creates one
 * tile per coupon and lays them out two per row. Each tile reports its coupon id through the
 * callback when clicked. ResetVipRanks separately fills the VIP progress labels from the player's
 * current VIP rank and accumulated recharge.
 */
using CSNetBase;
using MGUIElements;
using UnityEngine;

namespace MGUIWindows
{
    /// <summary>
    /// One purchasable coupon tile. Its widget fields are assigned by the Create* overrides while
    /// the constructor's Load runs, so they are usable right after construction.
    /// </summary>
    class CtrlCashCouponItem : MWindowGameCtrl
    {
        uint mnCouponId;
        MWinLabel mtxtWinCash;
        MWinLabel mItemPrice;
        MWinLabel mtxtSalesTag;
        MWinImage mItemIcon;
        MWinImage mSalesTag;

        public CtrlCashCouponItem()
        {
            Load("WindowLayouts/CashCouponItem");
        }

        public uint nCouponId
        {
            get { return mnCouponId; }
        }

        public void SetData(CashCouponItem couponitem)
        {
            mnCouponId = couponitem.CouponID;
            // The icon is set only when both the group name and the element name are non-empty;
            // otherwise the layout's default image stays.
            if (couponitem.IconElement != string.Empty && couponitem.IconGroup != string.Empty)
            {
                mItemIcon.InitImage(couponitem.IconGroup, couponitem.IconElement);
            }
            // The localized string is a format pattern whose {0} receives the coupon price.
            string strItemName = MLDB.Instance.GetString("CashCouponItem_name");
            strItemName = string.Format(strItemName, couponitem.Price);
            mItemPrice.SetText(strItemName);
            mtxtWinCash.SetText(couponitem.Cash.ToString());

            // The literal "NA" in ExtraDesc means no sales tag, so the tag image is hidden and its
            // text is cleared.
            if (couponitem.ExtraDesc != "NA")
            {
                mSalesTag.Show(true);
                mtxtSalesTag.SetText(couponitem.ExtraDesc);
            }
            else
            {
                mSalesTag.Show(false);
                mtxtSalesTag.SetText(string.Empty);
            }
                
        }

        /// <summary>
        /// A click reports this tile's window name together with its coupon id, so the listener can
        /// tell which coupon was chosen.
        /// </summary>
        public override void OnClick()
        {
            if (mCallback != null)
            {
                mCallback.OnClicked(mWinName, mnCouponId);
            }
        }

        public override MWindow CreateImage(string winName)
        {
            if(winName == "ItemIcon")
            {
                mItemIcon = new MWinImage();
                return mItemIcon;
            }
            else if(winName == "SalesTag")
            {
                mSalesTag = new MWinImage();
                return mSalesTag;
            }
            return base.CreateImage(winName);
        }

        public override MWindow CreateLabel(string winName)
        {
            // The price and cash labels are created as scale labels at 0.8, and the sales tag
            // label at 0.6.
            if (winName == "ItemPrice")
            {
                mItemPrice = new MWinScaleLabel(0.8f);
                return mItemPrice;
            }
            else if(winName == "txtWinCash")
            {
                mtxtWinCash = new MWinScaleLabel(0.8f);
                return mtxtWinCash;
            }
            else if (winName == "txtSalesTag")
            {
                mtxtSalesTag = new MWinScaleLabel(0.6f);
                return mtxtSalesTag;
            }
            return base.CreateLabel(winName);
        }
    }

    /// <summary>
    /// Grid of coupon tiles, laid out two per row.
    /// </summary>
    class CtrlCouponItemList : MWinGroup
    {
        public CtrlCouponItemList()
        {
        }

        public void ResetItems(CashCouponList couponList)
        {
            // Old tiles are dropped first, so each call replaces the whole grid.
            mChildren.Clear();

            int iPos = 0;
            int iLine = 0;
            float YPos = 0.0f;
            float XPos = 0.0f;

            foreach (var couponitem in couponList.lItems)
            {
                CtrlCashCouponItem itemCtrl = new CtrlCashCouponItem();
                itemCtrl.SetData(couponitem);
                mChildren.Add(itemCtrl);

                itemCtrl.mRect.y = YPos;
                itemCtrl.mRect.x = XPos;
                // iLine counts the tiles in the current row. On the second tile the row closes: x
                // returns to 0 and y moves down by one tile height plus a scaled 5 gap. Otherwise
                // x moves right by one tile width plus a scaled 20 gap. With three tiles of width
                // w and height h, the positions are (0,0), (w+20s,0) and (0,h+5s).
                iLine++;
                if (iLine >= 2)
                {
                    iLine = 0;
                    iPos++;
                    XPos = 0;
                    YPos += itemCtrl.mRect.height + GetScreenScale(5);
                }
                else
                {
                    XPos += itemCtrl.mRect.width + GetScreenScale(20);
                }
            }

            // The size is taken from the first tile's measurements. With no coupons, the group
            // keeps its previous size. The width is always two tiles plus one gap, even when only
            // one tile exists.
            if (mChildren.Count > 0)
            {
                mRect.width = mChildren[0].mRect.width * 2 + GetScreenScale(20);
                // iLine == 1 means the last row holds a single tile, so that tile's height is
                // added to YPos. Otherwise the last row was closed and YPos already includes a
                // trailing gap, which is subtracted. Three tiles give (h+5s)+h and four tiles give
                // (2h+10s)-5s; both equal 2h+5s.
                if (iLine == 1)
                {
                    mRect.height = YPos + mChildren[0].mRect.height;
                }
                else
                {
                    mRect.height = YPos - GetScreenScale(5);
                }
            }
        }
    }

    /// <summary>
    /// Vertical scroll wrapper; the grid is both its only added child and the window it scrolls.
    /// </summary>
    public class CtrlCouponItemContainer : MWinVirticalScrollCtrl
    {
        CtrlCouponItemList mItemList;

        public CtrlCouponItemContainer()
        {
            mItemList = new CtrlCouponItemList();
            mMovableWin = mItemList;

            mChildren.Add(mItemList);
        }

        public void ResetItems(CashCouponList couponList)
        {
            mItemList.ResetItems(couponList);
        }
    }

    /// <summary>
    /// Holds the back and recharge buttons; the fields are public so the panel can reach them.
    /// </summary>
    public class CtrlCashCouponBtnList : MWinGroup
    {
        public MWinImageBtn mbtnCashCouponBack;
        public MWinImageBtn mbtnCashCouponRecharge;

        public CtrlCashCouponBtnList()
        {

        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "btnCashCouponBack")
            {
               mbtnCashCouponBack = new MWinImageBtn();
               return mbtnCashCouponBack;
            }
            if (winName == "btnCashCouponRecharge")
            {
                mbtnCashCouponRecharge = new MWinImageBtn();
                return mbtnCashCouponRecharge;
            }
            return base.CreateImage(winName);
        }
    }

    public class DlgCashCouponPanel : MWindowGame
    {
        CtrlCouponItemContainer mCouponContainer;
        CtrlCashCouponBtnList mBtnList;

        MWinImage mVIPItemContainerTitle;
        MWinLabel mtxtCurVIP;
        MWinLabel mnextVIPPrice;
        MWinLabel mtxtNextVIP;

        public DlgCashCouponPanel(float VerticalMargin)
        {
            Load("WindowLayouts/CashCouponPanel");

            // On the MYSDK platform the recharge button is hidden. mBtnList is set by CreateGroup
            // during Load, so this check must come after Load.
            if(MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_MYSDK)
            {
                mBtnList.mbtnCashCouponRecharge.Show(false);
            }

            // The panel is centred horizontally and placed a scaled 3 below the given vertical
            // margin.
            SetScreenPos(new Vector3((Screen.width - mRect.width) / 2.0f, VerticalMargin + GetScreenScale(3), 0));
        }

        public void ResetItems(CashCouponList couponList)
        {
            mCouponContainer.ResetItems(couponList);
            // The current position is set again after the rebuild so the new tiles are placed
            // relative to the panel.
            SetScreenPos(ScreenPos);
        }

        public void ResetVipRanks(VIPContent content)
        {
            // All four VIP widgets start hidden, so they stay hidden if no rank in the list is
            // exactly one above the player's.
            mVIPItemContainerTitle.Show(false);
            mtxtCurVIP.Show(false);
            mnextVIPPrice.Show(false);
            mtxtNextVIP.Show(false);

            foreach (var rank in content.lRanks)
            {
                // Only the rank directly above the player's is used. Example: the player has rank
                // 2 and rank 3 needs 500 with 320 accumulated, so current shows 2, next shows 3
                // and remaining shows 180. The remaining amount stays hidden once the accumulated
                // recharge reaches the requirement.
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
        }

        public override MWindow CreateGroup(string winName)
        {
            if (winName == "CashCouponContainer")
            {
                mCouponContainer = new CtrlCouponItemContainer();
                return mCouponContainer;
            }
            if (winName == "BtnList")
            {
                mBtnList = new CtrlCashCouponBtnList();
                return mBtnList;
            }
            return base.CreateGroup(winName);
        }

        public override MWindow CreateImage(string winName)
        {
            if(winName == "VIPItemContainerTitle")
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
