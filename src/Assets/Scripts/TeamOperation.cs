/*
 * Runs a team-formation editing scene. In it the player switches between quest and arena (PK)
 * formations, opens a per-card edit popup, removes or upgrades cards, and hands off to a
 * card-selection component to swap a card. OnClicked turns button names into one of two things:
 * edits to the shared exchange context in MSceneData, or formation requests to the server.
 * mWaitAckStatus records what the matching ack should do next. Each ack handler stores the
 * server's card list, resets the context, and then applies the pending mode switch or finishes the
 * scene. OnStart builds the dialogs and restores any paused edit mode, OnUpdate tears down a
 * finished card selection, and OnDrawGUI gives input to whichever popup or tutorial is on top.
 */
using UnityEngine;

public class TeamOperation : BaseSceneComponent, ICardOperationStub
{
    /// <summary>
    /// Created in OnAwake with this object as target and registered with NetworkManager, so that
    /// the *Ack methods below get called. It is unregistered in OnSceneDestroy.
    /// </summary>
    private GameCardOperationStub mNetStubCardOp;

    /// <summary>
    /// The action the next server ack should take. None means no request is outstanding, and every
    /// request path checks for None before sending.
    /// </summary>
    private enum EWaitServerStatus
    {
    	EWaitServer_None,
    	EWaitServer_ChangeToArena,
    	EWaitServer_ChangeToQuest,
    	EWaitServer_Back
    }
    /// <summary>
    /// Set when a request is sent and read by the ack handlers. Each ack handler sets it back to
    /// None at its end, whether the result succeeded or failed.
    /// </summary>
    private EWaitServerStatus mWaitAckStatus;
	/// <summary>
	/// Passed to the constructors of both team dialogs in OnStart.
	/// </summary>
	public float mVerticalMargin = 0.0f;

    /// <summary>
    /// Raised when the scene is finished. That happens either on leaving with no unsaved edits, or
    /// when a save started by leaving gets a successful ack.
    /// </summary>
    public bool mbCompleted = false;

    private MGUIWindows.DlgTeamOperationContent mUIOperateContent;
    private MGUIWindows.DlgTeamOperateFunc mUIOperateFunctions;
    /// <summary>
    /// Non-null only while the card detail popup is open. While it is open, OnDrawGUI draws nothing
    /// else.
    /// </summary>
    private MGUIWindows.DlgCardDetailMax mUICardDetailMax;
    /// <summary>
    /// Non-null only while the per-card edit popup is open. Every button from that popup, and its
    /// own close name, set it back to null.
    /// </summary>
    private MGUIWindows.DlgOperateTeamCardEdit mCardEditOps;
    /// <summary>
    /// Added by ChangeBtn and destroyed by OnUpdate once it reports mbCompleted.
    /// </summary>
    private TeamCardSelection mCardSelection;
    /// <summary>
    /// Fetched from this GameObject only while a formation tutorial step is active. It stays null
    /// otherwise, and OnDrawGUI checks it to decide who gets input.
    /// </summary>
    private Tutorial1 mTutorial;

    /// <summary>
    /// Slides both dialogs out, drops the detail popup so it is no longer drawn, and forwards the
    /// pause to an active card selection.
    /// </summary>
    public override void OnPauseHideScene()
    {
        if(mUIOperateContent!=null)
        	mUIOperateContent.MoveOut();
        if(mUIOperateFunctions!=null)
        	mUIOperateFunctions.MoveOut();
        if(mUICardDetailMax!=null)
        	mUICardDetailMax = null;
        if(mCardSelection!=null)
        	mCardSelection.PauseHideScene();
	}

	public override void OnRestoreScene()
	{
        // While a card selection is in progress, only that selection is restored. The team dialogs
        // stay hidden until OnUpdate sees the selection complete and moves them back in.
        if(mCardSelection!=null)
        	mCardSelection.RestoreScene();
       	else
       	{
	        if(mUIOperateContent!=null)
	            mUIOperateContent.MoveIn();
	        if(mUIOperateFunctions!=null)
	            mUIOperateFunctions.MoveIn();
	    }
	}

