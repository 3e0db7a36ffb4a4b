/*
 * Runs the battle-array scene. On start it builds the map and operation-panel dialogs. Button
 * clicks, routed by window name, become network requests, and the matching server acks update
 * MSceneData and switch between sub-views. Each sub-view (formation, attack, visit, replay) is a
 * component added to this GameObject; the Goto methods add the one they need and set mCurUIState,
 * and GotoDefault destroys them all. OnUpdate polls the sub-views' completion flags and runs the
 * rival-search countdown, while OnDrawGUI and OnInput only serve dialogs whose fields are
 * non-null.
 */
using System;
using MGUIElements;
using MGUIWindows;
using UnityEngine;

/// <summary>
/// Gets server replies through the IBattleSeasonStub methods below once OnAwake has registered a
/// GameBattleSeasonStub wrapping this scene with NetworkManager. Requests follow one pattern: check
/// mMigrator.IsSystemWait, send, then call SystemWait. Most ack handlers call SystemDone first to
/// release that wait.
/// </summary>
public class BattleArrayCtrller : BaseScene, IBattleSeasonStub
{
    /// <summary>
    /// Gold threshold checked against nGMoney. A search click is refused when gold is below 100,
    /// but the attack tutorial needs strictly more than 100. So at exactly 100 gold the search is
    /// allowed but the tutorial does not start.
    /// </summary>
    private const uint cons_SearchMoney = 100;

    /// <summary>
    /// Added to NetworkManager in OnAwake and removed in OnSceneDestroy; the two calls are paired.
    /// </summary>
    private GameBattleSeasonStub mNetStubBattleSeason;

    /// <summary>
    /// Records which sub-view is active, so OnRestoreScene can rebuild that view after the scene
    /// was paused and hidden.
    /// </summary>
    public enum EBattleArrayUIState
    {
        UIState_Default,
        UIState_FormationEdit,
        UIState_AttackView,
        UIState_VisitView,
    };
    
    /// <summary>
    /// Written only by GotoDefault, GotoFormationEdit, GotoAttackView and GotoVisitView.
    /// </summary>
    private EBattleArrayUIState mCurUIState;
    /// <summary>
    /// A null dialog field means that dialog is closed. Setting it to null is how the code closes
    /// it, because OnDrawGUI and OnInput only draw or feed the non-null ones.
    /// </summary>
    private DlgBattleArrayMap mUIBattleArrayMap;
    private DlgBattleArrayOpFunc mUIBattleArrayOpFunc;
    private DlgBattleArrayBase mUIBattleArrayBase;
    private DlgBattleArrayBattleLogContent mUIBattleLogContent;
    private DlgBattleArrayBattleResult mUIBABattleReplayResult;
    private DlgBARankContent mUIBARankContent;
    private MsgboxYesNo mMsgBoxRevenge;
    private DlgBagPanel mUIBagPanel;
    /// <summary>
    /// Sub-view components added to this GameObject. OnUpdate polls their mbComplete or mbCompleted
    /// flag and returns to the default state when it is set.
    /// </summary>
    private BattleArrayFormation mBattleArrayFormation;
    private BattleArrayAttackView mBattleArrayAttackView;
    private BattleArrayBattleReplay mBattleArrayBattleReplay;
    private BattleArrayVisitView mBattleArrayAttackVisit;
    /// <summary>
    /// Seconds left on the rival-search effect. While it is above zero, OnInput ignores all input
    /// except the revenge box and the bag panel.
    /// </summary>
    private float mfFindRivalEffectCoundDown;
    private GameObject mFindRivalEffectObj;
    /// <summary>
    /// Set by GoFindUser or the revenge click and read by OnUpdate when the countdown ends. A value
    /// above zero sends a revenge request, and the value is reset to 0 afterwards.
    /// </summary>
    private Int64 mnRevengeLogSrl;      // -1 - revenge by normal find rival, else, the revenge log srl
    /// <summary>
    /// When non-zero and no revenge is pending, the end of the countdown sends a visit request
    /// instead of a plain search. Set from the rank list's user-detail click.
    /// </summary>
    private uint mnFindRivalVisitASN;

    private GameObject mExpGoldEffect;
    /// <summary>
    /// Lifetime in seconds of the gold/exp effect; OnUpdate counts it down and destroys
    /// mExpGoldEffect when it reaches zero.
    /// </summary>
    private float mfExpGoldEffectLife;

    /// <summary>
    /// Only one tutorial runs at a time. Handlers compare its nStartTalkId to tell which step is
    /// active before advancing or destroying it.
    /// </summary>
    private Tutorial1 mTutorial;

    /// <summary>
    /// Starts the formation tutorial pointing at the formation button if that step is not done yet.
    /// It does not check mTutorial itself, so callers check or clear that field first.
    /// </summary>
    protected void TryStartFirstFormationTutorial()
    {
        if (!MSceneData.Instance.IsTutorialDone(ENetTutorialStep.ENetTutorial_FirstBAFormation))
        {
            mTutorial = gameObject.AddComponent("Tutorial1") as Tutorial1;
            mTutorial.Init((uint)MGameDefines.METutorialTalkId.METutorialTalk_FirstBAFormation0, (uint)MGameDefines.METutorialTalkId.METutorialTalk_FirstBAFormation1, this.mUIBattleArrayOpFunc.mbtnBattleArrayFormation, null);
        }
    }

