/*
 * Shows the rewards of one season group as a vertical list, one row per rank band with that band's
 * rank range and rewards. SetItem builds the rows from the group's reward info and hands them to
 * the shared list container. Each row copies its reward into a GameNodeReward for the reward list
 * control that draws cash, cards and items. The panel treats every click as its own and reports it
 * to the callback.
 */
using System.Collections.Generic;
using UnityEngine;
using MGUIElements;
using CSNetBase;

namespace MGUIWindows
{
    public class CtrlBattleSeasonGroupRewardItem : MWindowGameCtrl
    {
        MWinLabel mTxtRankRange;
        CtrlBattleAccquireRewardListContainer mRewardList;

        public CtrlBattleSeasonGroupRewardItem()
        {
            Load("WindowLayouts/BattleSeasonGroupRewardItem");
        }

        public void SetData(MatchSeasonReward reward)
        {
            // The rank range prints as start and end joined by a dash, for example 1 - 10.
            mTxtRankRange.SetText(reward.RankStart.ToString() + " - " + reward.RankEnd.ToString());

            // The season reward's cash, card and item fields are copied into a GameNodeReward,
            // which is the object the reward list control is given.
            GameNodeReward nodeReward = new GameNodeReward();
            nodeReward.Cash = reward.RewardCash;
            nodeReward.Cards = reward.RewardCard;
            nodeReward.DropList = reward.RewardItem;
            mRewardList.SetReward(nodeReward);
        }

        public override MWindow CreateLabel(string winName)
        {
            if (winName == "txtRankRange")
            {
                mTxtRankRange = new MWinLabel();
                return mTxtRankRange;
            }
            return base.CreateLabel(winName);
        }

        public override MWindow CreateGroup(string winName)
        {
            if (winName == "RewardList")
            {
                mRewardList = new CtrlBattleAccquireRewardListContainer();
                return mRewardList;
            }
            return base.CreateGroup(winName);
        }
    }

    public class DlgBattleSeasonGroupReward : HorizontalMovablePanel
    {
        MWinLabel mTxtGroupName;
        CtrlBattleSeasonListContainer mRewardContainer;

        public DlgBattleSeasonGroupReward(int VerticalMargin)
        {
            Load("WindowLayouts/BattleSeasonGroupReward");

            mFixedPosX = (Screen.width - mRect.width) / 2;
            // Centred horizontally and centred vertically in the space below VerticalMargin.
            // Unlike the group list, it hides off the right edge and starts there.
            mFixedPosY = VerticalMargin + (Screen.height - VerticalMargin - mRect.height) / 2;
            mHidePosX = Screen.width;

            SetScreenPos(new Vector3(mHidePosX, mFixedPosY, 0));
        }

        public void SetItem(MatchSeasonGroup group)
        {
            mTxtGroupName.SetText(group.sGroupName != null ? group.sGroupName : string.Empty);

            List<MWindow> items = new List<MWindow>();
            // Rows follow the order of group.lRewardInfo and replace the previous rows.
            foreach (MatchSeasonReward reward in group.lRewardInfo)
            {
                CtrlBattleSeasonGroupRewardItem item = new CtrlBattleSeasonGroupRewardItem();
                item.SetData(reward);
                items.Add(item);
            }
            mRewardContainer.SetItems(items);
            SetScreenPos(new Vector3(mRect.x, mRect.y, 0));
        }

        /// <summary>
        /// Reports every screen position as inside the panel, including positions over the reward
        /// list.
        /// </summary>
        public override bool Contains(Vector2 screenPos)
        {
            return true;
        }

        public override void OnClick()
        {
            // Any click, wherever it lands, is reported with the value 0; unlike the card
            // collection dialog, the list area is not excluded.
            if (mCallback != null)
            {
                mCallback.OnClicked(mWinName, 0L);
            }
        }

        public override MWindow CreateLabel(string winName)
        {
            if (winName == "txtGroupName")
            {
                mTxtGroupName = new MWinLabel();
                return mTxtGroupName;
            }
            return base.CreateLabel(winName);
        }

        public override MWindow CreateGroup(string winName)
        {
            if (winName == "RewardContainer")
            {
                mRewardContainer = new CtrlBattleSeasonListContainer();
                return mRewardContainer;
            }
            return base.CreateGroup(winName);
        }
    }
}
