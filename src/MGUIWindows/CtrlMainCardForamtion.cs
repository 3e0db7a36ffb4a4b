/*
 * Shows a formation strip of five card images in a row, with the centre one largest. ResetCards
 * reads the account's formation serials, loads each card's art into the slot given by msSlots, and
 * hides unused slots. ApplySize then sizes each filled slot by its distance from the middle. Cards
 * draw outer first and centre last, and a click reports the clicked card's serial to the callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MGUIElements;
namespace MGUIWindows
{
    /// <summary>
    /// Card image that carries the inventory serial of the card it shows. A click is forwarded with
    /// the tag "MainSceneCard" and that serial, and only when a callback is set.
    /// </summary>
    public class CtrlMainSceneCard:MWinImage
    {
        public long mCardSrl;

        public CtrlMainSceneCard()
        {
        }

        public override void OnClick()
        {
            if (mCallback != null)
            {
                mCallback.OnClicked("MainSceneCard", mCardSrl);
            }
        }
    }

    public class CtrlMainCardFromation:MWindowGameCtrl
    {
        float mFoucsX;
        float const_min_height;
        List<CtrlMainSceneCard> mCardList = new List<CtrlMainSceneCard>();
        /// <summary>
        /// Slot index for the n-th formation card: the first goes in the centre, then left and
        /// right of it, then the far left and far right.
        /// </summary>
        static readonly int[] msSlots = { 2, 1, 3, 0, 4 };

        public CtrlMainCardFromation()
        {
            Load("WindowLayouts/MainCardFromation");

            mFoucsX = mRect.width / 2f;
            // Minimum card height in screen-scaled units. Cards keep a width of 0.75 times their
            // height throughout.
            const_min_height = GetScreenScale(220f);
             
            for (int i = 0; i < 5; i++)
            {
                CtrlMainSceneCard card = new CtrlMainSceneCard();
                card.mRect = new Rect(0, 0, const_min_height * 0.75f, const_min_height);
                // Each card is added to mChildren for drawing and to mCardList for lookup in the
                // same order, so index k refers to the same card in both.
                mChildren.Add(card);
                mCardList.Add(card);
            }

            // At construction every serial is 0, so ApplySize leaves the cards at their initial
            // minimum rect.
            ApplySize();
        }

        protected void ApplySize()
        {
            List<float> ScreenPosX = new List<float>();

            // fOrigin is half a minimum card width and fMax is the span left for card centres.
            // Example: a width of 800 and a minimum height of 220 give a card width of 165,
            // fOrigin 82.5, fMax 635, and centres at 82.5, 221.4, 400, 578.6 and 717.5.
            float fOrigin = const_min_height *0.75f/2;
            float fMax = mRect.width - const_min_height *0.75f;

            float fx;
            fx = fOrigin ;
            ScreenPosX.Add(fx);
            fx = fOrigin + fMax*3.5f / 16f;
            ScreenPosX.Add(fx);
            fx = fOrigin + fMax*8f / 16f;
            ScreenPosX.Add(fx);
            fx = fOrigin + fMax * 12.5f / 16f;
            ScreenPosX.Add(fx);
            fx = fOrigin + fMax;
            ScreenPosX.Add(fx);

            int i = 0;
            for (int k = 0; k < 5; ++k)
            {
                // The third centre equals mFoucsX, so fRate is 1 there, 0 at both ends, and 1 -
                // 4.5/8 = 0.4375 for the inner pair. The control must be wider than a minimum
                // card, or the divisor is zero.
                float fRate = 1 - Mathf.Abs(mFoucsX - ScreenPosX[k]) / (mFoucsX - fOrigin);
                if (mCardList[i].mCardSrl > 0)
                {
                    // Height runs from the minimum at rate 0 to the control's full height at rate
                    // 1, and cards are bottom-aligned. With a control height of 400, the centre
                    // card is 400 high and its neighbours 298.75. Slots with serial 0 keep their
                    // old rect.
                    mCardList[i].mRect.height = const_min_height + (mRect.height - const_min_height) * fRate;
                    mCardList[i].mRect.width = mCardList[i].mRect.height * 0.75f;
                    mCardList[i].mRect.x = ScreenPosX[k] - mCardList[i].mRect.width / 2;
                    mCardList[i].mRect.y = mRect.height - mCardList[i].mRect.height;
                }
                i++;
            }
            Vector3 pos = new Vector3(0, 0, 0);
            SetScreenPos(pos);
        }

        protected void ResetSetCardContent(long cardSrl,int card_idx)
        {
            // A serial not found in the inventory hides the slot and zeroes its serial, so
            // ApplySize skips it.
            MGameDefines.CardBase card = MSceneData.Instance.GetInvenCardBase(cardSrl);
            if(card != null)
            {
                mCardList[card_idx].InitImage(card.BigGroup, card.BigElement);
                mCardList[card_idx].mCardSrl = cardSrl;
            }
            else
            {
                mCardList[card_idx].Show(false);
                mCardList[card_idx].mCardSrl = 0;
            }
        }

        /// <summary>
        /// Example: three formation serials fill slots 2, 1 and 3, and the loop then hides
        /// msSlots[3] and msSlots[4], which are slots 0 and 4. Serials past the fifth are ignored.
        /// </summary>
        public void ResetCards()
        {
            int i = 0;
            if (MSceneData.Instance.mAccountData.FormationCardSrls.Count > 0)
            {
                ResetSetCardContent(MSceneData.Instance.mAccountData.FormationCardSrls[0],2);
                i++;
            }
            if (MSceneData.Instance.mAccountData.FormationCardSrls.Count > 1)
            {
                ResetSetCardContent(MSceneData.Instance.mAccountData.FormationCardSrls[1],1);
                i++;
            }
            if (MSceneData.Instance.mAccountData.FormationCardSrls.Count > 2)
            {
                ResetSetCardContent(MSceneData.Instance.mAccountData.FormationCardSrls[2],3);
                i++;
            }
            if (MSceneData.Instance.mAccountData.FormationCardSrls.Count > 3)
            {
                ResetSetCardContent(MSceneData.Instance.mAccountData.FormationCardSrls[3],0);
                i++;
            }
            if (MSceneData.Instance.mAccountData.FormationCardSrls.Count > 4)
            {
                ResetSetCardContent(MSceneData.Instance.mAccountData.FormationCardSrls[4],4);
                i++;
            }
            for (int j=i; j < 5; ++j )
            {
                mCardList[msSlots[j]].Show(false);
                mCardList[msSlots[j]].mCardSrl = 0;
            }
            ApplySize();
        }

        protected override void OnDrawChildren()
        {
            if (!mbShow)
                return;
            if (mChildren.Count < 1)
                return;

            // Draws the outer pair, then the inner pair, then the centre last so it paints over
            // its neighbours. This assumes the five cards are children 0 to 4.
            mChildren[0].OnDraw();
            mChildren[4].OnDraw();
            mChildren[1].OnDraw();
            mChildren[3].OnDraw();
            mChildren[2].OnDraw();
        }
    }
}
