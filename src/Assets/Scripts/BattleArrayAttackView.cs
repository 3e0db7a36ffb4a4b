/*
 * Runs the attack screen, where the player views a rival's bases, rerolls or leaves the rival, and
 * launches attacks. OnClicked turns button names into dialogs and network requests. OnBAAttackAck
 * and the per-frame OnUpdate then move the flow on by polling child components (battle, team and
 * composite operations, tutorial) for completion. A dialog field that is not null is drawn in
 * OnDrawGUI, and for modal dialogs it is also the only receiver of input in OnInput. While the
 * find-rival countdown runs, all input is blocked; when it ends, the view is either marked
 * complete or a new rival is requested.
 */
using UnityEngine;
using MGUIWindows;
using MGUIElements;
using CSNetBase;

public class BattleArrayAttackView : BaseSceneComponent
{
	// variables
	DlgBattleArrayMap mUIBARivalMap;
	DlgBAttackOpFunc mUIBAttackOpFunc;
	DlgBACardFormationView mUIBACardFormationView;
	DlgBattleArrayBattleResult mUIBABattleResult;
	DlgBAStartAttack mUIBAStartAttack;
	DlgCardDetailMax mUICardDetailMax;
	/// <summary>
	/// Set when the back-out effect finishes; this class only writes it.
	/// </summary>
	public bool mbComplete = false;
	/// <summary>
	/// Must be set before OnStart, where any positive value is passed to DlgBAttackOpFunc as true.
	/// </summary>
	public long mnRevengeLogSrl = 0;
	
	
	// battle data
	protected BattleArrayBattle mBattleArrayBattle = null;
	/// <summary>
	/// Kept after the battle component is destroyed, so OnUpdate can build the result window and
	/// closing that window can send the end request with its base serial.
	/// </summary>
	protected BattleArrayBattleLog mRecentBattleLog = null;
	
	// effect var
	float mfFindRivalEffectCoundDown = 0f;
	GameObject mFindRivalEffectObj = null;
	
	// internal var
	bool mbPendingBack = false;
	
	// view operation
	TeamOperation mTeamOperation = null;
	CompositeOperation mCompositeOperation = null;
	
	// tutorial
	Tutorial1 mTutorial = null;
	
	/// <summary>
	/// Clearing the dialog references closes them, because OnDrawGUI and OnInput only act on fields
	/// that are not null; OnRestoreScene brings back only the map and the op bar, not these
	/// dialogs.
	/// </summary>
	public override void OnPauseHideScene ()
	{
		if (mUIBARivalMap != null) mUIBARivalMap.Show(false);
		if (mUIBAttackOpFunc != null) mUIBAttackOpFunc.MoveOut();
		
		mUIBACardFormationView = null;
		mUIBABattleResult = null;
		mUIBAStartAttack = null;
		mUICardDetailMax = null;
	}
	
	public override void OnRestoreScene ()
	{
		if (mUIBARivalMap != null) mUIBARivalMap.Show(true);
		if (mUIBAttackOpFunc != null) mUIBAttackOpFunc.MoveIn();
	}
	
	/// <summary>
	/// True from the attack ack until OnUpdate sees the battle component complete.
	/// </summary>
	public bool IsFighting()
	{
		return mBattleArrayBattle != null;
	}
	
