/*
 * Drives the game's main menu scene, showing the left menu, the main content view and, on entry,
 * the daily reward panel or start-of-game notices. Every button press arrives in OnClicked as a
 * window name plus a numeric param, and is turned into a dialog change, a scene migration or a
 * network request. Requests are sent only when mMigrator is not already waiting; the call then
 * marks it as waiting, and the matching Ack method here calls SystemDone and opens the result
 * panel or an error box. A dialog is open exactly while its field is non-null, so closing one
 * means setting its field to null, and OnDrawGUI and OnInput decide each frame which of them are
 * drawn and receive input. Two network stubs are registered on awake and removed on scene destroy,
 * which is how the Ack methods get called.
 */
using UnityEngine;
using System;

/// <summary>
/// Implements both stub interfaces so the two stubs built in OnAwake can pass their network replies
/// back to this scene; the formation, enhance and upgrade replies are accepted but ignored here.
/// </summary>
public class CardMainSceneController : MainFunctionScene, ICardOperationStub, IEtcModuleStub
{
	/// <summary>
	/// Created in OnAwake with this scene as target, added to NetworkManager there, and removed
	/// again in OnSceneDestroy.
	/// </summary>
	GameEtcModuleStub mNetStubEtcModule;
	GameCardOperationStub mNetStubCardOp;
	/// <summary>
	/// Each dialog field below is null when that dialog is closed; nulling the field is the only
	/// step needed to close it.
	/// </summary>
	private MGUIWindows.DlgMainContent mUIMainContent = null;
	private MGUIWindows.DlgCardDetailMax mUICardDetailMax = null;
	private MGUIWindows.DlgDailyRewardPanel mUIDailyRewardPanel = null;
	private MGUIWindows.DlgMainMenuLeft mUIMenuLeft = null;
	private MGUIWindows.DlgDaliyEventPanel mUIDaliyEventPanel = null;
	private MGUIWindows.DlgAccomplishmentPanel mUIAccomplishmentPanel = null;
	private MGUIWindows.DlgCreateAccount mUICreateAccount = null;
	private MGUIWindows.DlgBackToEtc mUIBackToEtc = null;
	/// <summary>
	/// While set, OnClicked hands every click to this modal and OnInput withholds input from the
	/// main content and base scene.
	/// </summary>
	private MGUIWindows.DlgCardSkillUpdate mUISkillUpdateModal = null;

	// shake animation
	protected bool mbShakeCamera;
	/// <summary>
	/// Camera position the shake offsets are added to, and the position restored when the shake
	/// ends.
	/// </summary>
	protected Vector3 mCameraOriginalPos = Vector3.zero;
	/// <summary>
	/// Subtracted from mShakeIntensity once per OnUpdate; with the start values 50 and 6 the shake
	/// lasts 9 frames (50 - 6*9 = -4).
	/// </summary>
	protected float mShakeDecay;
	protected float mShakeIntensity;

	/// <summary>
	/// Set in OnAwake only when the matching platform is active; on other platforms these stay
	/// null.
	/// </summary>
	QihooGameSDK mQihooGameSDK = null;
	UCCallbackMessage mUCCallbackMessage = null;

	/// <summary>
	/// Starts a camera shake that OnUpdate plays out; does nothing when there is no main camera, so
	/// OnUpdate never moves a missing camera.
	/// </summary>
	protected void DoShakeCamera()
	{
		if (Camera.main != null)
		{
			mCameraOriginalPos = Camera.main.transform.position;
			mbShakeCamera = true;
			mShakeIntensity = 50.0f;
			mShakeDecay = 6.0f;
		}
	}

	// for pause system
	public override void OnPauseHideScene()
	{
		if (mUIMainContent != null)
		{
			mUIMainContent.Show (false);
		}
		if (mUICardDetailMax != null)
		{
			mUICardDetailMax = null;
		}
		if (mUIDailyRewardPanel != null)
		{
			RenderSettings.ambientLight = Color.white;
			mUIDailyRewardPanel = null;
		}
		if (mUICreateAccount != null)
		{
			mUICreateAccount = null;
		}
		if (mUIBackToEtc != null)
		{
			mUIBackToEtc = null;
		}
		if (mUIDaliyEventPanel != null)
		{
			mUIDaliyEventPanel = null;
		}
		if (mUIMenuLeft != null)
		{
			mUIMenuLeft.MoveOut();
		}
		if (mUIAccomplishmentPanel != null)
		{
			mUIAccomplishmentPanel = null;
		}
		base.OnPauseHideScene();
	}
	
