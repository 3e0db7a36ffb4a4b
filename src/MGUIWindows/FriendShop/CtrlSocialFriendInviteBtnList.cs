/*
 * Button column of the friend invite screen. "btnFriendInviteBack" is created as an image button,
 * and no reference to it is kept here.
 */
namespace MGUIWindows
{
    using UnityEngine;
    using MGUIElements;
    using MGameDefines;

    public class CtrlSocialFriendInviteBtnList : MGUIElements.MWinGroup
    {
        public CtrlSocialFriendInviteBtnList() : base()
        {
        }

        public override MGUIElements.MWindow CreateImage(string winName)
        {
            switch (winName)
            {
                case "btnFriendInviteBack":
                    return new MGUIElements.MWinImageBtn();
                default:
                    return base.CreateImage(winName);
            }
        }
    }
}
