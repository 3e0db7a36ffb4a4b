/*
 * Builds a horizontal strip of small card icons from earn statuses and wraps it in a horizontal
 * scroll container. The container's SetCards rebuilds the strip, which reports back the width of
 * its first three cards. The container takes that width as its own, so up to three cards fit in
 * view and any further cards scroll.
 */
using MGUIElements;
using UnityEngine;
using System;
using System.Collections.Generic;
using CSNetBase;
using MGameDefines;

namespace MGUIWindows
{
    public class CtrlCardDungonRewardCardList : MWinGroup
    {
        public Dictionary<uint, CtrlCardSmall> mDictCards = new Dictionary<uint, CtrlCardSmall>();

        public CtrlCardDungonRewardCardList()
        {

        }

        public void SetCards(List<ItemEarnStatus> cardStatus, ref float fFixedWidth)
        {
            // Old cards are dropped, so each call rebuilds the strip from scratch.
            mChildren.Clear();

            float width = 0.0f;
            foreach(ItemEarnStatus status in cardStatus)
            {
                CardBase data = MLDB.Instance.GetCardBase(status.ItemId);
                // A status whose id has no card base data is skipped and takes no space.
                if (data != null)
                {
                    CtrlCardSmall t = new CtrlCardSmall();
                    t.ResetBaseData(data);
                    t.Scale(0.85f);

                    // Is this card earned before?
                    if (status.Earned > 0)
                    {
                        // if yes, add mask on the icon
                        MWinImage bg  = new MWinImage();
                        bg.mRect.width = t.mRect.width;
                        bg.mRect.height = t.mRect.height;
                        bg.InitImage("GUI_MainMenu04", "daliy_reward_icon_geted");
                        t.mChildren.Add(bg);
                    }

                    mChildren.Add(t);
                    // Cards sit 2 scaled units apart; with a scale factor of 1, two 50-wide cards
                    // land at x 0 and 52, and the strip is 102 wide.
                    t.mRect.x = width;
                    t.mRect.y = GetScreenScale(1.0f);
                    width += t.mRect.width + GetScreenScale(2.0f);

                    // While there are at most three cards, fFixedWidth follows the strip width
                    // without the trailing gap, so it stops growing after the third card; with no
                    // valid cards it keeps the value passed in.
                    if (mChildren.Count <= 3)
                    {
                        fFixedWidth = width - GetScreenScale(2.0f);
                    }
                }
            }

            // An empty strip keeps its previous size.
            if (mChildren.Count > 0)
            {
                mRect.width = width - GetScreenScale(2.0f);
                mRect.height = mChildren[0].mRect.height;
            }
        }
    }
    public class CardDungonRewardCardListContainer : MWinHorizonScrollCtrl
    {
        CtrlCardDungonRewardCardList mItemList;
        public CardDungonRewardCardListContainer()
        {
            mItemList = new CtrlCardDungonRewardCardList();
            mMovableWin = mItemList;
            mChildren.Add(mItemList);
        }

        public void SetCards(List<CSNetBase.ItemEarnStatus> cardStatus)
        {
            float width = 0.0f;
            mItemList.SetCards(cardStatus, ref width);
            mRect.width = width;

            // The container's background texture path is set here and applied by
            // UpdateImageDisplay.
            mTexturePath.Group = "GUI_MainMenu";
            mTexturePath.Element = "quest_raid_bg_2";

            UpdateImageDisplay();
        }

    }

}