    /// <summary>
    /// Besides the step not being done, it requires no running tutorial and gold strictly above
    /// cons_SearchMoney, the amount a search click needs. Called from OnStart and after the
    /// formation view completes.
    /// </summary>
    protected void TryStartFirstAttackTutorial()
    {
        if (!MSceneData.Instance.IsTutorialDone(ENetTutorialStep.ENetTutorial_FirstBAAttack)
            && mTutorial == null
            && MSceneData.Instance.mAccountData.nGMoney > cons_SearchMoney)
        {
            mTutorial = gameObject.AddComponent("Tutorial1") as Tutorial1;
            mTutorial.Init((uint)MGameDefines.METutorialTalkId.METutorialTalk_FirstBAFight0, (uint)MGameDefines.METutorialTalkId.METutorialTalk_FirstBAFight1, this.mUIBattleArrayOpFunc.mbtnBattleArraySearch, null);
        }
    }

    /// <summary>
    /// Hides the map and slides the operation panel out, then drops the popup dialogs. The map, the
    /// panel and the sub-view components are kept, so OnRestoreScene can bring them back.
    /// </summary>
    public override void OnPauseHideScene()
    {
        if (this.mUIBattleArrayMap != null)
        {
            this.mUIBattleArrayMap.Show(false);
        }
        if (this.mUIBattleArrayOpFunc != null)
        {
            this.mUIBattleArrayOpFunc.MoveOut();
        }
        this.mUIBattleArrayBase = null;
        
        this.mUIBattleLogContent = null;
        if (mBattleArrayFormation != null)
        {
            this.mBattleArrayFormation.OnPauseHideScene();
        }
        if (mBattleArrayAttackView != null)
        {
            this.mBattleArrayAttackView.OnPauseHideScene();
        }
        if (this.mUIBABattleReplayResult != null)
        {
            this.mUIBABattleReplayResult = null;
        }
        this.mMsgBoxRevenge = null;
        this.mUIBagPanel = null;
        this.mUIBARankContent = null;
        
        base.OnPauseHideScene();
    }
    /// <summary>
    /// Re-shows the map and restores the formation view, then rebuilds the view for mCurUIState.
    /// Dialogs dropped on pause are not reopened.
    /// </summary>
    public override void OnRestoreScene()
    {
        if (this.mUIBattleArrayMap != null)
        {
            this.mUIBattleArrayMap.Show(true);
        }
        if (mBattleArrayFormation != null)
        {
            this.mBattleArrayFormation.OnRestoreScene();
        }

        if (this.mCurUIState == EBattleArrayUIState.UIState_Default)
        {
            this.GotoDefault();
        }
        else if (this.mCurUIState == EBattleArrayUIState.UIState_AttackView)
        {
            // The attack view is restored in place rather than through GotoAttackView, which would
            // destroy it and create a fresh one, losing the fight in progress.
            if (this.mBattleArrayAttackView != null)
            {
                this.mBattleArrayAttackView.OnRestoreScene();
            }
        }
        else if (this.mCurUIState == EBattleArrayUIState.UIState_FormationEdit)
        {
            this.GotoFormationEdit();
        }
        else if (this.mCurUIState == EBattleArrayUIState.UIState_VisitView)
        {
            this.GotoVisitView();
        }
        
        base.OnRestoreScene();
    }

    /// <summary>
    /// While a fight is running or a replay component exists, the user info is refused with a
    /// message and mbPauseHide is cleared. The base method is not called here.
    /// </summary>
    public override void ShowMyInfo()
    {
        if ((this.mBattleArrayAttackView != null && this.mBattleArrayAttackView.IsFighting())
            || this.mBattleArrayBattleReplay != null)
        {
            this.mMigrator.ShowMsgByMsgID("cant_show_userinfo_in_quest");
            this.mbPauseHide = false;
        }
    }
    
    /// <summary>
    /// Does nothing while an effect object already exists, so repeated clicks during a countdown
    /// are ignored. Otherwise it spawns the effect, hides the map and panel, and stores the revenge
    /// srl and visit ASN. For example, GoFindUser(4.0f, srl, 0) leads OnUpdate to send
    /// BARevengeReq(srl) about four seconds later.
    /// </summary>
    protected void GoFindUser(float count_down, Int64 revenge_srl, uint visit_asn)
    {
        if (this.mFindRivalEffectObj == null)
        {
            // Screen centre in pixels, with z set to -3.
            Vector3 v = new Vector3(Screen.width / 2, Screen.height / 2, -3.0f);
            this.mFindRivalEffectObj = Instantiate(Resources.Load("Effect/BAFindRivalEffect"), v, Quaternion.identity) as GameObject;
            this.mfFindRivalEffectCoundDown = count_down;
            if (this.mUIBattleArrayMap != null)
            {
                this.mUIBattleArrayMap.Show(false);
            }
            if (this.mUIBattleArrayOpFunc != null)
            {
                this.mUIBattleArrayOpFunc.MoveOut();
            }
            this.mnRevengeLogSrl = revenge_srl;
            this.mnFindRivalVisitASN = visit_asn;
        }
    }