	// for pause system
	public override void OnRestoreScene()
	{
		if (mUIMainContent != null)
		{
			mUIMainContent.Show (true);
		}
		if (mUIMenuLeft != null)
		{
			mUIMenuLeft.MoveIn();
		}
		base.OnRestoreScene();
	}

	/// <summary>
	/// Returns true when the click was fully handled here; otherwise the click is also passed to
	/// the base scene. The skill update modal takes priority: while it is open every click is
	/// handled by it and closes it, and while a card still needs a skill update, any click opens
	/// that modal instead of doing what the button says.
	/// </summary>
	public override bool OnClicked(string winName, long param)
	{
		// play sound
		mSoundMgr.PlaySound("btn_click");
		
		if (mUISkillUpdateModal != null)
		{
			uint nForgetSkill = 0;
			long nCardSrl = 0;
			// A result of 0 means no replacement skill was chosen, so the modal closes without a
			// request; a positive result sends the update unless a request is already pending.
			uint nReplaceSkill = mUISkillUpdateModal.OnClickedParam (winName, ref nForgetSkill, ref nCardSrl);
			if (nReplaceSkill > 0 && mMigrator.IsSystemWait == false)
			{
				mMigrator.SystemWait();
				NetworkManager.Instance.CardSkillUpdateReq (nCardSrl, nReplaceSkill, nForgetSkill);
			}
			mUISkillUpdateModal = null;
			return true;
		}
		else
		{
			// Reached only with no modal open. If a card is waiting for a skill change, the modal
			// opens and the click is consumed, so normal buttons stay blocked until each such card
			// is dealt with.
			CSNetBase.CardInfo needUpdateCardInfo = MSceneData.Instance.GetNeedUpdateSkillCard ();
			if (needUpdateCardInfo != null)
			{
				mUISkillUpdateModal = new MGUIWindows.DlgCardSkillUpdate ();
				mUISkillUpdateModal.SetData (needUpdateCardInfo);
				mUISkillUpdateModal.SetCallback (this);
				return true;
			}
		}

		if (winName == "btn_setting")
		{
			mUIBackToEtc = new MGUIWindows.DlgBackToEtc();
			mUIBackToEtc.SetCallback(this);
		}
		else if (winName == "btn_accomplish")
		{
			// Standard request pattern: skip if a request is outstanding, otherwise send and enter
			// the wait state that AccomplishmentAck ends with SystemDone.
			if (mMigrator.IsSystemWait == false)
			{
				NetworkManager.Instance.AccomplishmentReq();
				mMigrator.SystemWait();
			}
		}
		else if (winName == "btnAccomplishmentBack")
		{	
			mUIAccomplishmentPanel = null;
		}
		else if (winName == "btn_boss_invite")
		{
			// A random boss node serial of 0 means no boss is available; the function list is then
			// just reset to its main scene state.
			if (mMigrator.IsSystemWait == false && MSceneData.Instance.mAccountBrief.nRandomBossNodeSrl > 0)
			{
				NetworkManager.Instance.TakeRandomBossNodeReq(MSceneData.Instance.mAccountBrief.nRandomBossNodeSrl);
				mMigrator.SystemWait();
			}
			else
			{
				mUIMainFunction.UpdateStatus(MGUIWindows.CtrlMainFunctionList.EShowStatus.EShowStatus_MainScene);
			}
		}
		else if (winName == "MainSceneCard")
		{
			// Here param is a card serial; the detail dialog opens only for cards in the
			// inventory, and the base info GUI is hidden until the "CardDetailMax" click closes
			// it.
			if (MSceneData.Instance.mDictCardInventory.ContainsKey(param))
			{
				mUICardDetailMax = new MGUIWindows.DlgCardDetailMax(param, MSceneData.Instance.mDictCardInventory);
				mUICardDetailMax.SetCallback(this);
				mBaseInfoMgr.mbShowGUI = false;
			}
		}
		else if (winName == "CardDetailMax")
		{
			mUICardDetailMax = null;
			mBaseInfoMgr.mbShowGUI = true;
		}
		else if (winName == "MainNextQuestBtn")
		{
			// Acts on whatever next step the account brief status points to: a map or friend
			// request, a scene migration, a health item prompt, or a random boss take.
			if (MSceneData.Instance.mAccountBriefStatus == MGameDefines.MEAccountBriefStatus.MEAccountBrief_Map)
			{
				if (mMigrator.IsSystemWait == false)
				{
					NetworkManager.Instance.UsermapDataReq();
					MSceneData.Instance.mSceneInitParam = MESceneInitFlag.MESceneSubInitFlag_QuestMapCurQuest;
					mMigrator.SystemWait();
				}
			}
			else if (MSceneData.Instance.mAccountBriefStatus == MGameDefines.MEAccountBriefStatus.MEAccountBrief_MakeFriend)
			{
				if (mMigrator.IsSystemWait == false)
				{
					NetworkManager.Instance.SocialFriendReq();
					mMigrator.SystemWait();
				}
			}
			else if (MSceneData.Instance.mAccountBriefStatus == MGameDefines.MEAccountBriefStatus.MEAccountBrief_GoActionMap)
			{
				mMigrator.MigrateTo(MGameDefines.MSceneIDs.ActionQuestMap);
			}
			else if (MSceneData.Instance.mAccountBriefStatus == MGameDefines.MEAccountBriefStatus.MEAccountBrief_EnhanceCard)
			{
				MSceneData.Instance.mSceneInitParam = MESceneInitFlag.MESceneSubInitFlag_CardOpComposite;
				mMigrator.MigrateTo(MGameDefines.MSceneIDs.CardOperation);
			}
			else if (MSceneData.Instance.mAccountBriefStatus == MGameDefines.MEAccountBriefStatus.MEAccountBrief_RecoverHealth)
			{
				// Builds a single item with ID 11 and count 1 and lets the base info manager show
				// its use prompt; nothing is sent from here.
				CSNetBase.ItemBase health = new CSNetBase.ItemBase();
				health.nItemID = 11;
				health.nItemCount = 1;
				mBaseInfoMgr.ShowItemUseMsgbox(health, false);
			}
			else if (MSceneData.Instance.mAccountBriefStatus == MGameDefines.MEAccountBriefStatus.MEAccountBrief_SeasonBattle)
			{
				mMigrator.MigrateTo(MGameDefines.MSceneIDs.BattleSeason);
			}
			else if (MSceneData.Instance.mAccountBriefStatus == MGameDefines.MEAccountBriefStatus.MEAccountBrief_RandomBoss)
			{
				if(mMigrator.IsSystemWait == false && MSceneData.Instance.mAccountBrief.nRandomBossNodeSrl > 0)
				{
					NetworkManager.Instance.TakeRandomBossNodeReq(MSceneData.Instance.mAccountBrief.nRandomBossNodeSrl);
					mMigrator.SystemWait();
				}
				else
				{
					mUIMainFunction.UpdateStatus(MGUIWindows.CtrlMainFunctionList.EShowStatus.EShowStatus_MainScene);
				}
			}
		}
		else if (winName == "SoundSetting")
		{
			if( mUIBackToEtc != null)
			{
				// Each settings toggle works only while the settings dialog is open: it flips one
				// bit in the account's auto options, sends the whole new option value, and redraws
				// the check boxes.
				MSceneData.Instance.ToggleAutoOption(ENetAutoOption.ENetAuto_SoundSetting);
				NetworkManager.Instance.CheckAutoOption(MSceneData.Instance.mAccountData.nAutoOption);
				mUIBackToEtc.UpdateCheckBox();
			}
		}
		else if (winName == "BackSoundSetting")
		{
			if( mUIBackToEtc != null)
			{
				MSceneData.Instance.ToggleAutoOption(ENetAutoOption.ENetAuto_BackSoundSetting);
				NetworkManager.Instance.CheckAutoOption(MSceneData.Instance.mAccountData.nAutoOption);
				mUIBackToEtc.UpdateCheckBox();
			}
		}
		else if (winName == "VibrateSetting")
		{
			if (mUIBackToEtc != null)
			{
				MSceneData.Instance.ToggleAutoOption(ENetAutoOption.ENetAuto_VibrateSetting);
				NetworkManager.Instance.CheckAutoOption(MSceneData.Instance.mAccountData.nAutoOption);
				mUIBackToEtc.UpdateCheckBox();
				// Checked after the toggle, so ClearViberate runs when the option has just been
				// switched on.
				if (MSceneData.Instance.IsAutoOptionSet(ENetAutoOption.ENetAuto_VibrateSetting))
				{
					MSceneData.Instance.ClearViberate();
				}
			}
		}
		else if (winName == "PushHealthInform")
		{
			if (mUIBackToEtc != null)
			{
				MSceneData.Instance.ToggleAutoOption(ENetAutoOption.ENetAuto_Push_Health);
				NetworkManager.Instance.CheckAutoOption(MSceneData.Instance.mAccountData.nAutoOption);
				mUIBackToEtc.UpdateCheckBox();
			}
		}
		else if (winName == "PushSocialInform")
		{
			if (mUIBackToEtc != null)
			{
				MSceneData.Instance.ToggleAutoOption(ENetAutoOption.ENetAuto_Push_Social);
				NetworkManager.Instance.CheckAutoOption(MSceneData.Instance.mAccountData.nAutoOption);
				mUIBackToEtc.UpdateCheckBox();
			}
		}
		else if (winName == "PushBossInform")
		{
			if (mUIBackToEtc != null)
			{
				MSceneData.Instance.ToggleAutoOption(ENetAutoOption.ENetAuto_Push_Boss);
				NetworkManager.Instance.CheckAutoOption(MSceneData.Instance.mAccountData.nAutoOption);
				mUIBackToEtc.UpdateCheckBox();
			}
		}
		else if (winName == "CreateAccount")
		{
			// Account binding depends on the platform: one SDK binds a phone number, another logs
			// out and waits, and every other platform swaps the settings dialog for the create
			// account dialog.
			if (MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_360SDK)
			{
				mQihooGameSDK.BindPhoneNum();
				mUIBackToEtc = null;
			}
			else if (MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_UCSDK)
			{
				UCGameSdk.logout();
				mUIBackToEtc = null;
				mMigrator.SystemWait();
			}
			else
			{
				mUIBackToEtc = null;
				mUICreateAccount = new MGUIWindows.DlgCreateAccount();
				mUICreateAccount.SetCallback(this);
			}
		}
		else if (winName == "LogoutAccount")
		{
			// Scene data is logged out before the migration; on one platform an init flag is also
			// set for the login scene.
			MSceneData.Instance.LogoutAccount();
			mMigrator.MigrateTo(MGameDefines.MSceneIDs.LoginScene);
			if (MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_MYSDK)
			{
				MSceneData.Instance.mSceneInitParam = MESceneInitFlag.MESceneSubInitFlag_LoginSwitchAccount;
			}
		}
		else if (winName == "RealNameRegister")
		{
			if (MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_360SDK)
			{
				mQihooGameSDK.RealNameRegister();
				mUIBackToEtc = null;
			}
		}
		else if (winName == "BackToEtc")
		{
			if (mUIBackToEtc != null)
			{
				mUIBackToEtc = null;
			}
		}
		else if (winName == "CreateAccountConfirm")
		{
			if (mUICreateAccount != null)
			{
				// Checks run in order: account id, then password, then confirmation match. Each
				// failure shows its message and returns with the dialog still open so the user can
				// correct it.
				string accountname = mUICreateAccount.mAccountEdit.GetText();
				string password = mUICreateAccount.mPWEdit.GetText();
				string confirmpwd = mUICreateAccount.mConfirmPWEdit.GetText();
				string msgid = string.Empty;

				// check account name,password
				if (MSceneData.Instance.IsValidAccountId(accountname, ref msgid) == false)
				{
					mMigrator.ShowMsg(msgid);
					return true;
				}
				
				if (MSceneData.Instance.IsValidPassword(password, ref msgid) == false)
				{
					mMigrator.ShowMsg(msgid);
					return true;
				}

				if (password != confirmpwd)
				{
					mMigrator.ShowMsgByMsgID("InvalidPasswordConfirm");
					return true;
				}

				if (mMigrator.IsSystemWait == false)
				{
					// The id and hashed password go into scene data before the request;
					// BindAccountAck saves them on success and clears them on failure.
					MSceneData.Instance.msAccountId = accountname;
					MSceneData.Instance.msAccountPw = MSceneData.Instance.MD5Pw(password);
					NetworkManager.Instance.BindAccountReq(MSceneData.Instance.msDeviceId,
					                                       MSceneData.Instance.msAccountId,
					                                       MSceneData.Instance.msAccountPw);
					mMigrator.SystemWait();
				}
				
				// The dialog closes even when no request was sent because another one was pending.
				mUICreateAccount = null;
			}
		}
		else if (winName == "DailyRewardPanel")
		{
			if (mUIDailyRewardPanel != null)
			{	
				// Each click reveals a reward; a shake and sound play when GetCurrentItem reports
				// one. The panel stays open until IsDone, and only then are the start-of-game
				// notices shown.
				if (mUIDailyRewardPanel.GetCurrentItem())
				{
					DoShakeCamera();
					mSoundMgr.PlaySound("attacked_blue");
				}
	
				if (mUIDailyRewardPanel.IsDone() == false)
				{
					return true;
				}
				else
				{
					// Replaces the shared reward list, undoes the gray ambient light set in
					// OnStart, and then shows the notices that OnStart held back while the panel
					// was up.
					MSceneData.Instance.mDaliyRewardList = new CSNetBase.DaliyRewardList();
					mUIDailyRewardPanel = null;
					RenderSettings.ambientLight = Color.white;

					ShowGameEnterNoti();
				}
			}
		}
		else if (winName == "CreateAccountCancel")
		{
			mUICreateAccount = null;
		}
		else if (winName == "btn_daily_event")
		{
			if (mMigrator.IsSystemWait == false)
			{
				NetworkManager.Instance.DailyEventReq();
				mMigrator.SystemWait();
			}
		}
		else if (winName == "btnDaliyEventPanelBack")
		{	
			mUIDaliyEventPanel = null;
		}
		else if (winName == "btnDailyQuestTake")
		{
			// For these take buttons param carries the quest type, bonus id or accomplishment
			// index, narrowed to uint.
			uint nDaliyQuestType = (uint)param;
			if (mMigrator.IsSystemWait == false)
			{
				NetworkManager.Instance.TakeDailyQuestRewardReq(nDaliyQuestType);
				mMigrator.SystemWait();
			}
		}
		else if (winName == "btnRechargeBonusTake")
		{
			uint nUuid = (uint)param;
			if (mMigrator.IsSystemWait == false)
			{
				NetworkManager.Instance.TakeRechargeBonusReq(nUuid);
				mMigrator.SystemWait();
			}
		}
		else if (winName == "btnAccomplishmentTake")
		{
			uint nIdx = (uint)param;
			if (mMigrator.IsSystemWait == false)
			{
				NetworkManager.Instance.TakeAccomplishmentReq(nIdx);
				mMigrator.SystemWait();
			}
		}

		return base.OnClicked(winName, param);
	}