    /// <summary>
    /// With unsaved edits, sends the formation for the current mode and defers completion to the
    /// ack through EWaitServer_Back. A repeat press while any request is pending does nothing. With
    /// no edits, it finishes at once. If the mode is neither Quest nor PK, nothing is sent and
    /// nothing completes.
    /// </summary>
    protected void OnLeaveContext()
    {
        bool bDirty = MSceneData.Instance.mCardOpExchangeContext.IsDataDirty();
        if(bDirty)
        {
            if(mWaitAckStatus==EWaitServerStatus.EWaitServer_None)
            {
                CSNetBase.CardFormation formation = MSceneData.Instance.mCardOpExchangeContext.GetEditFormation();
                if(MSceneData.Instance.mCardOpExchangeContext.EditMode==ECardExchangeMode.ECardExchange_Quest)
                {
                    NetworkManager.Instance.QuestFormationUpdateReq(formation);
                    mWaitAckStatus = EWaitServerStatus.EWaitServer_Back;
                }
                else if(MSceneData.Instance.mCardOpExchangeContext.EditMode==ECardExchangeMode.ECardExchange_PK)
                {
                    NetworkManager.Instance.PKFormationUpdateReq(formation);
                    mWaitAckStatus = EWaitServerStatus.EWaitServer_Back;
                }
            }
        }
        else
        {
            mbCompleted = true;
            // Only the arena "not five cards" tutorial talk is discarded on leaving. Other
            // tutorial talks are kept.
            if(mTutorial!=null && mTutorial.nStartTalkId==(uint)MGameDefines.METutorialTalkId.METutorialTalk_PKFormation_No5Card)
            {
            	Destroy(mTutorial);
            	mTutorial = null;
            }
        }
    }

