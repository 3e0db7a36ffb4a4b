/*
 * Base for scenes that carry the main function menu. OnAwake registers a network stub and
 * OnSceneDestroy removes it. Menu clicks become either server requests under the migrator's
 * SystemWait or direct scene migrations. Reply handlers store the data in MSceneData and migrate,
 * or show an error; those that act call SystemDone, except SocialRankAck on success. The scene
 * also owns a bag panel and a card-pack opening effect: opening a pack hides the shared GUI until
 * the effect completes, and OnDrawGUI then reopens the bag.
 */
using UnityEngine;
using MGUIElements;

using CSNetBase;
using CSNetRes;


//////////////////////////////////////////////////////////////////////////
public class MainFunctionScene : BaseScene, IMigrationStub
{
    /// <summary>
    /// Built with this scene as its target, registered with NetworkManager in OnAwake and removed
    /// in OnSceneDestroy.
    /// </summary>
    protected GameMigrationStub mNetStubMigrate;
    /// <summary>
    /// Added by OnOpenCardpack; OnDrawGUI destroys it once mbComplete is set.
    /// </summary>
    protected OpenCardPackEffect mOpenCardPackEffect;
    /// <summary>
    /// Created in OnStart; it slides out when the scene is paused and back in when it is restored.
    /// </summary>
    protected MGUIWindows.DlgMainFunction mUIMainFunction;
    /// <summary>
    /// Non-null while the bag is open; OnDrawGUI then gives it input and returns true, which makes
    /// BaseScene skip OnInput.
    /// </summary>
    protected MGUIWindows.DlgBagPanel mUIBagPanel;
    /// <summary>
    /// Set when a random boss request fails; the next OnUpdate clears it and requests BackMain to
    /// refresh data.
    /// </summary>
    bool mbNeedUpdateFuncs;
    
    //////////////////////////////////////////////////////////////////////////
    public virtual void UpdateNewAlarm()
    {
        // Does nothing until OnStart has created the menu.
        if (mUIMainFunction != null)
        {
            mUIMainFunction.SetMailAlarm(MSceneData.Instance.mAccountBrief.nNeMailCount);
            mUIMainFunction.SetFriendAlarm(MSceneData.Instance.mAccountBrief.nNewFriendCount);
            mUIMainFunction.SetAccomplishAlarm(MSceneData.Instance.mAccountBrief.AccomplishmentCnt);

            // The action alarm shows the larger of the two entry item counts, not their sum; e.g.
            // counts of 2 and 5 show 5.
            uint EventItemCnt = MSceneData.Instance.GetInvenItemCount((uint)MGameDefines.MEItemConst.ActionEnterItem);
            if (MSceneData.Instance.GetInvenItemCount((uint)MGameDefines.MEItemConst.ActionEnterSeniorItem) > EventItemCnt)
                EventItemCnt = MSceneData.Instance.GetInvenItemCount((uint)MGameDefines.MEItemConst.ActionEnterSeniorItem);

            if (EventItemCnt > 0)
            {
                mUIMainFunction.SetActionAlarm(MGUIWindows.CtrlMainFunctionList.EBtnStatus.EItemCnt, EventItemCnt);
            }
            else
            {
                mUIMainFunction.SetActionAlarm(MGUIWindows.CtrlMainFunctionList.EBtnStatus.ENone, 0);
            }

            // A pending action map event replaces the count status set just above.
            if (MSceneData.Instance.mAccountBrief.ActionMapEvent.Count > 0)
            {
                mUIMainFunction.SetActionAlarm(MGUIWindows.CtrlMainFunctionList.EBtnStatus.EEventOn, 0);
            }

            // The PK count is season entry items plus pending defences. With no pending defences,
            // a player at or above the BA open level who has not done the first-entry tutorial
            // gets one extra. E.g. 0 items, 0 pending and the tutorial not done at the threshold
            // level gives 1.
            uint nPKItemCount = MSceneData.Instance.GetInvenItemCount((uint)MGameDefines.MEItemConst.MatchSeasonEnterItemId);
            if (MSceneData.Instance.mAccountBrief.PendingBADefCnt > 0)
            {
                nPKItemCount += MSceneData.Instance.mAccountBrief.PendingBADefCnt;
            }
            else if (!MSceneData.Instance.IsTutorialDone(ENetTutorialStep.ENetTutorial_FirstEnterBA) &&
                MSceneData.Instance.GetTeamLevel() >= MSceneData.Instance.mBAOpenLv)
            { 
                ++nPKItemCount;                
            }

            if (nPKItemCount > 0)
            {
                mUIMainFunction.SetPKAlarm(MGUIWindows.CtrlMainFunctionList.EBtnStatus.EItemCnt, nPKItemCount);
            }
            else
            {
                mUIMainFunction.SetPKAlarm(MGUIWindows.CtrlMainFunctionList.EBtnStatus.ENone, 0);
            }

            uint nCardCnt = MSceneData.Instance.GetStrengthenItemCount();

            // The formation alarm stays at 0 when this scene is a CardOperationController.
            if (nCardCnt > 0 && (this as CardOperationController) == null)
            {
                mUIMainFunction.SetFormationAlarm(nCardCnt);
            }
            else
            {
                mUIMainFunction.SetFormationAlarm(0);
            }
        }
    }