	/// <summary>
	/// Shows up to two 5-second messages and then clears the notice so it appears once. For the
	/// season message, old rank 3 and current 5 gives the rank-up text with 2; old 4 and current 2
	/// gives the rank-down text with 2; equal ranks keep the plain season-running text.
	/// </summary>
	protected void ShowGameEnterNoti()
	{
		if (MSceneData.Instance.mGameStartNoti != null)
		{
			if (MSceneData.Instance.mGameStartNoti.bBAAttacked > 0)
			{
				string notiMsg = MLDB.Instance.GetString("GameStartNoti_BAAttacked");
				notiMsg = string.Format(notiMsg, MSceneData.Instance.mGameStartNoti.sBAAtker);
				mMigrator.ShowMsg(notiMsg, 5.0f);
			}
			if (MSceneData.Instance.mGameStartNoti.curSeasonName != null &&
			    MSceneData.Instance.mGameStartNoti.curSeasonName != string.Empty)
			{
				string notiMsg = MLDB.Instance.GetString("GameStartNoti_SeasonRuning");
				notiMsg = string.Format(notiMsg, MSceneData.Instance.mGameStartNoti.curSeasonName);
				if (MSceneData.Instance.mGameStartNoti.nSeasonCurrentRank > 0 &&
				    MSceneData.Instance.mGameStartNoti.nSeasonCurrentRank > MSceneData.Instance.mGameStartNoti.nSeasonOldRank)
				{
					notiMsg = MLDB.Instance.GetString("GameStartNoti_SeasonRankUp");
					notiMsg = string.Format(notiMsg, MSceneData.Instance.mGameStartNoti.curSeasonName,
					                        (MSceneData.Instance.mGameStartNoti.nSeasonCurrentRank-MSceneData.Instance.mGameStartNoti.nSeasonOldRank));
				}
				else if (MSceneData.Instance.mGameStartNoti.nSeasonCurrentRank < MSceneData.Instance.mGameStartNoti.nSeasonOldRank)
				{
					notiMsg = MLDB.Instance.GetString("GameStartNoti_SeasonRankDown");
					notiMsg = string.Format(notiMsg, MSceneData.Instance.mGameStartNoti.curSeasonName,
					                        (MSceneData.Instance.mGameStartNoti.nSeasonOldRank-MSceneData.Instance.mGameStartNoti.nSeasonCurrentRank));
				}
				mMigrator.ShowMsg(notiMsg, 5.0f);
			}

			MSceneData.Instance.mGameStartNoti = null;
		}
	}