    public override bool OnClicked (string winName, long param)
    {
    	// The click sound plays for every window name, including the close names of popups.
    	mSoundMgr.PlaySound("btn_click", false);	// #sound, button clicked
        if(winName=="CardEditBtn")
        {
            // param is the slot index. The popup opens only once, so clicking again while it is
            // open is ignored.
            if(mCardEditOps==null)
            {
                mCardEditOps = new MGUIWindows.DlgOperateTeamCardEdit((int)param);
                mCardEditOps.SetCallback(this);
                // During the first-formation tutorial, the tutorial is pointed at the popup's
                // change button. OnDrawGUI then sends input to the tutorial instead of the popup.
                if(MSceneData.Instance.IsOnTutorial(ENetTutorialStep.ENetTutorial_FirstFormation))
                {
                	mTutorial = this.gameObject.GetComponent("Tutorial1") as Tutorial1;
                	if(mTutorial!=null)
                	{
                		MGUIElements.MWindow changeBtn  = mCardEditOps.mBtnChangeBtn;
                		mTutorial.NextStep(changeBtn, null, false);
                	}
                }
            }
        }
        else if(winName=="OperateTeamCardEdit")
        {
        	mCardEditOps = null;
        }
        else if(winName=="ChangeBtn")
        {
        	mCardEditOps = null;
            // Starts editing the slot given by param and hides the team dialogs. OnUpdate reverses
            // this when the selection component reports completion.
            mCardSelection = this.gameObject.AddComponent("TeamCardSelection") as TeamCardSelection;
            MSceneData.Instance.mCardOpExchangeContext.StartEdit((int)param);
            mUIOperateContent.MoveOut();
            mUIOperateFunctions.MoveOut();
        }
        else if(winName=="UpgradeBtn")
        {
        	mCardEditOps = null;
            // Saves the current edit mode so that OnStart restores it on return, instead of
            // defaulting to quest mode.
            MSceneData.Instance.mCardOpExchangeContext.mPasueEditMode = MSceneData.Instance.mCardOpExchangeContext.EditMode;
            long baseCardSrl = MSceneData.Instance.mCardOpExchangeContext.GetEditCardSrl((int)param);
            MSceneData.Instance.mCardOpCompositeContext.Start();
            ECardOpResult result = MSceneData.Instance.mCardOpCompositeContext.SetPickBase(baseCardSrl);
            // On success the scene is left through OnLeaveContext, which may save unsaved edits
            // first and finish only later, in the ack.
            if(result==ECardOpResult.ECardOp_Success)
            {
                OnLeaveContext();
            }
            else
            {
                // A failed base pick resets the composite context so that no half-started
                // operation remains, then shows the error.
                MSceneData.Instance.mCardOpCompositeContext.Reset();
                mMigrator.ShowCardOpMsgBox(result);
            }
        }
        else if(winName=="CardRemoveBtn")
        {
        	mCardEditOps = null;
            ECardOpResult result = MSceneData.Instance.mCardOpExchangeContext.RemoveCard((int)param);
            // Only a successful removal redraws the card list and team stats. A failure only shows
            // a message box.
            if(result==ECardOpResult.ECardOp_Success)
            {
                mUIOperateContent.mTeamCard.ResetCards();
                mUIOperateContent.mTeamSatus.ResetData();
            }
            else
            {
                mMigrator.ShowCardOpMsgBox(result);
            }
        }
        else if(winName=="CtrlOperateTeamCardBase")
        {
            // Here param is a card serial used as the inventory key, so an unknown serial opens
            // nothing. Opening the detail hides the base info GUI, and the "CardDetailMax" close
            // name shows it again.
            if(MSceneData.Instance.mDictCardInventory.ContainsKey(param))
            {
                mUICardDetailMax = new MGUIWindows.DlgCardDetailMax(param, MSceneData.Instance.mDictCardInventory);
                mUICardDetailMax.SetCallback(this);
                mBaseInfoMgr.mbShowGUI = false;
            }
        }
        else if(winName=="CardDetailMax")
        {
            mUICardDetailMax = null;
            mBaseInfoMgr.mbShowGUI = true;
        }
        else if(winName=="btnDetail")
        {
            mUIOperateContent.mTeamCard.ToggleDetail();
        }
        else if(winName=="btnArena")
        {
            // Acts only from quest mode. Unsaved quest edits are saved first, and the switch to PK
            // waits for QuestFormationUpdateAck. With no edits, the switch happens immediately. A
            // click in PK mode only runs the tutorial step below.
            if(MSceneData.Instance.mCardOpExchangeContext.EditMode==ECardExchangeMode.ECardExchange_Quest)
            {
                if(MSceneData.Instance.mCardOpExchangeContext.IsDataDirty())
                {
                    if(mWaitAckStatus==EWaitServerStatus.EWaitServer_None)
                    {
                        CSNetBase.CardFormation formation = MSceneData.Instance.mCardOpExchangeContext.GetEditFormation();
                        NetworkManager.Instance.QuestFormationUpdateReq(formation);
                        mWaitAckStatus = EWaitServerStatus.EWaitServer_ChangeToArena;
                    }
                }
                else
                {
                    MSceneData.Instance.mCardOpExchangeContext.SetEditMode(ECardExchangeMode.ECardExchange_PK);
                    mUIOperateFunctions.UpdateStatus();
                    mUIOperateContent.mTeamCard.ResetCards();
                    mUIOperateContent.mTeamSatus.ResetData();
                }
            }
            // Runs even when the mode switch is still waiting on the server. It moves the arena
            // tutorial on to the auto button.
            if(MSceneData.Instance.IsOnTutorial(ENetTutorialStep.ENetTutorial_FirstPKFormationEnd) && mTutorial!=null)
            {
                MGUIElements.MWindow autoBtn = mUIOperateFunctions.GetAutoBtn();
                mTutorial.NextStep(autoBtn, null, false);
            }
        }
        else if(winName=="btnQuest")
        {
            // Mirror of btnArena: acts only from PK mode, saving the PK formation before switching
            // to quest.
            if(MSceneData.Instance.mCardOpExchangeContext.EditMode==ECardExchangeMode.ECardExchange_PK)
            {
                if(MSceneData.Instance.mCardOpExchangeContext.IsDataDirty())
                {
                    if(mWaitAckStatus==EWaitServerStatus.EWaitServer_None)
                    {
                        CSNetBase.CardFormation formation = MSceneData.Instance.mCardOpExchangeContext.GetEditFormation();
                        NetworkManager.Instance.PKFormationUpdateReq(formation);
                        mWaitAckStatus = EWaitServerStatus.EWaitServer_ChangeToQuest;
                    }
                }
                else
                {
                    MSceneData.Instance.mCardOpExchangeContext.SetEditMode(ECardExchangeMode.ECardExchange_Quest);
                    mUIOperateFunctions.UpdateStatus();
                    mUIOperateContent.mTeamCard.ResetCards();
                    mUIOperateContent.mTeamSatus.ResetData();
                }
            }
        }
        else if(winName=="btnAuto")
        {
            // Asks the server to auto-build the formation for the current mode, with 1 for quest
            // and 0 for PK; this matches IsQuest in AutoFormationAck. The wait status marks that
            // the same mode should be reapplied to refresh the view.
            if(mWaitAckStatus==EWaitServerStatus.EWaitServer_None)
            {
                if(MSceneData.Instance.mCardOpExchangeContext.EditMode==ECardExchangeMode.ECardExchange_Quest)
                {
                    NetworkManager.Instance.AutoFormationReq(1);
                    mWaitAckStatus = EWaitServerStatus.EWaitServer_ChangeToQuest;
                }
                else if(MSceneData.Instance.mCardOpExchangeContext.EditMode==ECardExchangeMode.ECardExchange_PK)
                {
                    NetworkManager.Instance.AutoFormationReq(0);
                    mWaitAckStatus = EWaitServerStatus.EWaitServer_ChangeToArena;
                }
            }
        }
        else if(winName=="btnBack")
        {
            OnLeaveContext();
        }

        return base.OnClicked (winName, param);
    }

