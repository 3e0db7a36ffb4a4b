/*
 * Builds the horizontal strip of friend invite reward cards from the reward table in MLDB. Each
 * item loads its own layout, adds a medium card window below its top edge, and SetData fills the
 * card and a description from one reward entry. The list creates one item per table entry and lays
 * them out left to right, and the container scrolls the list as its movable window.
 */
using MGUIElements;
using MGameDefines;

namespace MGUIWindows
{
    public class CtrlSocialFriendInviteRewardCard : MGUIElements.MWindowGameCtrl
    {
        MWinLabel mTxtDesc;
        CtrlCardMedium mCard;

        public CtrlSocialFriendInviteRewardCard() : base()
        {
            this.Load("WindowLayouts/SocialFriendInviteRewardCard");

            // The card is added as an extra child after Load, so it comes from this code rather
            // than from the layout file.
            this.mCard = new CtrlCardMedium();
            this.mCard.mRect.y = this.GetScreenScale(10);
            this.mChildren.Add(this.mCard);
        }

        public void SetData(MGameDefines.InviteReward reward)
        {
            MGameDefines.CardBase cardBase = MLDB.Instance.GetCardBase(reward.InviterRewardCard);
            // When the reward card has no base data, the card and the description both keep their
            // previous content. The localized pattern gets the invitee count as {0} and the
            // minimum invitee level as {1}.
            if (cardBase != null)
            {
                this.mCard.ResetBaseData(cardBase);
                string txtDesc = MLDB.Instance.GetString("CtrlSocialFriendInviteRewardCard_InviteDesc");
                txtDesc = string.Format(txtDesc, reward.InviteeCnt, reward.InviteeMinLv);
                this.mTxtDesc.SetText(txtDesc);
            }
        }

        public override MGUIElements.MWindow CreateLabel(string winName)
        {
            switch (winName)
            {
                case "TxtDesc" : this.mTxtDesc = new MWinLabel();
                    return this.mTxtDesc;
                default:
                    return base.CreateLabel(winName);
            }
        }
    }

    class CtrlSocialFriendInviteRewardCardList : MGUIElements.MWinGroup
    {
        public CtrlSocialFriendInviteRewardCardList() : base()
        {
        }

        public void ResetItems()
        {
            this.mChildren.Clear();

            float itemtopbase = 0.0f;

            // Item order follows the enumeration of the dictionary's values. Items are spaced 10
            // scaled units apart, the list's width drops the last gap, and its height comes from
            // the first item.
            foreach (MGameDefines.InviteReward reward in MLDB.Instance.mDictInviteReward.Values)
            {
                CtrlSocialFriendInviteRewardCard itemWindow = new CtrlSocialFriendInviteRewardCard();
                itemWindow.SetData(reward);
                this.mChildren.Add(itemWindow);
                MGUIElements.MWindow win = itemWindow;
                win.mRect.x = itemtopbase;
                itemtopbase += win.mRect.width + this.GetScreenScale(10);
            }
            if (this.mChildren.Count > 0)
            {
                //assume all items have the same layout
                this.mRect.width = itemtopbase - this.GetScreenScale(10);
                this.mRect.height = this.mChildren[0].mRect.height;
            }
        }
    }

    public class CtrlSocialFriendInviteRewardCardContainer : MGUIElements.MWinHorizonScrollCtrl
    {
        CtrlSocialFriendInviteRewardCardList mItemList;

        public CtrlSocialFriendInviteRewardCardContainer() : base()
        {
            this.mItemList = new CtrlSocialFriendInviteRewardCardList();
            this.mMovableWin = this.mItemList;
            this.mChildren.Add(this.mItemList);
        }

        public void ResetItems()
        {
            this.mItemList.ResetItems();
        }
    }
}
