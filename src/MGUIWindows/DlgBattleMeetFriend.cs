using System;
using System.Text;
using UnityEngine;
using MGUIElements;
using NetMessages;
using CSNetBase;
namespace MGUIWindows
{
    class DlgBattleMeetFriend : HorizontalMoveFadablePanel
    {
        MWinLabel mtxtMeetFriend;
        MWinLabel mtxtFriendShortResume;

        MWinImageBtn mFriendDetail;
        MWinImageBtn mAddFriend;

        CtrlCheckBox mCheckBox;

        public DlgBattleMeetFriend(float VerticalMargin)
        {
			// The layout is loaded first because the checkbox placement and the dialog positions
			// below read mRect.
			Load("WindowLayouts/BattleMeetFriend");

            mCountDownTime = 2;

            mCheckBox = new CtrlCheckBox();
            // Centers the checkbox horizontally, 20 scaled units above the dialog's bottom edge.
            mCheckBox.mRect.x = (this.mRect.width - mCheckBox.mRect.width) / 2;
            mCheckBox.mRect.y = this.mRect.height - mCheckBox.mRect.height - GetScreenScale(20);

            mCheckBox.SetText(MLDB.Instance.GetString("DlgBattleMeetFriend_txtAutoAddFriend"));
            // Shows the current auto-add-friend option before the checkbox is added as a child.
            UpdateCheckBox();
            mChildren.Add(mCheckBox);

			// The resting spot is centered, with VerticalMargin taken out of the height. For
			// example, a screen height of 720, a margin of 100 and a panel height of 200 give (720
			// - 100 - 200) / 2 = 210.
			mFixedPosX = (Screen.width - mRect.width) / 2;
			mFixedPosY = (Screen.height - VerticalMargin - mRect.height) / 2;
			// The hidden spot is just past the right screen edge, at the same Y.
			mHidePosX = Screen.width;

			// The panel starts off-screen at the hidden X.
			SetScreenPos(new Vector3(mHidePosX, mFixedPosY, 0));
        }

        /// <summary>
        /// Reflects the stored auto-add-friend option. It is public so the box can be resynced
        /// after that option changes.
        /// </summary>
        public void UpdateCheckBox()
        {
            bool bAutoAddFriend = MSceneData.Instance.IsAutoOptionSet(ENetAutoOption.ENetAuto_AddFriend);
            mCheckBox.Check(bAutoAddFriend);
        }
		
		public void SetContent(string sFriendName, string sShortResume)
		{
            string sMeetFriendTxt = MLDB.Instance.GetString("DlgBattleMeetFriend_txtMeetFriend");
            sMeetFriendTxt = string.Format(sMeetFriendTxt, sFriendName);
            mtxtMeetFriend.SetText(sMeetFriendTxt);

            // A null resume is not equal to String.Empty, so null takes the formatting branch.
            if (sShortResume != String.Empty)
            { 
                string sFriendShortResume = MLDB.Instance.GetString("DlgBattleMeetFriend_txtFriendShortResume");
                sFriendShortResume = string.Format(sFriendShortResume, sShortResume);
                mtxtFriendShortResume.SetText(sFriendShortResume);
            }
            else
            {
                mtxtFriendShortResume.Show(false);
            }
		}

        /// <summary>
        /// Only the two labels and the checkbox follow the panel's fade. The two image buttons are
        /// not faded here.
        /// </summary>
        protected override void FadeChildren(float alpha)
        {
            mtxtMeetFriend.SetTextAlpha(alpha);
            mtxtFriendShortResume.SetTextAlpha(alpha);
            mCheckBox.SetAlpha(alpha);
        }
		
        public override MWindow CreateLabel(string winName)
        {
            if (winName == "txtMeetFriend")
            {
                mtxtMeetFriend = new MWinLabel();
                return mtxtMeetFriend;
            }
            else if (winName == "txtFriendShortResume")
            {
                mtxtFriendShortResume = new MWinLabel();
                return mtxtFriendShortResume;
            }
            return base.CreateLabel(winName);
        }

        public override MWindow CreateImage(string winName)
        {
            if (winName =="FriendDetail")
            {
                mFriendDetail = new MWinImageBtn();
                return mFriendDetail;
            }
            else if (winName == "AddFriend")
            {
                mAddFriend = new MWinImageBtn();
                return mAddFriend;
            }
            return base.CreateImage(winName);
        }
    }
}
