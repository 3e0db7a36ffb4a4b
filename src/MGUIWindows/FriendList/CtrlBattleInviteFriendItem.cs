/*
 * One row in a friend picker, showing a friend's leader card icon, name, level, friend count and
 * last update day, plus a selection marker. Child widgets are captured by the CreateImage and
 * CreateLabel overrides when the layout creates windows with matching names, so SetData and
 * SetSelected depend on those names existing. The row stores the account serial (ASN), which
 * clicks report and which the list uses to find and select rows.
 */
namespace MGUIWindows
{
    using UnityEngine;
    using MGUIElements;
    using CSNetBase;
    using MGameDefines;

    public class CtrlBattleInviteFriendItem : MGUIElements.MWindowGameCtrl
    {
        private MGUIElements.MWinImage mIcon;

        private MGUIElements.MWinImage mSelected;

        private MGUIElements.MWinLabel mFriendName;

        private MGUIElements.MWinLabel mFriendLv;

        private MGUIElements.MWinLabel mFriendNum;

        private MGUIElements.MWinLabel mFriendLastOnline;

        private uint mnASN;

        public CtrlBattleInviteFriendItem()
        {
            this.Load("WindowLayouts/BattleInviteFriendItem");
        }

        public uint ASN
        {
            get
            {
                return this.mnASN;
            }
        }
        /// <summary>
        /// False when the layout had no "selected" image, so such rows never count as selected.
        /// </summary>
        public bool Selected
        {
            get
            {
                return this.mSelected != null && this.mSelected.IsShow;
            }
        }
        /// <summary>
        /// The icon is set only when the leader card ID has base data. Otherwise it keeps whatever
        /// image the layout gave it.
        /// </summary>
        public void SetData(uint nASN, AccountRecords info)
        {
            this.mnASN = nASN;
            MGameDefines.CardBase cardBase = MLDB.Instance.GetCardBase(info.nLeaderCardID);
            if (cardBase != null)
            {
                this.mIcon.InitImage(cardBase.IconGroup, cardBase.IconElement);
            }
            this.mFriendName.SetText(info.sCharName);
            this.mFriendLv.SetText(info.nLv.ToString());
            MGameDefines.TeamProperty teamProperty = new MGameDefines.TeamProperty();
            // The friend count reads current/limit, with the limit taken from the team property
            // for the friend's level, so 12 of 30 shows 12/30. If no property exists for that
            // level, the label is hidden instead.
            if (MLDB.Instance.GetTeamProperty(info.nLv, ref teamProperty))
            {
                this.mFriendNum.SetText(info.nCurFriendCnt + "/" + teamProperty.Friend);
            }
            else
            {
                this.mFriendNum.Show(false);
            }
            // Date parts are joined without padding, so month 4 and day 9 appear as 4 and 9.
            this.mFriendLastOnline.SetText(string.Concat(new object[]
			{
				info.nLastUpdateYear,
				"-",
				info.nLastUpdateMonth,
				"-",
				info.nLastUpdateDay
			}));
            // Every row starts deselected, and the list chooses which row to select afterwards.
            this.mSelected.Show(false);
        }

        /// <summary>
        /// Passes the ASN to the callback, if one is set.
        /// </summary>
        public override void OnClick()
        {
            if (this.mCallback != null)
            {
                this.mCallback.OnClicked(this.mWinName, this.mnASN);
            }
        }

        public void SetSelected(bool bSel)
        {
            this.mSelected.Show(bSel);
        }
        public override MGUIElements.MWindow CreateImage(string winName)
        {
            if (winName == "icon")
            {
                this.mIcon = new MGUIElements.MWinImage();
                return this.mIcon;
            }
            if (winName == "selected")
            {
                this.mSelected = new MGUIElements.MWinImage();
                return this.mSelected;
            }
            return base.CreateImage(winName);
        }
        public override MGUIElements.MWindow CreateLabel(string winName)
        {
            if (winName == "txtName")
            {
                this.mFriendName = new MGUIElements.MWinLabel();
                return this.mFriendName;
            }
            if (winName == "txtLv")
            {
                this.mFriendLv = new MGUIElements.MWinLabel();
                return this.mFriendLv;
            }
            if (winName == "txfriendnum")
            {
                this.mFriendNum = new MGUIElements.MWinLabel();
                return this.mFriendNum;
            }
            if (winName == "txtlastonline")
            {
                this.mFriendLastOnline = new MGUIElements.MWinLabel();
                return this.mFriendLastOnline;
            }
            return base.CreateLabel(winName);
        }
    }
}
