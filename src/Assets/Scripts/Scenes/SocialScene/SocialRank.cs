/*
 * Runs the social ranking screen. It shows a rank list next to an operation panel. Clicking a rank
 * entry opens a user-detail dialog and shows that user's leader card on a BattleCard prefab;
 * closing the dialog restores the default NPC image. From the detail dialog the player can write
 * mail or send a friend request; each request enters SystemWait until OnMailSendAck or
 * OnFriendRequestAck calls SystemDone. mUIModalWin holds the dialog on top, and click names this
 * class does not handle are forwarded to the SocialController on the same GameObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MGUIElements;
using MGUIWindows;
using CSNetBase;

public class SocialRank : MonoBehaviour, IGUICallback
{
    SceneMigrator mMigrator;
    BaseInfoMgr mBaseInfoMgr;
    SoundMgr mSoundMgr;
    SocialController mParentController;

    DlgSocialRank mUIRankContent;
    DlgSocialOperateFunc mUISocialOperate;
    DlgSocialUserDetail mUISocialUserDetail;

    /// <summary>
    /// Created in Start and destroyed in OnDestroy; mLeaderCard is its BattleCard component.
    /// </summary>
    GameObject mLeaderCardObj;
    BattleCard mLeaderCard;

    DlgSocialMailSend mUIMailSend;

    MWindowGame mUIModalWin;

    public float mVerticalMargin;
    public float mHorizonMargin;

    public void OnMailSendAck(bool bSuccesss)
    {
        mMigrator.SystemDone();
        if (bSuccesss == true)
        {
            if (mUISocialUserDetail != null)
            {
                mUIModalWin = mUISocialUserDetail;
                mUIMailSend = null;
            }

            mMigrator.ShowMsgByMsgID("SocialMailSend_Successed");
        }
    }

    public void OnFriendRequestAck(bool bSuccess)
    {
        mMigrator.SystemDone();
        if (bSuccess == true)
        {
            mMigrator.ShowMsgByMsgID("SocialFriend_ReqSendSuccessed");
        }
    }

    protected void CreateLeaderCardSprite()
    {
        // The `as` cast gives null if the loaded asset is missing or not a GameObject, hence the
        // checks below.
        mLeaderCardObj = Instantiate(Resources.Load("Cards/BattleCard")) as GameObject;
        if (mLeaderCardObj != null)
        {
            mLeaderCard = mLeaderCardObj.GetComponent<BattleCard>();
            if (mLeaderCard != null)
            {
                mLeaderCard.InitCard(MEBattleCardSide.MEBattleCardSide_Left, mSoundMgr);
            }
        }
    }

    protected void ShowCard(UInt32 cardid)
    {
        if (mLeaderCard != null)
        {
            // The leader card and the default image use opposite x offsets.
            mLeaderCard.SetTrans(new Vector3(0.03f, 0, 0));
            mLeaderCard.SetCardID(cardid);
        }
    }

    protected void ShowDefault()
    {
        if (mLeaderCard != null)
        {
            mLeaderCard.SetTrans(new Vector3(-0.03f, 0, 0));
            mLeaderCard.SetCardImage("Card_Npc01", "npc1");
        }
    }

    public bool OnClicked(string winName, Int64 param)
    {
        mSoundMgr.PlaySound("btn_click", false);
        if (winName == "btnRankItemDetail")
        {
            // The param is cast to a 32-bit ASN and looked up in the current rank page; the first
            // match opens the dialog, and no match opens nothing.
            UInt32 asn = (UInt32)param;
            foreach (AccountRecordServerData recordData in MSceneData.Instance.mSocialRankPage.dataList)
            {
                if (recordData.nASN == asn)
                {
                    mUISocialUserDetail = new DlgSocialUserDetail(mHorizonMargin, mVerticalMargin);
                    mUISocialUserDetail.SetData(DlgSocialUserDetail.EShowItem.EItem_Rank, recordData);
                    mUISocialUserDetail.SetCallback(this);
                    mUIModalWin = mUISocialUserDetail;

                    // for leader card sprite
                    if (recordData.records.nLeaderCardID > 0)
                    {
                        ShowCard(recordData.records.nLeaderCardID);
                    }
                    break;
                }
            }
        }
        else if (winName == "btnUserDetailBack")
        {
            mUIModalWin = null;
            mUISocialUserDetail = null;

            // for leader card sprite
            ShowDefault();
        }
        else if (winName == "btnUserDetailMail")
        {
            if (mUISocialUserDetail != null)
            {
                List<UInt32> recvlist = new List<UInt32>();
                recvlist.Add(mUISocialUserDetail.mData.nASN);
                String strRecvName = mUISocialUserDetail.mData.records.sCharName;

                mUIMailSend = new DlgSocialMailSend(mHorizonMargin, mVerticalMargin);
                mUIMailSend.SetData(recvlist, strRecvName);
                mUIMailSend.SetCallback(this);
                mUIModalWin = mUIMailSend;
            }
        }
        else if (winName == "btnUserDetailFriend")
        {
            if (mUISocialUserDetail != null)
            {
                UInt32 asn = mUISocialUserDetail.mData.nASN;
                // The param carries the detail dialog's show mode. A request is sent only from the
                // rank view, for a nonzero ASN that is not the player's own; anything else shows
                // the invalid-request message.
                DlgSocialUserDetail.EShowItem showItem = (DlgSocialUserDetail.EShowItem)(Int32)param;

                if (asn > 0 && asn != MSceneData.Instance.mAccountData.nASN && showItem == DlgSocialUserDetail.EShowItem.EItem_Rank)
                {
                    NetworkManager.Instance.FriendRequestReq(asn);
                    mMigrator.SystemWait();
                }
                else
                {
                    mMigrator.ShowMsgByMsgID("SocialFriend_InvalidFriendRequest");
                }
            }
        }
        else if (winName == "btnMailSendBack")
        {
            // Same back behaviour as in the mail screen: return to the detail dialog if it exists,
            // otherwise close the send dialog.
            if (mUISocialUserDetail != null)
            {
                mUIModalWin = mUISocialUserDetail;
            }
            else
            {
                mUIModalWin = null;
                mUIMailSend = null;
            }
        }
        else if (winName == "btnMailSendConfirm")
        {
            if (mUIMailSend == null)
            {
                return true;
            }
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
                // Shows the cannot-send message when the send dialog has no recipients.
                mMigrator.ShowMsgByMsgID("SocialMailSend_CantSendMail");
            }
        }
        else if (mParentController != null)
        {
            // Any other click name is passed to SocialController, if one is attached.
            mParentController.OnClicked(winName, param);
        }

        return true;
    }

    void Awake()
    {
        mMigrator = gameObject.GetComponent<SceneMigrator>();
        mParentController = gameObject.GetComponent<SocialController>();
        mBaseInfoMgr = gameObject.GetComponent<BaseInfoMgr>();
        mSoundMgr = gameObject.GetComponent<SoundMgr>();
    }

    void OnDestroy()
    {
        // for leader card sprite
        if (mLeaderCardObj != null)
        {
            Destroy(mLeaderCardObj);
            mLeaderCard = null;
        }
    }

    void Start()
    {
        mUISocialOperate = new DlgSocialOperateFunc(mVerticalMargin);
        mUISocialOperate.SetCallback(this);
        mUISocialOperate.MoveIn();

        // The operation panel is created first because the rank list's horizontal margin is its
        // width.
        mHorizonMargin = mUISocialOperate.Width;
        

        mUIRankContent = new DlgSocialRank(mVerticalMargin, mHorizonMargin);
        mUIRankContent.SetData(MSceneData.Instance.mSocialRankPage);
        mUIRankContent.SetCallback(this);
        mUIRankContent.MoveIn();

        // for leader card sprite
        CreateLeaderCardSprite();
        ShowDefault();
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
        if (mUIModalWin != null)
        {
            mUIModalWin.OnDraw();

            // In this screen the modal gate skips IsShowItem, while the list gate below includes
            // it.
            if (mMigrator.IsMigrating || mMigrator.IsModal)
            {
                return;
            }

            mUIModalWin.OnInput();
            return;
        }

        if (mUIRankContent != null)
        {
            mUIRankContent.OnDraw();
        }

        if (mUISocialOperate != null)
        {
            mUISocialOperate.OnDraw();
        }

        if (mMigrator.IsMigrating || mMigrator.IsModal || mBaseInfoMgr.IsShowItem)
        {
            return;
        }

        if (mUIRankContent != null)
        {
            mUIRankContent.OnInput();
        }

        if (mUISocialOperate != null)
        {
            mUISocialOperate.OnInput();
        }
    }
}