    /// <summary>
    /// Plays the click sound, then branches on winName. A dialog's own name, such as
    /// "BattleArrayBase", arrives when that dialog closes and only clears its field. Every branch
    /// except the two early returns ends in base.OnClicked.
    /// </summary>
    public override bool OnClicked(string winName, long param)
    {
        this.mSoundMgr.PlaySound("btn_click", false);
        if (winName == "BattleArrayMapIcon")
        {
            // Opens a base dialog only when none is open, using the base srl in param looked up in
            // the player's own user info. If the lookup returns null, nothing opens.
            if (this.mUIBattleArrayBase == null)
            {
                CSNetBase.BattleArrayBaseInfo baseInfo = MSceneData.Instance.GetBABaseInfo(param, MSceneData.Instance.mBattleArrayUserInfo);
                if (baseInfo != null)
                {
                    this.mUIBattleArrayBase = new DlgBattleArrayBase(baseInfo);
                    this.mUIBattleArrayBase.SetCallback(this);
                    // During the first get-property tutorial, this advances the tutorial to
                    // highlight the new dialog's get-property button.
                    if (this.mTutorial != null && this.mTutorial.nStartTalkId == (uint)MGameDefines.METutorialTalkId.METutorialTalk_FirstBAGetProp)
                    {
                        this.mTutorial.NextStep(this.mUIBattleArrayBase.mbtnBaseGetProperty);
                    }
                }
            }
        }
        else if (winName == "BattleArrayBase")
        {
            this.mUIBattleArrayBase = null;
        }
        else if (winName == "btnBattleArrayBack")
        {
            // The IsSystemWait guard drops the click while another request is pending; the ack's
            // SystemDone clears the wait.
            if (!this.mMigrator.IsSystemWait)
            {
                NetworkManager.Instance.LeaveBattleArrayMainReq();
                this.mMigrator.SystemWait();
            }
        }
        else if (winName == "btnBattleArrayRank")
        {
            if (!this.mMigrator.IsSystemWait)
            {
                NetworkManager.Instance.BAGetRankReq();
                this.mMigrator.SystemWait();
            }
        }
        else if (winName == "BattleArrayRankContent")
        {
            mUIBARankContent = null;
        }
        else if (winName == "btnBAUserDetail")
        {
            // Runs a 4-second search effect with param as the visit ASN, so OnUpdate sends a visit
            // request. The rank and log dialogs are closed.
            GoFindUser(4.0f, 0, (uint)param);
            mUIBARankContent = null;
            mUIBattleLogContent = null;
        }
        else if (winName == "btnBattleArrayAttackLog")
        {
            if (!this.mMigrator.IsSystemWait)
            {
                NetworkManager.Instance.BAGetAtkLogReq();
                this.mMigrator.SystemWait();
            }
        }
        else if (winName == "btnBattleArrayFormation")
        {
            this.GotoFormationEdit();
        }
        else if (winName == "btnBattleArraySearch")
        {
            // Gold below cons_SearchMoney shows the no-money error and returns without calling
            // base.OnClicked. No gold is deducted here.
            if (MSceneData.Instance.mAccountData.nGMoney < cons_SearchMoney)
            {
                this.mMigrator.ShowNetErrorMsgBox(ENetAckResult.ENetAck_BattleArray_NoMoneyFind);
                return true;
            }
            // Revenge srl and visit ASN are both 0, so when the 6-second countdown ends OnUpdate
            // sends a plain BAFindRivalReq.
            GoFindUser(6.0f, 0, 0);
        }
        else if (winName == "btnBaseGetProperty")
        {
            if (!this.mMigrator.IsSystemWait)
            {
                NetworkManager.Instance.BAGetBasePropertyReq(param);
                this.mMigrator.SystemWait();
            }
            // The base dialog closes even when the request was skipped because of a pending wait.
            this.mUIBattleArrayBase = null;
            if (this.mTutorial != null && this.mTutorial.nStartTalkId == (uint)MGameDefines.METutorialTalkId.METutorialTalk_FirstBAGetProp)
            {
                Destroy(this.mTutorial);
                this.mTutorial = null;
                NetworkManager.Instance.CheckTutorial((uint)ENetTutorialStep.ENetTutorial_FirstBAGetProp);
                MSceneData.Instance.SetTutorialDone(ENetTutorialStep.ENetTutorial_FirstBAGetProp);
                TryStartFirstFormationTutorial();
            }
        }
        else if (winName == "btnBaseBuyShield")
        {
            // first check shield item
            if (MSceneData.Instance.HasShieldItem())
            {
                // If the bag panel is already open, nothing happens. Otherwise it opens in
                // add-shield mode for the clicked base, replacing the operation panel and the base
                // dialog. Back or item use restores the panel.
                if (this.mUIBagPanel == null)
                {
                    mUIBagPanel = new DlgBagPanel(this.mBaseInfoMgr.BarHeight);
                    mUIBagPanel.ResetForAddShield(param);
                    this.mUIBagPanel.SetCallback(this);
                    this.mUIBagPanel.MoveIn();
                    this.mUIBattleArrayOpFunc.MoveOut();
                    this.mUIBattleArrayBase = null;
                }
            }
            else
            {
                // With no shield item owned, mBaseInfoMgr.ShowShieldBuy is called instead.
                this.mBaseInfoMgr.ShowShieldBuy();
            }
        }
        else if (winName == "btnBagPanelBack")
        {
            mUIBagPanel = null;
            this.mUIBattleArrayOpFunc.MoveIn();
        }
        else if (winName == "btnBagItemUse")
        {
            uint item_idx = (uint)param;
            MGameDefines.ItemData itemData;
            itemData = new MGameDefines.ItemData();
            // Only a shield-type item sends a request; if the item lookup fails or the item is
            // another type, nothing is sent. The bag panel closes in every case.
            if (MLDB.Instance.GetItemData(item_idx, ref itemData))
            {
                if (itemData.ItemType == 8 && !this.mMigrator.IsSystemWait)   // shield
                {
                    // The pending base srl is read from the bag panel here, so this must happen
                    // before mUIBagPanel is cleared below.
                    NetworkManager.Instance.UseShieldItemReq(item_idx, this.mUIBagPanel.mnPendingBaseSrl);
                    this.mMigrator.SystemWait();
                }
            }
            this.mUIBagPanel = null;
            this.mUIBattleArrayOpFunc.MoveIn();
        }
        else if (winName == "btnBaseDefenseLog")
        {
            if (!this.mMigrator.IsSystemWait)
            {
                NetworkManager.Instance.BAGetDefLogReq(param);
                this.mMigrator.SystemWait();
            }
            this.mUIBattleArrayBase = null;
        }
        else if (winName == "BattleArrayBattleLogList")
        {
            this.mUIBattleLogContent = null;
        }
        else if (winName == "btnBAReplay")
        {
            if (!this.mMigrator.IsSystemWait)
            {
                // bDef is read from the log dialog before the field is cleared on the next lines;
                // reversing the order would dereference null.
                NetworkManager.Instance.BAReplayBattleReq(param, this.mUIBattleLogContent.bDef);
                this.mMigrator.SystemWait();
            }
            this.mUIBattleLogContent = null;
        }
        else if (winName == "btnBARevenge")
        {
            // Revenge needs both the map and the log dialog; without them the click is swallowed
            // and base.OnClicked is skipped.
            if (this.mUIBattleArrayMap == null || this.mUIBattleLogContent == null)
            {
                return true;
            }
            this.mnRevengeLogSrl = param;
            Int64 nHostBaseSrl = mUIBattleLogContent.BaseSrl;
            // The base srl comes from the log dialog. If that base is on shield, a yes/no box asks
            // first, and "Yes" starts the search with the mnRevengeLogSrl stored above. Otherwise
            // the 4-second search starts at once.
            if (MSceneData.Instance.IsBaseOnShield(nHostBaseSrl, MSceneData.Instance.mBattleArrayUserInfo))
            {
                this.mMsgBoxRevenge = new MsgboxYesNo("BattleArray_Revenge_Remove_Shield");
                this.mMsgBoxRevenge.SetCallback(this);
            }
            else
            {
                GoFindUser(4.0f, this.mnRevengeLogSrl, 0);
            }
            this.mUIBattleLogContent = null;
        }
        else if (winName == "MsgBtnYes")
        {
            // "MsgBtnYes" acts only while the revenge box is open; the box is cleared either way.
            if (this.mMsgBoxRevenge != null)
            {
                GoFindUser(4.0f, this.mnRevengeLogSrl, 0);
            }
            this.mMsgBoxRevenge = null;
        }
        else if (winName == "MsgBtnNo")
        {
            this.mMsgBoxRevenge = null;
        }
        else if (winName == "BattleArrayBattleResult")
        {
            // Closing the replay result returns to the default view, which re-shows the map and
            // operation panel hidden for the replay.
            this.mUIBABattleReplayResult = null;
            this.GotoDefault();
        }
        return base.OnClicked(winName, param);
    }

