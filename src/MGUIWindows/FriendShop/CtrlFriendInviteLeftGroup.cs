/*
 * Left column of the friend invite screen, holding the invite status label and the reward card
 * strip. Both are public so the dialog can fill them. Each is set only when the layout creates a
 * window named "TxtInviteStatus" or "friendRewardListContainer" through these overrides.
 */
using UnityEngine;
using MGUIElements;
using MGameDefines;

namespace MGUIWindows
{
    public class CtrlFriendInviteLeftGroup : MGUIElements.MWinGroup
    {
        public MGUIElements.MWinLabel mTxtInviteStatus;
        public CtrlSocialFriendInviteRewardCardContainer mRewardCardListContainer;

        public CtrlFriendInviteLeftGroup() : base()
        {
        }

        public override MGUIElements.MWindow CreateGroup(string winName)
        {
            switch (winName)
            {
                case "friendRewardListContainer":
                    this.mRewardCardListContainer = new CtrlSocialFriendInviteRewardCardContainer();
                    return this.mRewardCardListContainer;
                default:
                    return base.CreateGroup(winName);
            }
        }

        public override MGUIElements.MWindow CreateLabel(string winName)
        {
            switch (winName)
            {
                case "TxtInviteStatus":
                    this.mTxtInviteStatus = new MGUIElements.MWinLabel();
                    return this.mTxtInviteStatus;
                default:
                    return base.CreateLabel(winName);
            }
        }
    }
}
