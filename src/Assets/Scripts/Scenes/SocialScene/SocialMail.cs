/*
 * Drives the social mail screen. It has a content list that switches between new and read mail,
 * plus two operation panels that slide in or out to match the chosen tab. OnClicked routes each
 * button by window name. Network requests go through NetworkManager, and SystemWait blocks input
 * until the matching OnMail*Ack handler calls SystemDone and reloads the current tab. mUIModalWin
 * points at whichever detail or send dialog is on top; while it is set, OnGUI draws only that
 * dialog and feeds input only to it. mUIMailDetail stays alive behind a send dialog, so replying
 * or backing out can return to it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MGUIElements;
using MGUIWindows;
using CSNetBase;

public class SocialMail : MonoBehaviour,IGUICallback
{
    SceneMigrator mMigrator;
    BaseInfoMgr mBaseInfoMgr;
    SoundMgr mSoundMgr;

    DlgSocialMailContent mUIMailContent;
    DlgSocialNewMailOpFunc mUINewMailOpFunc;
    DlgSocialMailHisotryOpFunc mUIMailHistoryOpFunc;
    DlgSocialMailDetail mUIMailDetail;
    DlgSocialMailSend mUIMailSend;

    /// <summary>
    /// The dialog currently on top, either the detail or the send dialog; null means the list
    /// screen is active.
    /// </summary>
    MWindowGame mUIModalWin;

    public float mVerticalMargin;
    /// <summary>
    /// Overwritten in Start with the new-mail panel's width, so the content list is laid out beside
    /// the panels.
    /// </summary>
    public float mHorizonMargin;

    public bool mbCompleted;

    /// <summary>
    /// Binds the list to new mail, then slides the new-mail panel in and the history panel out; the
    /// hiding checks stop a panel already in place from being moved again. The panels are used
    /// without null checks, so this must not run before Start creates them.
    /// </summary>
    void ShowNewMail()
    {
        if (mUIMailContent != null)
        {
            mUIMailContent.SetData(DlgSocialMailContent.EShowStatus.EShow_NewMail, MSceneData.Instance.mMailData.lNewMailData);
            mUIMailContent.SetCallback(this);
        }
        if (mUINewMailOpFunc.IsHideing())
        {
            mUINewMailOpFunc.MoveIn();
        }
        if (!mUIMailHistoryOpFunc.IsHideing())
        {
            mUIMailHistoryOpFunc.MoveOut();
        }
    }
    /// <summary>
    /// Mirror of ShowNewMail: binds the read-mail list and swaps which panel is shown.
    /// </summary>
    void ShowMailHistory()
    {
        if (mUIMailContent != null)
        {
            mUIMailContent.SetData(DlgSocialMailContent.EShowStatus.EShow_MailHistory, MSceneData.Instance.mMailData.lReadMailData);
            mUIMailContent.SetCallback(this);
        }
        if (!mUINewMailOpFunc.IsHideing())
        {
            mUINewMailOpFunc.MoveOut();
        }
        if (mUIMailHistoryOpFunc.IsHideing())
        {
            mUIMailHistoryOpFunc.MoveIn();
        }
    }
    /// <summary>
    /// Re-shows whichever tab is current, so the list picks up MSceneData changes after an
    /// acknowledgement.
    /// </summary>
    void UpdateUI()
    {
        if (mUIMailContent != null)
        {
            if (mUIMailContent.ShowStatus == MGUIWindows.DlgSocialMailContent.EShowStatus.EShow_NewMail)
            {
                ShowNewMail();
            }
            else if (mUIMailContent.ShowStatus == MGUIWindows.DlgSocialMailContent.EShowStatus.EShow_MailHistory)
            {
                ShowMailHistory();
            }
        }
    }
    /// <summary>
    /// The wait is released even on failure; on success any open detail dialog is closed before the
    /// list reloads.
    /// </summary>
    public void OnMailAcceptAck(bool bSuccesss)
    {
        mMigrator.SystemDone();
        if (bSuccesss == true)
        {
            if (mUIMailDetail != null)
            {
                mUIModalWin = null;
                mUIMailDetail = null;
            }
            UpdateUI();
        }
    }
    /// <summary>
    /// Same flow as accept: release the wait, and on success close the detail dialog and reload.
    /// </summary>
    public void OnMailDeleteAck(bool bSuccesss)
    {
        mMigrator.SystemDone();
        if (bSuccesss == true)
        {
            if (mUIMailDetail != null)
            {
                mUIModalWin = null;
                mUIMailDetail = null;
            }
            UpdateUI();
        }
    }
    /// <summary>
    /// On success, a send opened from a detail dialog returns to that detail and drops the send
    /// dialog; without a detail dialog the send dialog stays on top.
    /// </summary>
    public void OnMailSendAck(bool bSuccesss)
    {
        mMigrator.SystemDone();
        if (bSuccesss == true)
        {
            if (mUIMailDetail != null)
            {
                mUIModalWin = mUIMailDetail;
                mUIMailSend = null;
            }
            mMigrator.ShowMsgByMsgID("SocialMailSend_Successed");
        }
    }
    public void OnMailNewCameAck()
    {
        // Reloads the current tab so newly arrived mail appears.
        UpdateUI();
    }
    public bool OnClicked(string winName, Int64 param)
    {
        mSoundMgr.PlaySound("btn_click", false);
        if (winName == "TabNewMail")
        {
            ShowNewMail();
        }
        else if (winName == "TabMailHistory")
        {
            ShowMailHistory();
        }
        else if (winName == "btnSocialMailBack")
        {
            mbCompleted = true;
        }
        else if (winName == "btnMailDetailBack")
        {
            // Closing a detail view with param 0 auto-accepts a new mail that has no money, cards,
            // items or time-based items. For example, a text-only new mail with serial 42 sends
            // MailAcceptReq(42). The dialog is closed right away, so the later ack finds no detail
            // dialog and only reloads.
            Int64 uMailSrl = mUIMailDetail == null ? 0 : mUIMailDetail.MailSrl;
            if (uMailSrl != 0 && (Int32)param == 0)
            {
                bool bExistInNewMail = false;
                MailData mailData = MSceneData.Instance.GetMailData(uMailSrl, ref bExistInNewMail);
                // The IsSystemWait check stops a second request from going out while one is
                // pending.
                if (!mMigrator.IsSystemWait && bExistInNewMail == true && mailData.nMailSrl > 0 && mailData.nAttachGMoney == 0 &&
                    mailData.lAttachCards.Count == 0 && mailData.lAttachItems.Count == 0 && mailData.lAttachTimebaseItems.Count == 0)
                {
                    //send accept message
                    NetworkManager.Instance.MailAcceptReq(uMailSrl);
                    mMigrator.SystemWait();
                }
            }
            mUIModalWin = null;
            mUIMailDetail = null;
        }
        else if (winName == "SocialMailItem")
        {
            mUIMailContent.SetSelectItem(param);
        }
        else if (winName == "btnMailItemDetail")
        {
            bool bExistInNewMail = false;
            MailData mailData = MSceneData.Instance.GetMailData(param, ref bExistInNewMail);
            // A serial above 0 means the mail was found; bExistInNewMail decides whether the
            // detail opens in new-mail or history mode.
            if (mailData.nMailSrl > 0)
            {
                mUIMailDetail = new DlgSocialMailDetail(mHorizonMargin, mVerticalMargin);
                if (bExistInNewMail == true)
                {
                    mUIMailDetail.SetData(DlgSocialMailDetail.EShowStatus.EStatus_NewMail, mailData);
                }
                else
                {
                    mUIMailDetail.SetData(DlgSocialMailDetail.EShowStatus.EStatus_MailHistory, mailData);
                }
                mUIMailDetail.SetCallback(this);
                mUIModalWin = mUIMailDetail;
            }
        }
        else if (winName == "btnMailDetailReply")
        {
            if (mUIMailDetail != null)
            {
                // The reply goes only to the viewed mail's sender, as a one-element recipient
                // list.
                List<UInt32> recvlist = new List<UInt32>();
                recvlist.Add(mUIMailDetail.SenderASN);
                String strRecvName = mUIMailDetail.SenderName;

                mUIMailSend = new DlgSocialMailSend(mHorizonMargin, mVerticalMargin);
                mUIMailSend.SetData(recvlist, strRecvName);
                mUIMailSend.SetCallback(this);
                mUIModalWin = mUIMailSend;
            }
        }
        else if (winName == "btnMailSendBack")
        {
            // When a detail dialog exists, the send dialog is left assigned and the detail comes
            // back on top.
            if (mUIMailDetail != null)
            {
                mUIModalWin = mUIMailDetail;
            }
            else
            {
                mUIModalWin = null;
                mUIMailSend = null;
            }
        }
        else if (winName == "btnSocialMailAccept")
        {
            // A serial of 0 means nothing is selected, so no request is sent.
            Int64 uMailSrl = mUIMailContent.GetSelectItem();
            if (!mMigrator.IsSystemWait && uMailSrl != 0)
            {
                //send accept message
                NetworkManager.Instance.MailAcceptReq(uMailSrl);
                mMigrator.SystemWait();
            }
        }
        else if (winName == "btnSocialMailAcceptAll")
        {
            if (!mMigrator.IsSystemWait)
            {
                SRLList reqList = new SRLList();
                // Collects every new-mail serial into one request; if the list is empty, no
                // request or wait happens.
                foreach (MailData md in MSceneData.Instance.mMailData.lNewMailData)
                {
                    reqList.Srl.Add(md.nMailSrl);
                }
                if (reqList.Srl.Count > 0)
                {
                    NetworkManager.Instance.MailAcceptAllReq(reqList);
                    mMigrator.SystemWait();
                }
            }
        }
        else if (winName == "btnSocialMailDelete")
        {
            Int64 uMailSrl = mUIMailContent.GetSelectItem();
            if (!mMigrator.IsSystemWait && uMailSrl != 0)
            {
                NetworkManager.Instance.MailDeleteReq(uMailSrl);
                mMigrator.SystemWait();
            }
        }
        else if (winName == "btnSocialMailDelteAll")
        {
            if (!mMigrator.IsSystemWait)
            {
                SRLList reqList = new SRLList();
                // Delete-all collects serials from the read-mail list, not from new mail.
                foreach (MailData md in MSceneData.Instance.mMailData.lReadMailData)
                {
                    reqList.Srl.Add(md.nMailSrl);
                }
                if (reqList.Srl.Count > 0)
                {
                    NetworkManager.Instance.MailDelAllReq(reqList);
                    mMigrator.SystemWait();
                }
            }
        }
        else if (winName == "btnMailDetailConfirm")
        {
            Int64 uMailSrl = mUIMailDetail == null ? 0 : mUIMailDetail.MailSrl;
            if (!mMigrator.IsSystemWait && uMailSrl != 0)
            {
                // The confirm param selects the action: 0 accepts, 1 deletes.
                if ((Int32)param == 0)
                {
                    //accept mail
                    NetworkManager.Instance.MailAcceptReq(uMailSrl);
                }
                else if ((Int32)param == 1)
                {
                    //delete mail
                    NetworkManager.Instance.MailDeleteReq(uMailSrl);
                }
                mMigrator.SystemWait();
            }
        }
        else if (winName == "btnMailSendConfirm")
        {
            if (mUIMailSend == null)
            {
                return true;
            }
            // The recipients come from the send dialog. An empty recipient list shows the
            // can't-reply message, and an empty body shows the empty-mail message; only when both
            // are present is the mail sent and the wait started.
            IDList recvlist = new IDList();
            recvlist.IDs.AddRange(mUIMailSend.mRecvASNs);
            SendMailData sendMail = mUIMailSend.GetData();
            if (recvlist.IDs.Count > 0)
            {
                if (sendMail.sMailContent.Length <= 0)
                {
                    mMigrator.ShowMsgByMsgID("SocialMailSend_EmptyMail");
                }
                else
                {
                    NetworkManager.Instance.MailSendReq(recvlist, sendMail);
                    mMigrator.SystemWait();
                }
            }
            else
            {
                mMigrator.ShowMsgByMsgID("SocialMailSend_CantReplyMail");
            }
        }

        return true;
    }
    void Awake()
    {
        mMigrator = gameObject.GetComponent<SceneMigrator>();
        mBaseInfoMgr = gameObject.GetComponent<BaseInfoMgr>();
        mSoundMgr = gameObject.GetComponent<SoundMgr>();
    }
    void OnDestroy()
    {
    }
    void Start()
    {
        mUINewMailOpFunc = new DlgSocialNewMailOpFunc(mVerticalMargin);
        mUINewMailOpFunc.SetCallback(this);

        mUIMailHistoryOpFunc = new DlgSocialMailHisotryOpFunc(mVerticalMargin);
        mUIMailHistoryOpFunc.SetCallback(this);

        // The panels are created before the content list because its horizontal margin comes from
        // the panel width.
        mHorizonMargin = mUINewMailOpFunc.Width;

        mUIMailContent = new DlgSocialMailContent(mVerticalMargin, mHorizonMargin);
        // New mail is the default tab; ShowNewMail binds the data and sets the panels before the
        // list slides in.
        ShowNewMail();
        mUIMailContent.MoveIn();
    }
    void Update()
    {
        if (mMigrator.IsMigrating || mMigrator.IsModal || mBaseInfoMgr.IsShowItem)
        {
            return;
        }
    }

    void OnGUI()
    {
        GUI.depth = (8);
        // While a dialog is on top, the list and panels are neither drawn nor given input.
        if (mUIModalWin != null)
        {
            mUIModalWin.OnDraw();

            if (mMigrator.IsMigrating || mMigrator.IsModal || mBaseInfoMgr.IsShowItem)
            {
                return;
            }

            mUIModalWin.OnInput();
            return;
        }

        if (mUIMailContent != null)
        {
            mUIMailContent.OnDraw();
        }

        if (mUINewMailOpFunc != null)
        {
            mUINewMailOpFunc.OnDraw();
        }

        if (mUIMailHistoryOpFunc != null)
        {
            mUIMailHistoryOpFunc.OnDraw();
        }

        // Unlike the gate in the modal branch, this one does not check IsShowItem.
        if (mMigrator.IsMigrating || mMigrator.IsModal)
        {
            return;
        }

        if (mUIMailContent != null)
        {
            mUIMailContent.OnInput();
        }

        if (mUINewMailOpFunc != null)
        {
            mUINewMailOpFunc.OnInput();
        }

        if (mUIMailHistoryOpFunc != null)
        {
            mUIMailHistoryOpFunc.OnInput();
        }
    }
}