    //BattleSeason
    public void BattleSeasonInitAck(int nResult, CSNetBase.MatchSeason seasonData, CSNetBase.BattleSeasonRecord record)
    {
    }
    /// <summary>
    /// These season replies have empty bodies here, so they change nothing while this scene is
    /// active.
    /// </summary>
    public void EnterSeasonGroupAck(int nResult, string sRuleDesc, CSNetBase.BattleSeasonContext battleContext)
    {
    }
    public void SeasonBattleStartAck(int nResult, CSNetBase.SeasonBattleLog seasonBattleLog)
    {
    }
    public void SeasonBattleResultAck(int nResult, CSNetBase.SeasonBattleLog seasonBattleLog, CSNetBase.BattleSeasonReward rewardInfo)
    {
    }


    //BattleArray
    public void EnterBattleArrayMainAck(int nResult, byte bIsFirst, CSNetBase.BattleArrayUserInfo myBattleArrayInfo, CSNetBase.CardInventory cardBAInven)
    {
    }

    public void LeaveBattleArrayMainAck(int nResult)
    {
        // Even after an error box, the scene still clears PendingBADefCnt and migrates to
        // BattleSeason.
        this.mMigrator.SystemDone();
        if (nResult != 0)
        {
            this.mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }

        MSceneData.Instance.mAccountBrief.PendingBADefCnt = 0;
        this.mMigrator.MigrateTo(MGameDefines.MSceneIDs.BattleSeason);
    }