	// implement IEtcModuleStub
	public override void DailyEventAck (int nResult, CSNetBase.DaliyEventInfo eventInfo)
	{
		mMigrator.SystemDone();
		if (nResult == 0)
		{
			mUIDaliyEventPanel = new MGUIWindows.DlgDaliyEventPanel(mBaseInfoMgr.BarHeight);
			mUIDaliyEventPanel.ResetItems(eventInfo);
			mUIDaliyEventPanel.SetCallback(this);
		}
		else
		{
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
		}
	}

	public override void AccomplishmentAck (int nResult, CSNetBase.AccomplishmentPack dataPack)
	{
		mMigrator.SystemDone();
		if (nResult == 0)
		{
			mUIAccomplishmentPanel = new MGUIWindows.DlgAccomplishmentPanel(mBaseInfoMgr.BarHeight);
			mUIAccomplishmentPanel.ResetItems(dataPack);
			mUIAccomplishmentPanel.SetCallback(this);
		}
		else
		{
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
		}
	}

	/// <summary>
	/// On failure the credentials stored by the CreateAccountConfirm click are wiped so they are
	/// not kept.
	/// </summary>
	public void BindAccountAck (int nResult)
	{
		mMigrator.SystemDone();
		if (nResult == 0)
		{
			MSceneData.Instance.SaveAccount();
			mMigrator.ShowMsgByMsgID("BindAccountSuccess");
		}
		else
		{
			MSceneData.Instance.msAccountId = string.Empty;
			MSceneData.Instance.msAccountPw = string.Empty;
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
		}
	}

