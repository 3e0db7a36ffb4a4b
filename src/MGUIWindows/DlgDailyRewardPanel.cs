/*
 * Shows a daily sign-in reward panel with one horizontal strip of ordinary day rewards and two
 * strips of VIP rewards, and plays a claim effect over the rewards that belong to today.
 * InitContent feeds each strip through a horizontal scroll container into a list group. That group
 * creates one tile per reward and records in mlGetItem the tiles that count as claimable now.
 * GetCurrentItem reads those lists once and spawns effects at each tile's claimed marker, and
 * IsDone reports when every effect has finished. The panel takes all pointer input and draws a
 * full-screen box behind itself.
 */
using CSNetBase;
using MGUIElements;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MGUIWindows
{
    /// <summary>
    /// One reward tile; its widget fields are assigned by the Create* overrides while Load runs.
    /// </summary>
    public class CtrlDailyRewardItem : MWindowGameCtrl
    {
        MTeamStatusLabel mItemDay;
        MItemCntLabel mItemCount;
        MWinImage mItemAlreadyGet;
        /// <summary>
        /// Public so the panel can place its claim effect over this image.
        /// </summary>
        public MWinImage mItemAlreadyGeted;
        MWinImage mItemIcon;
        MWinScaleLabel mItemName;

        public CtrlDailyRewardItem()
        {
            Load("WindowLayouts/DailyRewardItem");
            // Both markers start hidden. SetContent shows only the claimed marker, and only for
            // past days.
            mItemAlreadyGet.Show(false);
            mItemAlreadyGeted.Show(false);
        }

        public void SetContent(uint nCurrentDay, DaliyRewardItem itemdata)
        {
            // Cash takes priority over game money, which takes priority over an item; only the
            // first positive one is shown. The name label is filled only in the item case.
            if (itemdata.Cash > 0)
            {
                mItemIcon.InitImage(MGUIManager.Instance.msCashItemGroup, MGUIManager.Instance.msCashItemElement);
                mItemCount.SetText(itemdata.Cash.ToString());
            }
            else if (itemdata.Gmoney > 0)
            {
                mItemIcon.InitImage(MGUIManager.Instance.msGMoneyItemGroup, MGUIManager.Instance.msGMoneyItemElement);
                mItemCount.SetText(itemdata.Gmoney.ToString());
            }
            else if (itemdata.ItemData.nItemID > 0 && itemdata.ItemData.nItemCount > 0)
            {
                MGameDefines.ItemData item = new MGameDefines.ItemData();

                // If the item lookup fails, the icon is left as it is, but the count and name are
                // still set.
                if (MLDB.Instance.GetItemData(itemdata.ItemData.nItemID, ref item))
                {
                    mItemIcon.InitImage(item.IconGroup, item.IconElement);
                }
                mItemCount.SetText(itemdata.ItemData.nItemCount.ToString());
                mItemName.SetText(item.Name);
            }
            mItemDay.SetText(itemdata.Day.ToString());

            // Days before the current day get the claimed marker; the current day and later days
            // show none.
            if (itemdata.Day < nCurrentDay)
            {
                mItemAlreadyGet.Show(false);
                mItemAlreadyGeted.Show(true);
            }
        }

        /// <summary>
        /// VIP rewards are items only and have no day, so the day label is hidden.
        /// </summary>
        public void SetVipContent(ItemBase itemdata)
        {
            if (itemdata.nItemID > 0 && itemdata.nItemCount > 0)
            {
                MGameDefines.ItemData item = new MGameDefines.ItemData();

                if (MLDB.Instance.GetItemData(itemdata.nItemID, ref item))
                {
                    mItemIcon.InitImage(item.IconGroup, item.IconElement);
                }
                mItemCount.SetText(itemdata.nItemCount.ToString());
                mItemName.SetText(item.Name);
                mItemDay.Show(false);
            }
        }

        public override MWindow CreateLabel(string winName)
        {
            if (winName == "ItemDay")
            {
                mItemDay = new MTeamStatusLabel();
                return mItemDay;
            }
            else if (winName == "ItemCount")
            {
                mItemCount = new MItemCntLabel();
                return mItemCount;
            }
            else if (winName == "ItemName")
            {
                mItemName = new MWinScaleLabel(0.65f);
                return mItemName;
            }
            return base.CreateLabel(winName);
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "ItemAlreadyGet")
            {
                mItemAlreadyGet = new MWinImage();
                return mItemAlreadyGet;
            }
            else if(winName == "ItemAlreadyGeted")
            {
                mItemAlreadyGeted = new MWinImage();
                return mItemAlreadyGeted;
            }
            else if(winName == "ItemIcon")
            {
                mItemIcon = new MWinImage();
                return mItemIcon;
            }
            return base.CreateImage(winName);
        }
    }

    /// <summary>
    /// Horizontal row of reward tiles. mlGetItem collects the tiles for rewards claimable now, and
    /// the panel reads it through the container. Both the children and mlGetItem are appended to,
    /// never cleared.
    /// </summary>
    public class CtrlDailyRewardList : MWinGroup
    {
        public List<CtrlDailyRewardItem> mlGetItem = new List<CtrlDailyRewardItem>();
        public CtrlDailyRewardList()
        {
        }

        public void InitContent(uint CurrentDay, List<DaliyRewardItem> daliyreward)
        {
            float fPosY = 0.0f;
            // This is the start of the 5-day block holding the current day, using integer
            // division. Day 7 gives (6/5)*5+1 = 6, so days 6 to 10 are shown; day 5 gives 1.
            int nStartDay = (Mathf.FloorToInt((CurrentDay - 1) / 5) * 5) + 1; //一排5个
            int nCurShowDay = nStartDay;
            int nLoop = 0;
            // Each pass searches the list for the next day number and, if found, adds that tile
            // and advances. A missing day leaves nCurShowDay unchanged, so nLoop caps the passes
            // at Count+1. Day numbers above the list's count are never shown.
            while (nCurShowDay <= daliyreward.Count && nLoop <= daliyreward.Count)
            {
                foreach (var item in daliyreward)
                {
                    if (item.Day == nCurShowDay)
                    {
                        CtrlDailyRewardItem itemCtrl = new CtrlDailyRewardItem();
                        itemCtrl.SetContent(CurrentDay, item);
                        mChildren.Add(itemCtrl);
                        // The row is horizontal: fPosY accumulates x offsets, one tile width per
                        // tile.
                        itemCtrl.mRect.x = fPosY;
                        // Only today's tile is recorded as the one to animate.
                        if (item.Day == CurrentDay)
                        {
                            mlGetItem.Add(itemCtrl);
                        }
                        fPosY += itemCtrl.mRect.width;
                        nCurShowDay++;

                        break;
                    }
                }
                nLoop++;
                // The loop stops once five tiles have been placed. With 8 days and current day 7,
                // tiles for days 6, 7 and 8 are added, and the while condition ends the loop at
                // day 9.
                if (nCurShowDay - nStartDay >= 5)
                {
                    break;
                }

            }
            mRect.width = fPosY;
            // The row height is taken from the first tile.
            mRect.height = mChildren[0].mRect.height;
        }

        /// <summary>
        /// Lays out every item of one VIP rank in a row. All of them count as claimable only when
        /// that rank equals the player's VIP rank.
        /// </summary>
        public void InitVipContent(VIPDaliyRewardItem vipdaliyreward)
        {
            float fPosY = 0.0f;
            foreach (var item in vipdaliyreward.ItemData)
            {
                CtrlDailyRewardItem itemCtrl = new CtrlDailyRewardItem();
                itemCtrl.SetVipContent(item);
                if (vipdaliyreward.Rank == MSceneData.Instance.mMyRecords.nVipRank)
                {
                    mlGetItem.Add(itemCtrl);
                }
                mChildren.Add(itemCtrl);
                itemCtrl.mRect.x = fPosY;
                fPosY += itemCtrl.mRect.width;
            }
            mRect.width = fPosY;
            mRect.height = mChildren[0].mRect.height;
        }
    }

    /// <summary>
    /// Horizontal scroll wrapper; the list is its only added child and the window it scrolls.
    /// </summary>
    public class CtrlDailyRewardContainer : MWinHorizonScrollCtrl
    {
        CtrlDailyRewardList mItemList;

        public CtrlDailyRewardContainer()
        {
            mItemList = new CtrlDailyRewardList();
            mMovableWin = mItemList;

            mChildren.Add(mItemList);
        }

        public void InitContent(uint CurrentDay, List<DaliyRewardItem> daliyreward)
        {
            mItemList.InitContent(CurrentDay, daliyreward);
            // After filling, the list is moved to the container's position so the new tiles are
            // placed there.
            mItemList.SetScreenPos(ScreenPos);
        }

        public void InitVipContent(VIPDaliyRewardItem vipdaliyreward)
        {
            mItemList.InitVipContent(vipdaliyreward);
            mItemList.SetScreenPos(ScreenPos);
        }

        public List<CtrlDailyRewardItem> GetCurrentItem()
        {
            return mItemList.mlGetItem;
        }
    }

    public class DlgDailyRewardPanel : MWindowGame
    {
        CtrlDailyRewardContainer mDailyRewardContainer;
        CtrlDailyRewardContainer mVipDailyRewardContainer;
        CtrlDailyRewardContainer mVipNextDailyRewardContainer;
        MWinImage mImgRankCurrent;
        MWinImage mImgRankNext;
        /// <summary>
        /// Set by the first GetCurrentItem call, so effects are created only once.
        /// </summary>
        bool mbGeted = false;

        List<RewardItemEffectDisplay> mlItemEffect = new List<RewardItemEffectDisplay>();

        public DlgDailyRewardPanel(float VerticalMargin)
        {
            Load("WindowLayouts/DailyRewardPanel");

            SetScreenPos(new Vector3((Screen.width - mRect.width) / 2.0f, VerticalMargin + GetScreenScale(3), 0));
        }

        public void InitContent(DaliyRewardList daliyreward)
        {
            mDailyRewardContainer.InitContent(daliyreward.CurrentDay, daliyreward.Item);
            // With VIP rank 0, the rank-1 rewards fill the current strip and every other rank goes
            // to the next strip. The rank-1 items are not added to the claim list, since
            // InitVipContent records items only when their rank equals the player's. With a VIP
            // rank, the matching rank fills the current strip and every other rank is appended to
            // the next strip.
            if (MSceneData.Instance.mMyRecords.nVipRank == 0)
            {
                foreach (var item in daliyreward.VipItem)
                {
                    if (item.Rank == 1)
                    {
                        mVipDailyRewardContainer.InitVipContent(item);
                        string strName = "shop_txt_vip" + item.Rank.ToString();
                        // The rank image name is "shop_txt_vip" followed by the rank number, in
                        // the GUI_MainMenu05 group.
                        mImgRankCurrent.InitImage("GUI_MainMenu05", strName);
                    }
                    else
                    {
                        mVipNextDailyRewardContainer.InitVipContent(item);
                        string strName = "shop_txt_vip" + item.Rank.ToString();
                        mImgRankNext.InitImage("GUI_MainMenu05", strName);
                    }
                }
            }
            else
            {
                foreach (var item in daliyreward.VipItem)
                {
                    if (item.Rank == MSceneData.Instance.mMyRecords.nVipRank)
                    {
                        mVipDailyRewardContainer.InitVipContent(item);
                        string strName = "shop_txt_vip" + item.Rank.ToString();
                        mImgRankCurrent.InitImage("GUI_MainMenu05", strName);
                    }
                    else
                    {
                        mVipNextDailyRewardContainer.InitVipContent(item);
                        string strName = "shop_txt_vip" + item.Rank.ToString();
                        mImgRankNext.InitImage("GUI_MainMenu05", strName);
                    }
                }
            }
        }

        public override MWindow CreateGroup(string winName)
        {
            if (winName == "DailyRewardContainer")
            {
                mDailyRewardContainer = new CtrlDailyRewardContainer();
                return mDailyRewardContainer;
            }
            if (winName == "VipDailyRewardContainer")
            {
                mVipDailyRewardContainer = new CtrlDailyRewardContainer();
                return mVipDailyRewardContainer;
            }
            if (winName == "VipNextDailyRewardContainer")
            {
                mVipNextDailyRewardContainer = new CtrlDailyRewardContainer();
                return mVipNextDailyRewardContainer;
            }
            return base.CreateGroup(winName);
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "ImgRankCurrent")
            {
                mImgRankCurrent = new MWinImage();
                return mImgRankCurrent;
            }
            if(winName == "ImgRankNext")
            {
                mImgRankNext = new MWinImage();
                return mImgRankNext;
            }
            return base.CreateImage(winName);
        }

        /// <summary>
        /// Returning true for mouse moves and for every hit test makes the panel take all pointer
        /// input across the whole screen.
        /// </summary>
        public override bool OnMouseMove(Vector2 delta)
        {
            return true;
        }

        public override bool Contains(Vector2 screenPos)
        {
            return true;
        }

        /// <summary>
        /// A click anywhere reports the panel's window name with 0 as the value.
        /// </summary>
        public override void OnClick()
        {
            if (mCallback != null)
            {
                mCallback.OnClicked(mWinName, 0);
            }
        }

        /// <summary>
        /// Returns true only on the first call, which creates one claim effect per recorded tile in
        /// the day strip and the current-VIP strip. Later calls return false and create nothing.
        /// </summary>
        public bool GetCurrentItem()
        {
            if (!mbGeted)
            {
                mbGeted = true;
                List<CtrlDailyRewardItem> CurrentItem = mDailyRewardContainer.GetCurrentItem();
                List<CtrlDailyRewardItem> CurrentVipItem = mVipDailyRewardContainer.GetCurrentItem();
                foreach (var item in CurrentItem)
                {
                    // The effect is centred on the claimed-marker image and sized as a square of
                    // that image's width.
                    Vector3 ItemScreenPos = item.mItemAlreadyGeted.ScreenPos;
                    ItemScreenPos.x += item.mItemAlreadyGeted.mRect.width / 2.0f;
                    ItemScreenPos.y += item.mItemAlreadyGeted.mRect.height / 2.0f;
                    RewardItemEffectDisplay effect = new RewardItemEffectDisplay(ItemScreenPos, "GUI_MainMenu04", "daliy_reward_icon_get");
                    effect.SetSize(item.mItemAlreadyGeted.mRect.width, item.mItemAlreadyGeted.mRect.width);
                    mlItemEffect.Add(effect);
                }
                foreach (var item in CurrentVipItem)
                {
                    Vector3 ItemScreenPos = item.mItemAlreadyGeted.ScreenPos;
                    ItemScreenPos.x += item.mItemAlreadyGeted.mRect.width / 2.0f;
                    ItemScreenPos.y += item.mItemAlreadyGeted.mRect.height / 2.0f;
                    RewardItemEffectDisplay effect = new RewardItemEffectDisplay(ItemScreenPos, "GUI_MainMenu04", "daliy_reward_icon_get");
                    effect.SetSize(item.mItemAlreadyGeted.mRect.width, item.mItemAlreadyGeted.mRect.width);
                    mlItemEffect.Add(effect);
                }

                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Returns false until GetCurrentItem has run. After that it returns true once no effect is
        /// alive, which is immediate if none were created.
        /// </summary>
        public bool IsDone()
        {
            if(!mbGeted)
            {
                return false; 
            }
            foreach(var eff in mlItemEffect)
            {
                if(eff.IsAlive())
                {
                    return false;
                }
            }
            return true;
        }

        public override void OnDraw()
        {
            Color preColor = GUI.color;
            // An empty box over the full screen is drawn first, then the panel, then the effects,
            // so the effects appear on top of the tiles.
            GUI.Box(new Rect(0, 0, Screen.width, Screen.height), string.Empty);
            base.OnDraw();
            foreach (var eff in mlItemEffect)
            {
                eff.OnDraw();
            }
        }
    }

    /// <summary>
    /// Button carrying an item id, set by its owner, which is passed with the window name to the
    /// callback on click.
    /// </summary>
    public class CtrlBagItemOpenBtn : MWinImageBtn
    {
        public uint mnItemId;

        public CtrlBagItemOpenBtn()
        {

        }

        public override void OnClick()
        {
            if (mCallback != null)
            {
                mCallback.OnClicked(mWinName, mnItemId);
            }
        }
    }
}
