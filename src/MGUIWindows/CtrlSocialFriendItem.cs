/*
 * One row of the social friend list. The constructor loads a layout, and while it loads, the
 * CreateImage and CreateLabel overrides build the icon, buttons and labels and keep them in fields
 * by layout name. SetData then fills those fields from an account record and from lookups in MLDB.
 * It also stores the account number that clicks report, and shows or hides the fight button and an
 * "N" badge. SetSelected swaps the row background between a normal and a highlighted texture, and
 * records the state that the list reads back through Selected.
 */
using UnityEngine;
using MGUIElements;
using MGameDefines;
using CSNetBase;
using MClientNetDefines;

namespace MGUIWindows
{
    public class CtrlSocialFriendItem : MWindowGameCtrl
    {
        MWinImage mIcon;
        CtrlFriendItemDetailBtn mBtnDetail;
        CtrlFriendItemDetailBtn mBtnFight;
        MWinLabel mFriendName;
        MWinLabel mFriendLv;
        MWinLabel mFriendNum;
        MWinLabel mFriendRank;
        MWinLabel mFriendHonor;
        MWinLabel mFriendLastOnline;
        CtrlMainFuncAlarm mNewFriendAlarm;
        uint mnASN;
        bool mbSelected;
        /// <summary>
        /// Load must run first: it calls the Create overrides below, so the control fields stay
        /// null until it returns, and SetData needs them set.
        /// </summary>
        public CtrlSocialFriendItem()
        {
            Load("WindowLayouts/SocialFriendItem");
        }
        public uint ASN { get { return mnASN; } }
        public bool Selected { get { return mbSelected; } }
        public void SetData(uint nASN, byte bFighted, byte bNew, bool bMyFriend, AccountRecords data)
        {
            mnASN = nASN;
            // When no card is found for the leader id, the icon is hidden rather than left showing
            // an old image.
            CardBase leader = MLDB.Instance.GetCardBase(data.nLeaderCardID);
            if (leader != null)
            {
                mIcon.InitImage(leader.IconGroup, leader.IconElement);
            }
            else
            {
                mIcon.Show(false);
            }
            mFriendName.SetText(data.sCharName);
            mFriendLv.SetText(data.nLv.ToString());
            
            // The friend count shows the current count over the maximum the level allows: 12
            // friends at a level whose Friend limit is 30 shows "12/30". If no property row exists
            // for the level, the label is hidden.
            MGameDefines.TeamProperty tp = new MGameDefines.TeamProperty();
            bool bret = MLDB.Instance.GetTeamProperty(data.nLv, ref tp);
            if (bret)
            {
                mFriendNum.SetText(data.nCurFriendCnt + "/" + tp.Friend);
            }
            else
            {
                mFriendNum.Show(false);
            }
            
            mFriendRank.SetText(data.nRank.ToString());
            string title = MLDB.Instance.GetHonorName(data.nHonorPoint);
            mFriendHonor.SetText(title);
            // The last update shows year, month and day joined by " - ", with no zero padding.
            mFriendLastOnline.SetText(data.nLastUpdateYear + " - " + data.nLastUpdateMonth + " - " + data.nLastUpdateDay);
            // Every row starts unselected; the list selects its first row after building all rows.
            SetSelected(false);
            // Only own friends show the fight button, and it is disabled when bFighted is
            // non-zero. For anyone else the fight button is hidden and the detail button moves
            // down by 40 scaled units to take its place.
            if (bMyFriend)
            {
                mBtnFight.Show(true);
                mBtnFight.mnASN = nASN;
                if (bFighted > 0)
                {
                    mBtnFight.Enable(false);
                }
            }
            else
            {
                mBtnFight.Show(false);
                mBtnDetail.mRect.y += GetScreenScale(40.0f);
            }
            
            // The new badge is created the first time it is needed, at the row's top-left corner,
            // and added as a child. Later calls only change its text and visibility, and it is
            // hidden when bNew is zero.
            if (bNew > 0)
            {
                if (mNewFriendAlarm != null)
                {
                    mNewFriendAlarm.SetText("N");
                    mNewFriendAlarm.Show(true);
                }
                else
                {
                    mNewFriendAlarm = new CtrlMainFuncAlarm();
                    mNewFriendAlarm.mRect.x = 0.0f;
                    mNewFriendAlarm.mRect.y = 0.0f;
                    mNewFriendAlarm.SetText("N");
                    mChildren.Add(mNewFriendAlarm);
                }
            }
            else
            {
                if (mNewFriendAlarm != null)
                {
                    mNewFriendAlarm.Show(false);
                }
            }
            // Both buttons carry the account number, so their clicks can report which row they
            // belong to.
            mBtnDetail.mnASN = nASN;
        }
        /// <summary>
        /// Clicking the row reports its window name and account number to the callback, if one is
        /// set.
        /// </summary>
        public override void OnClick()
        {
            if (mCallback != null)
            {
                mCallback.OnClicked(mWinName, mnASN);
            }
        }
        public void SetSelected(bool bSel)
        {
            // Both states use the same texture group and differ only in element name; the flag is
            // stored after the image is updated.
            if (bSel)
            {
                mTexturePath.Group = "GUI_MainMenu04";
                mTexturePath.Element = "social_friend_item_bg_hl";
                UpdateImageDisplay();
            }
            else
            {
                mTexturePath.Group = "GUI_MainMenu04";
                mTexturePath.Element = "social_friend_item_bg";
                UpdateImageDisplay();
            }
            mbSelected = bSel;
        }
        // override base functions
        public override MWindow CreateImage(string winName)
        {
            // Load calls this for each image in the layout. Matched names get a control kept in a
            // field; other names go to the base factory.
            if (winName == "icon")
            {
                mIcon = new MWinImage();
                return mIcon;
            }
            else if (winName == "btnFriendItemDetail")
            {
                mBtnDetail = new CtrlFriendItemDetailBtn();
                return mBtnDetail;
            }
            else if (winName == "btnFriendItemFight")
            {
                mBtnFight = new CtrlFriendItemDetailBtn();
                return mBtnFight;
            }
            return base.CreateImage(winName);
        }
        public override MWindow CreateLabel(string winName)
        {
            // Same pattern for labels: each matched layout name creates the label that SetData
            // later fills.
            if (winName == "txtName")
            {
                mFriendName = new MWinLabel();
                return mFriendName;
            }
            else if (winName == "txtLv")
            {
                mFriendLv = new MWinLabel();
                return mFriendLv;
            }
            else if (winName == "txtfriendnum")
            {
                mFriendNum = new MWinLabel();
                return mFriendNum;
            }
            else if (winName == "txtHonor")
            {
                mFriendHonor = new MWinLabel();
                return mFriendHonor;
            }
            else if (winName == "txtRank")
            {
                mFriendRank = new MWinLabel();
                return mFriendRank;
            }
            else if (winName == "txtlastonline")
            {
                mFriendLastOnline = new MWinLabel();
                return mFriendLastOnline;
            }
            return base.CreateLabel(winName);
        }
    }
}