	public override bool OnClicked (string winName, long param)
	{
		mSoundMgr.PlaySound("btn_click", false);
		
		if (winName == "btnBAAttackBack") {
			// find rival effect
			float offsetZ = -3f;
			Vector3 pos = new Vector3(Screen.width / 2, Screen.height / 2, offsetZ);
			mFindRivalEffectObj = Instantiate(Resources.Load("Effect/BAFindRivalEffect"), pos, Quaternion.identity) as GameObject;
			// Leaving waits 3 seconds, while a new rival waits 6 seconds below; the un-rival
			// request is sent at once while the effect plays.
			mfFindRivalEffectCoundDown = 3f;
			
			// hide unnecessary elements
			if (mUIBARivalMap != null) mUIBARivalMap.Show(false);
			if (mUIBAttackOpFunc != null) mUIBAttackOpFunc.MoveOut();
			
			mbPendingBack = true;
			
			// send un-rival packet
			NetworkManager.Instance.BAUnrivalReq();
		}
		else if (winName == "btnBAAttackNext") {
			// find rival effect
			float offsetZ = -3f;
			Vector3 pos = new Vector3(Screen.width / 2, Screen.height / 2, offsetZ);
			mFindRivalEffectObj = Instantiate(Resources.Load("Effect/BAFindRivalEffect"), pos, Quaternion.identity) as GameObject;
			// No request is sent here; OnUpdate sends the find-rival request when this countdown
			// reaches zero.
			mfFindRivalEffectCoundDown = 6f;
			
			// hide ui elements
			OnPauseHideScene();
		}
		else if (winName == "btnBAAttackViewFormation") {
			mUIBACardFormationView = new DlgBACardFormationView(mBaseInfoMgr.BarHeight);
			mUIBACardFormationView.SetItem(MSceneData.Instance.mBattleArrayRivalUserInfo);
			mUIBACardFormationView.SetCallback(this);
			mUIBACardFormationView.MoveIn();
			
			if (mUIBARivalMap != null) mUIBARivalMap.Show(false);
		}
		else if (winName == "BattleArrayCardFormationAll") {
			mUIBACardFormationView = null;
			
			if (mUIBARivalMap != null) mUIBARivalMap.Show(true);
		}
		else if (winName == "BattleArrayMapIcon") {
			// param is the serial of the clicked base; a shielded base shows the shield error
			// instead of the start dialog.
			if (MSceneData.Instance.IsBaseOnShield(param, MSceneData.Instance.mBattleArrayRivalUserInfo)) {
				mMigrator.ShowNetErrorMsgBox(ENetAckResult.ENetAck_BattleArray_OnShield);
			}
			else {
				mUIBAStartAttack = new MGUIWindows.DlgBAStartAttack(mSoundMgr, MSceneData.Instance.mBattleArrayRivalUserInfo, param, mBaseInfoMgr.BarHeight);
				mUIBAStartAttack.SetCallback(this);
				mUIBAStartAttack.MoveIn();
			}
		}
		else if (winName == "StartFight") {
			// The request is sent only when no reply is pending, but the dialog is dropped either
			// way, so a click during a wait simply closes it.
			if (mMigrator.IsSystemWait == false &&
				mUIBAStartAttack != null) {
				NetworkManager.Instance.BAAttackReq(mUIBAStartAttack.BaseSrl);
				mMigrator.SystemWait();
			}
			
			mUIBAStartAttack = null;
		}
		else if (winName == "BackFormation") {
			if (mTeamOperation == null) {
				OnPauseHideScene();
	
				// The null guard keeps a single TeamOperation; the scene is hidden first so its
				// dialogs stop drawing underneath.
				mTeamOperation = gameObject.AddComponent("TeamOperation") as TeamOperation;
				mTeamOperation.mVerticalMargin = mBaseInfoMgr.BarHeight;		
			}
			
			// Consumes the IMGUI event and returns without calling base.OnClicked, unlike every
			// other branch.
			Event.current.Use();
			return true;
		}
		else if (winName == "BattleArrayStartAttack") {
			mUIBAStartAttack = null;
		}
		else if (winName == "BattleArrayBattleResult") {
			mUIBABattleResult = null;
			
			if (mMigrator.IsSystemWait == false) {
				
				// Tells the server the battle just viewed is over, using the base serial from the
				// stored log.
				NetworkManager.Instance.BAAttackEndReq(mRecentBattleLog.nBaseSrl);
				mMigrator.SystemWait();
			}
			
			mRecentBattleLog = null;
		}
		else if (winName == "CtrlBABaseCard") {
			if (MSceneData.Instance.mDictBACardInventory.ContainsKey(param)) {
				mUICardDetailMax = new DlgCardDetailMax(param, MSceneData.Instance.mDictBACardInventory);
			}
			
			// If a serial is in both inventories, this second check wins and the rival's
			// dictionary is used.
			if (MSceneData.Instance.mRivalCardBAInven.ContainsKey(param)) {
				mUICardDetailMax = new DlgCardDetailMax(param, MSceneData.Instance.mRivalCardBAInven);
			}
			
			if (mUICardDetailMax != null) {
				mUICardDetailMax.SetCallback(this);
				// The base info GUI stays hidden while the detail window is open and is shown
				// again when it closes below.
				mBaseInfoMgr.mbShowGUI = false;
			}
		}
		else if (winName == "CardDetailMax") {
			mUICardDetailMax = null;
			mBaseInfoMgr.mbShowGUI = true;
		}
		
		return base.OnClicked (winName, param);
	}
	
