/*
 * Share area of the friend invite screen, with a group for the player's invite code and a share
 * button. Both references are public for the dialog, which writes the code into the board and may
 * hide the button. They are captured when the layout creates "MyInviteCodeBoard" and
 * "btnShareToFB".
 */
using UnityEngine;
using MGUIElements;
using MGameDefines;

namespace MGUIWindows
{
    public class CtrlFriendInviteShareBoard : MGUIElements.MWinGroup
    {
        public MGUIElements.MWinGroup mMyInviteCodeBoard;
        public MGUIElements.MWinImageBtn mShareBtn;

        public CtrlFriendInviteShareBoard() : base()
        {
        }

        public override MGUIElements.MWindow CreateGroup(string winName)
        {
            switch (winName)
            {
                case "MyInviteCodeBoard":
                    this.mMyInviteCodeBoard = new MGUIElements.MWinGroup();
                    return this.mMyInviteCodeBoard;
                default:
                    return base.CreateGroup(winName);
            }
        }

        public override MGUIElements.MWindow CreateImage(string winName)
        {
            switch (winName)
            {
                case "btnShareToFB":
                    this.mShareBtn = new MGUIElements.MWinImageBtn();
                    return this.mShareBtn;
                default:
                    return base.CreateImage(winName);
            }
        }
    }
}
