/*
 * One row of the mail list, plus the detail button placed in it. The row loads its layout and
 * keeps the controls its Create overrides build. SetData fills the title, creation date and sender
 * from a MailData and stores the mail serial. The serial is copied to the detail button, so a row
 * click and a button click report the same serial to their callbacks. SetSelected swaps the
 * background texture and records the state.
 */
using UnityEngine;
using MGUIElements;
using MGameDefines;
using CSNetBase;

namespace MGUIWindows
{
    /// <summary>
    /// Reports its mail serial to the callback, then runs the base button click.
    /// </summary>
    class CtrlMailItemDetailBtn : MWinImageBtn
    {
        public long mnMailSrl;
        public CtrlMailItemDetailBtn()
        {
        }
        public override void OnClick()
        {
            if (mCallback != null)
            {
                mCallback.OnClicked(mWinName, mnMailSrl);
            }
            base.OnClick();
        }
    }
    class CtrlSocialMailItem : MWindowGameCtrl
    {
        CtrlMailItemDetailBtn mBtnDetail;
        MWinLabel mMailTitle;
        MWinLabel mMailDate;
        MWinLabel mMailSender;
        long mnMailSrl;
        bool mbSelected;
        public CtrlSocialMailItem()
        {
            Load("WindowLayouts/SocialMailItem");
        }
        public long MailSrl { get { return mnMailSrl; } }
        public bool Selected { get { return mbSelected; } }
        public void SetData(MailData mail)
        {
            mnMailSrl = mail.nMailSrl;
            mMailTitle.SetText(mail.sMailTitle);
            // The date is year, month and day joined with " - ", without padding.
            string sdate = mail.nCreateYear.ToString() + " - " + mail.nCreateMonth.ToString() + " - " + mail.nCreateDay.ToString();
            mMailDate.SetText(sdate);
            mMailSender.SetText(mail.sSenderName);
            mBtnDetail.mnMailSrl = mail.nMailSrl;
        }
        public override void OnClick()
        {
            if (mCallback != null)
            {
                mCallback.OnClicked(mWinName, mnMailSrl);
            }
        }
        public void SetSelected(bool bSel)
        {
            // Here the flag is set before the texture changes. Both states use the same group and
            // differ only in element name.
            mbSelected = bSel;
            if (bSel)
            {
                mTexturePath.Group = "GUI_MainMenu01";
                mTexturePath.Element = "social_list_item_bg_hl";
                UpdateImageDisplay();
            }
            else
            {
                mTexturePath.Group = "GUI_MainMenu01";
                mTexturePath.Element = "social_list_item_bg";
                UpdateImageDisplay();
            }
        }
        // override base functions
        public override MWindow CreateImage(string winName)
        {
            // Load calls these factories for each layout element; unmatched names go to the base
            // factory.
            if (winName == "btnMailItemDetail")
            {
                mBtnDetail = new CtrlMailItemDetailBtn();
                return mBtnDetail;
            }
            return base.CreateImage(winName);
        }
        public override MWindow CreateLabel(string winName)
        {
            if (winName == "txtMailTitle")
            {
                mMailTitle = new MWinLabel();
                return mMailTitle;
            }
            else if (winName == "txtDate")
            {
                mMailDate = new MWinLabel();
                return mMailDate;
            }
            else if (winName == "txtSender")
            {
                mMailSender = new MWinLabel();
                return mMailSender;
            }
            return base.CreateLabel(winName);
        }
    }
}