	public void OnBAAttackAck(BattleArrayBattleLog baBattleLog)
	{
		// A repeated ack while a battle is running is ignored.
		if (mBattleArrayBattle == null) {
			mBattleArrayBattle = base.gameObject.AddComponent<BattleArrayBattle>();
			mBattleArrayBattle.mBattleLog = baBattleLog;
			mBattleArrayBattle.msRivalName = MSceneData.Instance.mBattleArrayRivalUserInfo.UserName;
			
			mRecentBattleLog = baBattleLog;
			
			// screen off
			mUIBARivalMap.Show(false);
			mUIBAttackOpFunc.MoveOut();
		}
	}
	
	protected override void OnSceneDestroy ()
	{
		base.OnSceneDestroy();
	}
	
	protected override void OnStart ()
	{
		base.OnStart ();
		
		mUIBARivalMap = new DlgBattleArrayMap(MSceneData.Instance.mBattleArrayRivalUserInfo, true);
		mUIBARivalMap.SetCallback(this);
		
		mUIBAttackOpFunc = new DlgBAttackOpFunc(mBaseInfoMgr.BarHeight, mnRevengeLogSrl > 0);
		mUIBAttackOpFunc.SetCallback(this);
		mUIBAttackOpFunc.MoveIn();
		
		// base attack tutorial
		if (MSceneData.Instance.IsTutorialDone(ENetTutorialStep.ENetTutorial_FirstBAAttack) == false) {
			mTutorial = gameObject.GetComponent("Tutorial1") as Tutorial1;
			// The tutorial is advanced only when it was started for the first base fight.
			if (mTutorial != null && mTutorial.nStartTalkId == (uint)MGameDefines.METutorialTalkId.METutorialTalk_FirstBAFight0) {
				mTutorial.NextStep(null, null, false);
			}	
		}
	}
	
	protected override void OnUpdate ()
	{
		base.OnUpdate();
		
		// tutorial end
		if (mTutorial != null && mTutorial.nStartTalkId == (uint)MGameDefines.METutorialTalkId.METutorialTalk_FirstBAFight0 && mTutorial.IsEnd() == true) {
			// tutorial destory
			Destroy(mTutorial);
			mTutorial = null;
			// The server is told the step is done, and it is also marked done locally.
			NetworkManager.Instance.CheckTutorial((uint)ENetTutorialStep.ENetTutorial_FirstBAAttack);
			MSceneData.Instance.SetTutorialDone(ENetTutorialStep.ENetTutorial_FirstBAAttack);
		}
		
		// find rival effect check
		if (mFindRivalEffectObj != null) {
			mfFindRivalEffectCoundDown -= Time.deltaTime;
			if (mfFindRivalEffectCoundDown <= 0f) {
				Destroy(mFindRivalEffectObj);
				mFindRivalEffectObj = null;
				mfFindRivalEffectCoundDown = 0f;
				
				if (mbPendingBack == true) {
					mbComplete = true;
				}
				else {
					// If a reply is still pending when the countdown ends, no request is sent and
					// the effect does not restart.
					if (mMigrator.IsSystemWait == false) {
						// send random rival packet
						NetworkManager.Instance.BAFindRivalReq();
						mMigrator.SystemWait();
					}
				}
			}
		}
		
		// battle check
		if (mBattleArrayBattle != null && mBattleArrayBattle.mbCompleted == true) {
			Destroy(mBattleArrayBattle);
			mBattleArrayBattle = null;
			
			// battle result window
			mUIBABattleResult = new DlgBattleArrayBattleResult(mBaseInfoMgr.BarHeight);
			
			uint selfCardID = MSceneData.Instance.GetLeadCardID();
			uint rivalCardID = 0;
			
			// Stays an empty default if no rival base matches the log's serial, so the result
			// window still receives values.
			CSNetBase.BattleArrayBaseInfo rivalBaseInfo = new CSNetBase.BattleArrayBaseInfo();
			
			foreach (CSNetBase.BattleArrayBaseInfo baseInfo in MSceneData.Instance.mBattleArrayRivalUserInfo.lBaseInfo) {
				if (baseInfo.nSrl == mRecentBattleLog.nBaseSrl) {
					rivalBaseInfo = baseInfo;
					
					// The rival card shown is the first card of the defending formation;
					// rivalCardID stays 0 when the formation is empty or the card is unknown.
					if (baseInfo.lDefFormation.Count > 0) {
						CSNetBase.CardInfo rivalCard = MSceneData.Instance.GetBARivalCardInfo(baseInfo.lDefFormation[0]);
						if (rivalCard != null) 
							rivalCardID = rivalCard.nCardID;
					}
					
					break;
				}
			}
			
			// The win flag is true when bWon is above zero; gold, cash and both score deltas come
			// straight from the log.
			mUIBABattleResult.SetData(false,
									  rivalBaseInfo.BaseType,
									  rivalBaseInfo.IconGroup,
									  rivalBaseInfo.IconElement,
									  MSceneData.Instance.mBattleArrayUserInfo.UserName,
									  selfCardID, 
									  MSceneData.Instance.mBattleArrayRivalUserInfo.UserName, 
									  rivalCardID, 
									  mRecentBattleLog.BattleLog.bWon > 0,
									  mRecentBattleLog.nAddGMoney,
									  mRecentBattleLog.nAddCash,
									  mRecentBattleLog.nDeltaScore,
									  mRecentBattleLog.nRivalDeltaScore);
			mUIBABattleResult.SetCallback(this);
			mUIBABattleResult.MoveIn();
			
			mSoundMgr.PlaySound("quest_completed", false);
		}
		
		// team operation check
		if (mTeamOperation != null &&
			mTeamOperation.mbCompleted == true) {
			Destroy(mTeamOperation);
			mTeamOperation = null;
			
			mMigrator.PurgeImgRes();
			
			// When an exchange is paused and composite is picking a base, the composite operation
			// takes over from team editing instead of the scene being restored.
			if (MSceneData.Instance.mCardOpExchangeContext.mPasueEditMode != ECardExchangeMode.ECardExchange_None &&
				MSceneData.Instance.mCardOpCompositeContext.EditMode == ECardCompositeMode.ECardComposite_PickBase) {
				// card composite
				mCompositeOperation = gameObject.AddComponent("CompositeOperation") as CompositeOperation;
				mCompositeOperation.mVerticalMargin = mBaseInfoMgr.BarHeight;		
			}
			else {
				OnRestoreScene();
			}		
		}
		
		// card composite operation check
		if  (mCompositeOperation != null && mCompositeOperation.mbCompleted == true) {
			Destroy(mCompositeOperation);
			mCompositeOperation = null;
			
			mMigrator.PurgeImgRes();
			
			// On return from composite, the paused exchange resumes in a new TeamOperation;
			// otherwise only an error is logged, neither operation stays active, and the scene is
			// not restored here.
			if (MSceneData.Instance.mCardOpExchangeContext.mPasueEditMode != ECardExchangeMode.ECardExchange_None) {
				mTeamOperation = gameObject.AddComponent("TeamOperation") as TeamOperation;
				mTeamOperation.mVerticalMargin = mBaseInfoMgr.BarHeight;		
			}
			else {
				Debug.LogError("battle card composite hasn't paused");
			}
		}
	}
	
