/*
 * Shows a modal panel with a horizontally scrolling row of cards and tints the cards not yet
 * collected black. CreateGroup builds the scroll container when the layout asks for
 * CardListContainer, and the other dialog methods depend on it. ResetItems stores the status list
 * for IsCollected and lays the cards out in the container. Clicks outside the card row go to the
 * callback.
 */
namespace MGUIWindows
{
    using UnityEngine;
    using System.Collections.Generic;
    using MGUIElements;
    using MGameDefines;

    public class CtrlActionCardCollectionContainer : MGUIElements.MWinHorizonScrollCtrl
    {
        /// <summary>
        /// Inner group holding the cards; it is what scrolls, because the constructor sets it as
        /// mMovableWin.
        /// </summary>
        MWinGroup mItemList;

        public CtrlActionCardCollectionContainer() : base()
        {
            this.mItemList = new MWinGroup();
            this.mMovableWin = this.mItemList;
            this.mChildren.Add(this.mItemList);
        }

        public List<MWindow> Items
        {
            get { return this.mItemList.mChildren; }
        }

        /// <summary>
        /// Rebuilds the row from scratch, placing cards left to right with a scaled 10-unit gap.
        /// Entries whose card id has no base data are skipped and leave no gap.
        /// </summary>
        public void ResetItems(List<CSNetBase.CardCollectStatus> collectList)
        {
            this.mItemList.mChildren.Clear();
            this.mItemList.mRect = new Rect(0f, 0f, 0f, 0f);

            float itemleft = 0.0f;
            foreach (CSNetBase.CardCollectStatus status in collectList)
            {
                MGameDefines.CardBase cardBase = MLDB.Instance.GetCardBase(status.nCardId);
                if (cardBase != null)
                {
                    CtrlRewardCard cardWindow = new CtrlRewardCard();
                    cardWindow.ResetBaseData(cardBase);
                    cardWindow.mCardSrl = status.nCardId;
                    // A zero bCollected means not collected; any other value counts as collected,
                    // the same rule IsCollected uses.
                    if (status.bCollected == 0)
                    {
                        cardWindow.SetCardColor(Color.black);
                    }
                    cardWindow.mRect.x = itemleft;
                    cardWindow.mRect.y = 0f;
                    this.mItemList.mChildren.Add(cardWindow);
                    // Example: two cards of width 100 and a scaled gap of 10 get x positions 0 and
                    // 110, and itemleft ends at 220.
                    itemleft += cardWindow.mRect.width + this.GetScreenScale(10);
                }
            }
            if (this.mItemList.mChildren.Count > 0)
            {
                // The gap added after the last card is taken off, so the example gives a width of
                // 210, and the height comes from the first card. With no cards the group keeps its
                // zero rect.
                this.mItemList.mRect.width = itemleft - this.GetScreenScale(10);
                this.mItemList.mRect.height = this.mItemList.mChildren[0].mRect.height;
            }
        }
    }

    public class DlgActionCardCollection : HorizontalMovablePanel
    {
        CtrlActionCardCollectionContainer mCardListContainer;
        List<CSNetBase.CardCollectStatus> mCollectList = new List<CSNetBase.CardCollectStatus>();

        public DlgActionCardCollection(float VerticalMargin)
        {
            this.Load("WindowLayouts/ActionCardCollection");
            // Centred horizontally, and centred vertically in the screen space below
            // VerticalMargin; the hide position is just off the left edge, and the panel starts
            // there.
            this.mFixedPosX = (Screen.width - this.mRect.width) / 2;
            this.mFixedPosY = VerticalMargin + (Screen.height - VerticalMargin - this.mRect.height) / 2;
            this.mHidePosX = -this.mRect.width;
            this.SetScreenPos(new Vector3(this.mHidePosX, this.mFixedPosY, 0f));
        }

        public List<MWindow> Items
        {
            get { return this.mCardListContainer.Items; }
        }

        public void ResetItems(List<CSNetBase.CardCollectStatus> collectList)
        {
            // The caller's list is kept by reference for IsCollected, so later changes to that
            // list are seen there.
            this.mCollectList = collectList;
            this.mCardListContainer.ResetItems(collectList);
            this.SetScreenPos(new Vector3(this.mRect.x, this.mRect.y, 0f));
        }

        /// <summary>
        /// Linear search by card id in which the first match decides; an id missing from the list
        /// counts as not collected.
        /// </summary>
        public bool IsCollected(uint cardId)
        {
            foreach (CSNetBase.CardCollectStatus status in this.mCollectList)
            {
                if (status.nCardId == cardId)
                {
                    return status.bCollected > 0;
                }
            }
            return false;
        }

        // modal: a tap anywhere but on the cards closes it
        public override bool Contains(Vector2 screenPos)
        {
            return true;
        }

        public override void OnMousePressed()
        {
            // Marks the press event as used so it is not handled further this frame.
            Event.current.Use();
        }

        public override void OnClick()
        {
            // Clicks on the card row are ignored, so only taps outside it reach the callback,
            // always with the value 0.
            if (this.mCallback != null && !this.mCardListContainer.Contains(Event.current.mousePosition))
            {
                this.mCallback.OnClicked(this.mWinName, 0L);
            }
        }

        /// <summary>
        /// Creates the container for the layout group CardListContainer; Items, ResetItems and
        /// OnClick all use this field, so the layout must contain that group.
        /// </summary>
        public override MGUIElements.MWindow CreateGroup(string winName)
        {
            if (winName == "CardListContainer")
            {
                this.mCardListContainer = new CtrlActionCardCollectionContainer();
                return this.mCardListContainer;
            }
            return base.CreateGroup(winName);
        }
    }
}