    //////////////////////////////////////////////////////////////////////////
    public override void OnPauseHideScene()
    {
        // BaseScene.PauseHideScene runs this hook first, then sets the flag and clears the info
        // dialog and invite.
        if (mUIMainFunction != null)
        {
            mUIMainFunction.MoveOut();
        }

        if (mUIBagPanel != null)
        {
            mUIBagPanel = null;
        }

        base.OnPauseHideScene();
    }

    // 왕복을 되었을 경우 
    public override void OnRestoreScene()
    {
        if (mUIMainFunction != null)
        {
            mUIMainFunction.MoveIn();
        }

        base.OnRestoreScene();
    }

    //////////////////////////////////////////////////////////////////////////
    public void OnOpenCardpack(CardInventory gainCards)
    {
        // The bag is closed so the effect plays alone, and the BaseInfoMgr GUI stays hidden until
        // OnDrawGUI sees the effect complete.
        if (mUIBagPanel != null)
        {
            mUIBagPanel = null;
        }

        mOpenCardPackEffect = gameObject.AddComponent<OpenCardPackEffect>();
        // gainCards must be non-null, since its card list is read here.
        mOpenCardPackEffect.mlCards = gainCards.CardList;

        mBaseInfoMgr.mbShowGUI = false;
    }

    /// <summary>
    /// Server-backed buttons share one pattern: send only when no request is pending, enter
    /// SystemWait, and use up the GUI event so no other control reacts to the click; the matching
    /// Ack does the migration.
    /// </summary>
    protected virtual bool OnBtnAction()
    {
        if (!mMigrator.IsSystemWait)
        {
            NetworkManager.Instance.ActionmapDataReq();
            mMigrator.SystemWait();
        }
        Event.current.Use();
        return true;
    }

    protected virtual bool OnBtnQuest()
    {
        if (!mMigrator.IsSystemWait)
        {
            NetworkManager.Instance.UsermapDataReq();
            mMigrator.SystemWait();
        }
        Event.current.Use();
        return true;
    }

    /// <summary>
    /// Formation and PK need no server data and migrate directly.
    /// </summary>
    protected virtual bool OnBtnFormation()
    {
        mMigrator.MigrateTo(MGameDefines.MSceneIDs.CardOperation);
        Event.current.Use();
        return true;
    }

    protected virtual bool OnBtnPK()
    {
        mMigrator.MigrateTo(MGameDefines.MSceneIDs.BattleSeason);
        Event.current.Use();
        return true;
    }

    protected virtual bool OnBtnFamous()
    {
        if (!mMigrator.IsSystemWait)
        {
            NetworkManager.Instance.SocialRankReq();
            mMigrator.SystemWait();
        }
        Event.current.Use();
        return true;
    }

    protected virtual bool OnBtnFriend()
    {
        if (!mMigrator.IsSystemWait)
        {
            NetworkManager.Instance.SocialFriendReq();
            mMigrator.SystemWait();
        }
        Event.current.Use();
        return true;
    }