	/// <summary>
	/// Left empty; this scene takes no action on these card operation replies.
	/// </summary>
	public void QuestFormationUpdateAck (int nResult, CSNetBase.CardFormation formation)
	{
	}
	
	public void PKFormationUpdateAck (int nResult, CSNetBase.CardFormation pkformation)
	{
	}
	
	public void AutoFormationAck (int nResult, byte IsQuest, CSNetBase.CardFormation formation)
	{
	}
	
	public void CardEnhanceAck (int nResult, CSNetBase.CardInfo cardEnhanced, CSNetBase.CardEnhanceProcess enhanceProcess)
	{
	}
	
	public void CardUpgradeAck (int nResult, CSNetBase.CardUpgradeResult upgradeRet)
	{
	}
	
	/// <summary>
	/// On success the local card data is updated with the forgotten and replaced skill ids sent by
	/// the server.
	/// </summary>
	public void CardSkillUpdateAck (int nResult, long nCardSrl, uint nForgetSkill, uint nReplaceSkill)
	{
		mMigrator.SystemDone();
		if (nResult == 0)
		{
			MSceneData.Instance.UpdateCardSkill (nCardSrl, nForgetSkill, nReplaceSkill);
			mMigrator.ShowMsgByMsgID("DlgCardSkillUpdate_Success");
		}
		else
		{
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
		}
	}
	

