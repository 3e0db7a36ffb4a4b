/*
 * Full-width friend invite screen with a left reward column, a share board and a right-side button
 * column. The constructor loads the layout, whose three groups are captured by CreateGroup, and
 * sizes the screen. It right-aligns the button column, centres the other two groups in the
 * remaining width and places the screen below the vertical margin. SetContent fills the rewards,
 * the status text and the invite code.
 */
namespace MGUIWindows
{
    using UnityEngine;
    using MGUIElements;
    using MGameDefines;
    using System.Text;

    public class DlgSocialFriendInvite : MGUIElements.MWindowGame
    {
        CtrlFriendInviteLeftGroup mFriendInviteLeftGroup;
        CtrlFriendInviteShareBoard mShareBoard;
        CtrlSocialFriendInviteBtnList mBtnList;

        public DlgSocialFriendInvite(float VerticalMargin)
            : base()
        {
            this.Load("WindowLayouts/SocialFriendInvite");
            this.mRect.height = Screen.height - VerticalMargin - this.GetScreenScale(20);
            this.mRect.width = Screen.width;

            // The button column sits flush right at full height, and the left group and share
            // board are centred in the space to its left. A width of 1280, a 200-wide button
            // column and a 600-wide group give a column x of 1080 and a group x of 240.
            this.mBtnList.mRect.x = this.mRect.width - this.mBtnList.mRect.width;
            this.mBtnList.mRect.height = this.mRect.height;

            this.mFriendInviteLeftGroup.mRect.x = (this.mBtnList.mRect.x - this.mFriendInviteLeftGroup.mRect.width) / 2;
            this.mShareBoard.mRect.x = (this.mBtnList.mRect.x - this.mShareBoard.mRect.width) / 2;

            // When MLDB reports the EPlatformAPI_UCSDK platform, the share button is hidden.
            if (MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_UCSDK)
            {
                this.mShareBoard.mShareBtn.Show(false);
            }

            this.SetScreenPos(new Vector3(0, VerticalMargin + this.GetScreenScale(20), 0));
        }

        public void SetContent(uint nInviteeCnt, uint nLv10InviteeCnt)
        {
            this.mFriendInviteLeftGroup.mRewardCardListContainer.ResetItems();

            // The status pattern takes the total invitee count as {0} and the second count as {1}.
            string TxtInviteStatus = MLDB.Instance.GetString("DlgSocialFriendInvite_InviteStatus");
            TxtInviteStatus = string.Format(TxtInviteStatus, nInviteeCnt, nLv10InviteeCnt);
            this.mFriendInviteLeftGroup.mTxtInviteStatus.SetText(TxtInviteStatus);

            this.mShareBoard.mMyInviteCodeBoard.SetText(MSceneData.Instance.mAccountData.sMyInviteCode);
            // Re-applies the screen position to the left group after its reward strip was rebuilt.
            this.mFriendInviteLeftGroup.SetScreenPos(this.mScreenPos);
        }

        public override MGUIElements.MWindow CreateGroup(string winName)
        {
            switch (winName)
            {
                case "FriendInviteLeft":
                    this.mFriendInviteLeftGroup = new CtrlFriendInviteLeftGroup();
                    return this.mFriendInviteLeftGroup;
                case "ShareBoard":
                    this.mShareBoard = new CtrlFriendInviteShareBoard();
                    return this.mShareBoard;
                case "BtnList":
                    this.mBtnList = new CtrlSocialFriendInviteBtnList();
                    return this.mBtnList;
                default:
                    return base.CreateGroup(winName);
            }
        }
    }
}