    protected virtual bool OnBtnMail()
    {
        if (!mMigrator.IsSystemWait)
        {
            NetworkManager.Instance.SocialMailReq();
            mMigrator.SystemWait();
        }
        Event.current.Use();
        return true;
    }

    protected virtual bool OnBtnBack()
    {
        if (!mMigrator.IsSystemWait)
        {
            NetworkManager.Instance.BackMainReq();
            mMigrator.SystemWait();
        }
        Event.current.Use();
        return true;
    }

    /// <summary>
    /// Pausing first slides the menu out; then a new panel opens on the general tab. A click while
    /// the panel is open only uses up the event.
    /// </summary>
    protected virtual bool OnBtnBag()
    {
        if (mUIBagPanel == null)
        {
            PauseHideScene();

            mUIBagPanel = new MGUIWindows.DlgBagPanel(mBaseInfoMgr.BarHeight);
            mUIBagPanel.ResetGeneral();
            mUIBagPanel.SetCallback(this);
            mUIBagPanel.MoveIn();
        }
        Event.current.Use();
        return true;
    }

    protected virtual bool OnCashShop()
    {
        if (!mMigrator.IsSystemWait)
        {
            NetworkManager.Instance.CashShopReq();
            mMigrator.SystemWait();
        }
        Event.current.Use();
		return true;
    }

    #region IGUICallback Members
    /// <summary>
    /// Menu buttons return their handler's result, and tab clicks switch the open bag's tab.
    /// Unmatched names, and btnBagItemUse after its message, go on to BaseScene.OnClicked.
    /// </summary>
    public override bool OnClicked(string winName, long param)
    {
        if (winName == "btn_action")
        {
            return OnBtnAction();
        }
        else if (winName == "btn_cash_shop")
        {
            return OnCashShop();
        }
        else if (winName == "btn_quest")
        {
            return OnBtnQuest();
        }
        else if (winName == "btn_formation")
        {
            return OnBtnFormation();
        }
        else if (winName == "btn_pk")
        {
            return OnBtnPK();
        }
        else if (winName == "btn_famous")
        {
            return OnBtnFamous();
        }
        else if (winName == "btn_mail")
        {
            return OnBtnMail();
        }
        else if (winName == "btn_friend")
        {
            return OnBtnFriend();
        }
        else if (winName == "btn_bag")
        {
            return OnBtnBag();
        }
        else if (winName == "btn_back")
        {
            return OnBtnBack();
        }
        else if (winName == "btnBagPanelBack")
        {
            // RestoreScene slides the menu back in through OnRestoreScene.
            mUIBagPanel = null;
            RestoreScene();
            return true;
        }
        else if (winName == "TabGeneral")
        {
            if (mUIBagPanel != null)
            {
                mUIBagPanel.ResetGeneral();
            }
            return true;
        }
        else if (winName == "TabEnhance")
        {
            if (mUIBagPanel != null)
            {
                mUIBagPanel.ResetEnhace();
            }
            return true;
        }
        else if (winName == "TabUpgrade")
        {
            if (mUIBagPanel != null)
            {
                mUIBagPanel.ResetUpgrade();
            }
            return true;
        }
        else if (winName == "btnBagItemOpen")
        {
            // 주머니 아이템 열기 클릭 processing
            uint nItemIndex = (uint)param;

            if (!mMigrator.IsSystemWait)
            {
                // param is cast to uint to give the bag item index, so only its low 32 bits are
                // kept.
                NetworkManager.Instance.OpenCardPackReq(nItemIndex);
                mMigrator.SystemWait();
            }
            return true;
        }
        else if (winName == "btnBagItemUse")
        {
            mMigrator.ShowMsgByMsgID("BagItemUse_NotHereShield");
        }

        return base.OnClicked(winName, param);
    }
    #endregion

    #region CS Responce
    /// <summary>
    /// Empty here; subclasses may override it.
    /// </summary>
    public virtual void GameInitAck(int nResult, AccountInfo accountInfo, CardInventory cardInven, ItemInventory itemInven, TimeBaseItemInventory timeBaseItemInven, DaliyRewardList daliyReward, AccountBrief accountBrief,
                                    AccountRecords myRecords, GameStartNoti notis)
    {
    }
    