	/// <summary>
	/// Called after a daily quest reward is taken. The menu badge shows recharge bonus count plus
	/// daily quest count, so 2 and 3 shows 5 before this call and 4 after it.
	/// </summary>
	public void OnTakeDailyQuestReward(uint nQuestType)
	{
		MSceneData.Instance.mAccountBrief.DaliyQuestCnt--;
		mUIMenuLeft.SetAlarmCnt(MSceneData.Instance.mAccountBrief.ReChargeBonusCnt
		                        + MSceneData.Instance.mAccountBrief.DaliyQuestCnt);
		if (mUIDaliyEventPanel != null)
		{
			mUIDaliyEventPanel.TakeDaliyQuest(nQuestType);
			mSoundMgr.PlaySound("attacked_blue");
		}
	}

	/// <summary>
	/// Same badge update as for daily quests, but lowering the recharge bonus part of the sum.
	/// </summary>
	public void OnTakeRechargeBonus(uint nID)
	{
		MSceneData.Instance.mAccountBrief.ReChargeBonusCnt--;
		mUIMenuLeft.SetAlarmCnt(MSceneData.Instance.mAccountBrief.ReChargeBonusCnt
		                        + MSceneData.Instance.mAccountBrief.DaliyQuestCnt);
		if (mUIDaliyEventPanel != null)
		{
			mUIDaliyEventPanel.TakeRechargeBonus(nID);
			mSoundMgr.PlaySound("attacked_blue");
		}
	}

