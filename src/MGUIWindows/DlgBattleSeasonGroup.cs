/*
 * Lists the groups of a match season in a vertical scroll panel, one row per group with its name,
 * level range and two buttons. CtrlBattleSeasonListContainer stacks any list of windows top to
 * bottom, and the reward and rival dialogs reuse it as well. The group container builds one row
 * per season group and passes the rows to it.
 */
using System.Collections.Generic;
using UnityEngine;
using MGUIElements;
using CSNetBase;

namespace MGUIWindows
{
    public class CtrlBattleSeasonListContainer : MWinVirticalScrollCtrl
    {
        /// <summary>
        /// The inner group that scrolls; the constructor also sets it as the movable window of the
        /// scroll control.
        /// </summary>
        protected MWinGroup mItemList;

        public CtrlBattleSeasonListContainer()
        {
            mItemList = new MWinGroup();
            mMovableWin = mItemList;
            mChildren.Add(mItemList);
        }

        public List<MWindow> Items
        {
            get { return mItemList.mChildren; }
        }

        /// <summary>
        /// Replaces the contents and stacks the items downward with a scaled 5-unit gap, setting
        /// each item's x to 0. Item heights must already be final when this runs.
        /// </summary>
        public void SetItems(List<MWindow> items)
        {
            mItemList.mChildren.Clear();
            mItemList.mRect = new Rect(0, 0, 0, 0);

            float fTop = 0.0f;
            foreach (MWindow item in items)
            {
                item.mRect.x = 0.0f;
                item.mRect.y = fTop;
                mItemList.mChildren.Add(item);
                // Example: two items of height 80 with a gap of 5 are placed at y 0 and 85, and
                // fTop ends at 170.
                fTop += item.mRect.height + GetScreenScale(5);
            }

            if (mItemList.mChildren.Count > 0)
            {
                mItemList.mRect.width = mItemList.mChildren[0].mRect.width;
                // The gap after the last item is removed, giving a height of 165 in the example.
                // The width is taken from the first item only.
                mItemList.mRect.height = fTop - GetScreenScale(5);
            }
        }
    }

    public class CtrlBattleSeasonGroupItem : MWindowGameCtrl
    {
        MWinLabel mTxtGroupName;
        MWinLabel mTxtGroupLv;
        public CtrlBagItemOpenBtn mBtnEnter;
        CtrlBagItemOpenBtn mBtnReward;

        public CtrlBattleSeasonGroupItem()
        {
            Load("WindowLayouts/BattleSeasonGroupItem");
        }

        public void SetData(MatchSeasonGroup group)
        {
            // A null group name is shown as empty text, and the level range reads like LV10 -
            // LV20.
            mTxtGroupName.SetText(group.sGroupName != null ? group.sGroupName : string.Empty);
            mTxtGroupLv.SetText("LV" + group.nMinLv.ToString() + " - LV" + group.nMaxLv.ToString());
            // Both buttons store the season group number in mnItemId.
            mBtnEnter.mnItemId = group.nSeasonGroup;
            mBtnReward.mnItemId = group.nSeasonGroup;
        }

        public override MWindow CreateLabel(string winName)
        {
            if (winName == "txtGroupName")
            {
                mTxtGroupName = new MWinLabel();
                return mTxtGroupName;
            }
            else if (winName == "txtGroupLv")
            {
                mTxtGroupLv = new MWinLabel();
                return mTxtGroupLv;
            }
            return base.CreateLabel(winName);
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "btnEnterSeasonGroup")
            {
                mBtnEnter = new CtrlBagItemOpenBtn();
                return mBtnEnter;
            }
            else if (winName == "btnCheckGroupReward")
            {
                mBtnReward = new CtrlBagItemOpenBtn();
                return mBtnReward;
            }
            return base.CreateImage(winName);
        }
    }

    public class CtrlBattleSeasonGroupContainer : CtrlBattleSeasonListContainer
    {
        public CtrlBattleSeasonGroupContainer()
        {
        }

        /// <summary>
        /// Builds one row per group in the order of season.mSeasonData.Groups, replacing the
        /// previous rows.
        /// </summary>
        public void ResetItems(ClientMatchSeason season)
        {
            List<MWindow> items = new List<MWindow>();
            foreach (MatchSeasonGroup group in season.mSeasonData.Groups)
            {
                CtrlBattleSeasonGroupItem item = new CtrlBattleSeasonGroupItem();
                item.SetData(group);
                items.Add(item);
            }
            SetItems(items);
        }

        public MWindow GetFirstEnterBtn()
        {
            if (Items.Count > 0)
            {
                // The cast relies on the rows having been added by ResetItems; with no rows the
                // method returns null.
                return ((CtrlBattleSeasonGroupItem)Items[0]).mBtnEnter;
            }
            return null;
        }
    }

    public class DlgBattleSeasonGroup : HorizontalMovablePanel
    {
        public CtrlBattleSeasonGroupContainer mGroupContainer;

        public DlgBattleSeasonGroup(int VerticalMargin)
        {
            Load("WindowLayouts/BattleSeasonGroup");

            // Centred horizontally and pinned at VerticalMargin from the top; it starts hidden off
            // the left edge.
            mFixedPosX = (Screen.width - mRect.width) / 2;
            mFixedPosY = VerticalMargin;
            mHidePosX = -mRect.width;

            SetScreenPos(new Vector3(mHidePosX, mFixedPosY, 0));
        }

        /// <summary>
        /// Returns null when there are no groups. mGroupContainer must exist, so the layout must
        /// have created GroupContainer.
        /// </summary>
        public MWindow GetFristGroupEnterBtn()
        {
            return mGroupContainer.GetFirstEnterBtn();
        }

        public override MWindow CreateGroup(string winName)
        {
            if (winName == "GroupContainer")
            {
                mGroupContainer = new CtrlBattleSeasonGroupContainer();
                return mGroupContainer;
            }
            return base.CreateGroup(winName);
        }
    }
}
