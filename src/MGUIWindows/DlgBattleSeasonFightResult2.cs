/*
 * Fills a full-screen season fight result panel with the score, rank, rank change, a rating image
 * and up to two rewards. The constructor loads the layout and stretches the panel over the whole
 * screen, fixed at the origin. While loading, the Create overrides keep the named labels, the
 * rating image and the two reward slots. SetData then fills these from a BattleSeasonReward and
 * hides each part it cannot fill.
 */
using System;
using UnityEngine;
using MGUIElements;
using CSNetBase;
using NetMessages;
namespace MGUIWindows
{
    class DlgBattleSeasonFightResult2 : HorizontalMovablePanel
    {
        MWinLabel mTotalScore;
        MWinLabel mSeasonRank;       
        MWinLabel mSeasonRankRange;
        MWinImage mImgRate;
   
        CtrlBattleRewardListItem mSeasonReward01;
        CtrlBattleRewardListItem mSeasonReward02;
       
        public DlgBattleSeasonFightResult2(float VerticalMargin)
        {
            Load("WindowLayouts/BattleSeasonFightResult2");
            mRect.width = Screen.width;
            mRect.height = Screen.height;
            mFixedPosX = 0;
            mFixedPosY = 0;
            // The hidden position is exactly one screen width to the right, so the panel starts
            // just off the right edge.
            mHidePosX = Screen.width;
            mAnimTime = 0.15f;

            SetScreenPos(new Vector3(mHidePosX, mFixedPosY, 0));
        }

        public void SetData(BattleSeasonReward reward,int rankchange)
        {
            mTotalScore.SetText(reward.record.nSeasonScore.ToString());
            mSeasonRank.SetText(reward.record.nSeasonRank.ToString());
            mSeasonRankRange.SetText(rankchange.ToString());
            String rname=string.Empty;
            String rpic=string.Empty;
            // GetSeasonRating writes the rating's image group and element through the two refs. If
            // either one stays empty, the rating image is hidden instead of initialised.
            MGUIManager.Instance.GetSeasonRating(reward.nRating, ref rname,ref rpic);
            if (rname!=string.Empty && rpic!=string.Empty)
            {
                mImgRate.InitImage(rname, rpic);
            }
            else
            {
                mImgRate.Show(false);
            }

            // The item slot is only reached when gold is rewarded, so a reward with an item but no
            // gold hides both slots. With gold and an item ID above zero, the second slot shows
            // the item only if the item table has its data; otherwise the slot is hidden.
            if (reward.rewardGMoney > 0)
            {
                mSeasonReward01.SetGMoney(reward.rewardGMoney);
                if (reward.rewardItem.nItemID > 0)
                {
                    MGameDefines.ItemData itemData = new MGameDefines.ItemData();
                    if (MLDB.Instance.GetItemData(reward.rewardItem.nItemID, ref itemData))
                        mSeasonReward02.SetItem(itemData.IconGroup, itemData.IconElement, reward.rewardItem.nItemCount);
                    else
                        mSeasonReward02.Show(false);
                }
                else
                {
                    mSeasonReward02.Show(false);
                }
            }
            else
            {
                mSeasonReward01.Show(false);
                mSeasonReward02.Show(false);
            }
        }

      
        

        public override MWindow CreateLabel(string winName)
        {
            if (winName == "TotalScore")
            {
                // Created as MTeamStatusLabel though stored in an MWinLabel field, like the other
                // two labels here.
                mTotalScore = new MTeamStatusLabel();
                return mTotalScore;
            }
            else if (winName == "SeasonRank")
            {
                mSeasonRank = new MTeamStatusLabel();
                return mSeasonRank;
            }
            else if (winName == "SeasonRankRange")
            {
                mSeasonRankRange = new MTeamStatusLabel();
                return mSeasonRankRange;
            }

            return base.CreateLabel(winName);
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "ImgRate")
            {
                mImgRate = new MWinImage();
                return mImgRate;
            }
            return base.CreateImage(winName);
        }


        public override MWindow CreateGroup(string winName)
        {
            if (winName == "SeasonRewardItem01")
            {
                mSeasonReward01 = new CtrlBattleRewardListItem();
                return mSeasonReward01;
            }
            else if (winName == "SeasonRewardItem02")
            {
                mSeasonReward02 = new CtrlBattleRewardListItem();
                return mSeasonReward02;
            }
            return base.CreateGroup(winName);
        }


    }
}