    //////////////////////////////////////////////////////////////////////////
    public virtual void UsermapDataAck(int nResult, UserMapInfo mapData)
    {
        // On success the map is stored before migrating, so the next scene can read it; on failure
        // the init flag is reset to none.
        mMigrator.SystemDone();
        if (nResult == 0)
        {
            MSceneData.Instance.mUserMapInfo = mapData;
            mMigrator.MigrateTo(MGameDefines.MSceneIDs.CardQuestMap);
        }
        else
        {
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
            MSceneData.Instance.mSceneInitParam = MESceneInitFlag.MESceneSubInitFlag_None;
        }
    }

    //////////////////////////////////////////////////////////////////////////
    public virtual void ActionmapDataAck(int nResult, ActionMapList mapInfo)
    {
        mMigrator.SystemDone();
        if (nResult == 0)
        {
            MSceneData.Instance.mActionMapList = mapInfo;
            mMigrator.MigrateTo(MGameDefines.MSceneIDs.ActionQuestMap);
        }
        else
        {
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
            MSceneData.Instance.mSceneInitParam = MESceneInitFlag.MESceneSubInitFlag_None;
        }
    }

    /// <summary>
    /// On failure the wait is ended here; on success mSceneInitParam records which social data set
    /// was loaded before the migration.
    /// </summary>
    public virtual void SocialRankAck(int nResult, AccountRecords myRecords, AccountRecordAckData rankPage)
    {
        // 소셜 미권맹의 자료는 초기화 때 다시 읽혀지므로, wait을 외부에서 풀어 주지 않는다.

        if (nResult == 0)
        {
            MSceneData.Instance.mMyRecords = myRecords;
            MSceneData.Instance.mSocialRankPage = rankPage;
            MSceneData.Instance.mSceneInitParam = MESceneInitFlag.MESceneSubInitFlag_SocialRank;
            mMigrator.MigrateTo(MGameDefines.MSceneIDs.SocialOperation);
        }
        else
        {
            mMigrator.SystemDone();
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
    }

    public virtual void SocialFriendAck(int nResult, AccountRecords myRecords, FriendDataPack friendList, AccountRecordAckData friendReqList)
    {
        // The friend and mail replies end the wait first, then store their data and set the
        // matching sub-init flag before migrating to SocialOperation.
        mMigrator.SystemDone();

        if (nResult == 0)
        {
            MSceneData.Instance.mMyRecords = myRecords;
            MSceneData.Instance.mSocialFriend = friendList;
            MSceneData.Instance.mSocialFriendRequest = friendReqList;
            MSceneData.Instance.mSceneInitParam = MESceneInitFlag.MESceneSubInitFlag_SocialFriend;
            mMigrator.MigrateTo(MGameDefines.MSceneIDs.SocialOperation);
        }
        else
        {
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
    }

    public virtual void SocialMailAck(int nResult, MailPack mailPack)
    {
        mMigrator.SystemDone();

        if (nResult == 0)
        {
            MSceneData.Instance.mMailData = mailPack;
            MSceneData.Instance.mSceneInitParam = MESceneInitFlag.MESceneSubInitFlag_SocialMail;
            mMigrator.MigrateTo(MGameDefines.MSceneIDs.SocialOperation);
        }
        else
        {
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
    }

    /// <summary>
    /// When this GameObject already has a CardMainSceneController, the refreshed brief only updates
    /// the alarms; otherwise it migrates there. OnUpdate also sends this request after a failed
    /// random boss request.
    /// </summary>
    public virtual void BackMainAck(int nResult, AccountBrief accountBrief)
    {
        mMigrator.SystemDone();
        
        if (nResult == 0)
        {
            MSceneData.Instance.mAccountBrief = accountBrief;

            if (GetComponent<CardMainSceneController>() != null)
            {
                UpdateNewAlarm();
            }
            else
            {
                mMigrator.MigrateTo(MGameDefines.MSceneIDs.CardMainScene);
            }
        }
        else
        {
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
    }

    public virtual void FriendShopAck(int nResult, FriendPtItemList friendShop)
    {
    }

    public virtual void DailyEventAck(int nResult, DaliyEventInfo eventInfo)
    {
    }

    public virtual void AccomplishmentAck(int nResult, AccomplishmentPack dataPack)
    {
    }

    public virtual void TakeRandomBossNodeAck(int nResult, CardChapterInfo chapterInfo, GameNodeInfo nodeInfo)
    {
        mMigrator.SystemDone();

        if (nResult == 0)
        {
            MSceneData.Instance.mRandomChapterInfo = chapterInfo;
            MSceneData.Instance.mRandomBossNodeInfo = nodeInfo;
            // The local receive time is stored together with the node data.
            MSceneData.Instance.mRandomBossRecvTime = System.DateTime.Now;
            mMigrator.MigrateTo(MGameDefines.MSceneIDs.RandomBossScene);
        }
        else
        {
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
            // A failure triggers a BackMain refresh on the next OnUpdate.
            mbNeedUpdateFuncs = true;
        }
    }

    public virtual void TakeRandomBossBattleAck(int nResult, GameNodeDetail curNodeDetail)
    {
    }

    #endregion

    //////////////////////////////////////////////////////////////////////////
    protected override void OnAwake()
    {
        base.OnAwake();
        // The stub is registered in Awake, before Start; BaseScene.OnDestroy calls OnSceneDestroy,
        // which removes it.
        mNetStubMigrate = new GameMigrationStub(this);
        NetworkManager.Instance.AddStub(mNetStubMigrate);
    }

    protected override void OnSceneDestroy()
    {
        base.OnSceneDestroy();

        NetworkManager.Instance.RemoveStub(mNetStubMigrate);
    }

    protected override void OnStart(string sBackgdSound)
    {
        base.OnStart(sBackgdSound);

        // The menu is created after the base OnStart registers the background sound, and it uses
        // the info bar height.
        mUIMainFunction = new MGUIWindows.DlgMainFunction(mBaseInfoMgr.BarHeight);
        mUIMainFunction.SetCallback(this);
        mUIMainFunction.MoveIn();

        mUIMainFunction.UpdateStatus(MGUIWindows.CtrlMainFunctionList.EShowStatus.EShowStatus_SubScene);
        // Alarms are set from the current data right away.
        UpdateNewAlarm();
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        if (mbNeedUpdateFuncs)
        {
            // The flag is cleared even when a request is already pending, so in that case the
            // refresh is skipped, not retried.
            mbNeedUpdateFuncs = false;
            if (!mMigrator.IsSystemWait)
            {
                NetworkManager.Instance.BackMainReq();
                mMigrator.SystemWait();
            }
        }
    }

    protected override bool OnDrawGUI()
    {
        if (mUIMainFunction != null)
        {
            // The menu is drawn every frame, even while the bag is open.
            mUIMainFunction.OnDraw();
        }

        // Draw
        if (mUIBagPanel != null)
        {
            mUIBagPanel.OnDraw();
            mUIBagPanel.OnInput();
            return true;
        }

        // When the effect finishes, it is destroyed, the info GUI is shown again and the bag
        // reopens on the general tab; false is returned, so OnInput still runs this frame.
        if (mOpenCardPackEffect != null && mOpenCardPackEffect.mbComplete)
        {
            Destroy(mOpenCardPackEffect);
            mOpenCardPackEffect = null;
            mBaseInfoMgr.mbShowGUI = true;

            if (mUIBagPanel == null)
            {
                mUIBagPanel = new MGUIWindows.DlgBagPanel(mBaseInfoMgr.BarHeight);
                mUIBagPanel.ResetGeneral();
                mUIBagPanel.SetCallback(this);
                mUIBagPanel.MoveIn();
            }
        }

        return false;
    }

    protected override void OnInput()
    {
        // The menu gets input first, then the bag panel if it is open, then BaseScene's empty
        // hook.
        if (mUIMainFunction != null)
        {
            mUIMainFunction.OnInput();
        }

        if (mUIBagPanel != null)
        {
            mUIBagPanel.OnInput();
        }

        base.OnInput();
    }
}
