/*
 * Builds the team editing view: a row of card slots with an edit button under each, stacked above
 * a team status control. CtrlOperateTeamCard takes its slot count from the edit buttons its layout
 * creates, scales and centres one card in each slot, and ResetCards fills each slot from the card
 * serial the exchange context holds for that index. DlgTeamOperationContent sizes itself to both
 * controls, centres them and opens at its fixed position.
 */
using System.Collections.Generic;
using MGUIElements;
using UnityEngine;

namespace MGUIWindows
{
    /// <summary>
    /// A card in a slot that reports its serial when clicked, or 0 when the slot is empty.
    /// </summary>
    public class CtrlOperateTeamCardBase : CtrlCardMedium
    {
        public long mCardSrl;

        public CtrlOperateTeamCardBase()
            : base()
        {
            mWinName = "CtrlOperateTeamCardBase";
        }

        public override void OnClick()
        {
            if (mCallback != null)
            {
                mCallback.OnClicked(mWinName, mCardSrl);
            }
        }
    }

    // the five cards of the formation being edited, each with its edit button
    public class CtrlOperateTeamCard : MWindowGameCtrl
    {
        /// <summary>
        /// Parallel lists: index i in each one is the same formation slot.
        /// </summary>
        List<CtrlOperateTeamCardBase> mCards = new List<CtrlOperateTeamCardBase>();
        List<CtrlOperateTeamCardOpBtn> mEditBtns = new List<CtrlOperateTeamCardOpBtn>();
        bool mbShowDetail = false;

        public CtrlOperateTeamCard()
        {
            Load("WindowLayouts/OperateTeamCard");

            // Load added one edit button for each CardEditBtn in the layout, so the row width is
            // split evenly among them: 500 wide with 5 buttons gives 100 per slot.
            float fSlotWidth = mRect.width / mEditBtns.Count;
            for (int i = 0; i < mEditBtns.Count; ++i)
            {
                mEditBtns[i].mFormationIdx = i;

                CtrlOperateTeamCardBase card = new CtrlOperateTeamCardBase();
                if (card.mRect.width > 0f && card.mRect.height > 0f)
                {
                    // The scale fits the card into the slot width less 4 units and into the height
                    // above its button less 5, keeping its aspect; a card with zero size is left
                    // unscaled.
                    card.Scale(System.Math.Min((fSlotWidth - GetScreenScale(4f)) / card.mRect.width,
                        (mEditBtns[i].mRect.y - GetScreenScale(5f)) / card.mRect.height));
                }
                // Centres the scaled card in its slot: a 90-wide card in slot 2 with 100-wide
                // slots sits at x 205.
                card.mRect.x = fSlotWidth * i + (fSlotWidth - card.mRect.width) / 2;
                card.mRect.y = 0f;
                card.Clear();
                mCards.Add(card);
                mChildren.Add(card);
            }
        }

        public void ResetCards()
        {
            for (int i = 0; i < mCards.Count; ++i)
            {
                // A slot shows a card only when both its info and its base are found for the
                // serial; otherwise it is cleared and its serial set to 0, so a click on it
                // reports 0.
                long cardSrl = MSceneData.Instance.mCardOpExchangeContext.GetEditCardSrl(i);
                CSNetBase.CardInfo info = MSceneData.Instance.GetInvenCardInfo(cardSrl);
                if (info != null && MSceneData.Instance.GetInvenCardBase(cardSrl) != null)
                {
                    mCards[i].mCardSrl = cardSrl;
                    mCards[i].ResetInfo(info);
                    if (mbShowDetail)
                    {
                        mCards[i].ShowDetail(info);
                    }
                }
                else
                {
                    mCards[i].mCardSrl = 0L;
                    mCards[i].Clear();
                }
            }
        }

        public void ToggleDetail()
        {
            // Flips the detail flag and rebuilds every slot so the change shows at once.
            mbShowDetail = !mbShowDetail;
            ResetCards();
        }

        public MWindow GetEditBtn(int nFormationIdx)
        {
            // An index out of range gives null.
            if (nFormationIdx >= 0 && nFormationIdx < mEditBtns.Count)
            {
                return mEditBtns[nFormationIdx];
            }
            return null;
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName == "CardEditBtn")
            {
                CtrlOperateTeamCardOpBtn btn = new CtrlOperateTeamCardOpBtn();
                mEditBtns.Add(btn);
                return btn;
            }
            return base.CreateImage(winName);
        }
    }

    public class DlgTeamOperationContent : HorizontalMovablePanel
    {
        public CtrlOperateTeamCard mTeamCard;
        public CtrlOperaterTeamStatus mTeamSatus;

        public DlgTeamOperationContent(float VerticalMargin, float RightMargin)
        {
            mTeamCard = new CtrlOperateTeamCard();
            mTeamSatus = new CtrlOperaterTeamStatus();

            // The width is that of the wider control, and each control is centred in it: a
            // 500-wide card row over a 460-wide status puts the status at x 20.
            mRect.width = System.Math.Max(mTeamCard.mRect.width, mTeamSatus.mRect.width);
            mTeamCard.mRect.x = (mRect.width - mTeamCard.mRect.width) / 2;
            mTeamCard.mRect.y = 0f;
            mChildren.Add(mTeamCard);

            mTeamSatus.mRect.x = (mRect.width - mTeamSatus.mRect.width) / 2;
            mTeamSatus.mRect.y = mTeamCard.mRect.height + GetScreenScale(10f);
            mChildren.Add(mTeamSatus);
            // The height ends at the bottom of the status control, below the card row and a scaled
            // 10-unit gap.
            mRect.height = mTeamSatus.mRect.y + mTeamSatus.mRect.height;

            // Centred in the width left of the right margin and in the height below the vertical
            // margin; unlike the other panels it starts at its fixed position rather than hidden.
            mFixedPosX = (Screen.width - RightMargin - mRect.width) / 2;
            mFixedPosY = VerticalMargin + (Screen.height - VerticalMargin - mRect.height) / 2;
            mHidePosX = -mRect.width;

            SetScreenPos(new Vector3(mFixedPosX, mFixedPosY, 0f));
        }

        public MWindow GetChangeFormationBtn(int nFormationIdx)
        {
            return mTeamCard.GetEditBtn(nFormationIdx);
        }
    }
}