    /// <summary>
    /// nResult 0 means success. In that case the server's card serials become the account's quest
    /// formation and the context is reset. A pending ChangeToArena then switches to PK, while a
    /// pending Back finishes the scene and the first-formation tutorial. Any other result is shown
    /// as a network error, and the player stays in place and can retry.
    /// </summary>
    public void QuestFormationUpdateAck(int nResult, CSNetBase.CardFormation formation)
    {
        if(nResult==0)
        {
            MSceneData.Instance.mAccountData.FormationCardSrls = formation.CardSrls;
            MSceneData.Instance.mCardOpExchangeContext.Reset();

            if(mWaitAckStatus==EWaitServerStatus.EWaitServer_ChangeToArena)
            {
                MSceneData.Instance.mCardOpExchangeContext.SetEditMode(ECardExchangeMode.ECardExchange_PK);
                mUIOperateFunctions.UpdateStatus();
                mUIOperateContent.mTeamCard.ResetCards();
                mUIOperateContent.mTeamSatus.ResetData();
            }
            else if(mWaitAckStatus==EWaitServerStatus.EWaitServer_Back)
            {
            	if( mTutorial!=null && MSceneData.Instance.IsOnTutorial(ENetTutorialStep.ENetTutorial_FirstFormation) )
            		MSceneData.Instance.SetTutorialDone(ENetTutorialStep.ENetTutorial_FirstFormation);
                mbCompleted = true;
                
            }
        }
        else
        {
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
        // Clearing the status on both outcomes lets the next request through the None checks.
        mWaitAckStatus = EWaitServerStatus.EWaitServer_None;
    }
    /// <summary>
    /// Same flow as the quest ack, but it stores the PK formation, honours ChangeToQuest, and has
    /// no tutorial step.
    /// </summary>
    public void PKFormationUpdateAck(int nResult, CSNetBase.CardFormation pkformation)
    {
        if(nResult==0)
        {
            MSceneData.Instance.mAccountData.PKFormationCardSrls = pkformation.CardSrls;
            MSceneData.Instance.mCardOpExchangeContext.Reset();

            if(mWaitAckStatus==EWaitServerStatus.EWaitServer_ChangeToQuest)
            {
                MSceneData.Instance.mCardOpExchangeContext.SetEditMode(ECardExchangeMode.ECardExchange_Quest);
                mUIOperateFunctions.UpdateStatus();
                mUIOperateContent.mTeamCard.ResetCards();
                mUIOperateContent.mTeamSatus.ResetData();
            }
            else if(mWaitAckStatus==EWaitServerStatus.EWaitServer_Back)
            {
                mbCompleted = true;
            }
        }
        else
        {
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }

        mWaitAckStatus = EWaitServerStatus.EWaitServer_None;
    }
    public void AutoFormationAck(int nResult, byte IsQuest, CSNetBase.CardFormation formation)
    {
        if(nResult==0)
        {
            // IsQuest selects which stored formation is replaced. The pending status from btnAuto
            // only reapplies the same mode so that the lists refresh.
            if(IsQuest>0)
            {
                MSceneData.Instance.mAccountData.FormationCardSrls = formation.CardSrls;
                MSceneData.Instance.mCardOpExchangeContext.Reset();
                
                if(mWaitAckStatus==EWaitServerStatus.EWaitServer_ChangeToQuest)
                {
                    MSceneData.Instance.mCardOpExchangeContext.SetEditMode(ECardExchangeMode.ECardExchange_Quest);
                    mUIOperateFunctions.UpdateStatus();
                    mUIOperateContent.mTeamCard.ResetCards();
                    mUIOperateContent.mTeamSatus.ResetData();
                }
            }
            else
            {
                MSceneData.Instance.mAccountData.PKFormationCardSrls = formation.CardSrls;
                MSceneData.Instance.mCardOpExchangeContext.Reset();
                
                if(mWaitAckStatus==EWaitServerStatus.EWaitServer_ChangeToArena)
                {
                    MSceneData.Instance.mCardOpExchangeContext.SetEditMode(ECardExchangeMode.ECardExchange_PK);
                    mUIOperateFunctions.UpdateStatus();
                    mUIOperateContent.mTeamCard.ResetCards();
                    mUIOperateContent.mTeamSatus.ResetData();
                }
                // The arena tutorial restarts on the confirm button. With enough cards for PK it
                // uses talk ids 0. Otherwise it uses the "not five cards" talk, which
                // OnLeaveContext destroys if the player leaves with no unsaved edits.
                if(MSceneData.Instance.IsOnTutorial(ENetTutorialStep.ENetTutorial_FirstPKFormationEnd) && mTutorial!=null)
                {
                    if(MSceneData.Instance.TeamHasEnoughCardForPK())
                    {
                        MGUIElements.MWindow okBtn = mUIOperateFunctions.GetConfirmBtn();
                        mTutorial.Init(0,0, okBtn, null, false);
                        mTutorial.ReStart();
                    }
                    else
                    {
                        MGUIElements.MWindow addsBtn = mUIOperateFunctions.GetConfirmBtn();
                        mTutorial.Init((uint)MGameDefines.METutorialTalkId.METutorialTalk_PKFormation_No5Card, (uint)MGameDefines.METutorialTalkId.METutorialTalk_PKFormation_No5Card, addsBtn, null, false);
                        mTutorial.ReStart();
                    }
                }
            }
            // Completion is applied here only if the pending status was Back, whichever formation
            // the ack replaced.
            if(mWaitAckStatus==EWaitServerStatus.EWaitServer_Back)
            {
                mbCompleted = true;
            }
        }
        else
        {
            mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
        }
        mWaitAckStatus = EWaitServerStatus.EWaitServer_None;
    }

    public void CardEnhanceAck(int nResult, CSNetBase.CardInfo cardEnhanced, CSNetBase.CardEnhanceProcess enhanceProcess)
    {
    }
    public void CardUpgradeAck(int nResult, CSNetBase.CardUpgradeResult upgradeRet)
    {
    }

    public void CardSkillUpdateAck(int nResult, long nCardSrl, uint nForgetSkill, uint nReplaceSkill)
    {
        
    }

    /// <summary>
    /// Registers the network stub at awake, so that acks can reach this object before OnStart.
    /// </summary>
    protected override void OnAwake ()
    {
        base.OnAwake ();
        mNetStubCardOp = new GameCardOperationStub(this);
        NetworkManager.Instance.AddStub(mNetStubCardOp);
    }

    /// <summary>
    /// Resets the shared exchange context so that edit state does not carry into the next scene. It
    /// also destroys any card selection and unregisters the stub, so no ack reaches a destroyed
    /// scene.
    /// </summary>
    protected override void OnSceneDestroy ()
    {
        base.OnSceneDestroy ();
        MSceneData.Instance.mCardOpExchangeContext.Reset();
        if(mCardSelection!=null)
        {
            Destroy(mCardSelection);
            mCardSelection = null;
        }
        NetworkManager.Instance.RemoveStub(mNetStubCardOp);
    }

    /// <summary>
    /// Resets the context and chooses the mode. Quest is the default, unless UpgradeBtn left a
    /// paused mode, which is used once and then cleared. The tutorial then points at slot 1's
    /// change button (first formation) or at the arena button (arena formation step).
    /// </summary>
    protected override void OnStart ()
    {
        base.OnStart ();

        MSceneData.Instance.mCardOpExchangeContext.Reset();
        ECardExchangeMode mode = ECardExchangeMode.ECardExchange_Quest;
        if(MSceneData.Instance.mCardOpExchangeContext.mPasueEditMode!=ECardExchangeMode.ECardExchange_None)
        {
            mode = MSceneData.Instance.mCardOpExchangeContext.mPasueEditMode;
            MSceneData.Instance.mCardOpExchangeContext.mPasueEditMode = ECardExchangeMode.ECardExchange_None;
        }
        MSceneData.Instance.mCardOpExchangeContext.SetEditMode(mode);
	

        mUIOperateFunctions = new MGUIWindows.DlgTeamOperateFunc(mVerticalMargin);
        mUIOperateFunctions.SetCallback(this);
        mUIOperateFunctions.MoveIn();
        mUIOperateFunctions.UpdateStatus();
        // Built after the functions dialog because its layout takes that dialog's width.
        mUIOperateContent = new MGUIWindows.DlgTeamOperationContent(mVerticalMargin, mUIOperateFunctions.mRect.width);
        mUIOperateContent.SetCallback(this);
        mUIOperateContent.mTeamCard.ResetCards();
        mUIOperateContent.mTeamSatus.ResetData();

        if(MSceneData.Instance.IsOnTutorial(ENetTutorialStep.ENetTutorial_FirstFormation))
        {
        	mTutorial = this.gameObject.GetComponent("Tutorial1") as Tutorial1;
        	if(mTutorial!=null)
        	{
        		MGUIElements.MWindow slot1 = mUIOperateContent.GetChangeFormationBtn(1);
        		mTutorial.NextStep(slot1, null, false);
        	}
        }
        else if(MSceneData.Instance.IsOnTutorial(ENetTutorialStep.ENetTutorial_FirstPKFormationEnd))
        {
        	mTutorial = this.gameObject.GetComponent("Tutorial1") as Tutorial1;
        	if(mTutorial!=null)
        	{
                MGUIElements.MWindow arenaBtn = mUIOperateFunctions.GetArenaBtn();
                mTutorial.NextStep(arenaBtn, null, false);
        	}
        }
        
    }

    /// <summary>
    /// Polls the card selection for completion. When it completes, the selection is destroyed, the
    /// slot edit is ended in the context, the lists refresh and both dialogs slide back in. The
    /// tutorial then moves to the confirm button, and image resources are purged.
    /// </summary>
    protected override void OnUpdate ()
    {
        base.OnUpdate ();
        if(mCardSelection!=null && mCardSelection.mbCompleted)
        {
            Destroy(mCardSelection);
            mCardSelection = null;
            MSceneData.Instance.mCardOpExchangeContext.EndEdit();
            mUIOperateContent.mTeamCard.ResetCards();
            mUIOperateContent.mTeamSatus.ResetData();
            mUIOperateContent.MoveIn();
            mUIOperateFunctions.MoveIn();
            mUIOperateFunctions.UpdateStatus();
            if(this.mTutorial!=null)
            {
                mTutorial.NextStep(mUIOperateFunctions.GetConfirmBtn(), null, false);
            }

            mMigrator.PurgeImgRes();
        }
    }

    /// <summary>
    /// Drawing has a priority order. The detail popup draws alone and takes input. Otherwise both
    /// dialogs are drawn, with the edit popup on top. While that popup is open, an active tutorial
    /// takes its input in place of the popup. Returning true skips the base drawing.
    /// </summary>
    protected override bool OnDrawGUI ()
    {
        // Unity draws lower GUI.depth values on top of higher ones across OnGUI scripts, so this
        // value sets how this scene layers against other GUI.
        GUI.depth = 8;

        if(mUICardDetailMax!=null)
        {
            mUICardDetailMax.OnDraw();
            mUICardDetailMax.OnInput();
            return true;
        }
        
        if(mUIOperateFunctions!=null)
            mUIOperateFunctions.OnDraw();

        if(mUIOperateContent!=null)
            mUIOperateContent.OnDraw();

        if(mCardEditOps!=null)
        {
            mCardEditOps.OnDraw();
            if(this.mTutorial!=null)
            {
                mTutorial.OnDrawGUI();
                mTutorial.OnInput();
            }
            else
            {
                mCardEditOps.OnInput();
            }
            
            return true;
        }

        if(this.mTutorial!=null)
        {
            mTutorial.OnDrawGUI();
            mTutorial.OnInput();
            return true;
        }

        return base.OnDrawGUI ();
    }

    /// <summary>
    /// Forwards input to both team dialogs, then to the base class. OnDrawGUI handles input for the
    /// popups and the tutorial.
    /// </summary>
    protected override void OnInput ()
    {
        if(mUIOperateFunctions!=null)
            mUIOperateFunctions.OnInput();
        if(mUIOperateContent!=null)
            mUIOperateContent.OnInput();
        base.OnInput ();
    }
}