	protected override bool OnDrawGUI ()
	{
		GUI.depth = 8;
		
		// Dialogs drawn later in this sequence appear over earlier ones.
		if (mUIBARivalMap != null) {
			mUIBARivalMap.OnDraw();
		}
		
		if (mUIBAttackOpFunc != null) {
			mUIBAttackOpFunc.OnDraw();
		}
		
		if (mUIBACardFormationView != null) {
			mUIBACardFormationView.OnDraw();
		}
		
		if (mUIBABattleResult != null) {
			mUIBABattleResult.OnDraw();
		}
		
		if (mUIBAStartAttack != null) {
			mUIBAStartAttack.OnDraw();
		}
		
		if (mUICardDetailMax != null) {
			mUICardDetailMax.OnDraw();
		}
		
		bool baseDrawn = base.OnDrawGUI();
		
		// A tutorial draws last and takes its own input during the draw pass, and the method then
		// reports true whatever the base returned.
		if (mTutorial != null) {
			mTutorial.OnDrawGUI();
			mTutorial.OnInput();	
			return true;
		}
		
		return baseDrawn;
	}
	
	protected override void OnInput ()
	{
		if (mfFindRivalEffectCoundDown > 0f) {
			return;
		}
		
		// Modal dialogs are checked in priority order, and each returns before base.OnInput; only
		// when none is open do the map, the op bar and the result window all get input.
		if (mUICardDetailMax != null) {
			mUICardDetailMax.OnInput();
			return;
		}
		else if (mUIBACardFormationView != null) {
			mUIBACardFormationView.OnInput();
			return;
		}
		else if (mUIBAStartAttack != null) {
			mUIBAStartAttack.OnInput();
			return;
		}
		else {
			if (mUIBARivalMap != null) { 
				mUIBARivalMap.OnInput();
			}
			
			if (mUIBAttackOpFunc != null) {
				mUIBAttackOpFunc.OnInput();
			}
			
			if (mUIBABattleResult != null) {
				mUIBABattleResult.OnInput();
			}
		}
		
		base.OnInput();
	}

}
