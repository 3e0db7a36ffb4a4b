/*
 * Movable panel listing reward cards above a card-gain statistics block. The constructor loads the
 * layout, whose groups are captured by CreateGroup, then computes the resting and hidden positions
 * and starts the panel at the hidden spot. ResetItems fills the card strip and then re-applies the
 * panel's current position.
 */
namespace MGUIWindows
{
    using UnityEngine;
    using System.Collections.Generic;
    using MGUIElements;
    using MGameDefines;

    public class DlgActionCardRewardList : HorizontalMovablePanel
    {
        CtrlActionCardRewardListContainer mRewardCardListContainer;
        public CtrlActionFightCardGainStatics mCardGainStatics;
        
        public DlgActionCardRewardList(float VerticalMargin, float HorizonMargin)
        {
            this.Load("WindowLayouts/ActionCardRewardList");
            // Centres the panel in the area below the vertical margin and beside the horizontal
            // margin. A 1280x720 screen, an 800x400 panel and margins of 100 and 80 give x 200 and
            // y 100 + 110 = 210. A hide X of minus the width puts the panel just off the left
            // edge.
            this.mFixedPosX = (Screen.width - this.mRect.width - HorizonMargin) / 2;
            this.mFixedPosY = VerticalMargin + (Screen.height - VerticalMargin - this.mRect.height) / 2;
            this.mHidePosX = -this.mRect.width;
            this.SetScreenPos(new Vector3(this.mHidePosX, this.mFixedPosY, 0f));
        }

        public void ResetItems(List<CSNetBase.CardInfo> cardList)
        {
            this.mRewardCardListContainer.ResetItems(cardList);
            // Re-applies the current position after the cards were rebuilt, because the new cards
            // were given only local x offsets.
            this.SetScreenPos(new Vector3(this.mRect.x, this.mRect.y, 0f));
        }

        public override MGUIElements.MWindow CreateGroup(string winName)
        {
            switch (winName)
            {
                case "RewardListContainer":
                    this.mRewardCardListContainer = new CtrlActionCardRewardListContainer();
                    return this.mRewardCardListContainer;
                case "CardGainStatics":
                    this.mCardGainStatics = new CtrlActionFightCardGainStatics();
                    return this.mCardGainStatics;
                default:
                    return base.CreateGroup(winName);
            }
        }

        public override MGUIElements.MWindow CreateImage(string winName)
        {
            switch (winName)
            {
                case "btnCardRewardConfirm":
                    return new MGUIElements.MWinImageBtn();
                default:
                    return base.CreateImage(winName);

            }
        }
    }
}
