/*
 * Builds a horizontally scrolling strip of reward cards from a server card list. The container
 * wraps one list group as its movable window, and its ResetItems passes straight to the list. The
 * list discards the old card windows, lays new ones out left to right and sizes itself to fit
 * them. Each card keeps its serial, so a click reports which card instance was chosen.
 */
using System.Collections.Generic;
using MGUIElements;
using MGameDefines;

namespace MGUIWindows
{
    public class CtrlRewardCard : CtrlCardMedium
    {
        public long mCardSrl;

        public CtrlRewardCard() : base()
        {
        }

        /// <summary>
        /// Reports the card serial, not the card ID, to the callback under this window's name, and
        /// does nothing when no callback is set.
        /// </summary>
        public override void OnClick()
        {
            if (this.mCallback != null)
            {
                this.mCallback.OnClicked(this.mWinName, this.mCardSrl);
            }
        }
    }

    class CtrlActionCardRewardList : MGUIElements.MWinGroup
    {
        public CtrlActionCardRewardList() : base()
        {
        }

        public void ResetItems(List<CSNetBase.CardInfo> cardList)
        {
            this.mChildren.Clear();

            float itemtopbase = 0.0f;

            foreach (CSNetBase.CardInfo card in cardList)
            {
                MGameDefines.CardBase cardBase = MLDB.Instance.GetCardBase(card.nCardID);
                // Cards whose ID has no base data are skipped and leave no gap. With widths of 100
                // and a scaled gap of 10, the cards get x = 0, 110 and 220, and itemtopbase ends
                // at 330.
                if (cardBase != null)
                {
                    CtrlRewardCard cardWindow = new CtrlRewardCard();
                    cardWindow.ResetBaseData(cardBase);
                    cardWindow.mCardSrl = card.nCardSrl;
                    this.mChildren.Add(cardWindow);
                    MGUIElements.MWindow card2 = cardWindow;
                    card2.mRect.x = itemtopbase;
                    itemtopbase += card2.mRect.width + this.GetScreenScale(10);
                }
            }
            // With no cards the old size stays. Otherwise the trailing gap is dropped, so three
            // 100-wide cards give a width of 320.
            if (this.mChildren.Count > 0)
            {
                //assume all items have the same layout
                this.mRect.width = itemtopbase - this.GetScreenScale(10);
                this.mRect.height = this.mChildren[0].mRect.height;
            }

        } 
    }

    public class CtrlActionCardRewardListContainer : MGUIElements.MWinHorizonScrollCtrl
    {
        CtrlActionCardRewardList mItemList;

        public CtrlActionCardRewardListContainer() : base()
        {
            this.mItemList = new CtrlActionCardRewardList();
            this.mMovableWin = this.mItemList;
            this.mChildren.Add(this.mItemList);
        }

        public void ResetItems(List<CSNetBase.CardInfo> cardList)
        {
            this.mItemList.ResetItems(cardList);
        }
    }
}
