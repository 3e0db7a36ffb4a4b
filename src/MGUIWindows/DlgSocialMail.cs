/*
 * Builds the social mail and player-profile windows. These are a mail list panel with new and
 * history tabs, two slide-in button panels for new and history mail, a mail detail view with an
 * attachment grid, a player detail card with an editable short resume, and a compose form. Each
 * window loads a layout, and its named widgets are created through the CreateImage, CreateGroup,
 * CreateLabel and CreateTextField overrides, which store them in fields that the constructors and
 * SetData methods then use directly. Callers fill a window through SetData, which pushes mail or
 * account data down into child groups and then re-places the window. Buttons that carry a status
 * or item value report it with their widget name through the click callback, and user input is
 * read back via GetEditShortResume and GetData.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using MGUIElements;

namespace MGUIWindows
{
    /// <summary>
    /// Slide-in panel that lists mail, with one tab for new mail and one for mail history. The
    /// highlighted tab mirrors mShowStatus, which only SetData changes.
    /// </summary>
    public class DlgSocialMailContent : HorizontalMovablePanel
    {
        /// <summary>
        /// Which list the panel shows. This is a separate type from
        /// DlgSocialMailDetail.EShowStatus, even though the members look alike.
        /// </summary>
        public enum EShowStatus
        {
            EShow_NewMail,          //新邮件列表
            EShow_MailHistory,          //邮件历史列表
        }
        /// <summary>
        /// Field initializers run before the constructor body, so the constructor's UpdateStatus
        /// highlights the new-mail tab before any data arrives.
        /// </summary>
        private DlgSocialMailContent.EShowStatus mShowStatus= EShowStatus.EShow_NewMail;
        private CtrlSocialMailTabBtn mTabNewMail;
        private CtrlSocialMailTabBtn mTabMailHistory;
        private CtrlSocialMailListContainer mListContainer;
        /// <summary>
        /// HorizontalMargin is subtracted before centering. With a 1280-wide screen, an 800-wide
        /// layout and a margin of 100, the fixed X is (1280 - 800 - 100) / 2 = 190.
        /// </summary>
        public DlgSocialMailContent(float VerticalMargin,float HorizontalMargin)
        {
            // The tab and list fields are assigned only by the factory overrides below, so this
            // layout must create them. UpdateStatus dereferences the tabs right after this call.
            Load("WindowLayouts/SocialMailContent");            
            mFixedPosX = (Screen.width - mRect.width - HorizontalMargin) / 2;
            mFixedPosY = VerticalMargin + GetScreenScale(20);
            // Hidden X is one panel width left of zero, so the panel sits fully off-screen to the
            // left until it is moved to mFixedPosX.
            mHidePosX = -mRect.width;
            SetScreenPos(new Vector3(mHidePosX, mFixedPosY, 0));
            UpdateStatus();
        }
        /// <summary>
        /// Read-only view of the current list kind; only SetData changes it.
        /// </summary>
        public DlgSocialMailContent.EShowStatus ShowStatus
        {
            get { return mShowStatus; }
        }
        /// <summary>
        /// Clears both highlights first and then sets only the tab that matches mShowStatus, so
        /// exactly one tab is selected for either enum value.
        /// </summary>
        private void UpdateStatus()
        {
            mTabNewMail.mbSelected = false;
            mTabMailHistory.mbSelected = false;
            switch (mShowStatus)
            {
                case EShowStatus.EShow_NewMail:
                    mTabNewMail.mbSelected = true;
                    break;
                case EShowStatus.EShow_MailHistory:
                    mTabMailHistory.mbSelected = true;
                    break;                
            }
        }
        /// <summary>
        /// The list container holds the selection. This method and GetSelectItem only forward the
        /// mail serial to it and back.
        /// </summary>
        public void SetSelectItem(long mailsrl)
        {
            mListContainer.SetSelectItem(mailsrl);
        }
        public long GetSelectItem()
        {
            return mListContainer.GetSelectItem();
        }

        /// <summary>
        /// The status is stored before UpdateStatus runs, so the tab highlight matches the list
        /// just loaded. The panel is then re-placed at its current x and y after its content
        /// changed.
        /// </summary>
        public void SetData(DlgSocialMailContent.EShowStatus status,List<CSNetBase.MailData> mails)
        {
            mShowStatus = status;            
            mListContainer.SetData(mails);
            UpdateStatus();
            SetScreenPos(new Vector3(mRect.x, mRect.y, 0));
        }
        /// <summary>
        /// Image factory by layout name. The two tab names get tab buttons kept in fields, and any
        /// other name falls through to the base factory.
        /// </summary>
        public override MWindow CreateImage(string winName)
        {
            if (winName == "TabNewMail")
            {                
                mTabNewMail = new CtrlSocialMailTabBtn();
                return mTabNewMail;
            }
            else if(winName == "TabMailHistory")
            {                
                mTabMailHistory = new CtrlSocialMailTabBtn();
                return mTabMailHistory;
            }
            return base.CreateImage(winName);
        }
        /// <summary>
        /// Only the "MailListContainer" group becomes the list container that SetData,
        /// SetSelectItem and GetSelectItem forward to.
        /// </summary>
        public override MWindow CreateGroup(string winName)
        {
            if (winName == "MailListContainer")
            {
                mListContainer = new CtrlSocialMailListContainer();
                return mListContainer;
            }
            return base.CreateGroup(winName);
        }
    }

    /// <summary>
    /// Group holding the back, accept and accept-all buttons of the new-mail action panel, each
    /// created by its widget name.
    /// </summary>
    class CtrlSocialMailOperateBtnList : MWinGroup
    {
        MWinImageBtn mBackBtn;
        MWinImageBtn mMailAcceptBtn;
        MWinImageBtn mMailAcceptAllBtn;
        public CtrlSocialMailOperateBtnList()
        {
        }
        /// <summary>
        /// Unmatched names fall through to the base image factory, so other widgets in the layout
        /// still get default windows.
        /// </summary>
        public override MWindow CreateImage(string winName)
        {
            if (winName == "btnSocialMailBack")
            {
                mBackBtn = new MWinImageBtn();
                return mBackBtn;
            }
            else if(winName == "btnSocialMailAccept")
            {
                mMailAcceptBtn = new MWinImageBtn();
                return mMailAcceptBtn;
            }
            else if (winName == "btnSocialMailAcceptAll")
            {
                mMailAcceptAllBtn = new MWinImageBtn();
                return mMailAcceptAllBtn;
            }
            return base.CreateImage(winName);
        }

    }
    /// <summary>
    /// Action panel for new mail, docked at the right edge. Its fixed X is Screen.width minus its
    /// own width, and its hidden X is Screen.width, just past the right edge.
    /// </summary>
    public class DlgSocialNewMailOpFunc : HorizontalMovablePanel
    {
        CtrlSocialMailOperateBtnList mBtnList;
        public DlgSocialNewMailOpFunc(float VerticalMargin)
        {
            Load("WindowLayouts/SocialMailOperateFunc");
            mFixedPosX = Screen.width - mRect.width;
            // Uses the same vertical offset as the mail list panel, VerticalMargin plus 20 scaled
            // units, so the two panels line up.
            mFixedPosY = VerticalMargin + GetScreenScale(20);
            mHidePosX = Screen.width;
            SetScreenPos(new Vector3(mHidePosX, mFixedPosY, 0));
        }
        /// <summary>
        /// Only the "BtnList" group of this layout becomes the new-mail button group.
        /// </summary>
        public override MWindow CreateGroup(string winName)
        {
            if (winName == "BtnList")
            {
                mBtnList = new CtrlSocialMailOperateBtnList();
                return mBtnList;
            }
            return base.CreateGroup(winName);
        }
    }

    /// <summary>
    /// Group holding the back, delete and delete-all buttons of the mail-history action panel, each
    /// matched by its exact widget name.
    /// </summary>
    class CtrlSocialMailHistoryBtnList : MWinGroup
    {
        MWinImageBtn mBackBtn;
        MWinImageBtn mMailAcceptBtn;
        MWinImageBtn mMailAcceptAllBtn;
        public CtrlSocialMailHistoryBtnList()
        {
        }
        public override MWindow CreateImage(string winName)
        {
            if (winName == "btnSocialMailBack")
            {
                mBackBtn = new MWinImageBtn();
                return mBackBtn;
            }
            else if(winName == "btnSocialMailDelete")
            {
                mMailAcceptBtn = new MWinImageBtn();
                return mMailAcceptBtn;
            }
            else if (winName == "btnSocialMailDelteAll")
            {
                mMailAcceptAllBtn = new MWinImageBtn();
                return mMailAcceptAllBtn;
            }
            return base.CreateImage(winName);
        }

    }
    /// <summary>
    /// Mail-history counterpart of DlgSocialNewMailOpFunc. It has the same right-edge docking and
    /// hidden position but its own layout and button group.
    /// </summary>
    public class DlgSocialMailHisotryOpFunc : HorizontalMovablePanel
    {
        CtrlSocialMailHistoryBtnList mBtnList;
        public DlgSocialMailHisotryOpFunc(float VerticalMargin)
        {
            Load("WindowLayouts/SocialMailHisotryOpFunc");
            mFixedPosX = Screen.width - mRect.width;
            mFixedPosY = VerticalMargin + GetScreenScale(20);
            mHidePosX = Screen.width;
            SetScreenPos(new Vector3(mHidePosX, mFixedPosY, 0));
        }
        public override MWindow CreateGroup(string winName)
        {
            if (winName == "BtnList")
            {
                mBtnList = new CtrlSocialMailHistoryBtnList();
                return mBtnList;
            }
            return base.CreateGroup(winName);
        }
    }

    /// <summary>
    /// One attachment cell made of an icon, a count label and a name label, loaded from its own
    /// layout in the constructor.
    /// </summary>
    class CtrlSocialMailAttachItem:MWindowGameCtrl
    {
        MWinImage mItemIcon;
        MItemCntLabel mItemCount;
        MWinLabel mItemName;        
        public CtrlSocialMailAttachItem()
        {
            Load("WindowLayouts/SocialMailAttachItem");
        }
        /// <summary>
        /// The image is loaded only when both parts of the icon key are non-empty. If either part
        /// equals string.Empty, the icon widget is hidden instead.
        /// </summary>
        public void SetIcon(string sGroup, string sElement)
        {
            if (sGroup != string.Empty && sElement != string.Empty)
            {
                mItemIcon.InitImage(sGroup, sElement);
            }
            else
            {
                mItemIcon.Show(false);
            }
        }
        /// <summary>
        /// The count is shown as decimal text. Cards and timed items always pass 1.
        /// </summary>
        public void SetContent(string itemName,uint nCount)
        {
            mItemCount.SetText(nCount.ToString());
            mItemName.SetText(itemName);
            
        }
        /// <summary>
        /// Only "ItemIcon" becomes the icon that SetIcon uses; SetIcon needs it to exist.
        /// </summary>
        public override MWindow CreateImage(string winName)
        {
            if (winName == "ItemIcon")
            {
                mItemIcon = new MWinImage();
                return mItemIcon;
            }
            return base.CreateImage(winName);
        }
        /// <summary>
        /// "ItemCount" becomes the count label and "ItemDesc" the name label; SetContent writes to
        /// both.
        /// </summary>
        public override MWindow CreateLabel(string winName)
        {
            if (winName == "ItemCount")
            {
                mItemCount = new MItemCntLabel();
                return mItemCount;
            }
            else if (winName == "ItemDesc")
            {
                mItemName = new MWinLabel();
                return mItemName;
            }
            return base.CreateLabel(winName);
        }
        

    }
    /// <summary>
    /// Lays attachment cells out in a two-column grid and sizes itself to fit them, so the scroll
    /// container can move the whole grid as one block.
    /// </summary>
    class CtrlSocialMailAttachList : MWinGroup
    {
        public CtrlSocialMailAttachList()
        {
        }
        /// <summary>
        /// Places the item at the running position, then advances it. After the first cell of a row
        /// it moves right by the item width; after the second it wraps to x 0 and moves down by the
        /// item height plus 5 scaled units. With 200-wide, 50-high cells and a gap of 5, three
        /// items land at (0,0), (200,0) and (0,55).
        /// </summary>
        protected void AddChildItem(ref float posY,ref float posX,ref int column,ref int row,CtrlSocialMailAttachItem item)
        {
            mChildren.Add(item);
            item.mRect.x = posX;
            item.mRect.y = posY;
            column++;
            // column is incremented before the test, so the test is true after every second item
            // of a row.
            if (column % 2 == 0)
            {
                posY += (item.mRect.height + GetScreenScale(5));
                posX = 0;
                row++;
                column = 0;
            }
            else
            {
                posX += item.mRect.width;
            }
        }

        /// <summary>
        /// Rebuilds the grid from one mail. Cells are appended in this order: money, cash,
        /// experience, then items, cards and timed items.
        /// </summary>
        public void ResetItems(CSNetBase.MailData data)
        {
            // Old cells are dropped first, so repeated calls never stack attachments from earlier
            // mails.
            mChildren.Clear();

            float posY = 0;
            float posX = 0;
            int column = 0;
            int row = 0;
                        
            // Money, cash and experience cells are added only when the amount is above zero.
            if (data.nAttachGMoney > 0)
            {
                string itemName = MLDB.Instance.GetString("GMoney");
                CtrlSocialMailAttachItem item = new CtrlSocialMailAttachItem();
                item.SetIcon(MGUIManager.Instance.msGMoneyItemGroup, MGUIManager.Instance.msGMoneyItemElement);
                // The amount is cast to uint for the count label. The check above means only
                // positive values reach the cast.
                item.SetContent(itemName, (uint)data.nAttachGMoney);                
                AddChildItem(ref posY, ref posX, ref column, ref row, item);
            }

            if (data.nAttachCash > 0)
            {
                string itemName = MLDB.Instance.GetString("Cash");
                CtrlSocialMailAttachItem item = new CtrlSocialMailAttachItem();
                item.SetIcon(MGUIManager.Instance.msCashItemGroup, MGUIManager.Instance.msCashItemElement);
                item.SetContent(itemName, data.nAttachCash);
                AddChildItem(ref posY, ref posX, ref column, ref row, item);
            }
            if (data.nAttachExp > 0)
            {
                string itemName = MLDB.Instance.GetString("Exp");
                CtrlSocialMailAttachItem item = new CtrlSocialMailAttachItem();
                item.SetIcon(MGUIManager.Instance.msExpItemGroup, MGUIManager.Instance.msExpItemElement);
                item.SetContent(itemName, data.nAttachExp);
                AddChildItem(ref posY, ref posX, ref column, ref row, item);
            }            
            
            // Attached item ids are resolved to item records through MSceneData. An item whose id
            // has no MLDB item data gets no cell.
            List<CSNetBase.ItemBase> itemList = MSceneData.Instance.GetMailItemBase(data.lAttachItems);
            foreach (CSNetBase.ItemBase itembase in itemList)
            {
                MGameDefines.ItemData itemData=new MGameDefines.ItemData();
                if (MLDB.Instance.GetItemData(itembase.nItemID, ref itemData))
                {
                    CtrlSocialMailAttachItem item = new CtrlSocialMailAttachItem();
                    item.SetIcon(itemData.IconGroup, itemData.IconElement);
                    item.SetContent(itemData.Name, itembase.nItemCount);
                    AddChildItem(ref posY, ref posX, ref column, ref row, item);
                }
            }

            // Each card id is mapped to a card type. A card whose type has no MLDB card base is
            // skipped, and every shown card has a count of 1.
            foreach (long cardID in data.lAttachCards)
            {
                uint nCardTypeID = MSceneData.Instance.GetMailCardID(cardID);
                MGameDefines.CardBase card = MLDB.Instance.GetCardBase(nCardTypeID);
                if (card != null)
                {
                    CtrlSocialMailAttachItem item = new CtrlSocialMailAttachItem();
                    item.SetIcon(card.IconGroup, card.IconElement);
                    item.SetContent(card.Name, 1);
                    AddChildItem(ref posY, ref posX, ref column, ref row, item);
                }
            }
            // Timed items get a cell each without any lookup check, each with a count of 1.
            List<MGameDefines.TimeBasedItem> timeitemList = MSceneData.Instance.GetMailTimeItemList(data.lAttachTimebaseItems);
            foreach (MGameDefines.TimeBasedItem item in timeitemList)
            {
                CtrlSocialMailAttachItem attachItem = new CtrlSocialMailAttachItem();
                attachItem.SetIcon(item.IconGroup, item.IconElement);
                attachItem.SetContent(item.ItemName, 1);
                AddChildItem(ref posY, ref posX, ref column, ref row, attachItem);
            }

            // With no cells, the previous size is kept. Otherwise the width is two cell widths and
            // the height is the last row's y plus one cell height, taking the first cell as the
            // size of all cells. For three 50-high cells with a gap of 5, posY is 55 and the
            // height is 105.
            if (mChildren.Count > 0)
            {
                mRect.width = mChildren[0].mRect.width * 2;
                mRect.height = posY + mChildren[0].mRect.height;
            }
        }
    }

    /// <summary>
    /// Vertical scroll control wrapping one attachment grid, which it registers as both its child
    /// and its movable window.
    /// </summary>
    public class CtrlSocialMailAttachContainer : MWinVirticalScrollCtrl
    {
        CtrlSocialMailAttachList mAttachList;
        public CtrlSocialMailAttachContainer()
        {            
            mAttachList = new CtrlSocialMailAttachList();
            mMovableWin = mAttachList;
            mChildren.Add(mAttachList);            
        }
        /// <summary>
        /// Rebuilds the grid, then re-places the container at its current screen position because
        /// the grid's size may have changed.
        /// </summary>
        public void ResetItems(CSNetBase.MailData data)
        {
            mAttachList.ResetItems(data);
            SetScreenPos(ScreenPos);
        }
    }

    /// <summary>
    /// Detail-dialog button that carries a mail status. A click reports the widget name and that
    /// status as an int.
    /// </summary>
    public class DlgSocialMailDetailBtn : MWinImageBtn
    {
        public DlgSocialMailDetail.EShowStatus mStatus;

        public DlgSocialMailDetailBtn()
        {            
        }
        /// <summary>
        /// Unlike CtrlUserDetailBtn, this does not call base.OnClick, so the callback is the only
        /// click handling. Nothing happens when no callback is set.
        /// </summary>
        public override void OnClick()
        {
            if (mCallback != null)
            {
                mCallback.OnClicked(mWinName,(int)mStatus);
            }
        }
    }
    /// <summary>
    /// Shows the sender, title and text of one mail and, for new mail only, its attachment grid.
    /// </summary>
    public class CtrlMailBody : MWinGroup
    {
        MWinLabel mSender;
        MWinLabel mTitle;
        MWinLabel mContent;
        CtrlSocialMailAttachContainer mAttachContainer;
        public CtrlMailBody()
        {
            
        }
        /// <summary>
        /// History mail hides the attachment container instead of filling it; only new mail calls
        /// ResetItems.
        /// </summary>
        public void SetData(DlgSocialMailDetail.EShowStatus status,CSNetBase.MailData data)
        {
            mSender.SetText(data.sSenderName);
            mTitle.SetText(data.sMailTitle);
            mContent.SetText(data.sMailContent);
            if (status == DlgSocialMailDetail.EShowStatus.EStatus_NewMail)
            {
                mAttachContainer.ResetItems(data);
            }
            else
            {
                mAttachContainer.Show(false);
            }
            // Re-placed at its current position after the labels and attachments changed.
            SetScreenPos(ScreenPos);
        }
        /// <summary>
        /// The three label names map to the sender, title and content fields that SetData writes.
        /// </summary>
        public override MWindow CreateLabel(string winName)
        {
            if (winName == "txtMailSender")
            {
                mSender=new MWinLabel();
                return mSender;
            }
            else if (winName == "txtMailTitle")
            {
                mTitle = new MWinLabel();
                return mTitle;
            }
            else if (winName == "txtMailContent")
            {
                mContent = new MWinLabel();
                return mContent;
            }
            return base.CreateLabel(winName);
        }
        public override MWindow CreateGroup(string winName)
        {
            if (winName == "AttachListContainer")
            {
                mAttachContainer = new CtrlSocialMailAttachContainer();
                return mAttachContainer;
            }
            return base.CreateGroup(winName);
        }
        /// <summary>
        /// Returns true for every mouse move and does nothing else.
        /// </summary>
        public override bool OnMouseMove(Vector2 delta)
        {
            return true;
        }
    }

    /// <summary>
    /// Confirm, reply and back buttons of the mail detail. The confirm button's image and status
    /// depend on the mail status and its attachments.
    /// </summary>
    public class CtrlMailDetailBtnList : MWinGroup
    {
        DlgSocialMailDetailBtn mConfirmBtn;
        MWinImageBtn mReplyBtn;
        DlgSocialMailDetailBtn mBackBtn;
        public CtrlMailDetailBtnList()
        {
        }
        /// <summary>
        /// For new mail with any attachment, confirm becomes the collect button. With no attachment
        /// it is hidden and reply moves up to its y. For history mail, confirm becomes the delete
        /// button. Both visible cases store the status, so the click callback reports it.
        /// </summary>
        public void SetData(DlgSocialMailDetail.EShowStatus status, CSNetBase.MailData data)
        {
            if (status == DlgSocialMailDetail.EShowStatus.EStatus_NewMail)
            {
                // Counts as an attachment if money, cash or experience is nonzero, or if there is
                // any card, item or timed item. These are the same six sources
                // CtrlSocialMailAttachList reads.
                if (data.nAttachGMoney > 0 || data.nAttachCash > 0 || data.nAttachExp > 0 || data.lAttachCards.Count > 0 
                    || data.lAttachItems.Count > 0 || data.lAttachTimebaseItems.Count > 0)
                {
                    mConfirmBtn.InitImage("GUI_MainMenu_New", "btn_get");
                    mConfirmBtn.mStatus = status;
                }
                else
                {
                    mConfirmBtn.Show(false);
                    mReplyBtn.mRect.y = mConfirmBtn.mRect.y;
                }
            }
            else
            {
                mConfirmBtn.InitImage("GUI_MainMenu04", "btn_del");
                mConfirmBtn.mStatus = status;
            }
            // A sender ASN of 0 hides reply and any other value shows it, so reply is offered only
            // for mail with a nonzero sender.
            if(data.nSenderASN==0)
            {
                mReplyBtn.Show(false);
            }
            else
            {
                mReplyBtn.Show(true);
            }
            SetScreenPos(ScreenPos);
        }

        /// <summary>
        /// Back and confirm are created as status-carrying buttons so their clicks report the mail
        /// status; reply is a plain image button.
        /// </summary>
        public override MWindow CreateImage(string winName)
        {
            if (winName == "btnMailDetailBack")
            {
                mBackBtn = new DlgSocialMailDetailBtn();
                return mBackBtn;
            }
            else if (winName == "btnMailDetailConfirm")
            {
                mConfirmBtn = new DlgSocialMailDetailBtn();
                return mConfirmBtn;
            }
            else if (winName == "btnMailDetailReply")
            {
                mReplyBtn = new MWinImageBtn();
                return mReplyBtn;
            }
            return base.CreateImage(winName);
        }
    }
    /// <summary>
    /// Mail detail window spanning the full screen width. It keeps the displayed mail and status so
    /// callers can read its serial, sender and status back.
    /// </summary>
    public class DlgSocialMailDetail : MWindowGame
    {
        /// <summary>
        /// Status of the detail view. It decides whether attachments are shown and how the confirm
        /// button looks and reports.
        /// </summary>
        public enum EShowStatus
        {
            EStatus_NewMail,       
            EStatus_MailHistory,
            
        }
        private CtrlMailBody mMailBody;
        private CtrlMailDetailBtnList mBtnList;

        private CSNetBase.MailData mData;
        private EShowStatus mShowStatus;

        /// <summary>
        /// The width is the whole screen. The body is centered horizontally, and the button list
        /// sits 10 scaled units from the right edge.
        /// </summary>
        public DlgSocialMailDetail(float HMargin, float VMargin)
        {
            Load("WindowLayouts/SocialMailDetail");
            mRect.width = Screen.width;
            mMailBody.mRect.x = (Screen.width - mMailBody.mRect.width) / 2;
            mBtnList.mRect.x = Screen.width - mBtnList.mRect.width - GetScreenScale(10);
            // The window's X is 0 and its Y is VMargin plus 10 scaled units.
            SetScreenPos(new Vector3(0, VMargin + GetScreenScale(10), 0));
        }
        /// <summary>
        /// Before any SetData, these accessors return 0 or string.Empty because mData is still
        /// null.
        /// </summary>
        public long MailSrl
        {
            get {
                if (mData != null)
                {
                    return mData.nMailSrl;
                }
                return 0;
            }
        }
        public uint SenderASN
        {
            get
            {
                if (mData != null)
                {
                    return mData.nSenderASN;
                }
                return 0;
            }
        }
        public string SenderName
        {
            get
            {
                if (mData != null)
                {
                    return mData.sSenderName;
                }
                return string.Empty;
            }
        }
        public EShowStatus ShowStatus
        {
            get { return mShowStatus; }
        }
        /// <summary>
        /// Stores the status and mail first so the accessors match what the children are about to
        /// show. It then fills the body and buttons and re-places the window.
        /// </summary>
        public void SetData(EShowStatus status, CSNetBase.MailData data)
        {
            mShowStatus = status;
            mData=data;
            mMailBody.SetData(status, data);
            mBtnList.SetData(status, data);
            SetScreenPos(ScreenPos);
        }
        /// <summary>
        /// "MailBody" and "BtnList" become the two child groups that the constructor positions and
        /// SetData fills.
        /// </summary>
        public override MWindow CreateGroup(string winName)
        {
            if (winName == "MailBody")
            {
                mMailBody = new CtrlMailBody();
                return mMailBody;
            }
            else if (winName == "BtnList")
            {
                mBtnList = new CtrlMailDetailBtnList();
                return mBtnList;
            }
            return base.CreateGroup(winName);
        }
        /// <summary>
        /// Returns true for every mouse move without any other handling.
        /// </summary>
        public override bool OnMouseMove(Vector2 delta)
        {
            return true;
        }
    }

    /// <summary>
    /// Player profile card showing rank, name, level, honor, wins and losses, friend and card
    /// counts, and a short resume that can be swapped for an edit field.
    /// </summary>
    public class CtrlUserDetailContent : MWinGroup
    {
        MWinLabel mRank;
        MWinLabel mName;
        MWinLabel mLv;
        MWinLabel mHonor;
        MWinLabel mBattleRecordWin;
        MWinLabel mBattleRecordLose;
        MWinLabel mFriendCnt;
        MWinLabel mCardCnt;
        MWinLabel mShortResume;
        MWinTextField mEditShortResume;

        public CtrlUserDetailContent()
        {
        }

        /// <summary>
        /// Each known label name fills one field used by SetData. The edit field is not created
        /// here; StartEdit adds it later.
        /// </summary>
        public override MWindow CreateLabel(string winName)
        {
            if (winName == "txtRank")
            {
                mRank=new MWinLabel();
                return mRank;
            }
            else if (winName == "txtName")
            {
                mName = new MWinLabel();
                return mName;
            }
            else if (winName == "txtLv")
            {
                mLv = new MWinLabel();
                return mLv;
            }
            else if (winName == "txtHonor")
            {
                mHonor = new MWinLabel();
                return mHonor;
            }
            else if (winName == "txtBattleRecordWin")
            {
                mBattleRecordWin = new MWinLabel();
                return mBattleRecordWin;
            }
            else if (winName == "txtBattleRecordLose")
            {
                mBattleRecordLose = new MWinLabel();
                return mBattleRecordLose;
            }
            else if (winName == "txtFriendCnt")
            {
                mFriendCnt = new MWinLabel();
                return mFriendCnt;
            }
            else if (winName == "txtCardCnt")
            {
                mCardCnt = new MWinLabel();
                return mCardCnt;
            }
            else if (winName == "txtShortResume")
            {
                mShortResume = new MWinLabel();
                return mShortResume;
            }
            return base.CreateLabel(winName);
        }
        /// <summary>
        /// Honor text is looked up in MLDB by honor points. The friend count shows "current /
        /// limit" when MLDB has team properties for the player's level, for example "12 / 30";
        /// otherwise it shows only the current count.
        /// </summary>
        public void SetData(CSNetBase.AccountRecords records)
        {
            mRank.SetText(records.nRank.ToString());
            mName.SetText(records.sCharName);
            mLv.SetText(records.nLv.ToString());
            string sHonor = MLDB.Instance.GetHonorName( records.nHonorPoint );
            mHonor.SetText(sHonor);
            mBattleRecordWin.SetText(records.nTotalWinCnt.ToString());
            mBattleRecordLose.SetText(records.nTotalLoseCnt.ToString());
            MGameDefines.TeamProperty property = new MGameDefines.TeamProperty();
            if (MLDB.Instance.GetTeamProperty(records.nLv, ref property))
            {
                mFriendCnt.SetText(records.nCurFriendCnt.ToString()+" / "+ property.Friend.ToString() );
            }
            else
            {
                mFriendCnt.SetText(records.nCurFriendCnt.ToString() );
            }
            
            mCardCnt.SetText(records.nCurCardCnt.ToString());
            mShortResume.SetText(records.sShortResume);
            // Any edit field from StartEdit is removed and the resume label is shown again, so new
            // data always ends editing.
            mShortResume.Show(true);
            if (mEditShortResume != null)
            {
                mChildren.Remove(mEditShortResume);
                mEditShortResume = null;
            }
        }

        /// <summary>
        /// Swaps the resume label for a text field limited to 26 characters, placed at the label's
        /// rect. The field stays until the next SetData removes it.
        /// </summary>
        public void StartEdit()
        {
            mEditShortResume = new MWinTextField();
            mEditShortResume.SetMaxLen(26);
            mEditShortResume.mRect = mShortResume.mRect;
            mShortResume.Show(false);
            mChildren.Add(mEditShortResume);
        }
        /// <summary>
        /// Returns string.Empty when no edit field exists, so callers get an empty resume outside
        /// editing.
        /// </summary>
        public string GetEditShortResume()
        {
            if (mEditShortResume != null)
            {
                return mEditShortResume.GetText();
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Profile button that carries an EShowItem. A click reports the widget name and that item to
    /// the callback, then runs the base click handling.
    /// </summary>
    public class CtrlUserDetailBtn : MWinImageBtn
    {
        /// <summary>
        /// Defaults to EItem_Friend until SetData or StartEdit assigns another value.
        /// </summary>
        public DlgSocialUserDetail.EShowItem meItem = DlgSocialUserDetail.EShowItem.EItem_Friend;
        public CtrlUserDetailBtn()
            : base()
        {

        }
        public override void OnClick()
        {
            if (mCallback != null)
            {
                mCallback.OnClicked(this.mWinName, (int)meItem);
            }
            base.OnClick();
        }
    }

    /// <summary>
    /// Profile action buttons. SetData chooses their images and visibility for the context the
    /// profile was opened from.
    /// </summary>
    public class CtrlUserDetailBtnList : MWinGroup
    {
        CtrlUserDetailBtn mFriendBtn;
        CtrlUserDetailBtn mMailBtn;
        CtrlUserDetailBtn mbtnUserDetailEditMyInfo;
        MWinImageBtn mbtnUserDetailInviteFriend;

        public CtrlUserDetailBtnList()
        {
            
        }


        /// <summary>
        /// Friend, mail and edit-info buttons are created as item-carrying buttons so their clicks
        /// report the context.
        /// </summary>
        public override MWindow CreateImage(string winName)
        {
            if (winName == "btnUserDetailFriend")
            {
                mFriendBtn = new CtrlUserDetailBtn();
                return mFriendBtn;
            }
            else if (winName == "btnUserDetailMail")
            {
                mMailBtn = new CtrlUserDetailBtn();
                return mMailBtn;
            }
            else if (winName == "btnUserDetailBack")
            {
                // The back button is returned without being stored, so SetData leaves it as the
                // layout defines it.
                return new MWinImageBtn();
            }
            else if (winName == "btnUserDetailEditMyInfo")
            {
                mbtnUserDetailEditMyInfo = new CtrlUserDetailBtn();
                return mbtnUserDetailEditMyInfo;
            }
            else if (winName == "btnUserDetailInviteFriend")
            {
                mbtnUserDetailInviteFriend = new MWinImageBtn();
                return mbtnUserDetailInviteFriend;
            }
            return base.CreateImage(winName);
        }

        /// <summary>
        /// Friend and mail are hidden when nASN equals MSceneData's account ASN in any context
        /// other than EItem_MyInfo. Both buttons then take eitem, so their clicks report the
        /// context.
        /// </summary>
        public void SetData(DlgSocialUserDetail.EShowItem eitem, uint nASN)
        {
            if (nASN == MSceneData.Instance.mAccountData.nASN && eitem != DlgSocialUserDetail.EShowItem.EItem_MyInfo)
            {
                mFriendBtn.Show(false);
                mMailBtn.Show(false);
            }
            mFriendBtn.meItem = eitem;
            mMailBtn.meItem = eitem;
            // The friend button's image is remove for a friend, add for rank or search, accept for
            // a request, and gift code for own info. EItem_FriendInQuest hides all four stored
            // buttons. EItem_EditMyInfo matches no case, so it changes nothing beyond the item
            // assignment above.
            switch (eitem)
            {
                case DlgSocialUserDetail.EShowItem.EItem_Friend:
                        mFriendBtn.InitImage("GUI_MainMenu04", "btn_delfrd");
                        mbtnUserDetailEditMyInfo.Show(false);
                        mbtnUserDetailInviteFriend.Show(false);
                    break;
                case DlgSocialUserDetail.EShowItem.EItem_Rank:
                case DlgSocialUserDetail.EShowItem.EItem_FriendSearch:
                        mFriendBtn.InitImage("GUI_MainMenu04", "btn_add_frd");
                        mbtnUserDetailEditMyInfo.Show(false);
                        mbtnUserDetailInviteFriend.Show(false);
                    break;
                case DlgSocialUserDetail.EShowItem.EItem_FriendRequest:
                        mFriendBtn.InitImage("GUI_MainMenu04", "btn_accept");
                        mbtnUserDetailEditMyInfo.Show(false);
                        mbtnUserDetailInviteFriend.Show(false);
                    break;
                case DlgSocialUserDetail.EShowItem.EItem_MyInfo:
                        mbtnUserDetailEditMyInfo.Show(true);
                        mbtnUserDetailInviteFriend.Show(true);
                        // Stacks the two buttons from the bottom with 20-unit gaps. For a 600-high
                        // list and 60-high buttons, invite goes to y 520 and edit to y 440.
                        mbtnUserDetailInviteFriend.mRect.y = this.mRect.height - mbtnUserDetailInviteFriend.mRect.height - 20;
                        mbtnUserDetailEditMyInfo.mRect.y = mbtnUserDetailInviteFriend.mRect.y - mbtnUserDetailInviteFriend.mRect.height - 20;
                        mbtnUserDetailEditMyInfo.meItem = eitem;
                        mbtnUserDetailEditMyInfo.SetText(string.Empty);
                        mFriendBtn.InitImage("GUI_MainMenu_New", "giftcode");
                        mMailBtn.Show(false);
                    break;
                case DlgSocialUserDetail.EShowItem.EItem_FriendInQuest:
                        mFriendBtn.Show(false);
                        mMailBtn.Show(false);

                        mbtnUserDetailEditMyInfo.Show(false);
                        mbtnUserDetailInviteFriend.Show(false);
                    break;

            }
        }
        /// <summary>
        /// Turns the edit button into the done button and makes it report EItem_EditMyInfo instead
        /// of EItem_MyInfo, so the callback can tell starting an edit from finishing one.
        /// </summary>
        public void StartEdit()
        {
            mbtnUserDetailEditMyInfo.meItem = DlgSocialUserDetail.EShowItem.EItem_EditMyInfo;
            mbtnUserDetailEditMyInfo.InitImage("GUI_MainMenu_New", "edit_btn_done");
        }
    }

    /// <summary>
    /// Player detail window docked at the right edge. It holds the account data it shows and the
    /// context it was opened from.
    /// </summary>
    public class DlgSocialUserDetail : MWindowGame
    {
        /// <summary>
        /// Context the profile is shown in. CtrlUserDetailBtnList uses it to choose button images
        /// and visibility, and CtrlUserDetailBtn clicks report it.
        /// </summary>
        public enum EShowItem
        {
            EItem_Rank,
            EItem_Friend,
            EItem_FriendRequest,
            EItem_FriendSearch,
            EItem_MyInfo,
            EItem_EditMyInfo,
            EItem_FriendInQuest
        }

        private EShowItem mShowItem;
        private CtrlUserDetailContent mContent;
        private CtrlUserDetailBtnList mBtnList;
        private MWinGroup mMyInviteCodeBoard;
        public CSNetBase.AccountRecordServerData mData;
       
        /// <summary>
        /// The height is the screen height minus VMargin. The content is centered vertically in
        /// that height, the button list spans it, and the invite code board starts hidden.
        /// </summary>
        public DlgSocialUserDetail(float HMargin, float VMargin)
        {
            Load("WindowLayouts/SocialUserDetail");
            mRect.height = Screen.height - VMargin;
            mRect.y = VMargin;
            mContent.mRect.y = (mRect.height - mContent.mRect.height) / 2;
            mBtnList.mRect.height = mRect.height;
            mMyInviteCodeBoard.Show(false);
            // This X puts the window's right edge on the screen's right edge.
            SetScreenPos(new Vector3(Screen.width - mRect.width, VMargin + GetScreenScale(10), 0));
        }

        public EShowItem CurShowItem
        {
            get{return mShowItem;}
        }
        /// <summary>
        /// Fills the content and buttons from data. For EItem_MyInfo, the content and invite board
        /// are centered together with the board directly below the content. For a 700-high window,
        /// 400-high content and a 100-high board, the content goes to y 100 and the board to y 500.
        /// </summary>
        public void SetData(EShowItem eitem,CSNetBase.AccountRecordServerData data)
        {
            mShowItem = eitem;
            mData = data;
            mContent.SetData(data.records);
            mBtnList.SetData(eitem, data.nASN);
            if (eitem == EShowItem.EItem_MyInfo)
            {
                mContent.mRect.y = (mRect.height - mContent.mRect.height - mMyInviteCodeBoard.mRect.height) / 2;
                mMyInviteCodeBoard.mRect.y = mContent.mRect.y + mContent.mRect.height;
                mMyInviteCodeBoard.Show(true);
                mMyInviteCodeBoard.SetText(MSceneData.Instance.mAccountData.sMyInviteCode);
            }
            SetScreenPos(new Vector3(mRect.x, mRect.y, 0));
        }
        /// <summary>
        /// Marks the window as editing and switches the content and button list into edit mode.
        /// GetEditShortResume then returns the typed text.
        /// </summary>
        public void StartEditResume()
        {
            mShowItem = EShowItem.EItem_EditMyInfo;
            mContent.StartEdit();
            mBtnList.StartEdit();
        }
        public string GetEditShortResume()
        {
            return mContent.GetEditShortResume();
        }

        /// <summary>
        /// Each group name fills one field that the constructor dereferences right after Load,
        /// including the invite board it hides.
        /// </summary>
        public override MWindow CreateGroup(string winName)
        {
            if (winName == "UserDetailContent")
            {
                mContent = new CtrlUserDetailContent();
                return mContent;
            }
            else if (winName == "BtnList")
            {
                mBtnList = new CtrlUserDetailBtnList();
                return mBtnList;
            }
            else if (winName == "MyInviteCodeBoard")
            {
                mMyInviteCodeBoard = new MWinGroup();
                return mMyInviteCodeBoard;
            }
            return base.CreateGroup(winName);
        }
    }
    /// <summary>
    /// Compose form. The receiver label and the title and content fields are public so
    /// DlgSocialMailSend can write and read them directly.
    /// </summary>
    public class CtrlSendMailBody:MWinGroup
    {
        public MWinLabel mReceiver;
        public MWinTextField mTitle;
        public MWinTextField mContent;
        public CtrlSendMailBody()
        {            
        }
        public override MWindow CreateLabel(string winName)
        {
            if (winName == "txtMailReceiver")
            {
                mReceiver =new MWinLabel();
                return mReceiver;
            }
            return base.CreateLabel(winName);
        }

        /// <summary>
        /// "editMailTitle" and "editMailContent" become the fields that Init limits and GetData
        /// reads.
        /// </summary>
        public override MWindow CreateTextField(string winName)
        {
            if (winName == "editMailTitle")
            {
                mTitle = new MWinTextField();                
                return mTitle;
            }
            else if (winName == "editMailContent")
            {
                mContent = new MWinTextField();                
                return mContent;
            }
            return base.CreateTextField(winName);
        }

        /// <summary>
        /// Limits the title to 12 characters and the content to 140. It needs both text fields, so
        /// it must run after the layout has loaded.
        /// </summary>
        public void Init()
        {
            mTitle.SetMaxLen(12);
            mContent.SetMaxLen(140);
        }
        /// <summary>
        /// Prefills the title and content with default greeting texts looked up from MLDB by key.
        /// </summary>
        public void InitSayHi()
        {
            mTitle.SetText(MLDB.Instance.GetString("DefaultText_MailTitle"));
            mContent.SetText(MLDB.Instance.GetString("DefaultText_MailContent"));
        }
    }

    public class CtrlSendMailBtnList : MWinGroup
    {
        MWinImageBtn mConfirmBtn;
        MWinImageBtn mBackBtn;
        public CtrlSendMailBtnList()
        {
        }
        /// <summary>
        /// The confirm and back buttons are kept in fields; any other image name goes to the base
        /// factory.
        /// </summary>
        public override MWindow CreateImage(string winName)
        {
            if (winName == "btnMailSendConfirm")
            {
                mConfirmBtn = new MWinImageBtn();
                return mConfirmBtn;
            }
            else if (winName == "btnMailSendBack")
            {
                mBackBtn = new MWinImageBtn();
                return mBackBtn;
            }
            return base.CreateImage(winName);
        }
    }

    /// <summary>
    /// Compose window spanning the full screen width. It keeps the receiver ASNs separate from the
    /// text returned by GetData.
    /// </summary>
    public class DlgSocialMailSend : MWindowGame
    {
        private CtrlSendMailBody mMailBody;
        private CtrlSendMailBtnList mMailBtnList;
        /// <summary>
        /// Starts as an empty list until SetData replaces it.
        /// </summary>
        public List<uint> mRecvASNs=new List<uint>();
        public DlgSocialMailSend(float HMargin, float VMargin)
        {
            Load("WindowLayouts/SocialMailSend");
            // Runs right after Load because Init needs the title and content fields created by
            // CreateTextField.
            mMailBody.Init();
            mRect.width = Screen.width;
            mMailBody.mRect.x = (Screen.width - mMailBody.mRect.width) / 2;
            mMailBtnList.mRect.x = Screen.width - mMailBtnList.mRect.width - GetScreenScale(10);
            SetScreenPos(new Vector3(0,VMargin+GetScreenScale(10),0));
        }
        public void InitSayHi()
        {
            mMailBody.InitSayHi();
        }
        /// <summary>
        /// Stores the caller's list object itself, not a copy, so later changes the caller makes to
        /// it show here. The receiver label gets the given display name.
        /// </summary>
        public void SetData(List<uint> RecvASNs, string sReciver)
        {
            mRecvASNs = RecvASNs;
            mMailBody.mReceiver.SetText(sReciver);
        }
        /// <summary>
        /// Only the title and content are filled here; the receivers stay in mRecvASNs.
        /// </summary>
        public CSNetBase.SendMailData GetData()
        {
            CSNetBase.SendMailData data = new CSNetBase.SendMailData();
            data.sMailTitle = mMailBody.mTitle.GetText();
            data.sMailContent = mMailBody.mContent.GetText();            
            return data;
        }
        /// <summary>
        /// "MailBody" and "BtnList" become the form and button group that the constructor lays out.
        /// </summary>
        public override MWindow CreateGroup(string winName)
        {
            if (winName == "MailBody")
            {
                mMailBody = new CtrlSendMailBody();
                return mMailBody;
            }
            else if (winName == "BtnList")
            {
                mMailBtnList = new CtrlSendMailBtnList();
                return mMailBtnList;
            }
            return base.CreateGroup(winName);
        }
    }
    
}