    public void BABaseFormationUpdateAck(int nResult, Int64 nBaseSrl, CSNetBase.CardFormation lDefFormation, CSNetBase.CardFormation lOldDefFormation)
    {
        this.mMigrator.SystemDone();
        if (nResult == 0)
        {
            // Shared scene data is updated before the formation view is told, so both hold the new
            // and old formations for nBaseSrl.
            MSceneData.Instance.OnBABaseFormationUpdate(nBaseSrl, lDefFormation, lOldDefFormation);
            if (this.mBattleArrayFormation != null)
            {
                this.mBattleArrayFormation.OnBABaseFormationUpdateAck(nBaseSrl, lDefFormation, lOldDefFormation);
            }
        }
        else
        {
            this.mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
    }

    public void BAGetBasePropertyAck(int nResult, Int64 nBaseSrl, uint nTakeProperty, uint nReadyProperty, uint nProducing, uint nNextReadyTime)
    {
        this.mMigrator.SystemDone();
        if (nResult == 0)
        {
            // Stores the new property state, then refreshes only this base on the map. A gold/exp
            // effect is spawned at screen centre horizontally, 20% of the screen height, for one
            // second.
            MSceneData.Instance.OnBAGetBaseProperty(nBaseSrl, nReadyProperty, nProducing, nNextReadyTime);
            CSNetBase.BattleArrayBaseInfo baseInfo = MSceneData.Instance.GetBABaseInfo(nBaseSrl, MSceneData.Instance.mBattleArrayUserInfo);
            if (baseInfo != null)
            {
                this.mUIBattleArrayMap.UpdateBaseData(nBaseSrl, baseInfo, false);
            }

            Vector3 v = new Vector3(Screen.width / 2, Screen.height * 0.2f, -5f);
            this.mExpGoldEffect = Instantiate(Resources.Load("Effect/gold_exp"), v, Quaternion.identity) as GameObject;
            mSoundMgr.PlaySound("get_goldeexp", false);
            this.mfExpGoldEffectLife = 1.0f;
        }
        else
        {
            this.mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
    }

    public void BAFindRivalAck(int nResult, byte bVisit, Int64 nRevengeLogSrl, CSNetBase.BattleArrayUserInfo rivalBattleArrayInfo, CSNetBase.CardInventory rivalCardBAInven)
    {
        this.mMigrator.SystemDone();
        if (nResult == 0)
        {
            // Replaces the rival user info and rebuilds the rival card collection keyed by
            // nCardSrl. bVisit above zero opens the visit view; otherwise the attack view opens
            // with the server's revenge log srl.
            MSceneData.Instance.mBattleArrayRivalUserInfo = rivalBattleArrayInfo;
            MSceneData.Instance.mRivalCardBAInven.Clear();
            foreach (CSNetBase.CardInfo cardInfo in rivalCardBAInven.CardList)
            {
                MSceneData.Instance.mRivalCardBAInven.Add(cardInfo.nCardSrl, cardInfo);
            }
            if (bVisit > 0)
            {
                this.GotoVisitView();
            }
            else
            {
                this.GotoAttackView(nRevengeLogSrl);
            }
        }
        else
        {
            this.mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
            // On failure, the fight tutorial is ended and GotoDefault brings back the map and
            // panel that GoFindUser hid.
            if (this.mTutorial != null && this.mTutorial.nStartTalkId == (uint)MGameDefines.METutorialTalkId.METutorialTalk_FirstBAFight0)
            {
                Destroy(this.mTutorial);
                this.mTutorial = null;
            }
            this.GotoDefault();
        }
    }
    public void BAAttackAck(int nResult, CSNetBase.BattleArrayBattleLog baBattleLog)
    {
        this.mMigrator.SystemDone();

        if (nResult == 0)
        {
            // Adds the signed delta to the unsigned score through int and clamps at zero. For
            // example, score 30 with delta -50 gives -20, stored as 0; with +15 it gives 45.
            int nNewScore = (int)MSceneData.Instance.mBattleArrayUserInfo.nScore;
            nNewScore += baBattleLog.nDeltaScore;
            if (nNewScore < 0)
            {
                MSceneData.Instance.mBattleArrayUserInfo.nScore = 0;
            }
            else
            {
                MSceneData.Instance.mBattleArrayUserInfo.nScore = (uint)nNewScore;
            }
            // A win or a loss is counted from bWon before the attack view gets the battle log.
            if (baBattleLog.BattleLog.bWon > 0)
            {
                MSceneData.Instance.mBattleArrayUserInfo.nTotalWin++;
            }
            else
            {
                MSceneData.Instance.mBattleArrayUserInfo.nTotalLose++;
            }

            if (this.mBattleArrayAttackView != null)
            {
                this.mBattleArrayAttackView.OnBAAttackAck(baBattleLog);
            }
        }
        else
        {
            this.mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
    }

    public void BAAttackEndAck(int nResult)
    {
        this.mMigrator.SystemDone();
        if (nResult != 0)
        {
            this.mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }         
        // The attack view is marked complete even when the result is an error, so OnUpdate returns
        // to the default view on its next frame.
        if (this.mBattleArrayAttackView != null)
        {
            this.mBattleArrayAttackView.mbComplete = true;
        }
    }

    public void BAGetDefLogAck(int nResult, CSNetBase.BattleArrayBattleLogBriefList defLogList)
    {
        this.mMigrator.SystemDone();

        if (nResult == 0)
        {
            // Opens the log dialog with second argument 1, while the attack-log ack uses 0. If the
            // base is not found, the dialog opens without items.
            MSceneData.Instance.OnGetBABaseDefLogs(defLogList.nBaseSrl);
            CSNetBase.BattleArrayBaseInfo baseInfo = MSceneData.Instance.GetBABaseInfo(defLogList.nBaseSrl, MSceneData.Instance.mBattleArrayUserInfo);
            mUIBattleLogContent = new DlgBattleArrayBattleLogContent(this.mBaseInfoMgr.BarHeight, 1);
            if (baseInfo != null)
            {
                this.mUIBattleLogContent.SetItems(baseInfo.BaseType, defLogList);
            }
            this.mUIBattleLogContent.SetCallback(this);
            this.mUIBattleLogContent.MoveIn();
        }
        else
        {
            this.mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
    }

    public void BAReplayBattleAck(int nResult, CSNetBase.BattleArrayReplayData replayData, CSNetBase.CardInventory cardBAReplayInven, CSNetBase.BattleArrayBattleLog baBattleLog)
    {
        this.mMigrator.SystemDone();
        if (nResult == 0)
        {
            // Fills the replay card inventory first, then adds a replay component and hides the
            // map and panel. mCurUIState is left unchanged; OnUpdate shows the result once
            // mbCompleted is set.
            MSceneData.Instance.mReplayCardBAInven.Clear();
            foreach (CSNetBase.CardInfo cardInfo in cardBAReplayInven.CardList)
            {
                MSceneData.Instance.mReplayCardBAInven.Add(cardInfo.nCardSrl, cardInfo);
            }

            mBattleArrayBattleReplay = gameObject.AddComponent<BattleArrayBattleReplay>();
            this.mBattleArrayBattleReplay.mReplayData = replayData;
            this.mBattleArrayBattleReplay.mBattleLog = baBattleLog;
            if (this.mUIBattleArrayOpFunc != null)
            {
                this.mUIBattleArrayOpFunc.MoveOut();
            }
            if (this.mUIBattleArrayMap != null)
            {
                this.mUIBattleArrayMap.Show(false);
            }
        }
        else
        {
            this.mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
    }

    public void BARevengeAck(int nResult, Int64 nLogSrl)
    {
        // Success does nothing here. On failure, GotoDefault re-shows the map and panel hidden by
        // GoFindUser.
        mMigrator.SystemDone();
        if (nResult != 0)
        {
            this.mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
            GotoDefault();
        }
    }

    public void BAGetAtkLogAck(int nResult, CSNetBase.BattleArrayBattleLogBriefList defLogList)
    {
        this.mMigrator.SystemDone();

        if (nResult == 0)
        {
            // The attack log is opened with mode 0 and base type 0; btnBAReplay later reads bDef
            // from this dialog.
            mUIBattleLogContent = new DlgBattleArrayBattleLogContent(this.mBaseInfoMgr.BarHeight, 0);
            this.mUIBattleLogContent.SetItems(0, defLogList);
            this.mUIBattleLogContent.SetCallback(this);
            this.mUIBattleLogContent.MoveIn();
        }
        else
        {
            this.mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
    }

    public void BAGetRankAck(int nResult, CSNetBase.BattleArrayRankList lRankList)
    {
        this.mMigrator.SystemDone();

        if (nResult == 0)
        {
            // Each successful rank reply builds a new dialog, replacing any previous one.
            mUIBARankContent = new DlgBARankContent(this.mBaseInfoMgr.BarHeight);
            mUIBARankContent.SetItems(lRankList);
            mUIBARankContent.SetCallback(this);
            mUIBARankContent.MoveIn();
        }
        else
        {
            this.mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
    }

    public void BAVisitAck(int nResult)
    {
        // Handled like the revenge ack: only a failure acts, returning to the default view.
        this.mMigrator.SystemDone();
        if (nResult != 0)
        {
            this.mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
            GotoDefault();
        }
    }

    public void BABaseUpdateAck(int nResult, CSNetBase.BattleArrayBaseInfo updatedInfo)
    {
        // Result 0 or 237 applies the update; any other value shows an error. This ack does not
        // call SystemDone.
        if (nResult == 0 || nResult == 237)
        {
            // Other bases' shield timers are aged by the seconds since the last receive, truncated
            // to whole seconds. For example, 100 left with 30.7s elapsed gives 70, and 20 left
            // with 30s elapsed gives 0.
            TimeSpan dt = DateTime.Now.Subtract(MSceneData.Instance.mBAUserInfoRecvTime);
            float dt_sec = (float)dt.TotalSeconds;
            int bDeleteIdx = -1;
            for (int i = 0; i < MSceneData.Instance.mBattleArrayUserInfo.lBaseInfo.Count; i++)
            {
                if (MSceneData.Instance.mBattleArrayUserInfo.lBaseInfo[i].nSrl != updatedInfo.nSrl)
                {
                    if (MSceneData.Instance.mBattleArrayUserInfo.lBaseInfo[i].nShieldTimeLeft > (uint)dt_sec)
                    {
                        MSceneData.Instance.mBattleArrayUserInfo.lBaseInfo[i].nShieldTimeLeft -= (uint)dt_sec;
                    }
                    else
                    {
                        MSceneData.Instance.mBattleArrayUserInfo.lBaseInfo[i].nShieldTimeLeft = 0;
                    }
                }
                else
                {
                    bDeleteIdx = i;
                }
            }
            
            // The updated base replaces its old entry by removal and append, so it moves to the
            // end of lBaseInfo. With duplicate srls, only the last match is removed.
            if (bDeleteIdx >= 0)
            {
                MSceneData.Instance.mBattleArrayUserInfo.lBaseInfo.RemoveAt(bDeleteIdx);
            }

            MSceneData.Instance.mBattleArrayUserInfo.lBaseInfo.Add(updatedInfo);
            // Resetting the receive time makes the next update age timers only from now.
            MSceneData.Instance.mBAUserInfoRecvTime = DateTime.Now;

            if (this.mUIBattleArrayMap != null)
            {
                this.mUIBattleArrayMap.UpdateInfo(MSceneData.Instance.mBattleArrayUserInfo);
            }
        }
        else
        {
            this.mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
    }

    /// <summary>
    /// Destroys every sub-view component, restores the operation panel, re-shows the map with the
    /// current user info, and drops the replay result and base dialog. Safe to call when no
    /// sub-view exists.
    /// </summary>
    protected void GotoDefault()
    {
        if (mBattleArrayFormation != null)
        {
            Destroy(mBattleArrayFormation);
            mBattleArrayFormation = null;
        }
        if (mBattleArrayAttackView != null)
        {
            Destroy(mBattleArrayAttackView);
            mBattleArrayAttackView = null;
        }
        if (mBattleArrayAttackVisit != null)
        {
            Destroy(mBattleArrayAttackVisit);
            mBattleArrayAttackVisit = null;
        }
        if (mBattleArrayBattleReplay != null)
        {
            Destroy(mBattleArrayBattleReplay);
            mBattleArrayBattleReplay = null;
        }

        if (this.mUIBattleArrayOpFunc != null)
        {
            this.mUIBattleArrayOpFunc.MoveIn();
        }
        if (this.mUIBattleArrayMap != null)
        {
            this.mUIBattleArrayMap.Show(true);
            this.mUIBattleArrayMap.UpdateInfo(MSceneData.Instance.mBattleArrayUserInfo);
        }

        if (this.mUIBABattleReplayResult != null)
        {
            this.mUIBABattleReplayResult = null;
        }
        
        this.mUIBattleArrayBase = null;

        this.mCurUIState = EBattleArrayUIState.UIState_Default;
    }

    /// <summary>
    /// Reuses an existing formation component. The map stays shown, but OnDrawGUI returns early
    /// while the formation exists, so the map is not drawn.
    /// </summary>
    protected void GotoFormationEdit()
    {
        if (this.mBattleArrayFormation == null)
        {
            this.mBattleArrayFormation = gameObject.AddComponent<BattleArrayFormation>();
        }

        if (this.mUIBattleArrayOpFunc != null)
        {
            this.mUIBattleArrayOpFunc.MoveOut();
        }

        this.mCurUIState = EBattleArrayUIState.UIState_FormationEdit;
    }

    /// <summary>
    /// A fresh attack view is created on each call, and any existing one is destroyed first.
    /// </summary>
    protected void GotoAttackView(Int64 nRevengeLogSrl)
    {
        if (this.mBattleArrayAttackView != null)
        {
            Destroy(mBattleArrayAttackView);
            mBattleArrayAttackView = null;
        }
        
        this.mBattleArrayAttackView = gameObject.AddComponent<BattleArrayAttackView>();
        this.mBattleArrayAttackView.mnRevengeLogSrl = nRevengeLogSrl;

        if (this.mUIBattleArrayOpFunc != null)
        {
            this.mUIBattleArrayOpFunc.MoveOut();
        }
        if (this.mUIBattleArrayMap != null)
        {
            this.mUIBattleArrayMap.Show(false);
        }
        
        this.mCurUIState = EBattleArrayUIState.UIState_AttackView;
    }

    /// <summary>
    /// Reuses an existing visit component, unlike GotoAttackView.
    /// </summary>
    protected void GotoVisitView()
    {
        if (this.mBattleArrayAttackVisit == null)
        {
            this.mBattleArrayAttackVisit = gameObject.AddComponent<BattleArrayVisitView>();
        }

        if (this.mUIBattleArrayOpFunc != null)
        {
            this.mUIBattleArrayOpFunc.MoveOut();
        }
        
        if (this.mUIBattleArrayMap != null)
        {
            this.mUIBattleArrayMap.Show(false);
        }
        
        this.mCurUIState = EBattleArrayUIState.UIState_VisitView;
    }
    
    protected override void OnAwake()
    {
        base.OnAwake();
        // The stub must be registered before any request, or acks would not reach this scene.
        this.mNetStubBattleSeason = new GameBattleSeasonStub(this);
        NetworkManager.Instance.AddStub(this.mNetStubBattleSeason);
    }

    protected override void OnSceneDestroy()
    {
        // Removes the stub and destroys any effect objects still alive, since they are separate
        // scene objects and not components of this one.
        NetworkManager.Instance.RemoveStub(this.mNetStubBattleSeason);
        if (this.mExpGoldEffect != null)
        {
            Destroy(this.mExpGoldEffect);
            this.mExpGoldEffect = null;
        }
        if (this.mFindRivalEffectObj != null)
        {
            Destroy(this.mFindRivalEffectObj);
            this.mFindRivalEffectObj = null;
        }
    }
    
    protected override void InitBackground()
    {
        this.InitBackground("GUI_ActionMap", "action_map_bg");
    }
    
    protected override void OnStart(string sBackgdSound)
    {
        // The passed sound name is ignored; the fixed "main_fight_tempo" is used.
        base.OnStart("main_fight_tempo");
        
        this.mUIBattleArrayMap = new DlgBattleArrayMap(MSceneData.Instance.mBattleArrayUserInfo, false);
        this.mUIBattleArrayMap.SetCallback(this);
        this.mUIBattleArrayOpFunc = new DlgBattleArrayOpFunc(this.mBaseInfoMgr.BarHeight);
        this.mUIBattleArrayOpFunc.SetCallback(this);
        this.mUIBattleArrayOpFunc.MoveIn();

        // On first entry, the get-property tutorial starts on the map's tutorial base. That step
        // is reported done at once, not when the tutorial finishes.
        if (!MSceneData.Instance.IsTutorialDone(ENetTutorialStep.ENetTutorial_FirstEnterBA))
        {
            this.mTutorial = gameObject.AddComponent("Tutorial1") as Tutorial1;
            this.mTutorial.Init((uint)MGameDefines.METutorialTalkId.METutorialTalk_FirstBAGetProp, (uint)MGameDefines.METutorialTalkId.METutorialTalk_FirstBAGetProp, this.mUIBattleArrayMap.GetTutorialBaseWin());
            NetworkManager.Instance.CheckTutorial((uint)ENetTutorialStep.ENetTutorial_FirstEnterBA);
            MSceneData.Instance.SetTutorialDone(ENetTutorialStep.ENetTutorial_FirstEnterBA);
        }

        // Each later tutorial starts only if none is running, so at most one of the three begins
        // here.
        if (this.mTutorial == null)
        {
            this.TryStartFirstFormationTutorial();
        }
        if (this.mTutorial == null)
        {
            TryStartFirstAttackTutorial();
        }
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        if (this.mFindRivalEffectObj != null)
        {
            // When the countdown ends, the effect is destroyed and one request is sent: revenge
            // first, then visit, then a plain search. If a wait is pending, nothing is sent, but
            // both values are still reset.
            this.mfFindRivalEffectCoundDown -= Time.deltaTime;
            if (this.mfFindRivalEffectCoundDown <= 0)
            {
                Destroy(mFindRivalEffectObj);
                this.mFindRivalEffectObj = null;
                this.mfFindRivalEffectCoundDown = 0;

                if (!this.mMigrator.IsSystemWait)
                {
                    if (this.mnRevengeLogSrl > 0)
                    {
                        NetworkManager.Instance.BARevengeReq(this.mnRevengeLogSrl);
                    }
                    else if (this.mnFindRivalVisitASN > 0)
                    {
                        NetworkManager.Instance.BAVisitReq(this.mnFindRivalVisitASN);
                    }
                    else
                    {
                        NetworkManager.Instance.BAFindRivalReq();
                    }
                    this.mMigrator.SystemWait();
                }
                this.mnRevengeLogSrl = 0;
                this.mnFindRivalVisitASN = 0;
            }
        }

        if (this.mBattleArrayFormation != null)
        {
            // A completed formation returns to the default view and then tries the attack
            // tutorial, which may now pass its gold check.
            if (this.mBattleArrayFormation.mbComplete)
            {
                this.GotoDefault();
                this.TryStartFirstAttackTutorial();
            }
        }

        if (this.mBattleArrayAttackView != null)
        {
            // After a finished attack, the fight tutorial is removed if it is still running.
            if (this.mBattleArrayAttackView.mbComplete)
            {
                this.GotoDefault();
                if (this.mTutorial != null && this.mTutorial.nStartTalkId == (uint)MGameDefines.METutorialTalkId.METutorialTalk_FirstBAFight0)
                {
                    Destroy(this.mTutorial);
                    this.mTutorial = null;
                }
            }
        }

        if (this.mBattleArrayAttackVisit != null)
        {
            if (this.mBattleArrayAttackVisit.mbComplete)
            {
                this.GotoDefault();
            }
        }

        if (this.mBattleArrayBattleReplay != null)
        {
            // Builds the result dialog from the replay data and battle log before destroying the
            // component, since SetData reads from it.
            if (this.mBattleArrayBattleReplay.mbCompleted)
            {
                mUIBABattleReplayResult = new DlgBattleArrayBattleResult(this.mBaseInfoMgr.BarHeight);
                this.mUIBABattleReplayResult.SetData(true,
                    this.mBattleArrayBattleReplay.mReplayData.BaseType,
                    this.mBattleArrayBattleReplay.mReplayData.IconGroup,
                    this.mBattleArrayBattleReplay.mReplayData.IconElement,
                    this.mBattleArrayBattleReplay.mReplayData.sAtkName,
                    this.mBattleArrayBattleReplay.GetAtkLeadCardId(), 
                    this.mBattleArrayBattleReplay.mReplayData.sDefName,
                    this.mBattleArrayBattleReplay.GetDefLeadCardId(), 
                    (this.mBattleArrayBattleReplay.mBattleLog.BattleLog.bWon > 0) ? true : false,
                    this.mBattleArrayBattleReplay.mBattleLog.nAddGMoney,
                    this.mBattleArrayBattleReplay.mBattleLog.nAddCash,
                    this.mBattleArrayBattleReplay.mBattleLog.nDeltaScore,
                    this.mBattleArrayBattleReplay.mBattleLog.nRivalDeltaScore);
                this.mUIBABattleReplayResult.SetCallback(this);
                this.mUIBABattleReplayResult.MoveIn();
                Destroy(this.mBattleArrayBattleReplay);     // should be done after completed
                this.mSoundMgr.PlaySound("quest_completed", false);
                this.mBattleArrayBattleReplay = null;
            }
        }

        // Counts down the gold effect started by BAGetBasePropertyAck and destroys it at zero.
        if (this.mfExpGoldEffectLife > 0)
        {
            this.mfExpGoldEffectLife -= Time.deltaTime;
            if (this.mfExpGoldEffectLife <= 0)
            {
                Destroy(this.mExpGoldEffect);
                this.mExpGoldEffect = null;
                this.mfExpGoldEffectLife = 0;
            }
        }
    }

    protected override bool OnDrawGUI()
    {
        // A formation view blocks all drawing here. Later draws appear on top, and a running
        // tutorial is drawn last, takes its input here, and returns true.
        GUI.depth = 8;

        if (this.mBattleArrayFormation != null)
        {
            return false;
        }

        if (this.mUIBattleArrayMap != null)
        {
            this.mUIBattleArrayMap.OnDraw();
        }
        if (this.mUIBattleArrayBase != null)
        {
            this.mUIBattleArrayBase.OnDraw();
        }

        if (this.mUIBattleLogContent != null)
        {
            this.mUIBattleLogContent.OnDraw();
        }

        if (this.mUIBattleArrayOpFunc != null)
        {
            this.mUIBattleArrayOpFunc.OnDraw();
        }
        if (this.mUIBABattleReplayResult != null)
        {
            this.mUIBABattleReplayResult.OnDraw();
        }

        if (this.mUIBARankContent != null)
        {
            this.mUIBARankContent.OnDraw();
        }

        if (this.mMsgBoxRevenge != null)
        {
            this.mMsgBoxRevenge.OnDraw();
        }

        if (this.mUIBagPanel != null)
        {
            this.mUIBagPanel.OnDraw();
        }

        if (this.mTutorial != null)
        {
            this.mTutorial.OnDrawGUI();
            this.mTutorial.OnInput();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Input goes to the first match only: revenge box, bag panel, search countdown (blocks all),
    /// base dialog, log dialog, rank dialog, formation (blocks all). Otherwise the panel, map,
    /// replay result and base all receive it.
    /// </summary>
    protected override void OnInput()
    {
        if (this.mMsgBoxRevenge != null)
        {
            this.mMsgBoxRevenge.OnInput();
            return;
        }
        
        if (this.mUIBagPanel != null)
        {
            this.mUIBagPanel.OnInput();
            return;
        }
        
        if (this.mfFindRivalEffectCoundDown > 0)
        {
            return;
        }
        if (this.mUIBattleArrayBase != null)
        {
            this.mUIBattleArrayBase.OnInput();
            return;
        }
        else if (this.mUIBattleLogContent != null)
        {
            this.mUIBattleLogContent.OnInput();
            return;
        }
        else if (this.mUIBARankContent != null)
        {
            this.mUIBARankContent.OnInput();
            return;
        }

        if (this.mBattleArrayFormation != null)
        {
            return;
        }

        if (this.mUIBattleArrayOpFunc != null)
        {
            this.mUIBattleArrayOpFunc.OnInput();
        }
        if (this.mUIBattleArrayMap != null)
        {
            this.mUIBattleArrayMap.OnInput();
        }

        if (this.mUIBABattleReplayResult != null)
        {
            this.mUIBABattleReplayResult.OnInput();
        }

        base.OnInput();
    }

}