	/// <summary>
	/// The count is lowered only while above zero; UpdateNewAlarm then refreshes the alarm display
	/// from it.
	/// </summary>
	public void OnTakeAccomplishment(CSNetBase.AccomplishmentInfo updatedItem)
	{
		if (MSceneData.Instance.mAccountBrief.AccomplishmentCnt > 0)
		{
			MSceneData.Instance.mAccountBrief.AccomplishmentCnt--;
		}
		UpdateNewAlarm();

		if (mUIAccomplishmentPanel != null)
		{
			mUIAccomplishmentPanel.Take(updatedItem);
			mSoundMgr.PlaySound("attacked_blue");
		}
	}

	/// <summary>
	/// Registers both network stubs so replies reach the Ack methods. On one platform an existing
	/// SDK component is reused or else added; on the other the callback component is added by name
	/// each time.
	/// </summary>
	protected override void OnAwake()
	{
		base.OnAwake();
		mNetStubEtcModule = new GameEtcModuleStub (this);
		mNetStubCardOp = new GameCardOperationStub (this);
		NetworkManager.Instance.AddStub (mNetStubEtcModule);
		NetworkManager.Instance.AddStub (mNetStubCardOp);

		if( MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_360SDK )
		{
			mQihooGameSDK = this.gameObject.GetComponent<QihooGameSDK>();
			if ( mQihooGameSDK == null ) {
				mQihooGameSDK = this.gameObject.AddComponent <QihooGameSDK> ();
			}
		}
		else if (MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_UCSDK)
		{
			mUCCallbackMessage = this.gameObject.AddComponent("UCCallbackMessage") as UCCallbackMessage;
		}

	}

	/// <summary>
	/// Unregisters the stubs added in OnAwake and hides the floating SDK button that OnStart
	/// showed.
	/// </summary>
	protected override void OnSceneDestroy ()
	{
		base.OnSceneDestroy ();
		NetworkManager.Instance.RemoveStub (mNetStubEtcModule);
		NetworkManager.Instance.RemoveStub (mNetStubCardOp);
		if (MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_UCSDK)
		{
			UCGameSdk.showFloatButton(0,30,false);
		}
	}

	/// <summary>
	/// Builds the persistent views: the left menu with its alarm badge, then the main content sized
	/// to the screen width minus the main function list width and placed below the top bar. If a
	/// daily reward day is pending, the reward panel opens with dimmed lighting and the notices
	/// wait until it finishes; otherwise the notices show now.
	/// </summary>
	protected override void OnStart(string sBackgdSound)
	{
		base.OnStart(sBackgdSound);

		mUIMainFunction.UpdateStatus(MGUIWindows.CtrlMainFunctionList.EShowStatus.EShowStatus_MainScene);
		UpdateNewAlarm();

		// main left menu
		mUIMenuLeft = new MGUIWindows.DlgMainMenuLeft(mBaseInfoMgr.BarHeight);
		mUIMenuLeft.SetAlarmCnt(MSceneData.Instance.mAccountBrief.ReChargeBonusCnt
		                        + MSceneData.Instance.mAccountBrief.DaliyQuestCnt);
		mUIMenuLeft.SetCallback(this);
		mUIMenuLeft.MoveIn();

		// main content
		mUIMainContent = new MGUIWindows.DlgMainContent(Screen.width - mUIMainFunction.mRect.width);
		mUIMainContent.mCardFormation.ResetCards();
		mUIMainContent.mMainSatus.SetMyData();
		mUIMainContent.SetScreenPos( new Vector3(0, mBaseInfoMgr.BarHeight, 0) );
		mUIMainContent.SetCallback(this);

		if (MSceneData.Instance.mDaliyRewardList.CurrentDay != 0)
		{
			mUIDailyRewardPanel = new MGUIWindows.DlgDailyRewardPanel(mBaseInfoMgr.BarHeight);
			mUIDailyRewardPanel.InitContent(MSceneData.Instance.mDaliyRewardList);
			mUIDailyRewardPanel.SetCallback(this);
			RenderSettings.ambientLight = Color.gray;
		}
		else
		{
			ShowGameEnterNoti();
		}

		if( MLDB.Instance.mPlatform == MLDB.EPlatformAPI.EPlatformAPI_UCSDK )
		{
			UCGameSdk.showFloatButton(0,30,true);
		}
	}

	/// <summary>
	/// Plays out a shake started by DoShakeCamera. Each frame the camera moves to a random point
	/// within a circle of radius mShakeIntensity around the original position. When intensity drops
	/// to 0 or below, it is set to 0.01 so the next frame takes the else branch, which puts the
	/// camera back and sets intensity to 0.
	/// </summary>
	protected override void OnUpdate()
	{
		base.OnUpdate();

		if (mShakeIntensity > 0)
		{
			if (mbShakeCamera)
			{
				Vector2 rand = UnityEngine.Random.insideUnitCircle * mShakeIntensity;
				Vector3 camerapos = new Vector3(rand.x, rand.y, 0);
				Camera.main.transform.position = mCameraOriginalPos + camerapos;
				mShakeIntensity -= mShakeDecay;
				if (mShakeIntensity <= 0)
				{
					mbShakeCamera = false;
					mShakeIntensity = 0.01f;
				}
			}
			else
			{
				mShakeIntensity = 0;
				Camera.main.transform.position = mCameraOriginalPos;
			}
		}
	}
	
	/// <summary>
	/// Full-screen panels (card detail, daily event, accomplishment) are drawn alone and return
	/// true at once. Otherwise the content, skill modal, left menu and base GUI are drawn, then at
	/// most one overlay (daily reward, settings, create account) on top, which gets input and makes
	/// the method return true; with no overlay the result is false.
	/// </summary>
	protected override bool OnDrawGUI()
	{
		if (mUICardDetailMax != null)
		{
			mUICardDetailMax.OnDraw();
			mUICardDetailMax.OnInput();
			return true;
		}
		if (mUIDaliyEventPanel != null)
		{
			mUIDaliyEventPanel.OnDraw();
			mUIDaliyEventPanel.OnInput();
			return true;
		}
		if (mUIAccomplishmentPanel != null)
		{
			mUIAccomplishmentPanel.OnDraw();
			mUIAccomplishmentPanel.OnInput();
			return true;
		}
		
		if (mUIMainContent != null)
		{
			mUIMainContent.OnDraw();
		}
		if (mUISkillUpdateModal != null)
		{
			mUISkillUpdateModal.OnDraw();
		}

		if (mUIMenuLeft != null)
		{
			mUIMenuLeft.OnDraw();
		}
		
		base.OnDrawGUI();
		
		if (mUIDailyRewardPanel != null)
		{
			mUIDailyRewardPanel.OnDraw();
			mUIDailyRewardPanel.OnInput();
			return true;
		}
		if (mUIBackToEtc != null)
		{
			mUIBackToEtc.OnDraw();
			mUIBackToEtc.OnInput();
			return true;
		}
		if (mUICreateAccount != null)
		{
			MGUIElements.MWindow win = mUICreateAccount;
			win.OnDraw();
			win.OnInput();
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// The left menu always gets input. An open skill update modal then takes the remaining input,
	/// so the main content and base scene get none until it closes.
	/// </summary>
	protected override void OnInput()
	{
		if (mUIMenuLeft != null)
		{
			mUIMenuLeft.OnInput();
		}
		if (mUISkillUpdateModal != null)
		{
			mUISkillUpdateModal.OnInput();
			return;
		}

		if (mUIMainContent != null)
		{
			mUIMainContent.OnInput();
		}
		
		base.OnInput();
	}
}
