/*
 * Runs a random boss encounter: it sets up the player's lead card, a hidden enemy card and the
 * card formation, shows the boss-appear sprite, and then moves a stage value held in
 * mCurSceneProcess forward as buttons are clicked and server acks arrive. In BossEmerge, a
 * process-button click opens the meet-boss dialog. Starting the fight, or confirming a revive,
 * sends a battle request and sets the migrator's system wait, which the matching ack clears. A
 * successful ack builds a boss scene node, and OnUpdate drives it until it stops playing. Team and
 * composite editing run as added components that OnUpdate polls for completion.
 */
using UnityEngine;
using MGUIElements;
using MGUIWindows;
using CSNetBase;
using MGameDefines;

/// <summary>
/// Serves as the callback target of every dialog it creates. In OnAwake it registers a
/// GameMigrationStub built around itself with the network manager, and OnSceneDestroy removes it.
/// The Ack methods are the IMigrationStub members, and most of them are left empty.
/// </summary>
public class RandomBossSceneCtrl : BaseScene, MGUIWindows.IProcessBtnPress, IMigrationStub
{
	/// <summary>
	/// Stages in the order used: BossEmerge is set in OnStart, MeetBoss when the meet dialog opens,
	/// InNode after a successful battle ack, and AllDone once the boss node stops playing. ReAttack
	/// sets the stage back to BossEmerge.
	/// </summary>
	public	enum ESceneProcess
	{
		ESceneProcess_None = 0,
		ESceneProcess_BossEmerge,
		ESceneProcess_MeetBoss,
		ESceneProcess_InNode,
		ESceneProcess_AllDone,
	};

	//-----------------------------------------------------------------------
	private		GameMigrationStub					mNetStubMigrate;

	private		MGUIWindows.DlgProcessBtnList		mUIProcessBtn;
	private		MGUIWindows.DlgBattleMeetBoss		mUIBattleMeetBoss;
	private		MGUIWindows.DlgBattleReviveMsgBox	mUIBattleReviveMsgBox;

	private		GameObject							mMyAttackCardObj;
	private		BattleCard							mMyAttackCard;
	private		GameObject							mEnemyAttackCardObj;
	private		BattleCard							mEnemyAttackCard;
	private		CardBattleFormation					mCardFormation;

	private		RandomBossAppear					mSpriteRandomBossAppear;
	private		CardSceneNodes.TakeInviteBossSceneNode mBossNode;
	private		TeamOperation						mTeamOperation;
	private		CompositeOperation					mCompositeOperation;

	/// <summary>
	/// Read by OnClicked, OnUpdate and OnInput to decide what the process button and the boss node
	/// do.
	/// </summary>
	private		ESceneProcess						mCurSceneProcess;

	//-----------------------------------------------------------------------
	private void InitSceneRes()
	{
		// Both battle cards come from the same prefab. The left card shows the lead card ID.
		mMyAttackCardObj = GameObject.Instantiate(Resources.Load("Cards/BattleCard")) as GameObject;
		if (mMyAttackCardObj != null)
		{
			mMyAttackCard = mMyAttackCardObj.GetComponent<BattleCard>();
			if (mMyAttackCard != null)
			{
				mMyAttackCard.InitCard(MEBattleCardSide.MEBattleCardSide_Left, mSoundMgr);
				mMyAttackCard.SetCardID(MSceneData.Instance.GetLeadCardID());
			}
		}

		//
		// ENEMY ATTACK CARD
		//
		Vector3 vEnemyAttrCardPos = new Vector3(Screen.width / 2, Screen.height / 2, 0.5f);
		// The enemy card is centred on screen and kept invisible through a clear colour and a
		// disabled renderer. It is later passed to the boss node.
		mEnemyAttackCardObj = GameObject.Instantiate(Resources.Load("Cards/BattleCard"), vEnemyAttrCardPos, Quaternion.identity) as GameObject;
		if (mEnemyAttackCardObj != null)
		{
			mEnemyAttackCard = mEnemyAttackCardObj.GetComponent<BattleCard>();
			if (mEnemyAttackCard != null)
			{
				mEnemyAttackCard.InitCard(MEBattleCardSide.MEBattleCardSide_Right, mSoundMgr);
				mEnemyAttackCard.SetColor(Color.clear);
				mEnemyAttackCard.renderer.enabled = false;
			}
		}

		// card formation
		mCardFormation = new CardBattleFormation(new DefaultCardInfoPool());
		// The formation comes from the account's formation serials. OnUpdate repeats this same
		// sequence after team editing, so any change here must be made there too.
		mCardFormation.InitFromSrl(MSceneData.Instance.mAccountData.FormationCardSrls);
		mCardFormation.SetBattleStatics(MSceneData.Instance.GetFormationOverall());
		mCardFormation.SetFixedPos();
	}

	/// <summary>
	/// HideAllGUI and RestoreAllGUI bracket the team-editing component. They dereference all four
	/// objects without checks, so InitSceneRes and OnStart must already have run.
	/// </summary>
	public void HideAllGUI()
	{
		mCardFormation.Show(false);
		mUIProcessBtn.Show(false);
		mMyAttackCardObj.SetActiveRecursively(false);
		mEnemyAttackCardObj.SetActiveRecursively(false);
	}

	public void RestoreAllGUI()
	{
		mCardFormation.Show(true);
		mUIProcessBtn.Show(true);
		mMyAttackCardObj.SetActiveRecursively(true);
		mEnemyAttackCardObj.SetActiveRecursively(true);
	}

	/// <summary>
	/// Both branches hide the lead card renderer and the formation and switch the process button to
	/// confirm. Only an already existing sprite gets Show(true); a new sprite is just created and
	/// initialised.
	/// </summary>
	protected void ShowBossAppear()
	{
		if (mSpriteRandomBossAppear != null)
		{
			mSpriteRandomBossAppear.Show(true);

			mMyAttackCardObj.renderer.enabled = false;
			mCardFormation.Show(false);
			mUIProcessBtn.SetConfirm();
		}
		else
		{
			mSpriteRandomBossAppear = new RandomBossAppear();
			mSpriteRandomBossAppear.Init(mSoundMgr, mBaseInfoMgr.BarHeight, MSceneData.Instance.mRandomBossNodeInfo);

			mMyAttackCardObj.renderer.enabled = false;
			mCardFormation.Show(false);
			mUIProcessBtn.SetConfirm();
		}
	}

	//-----------------------------------------------------------------------
	public void OnProcessBtnPressed()
	{
		// While the process button is held, the boss node is fastened with true; releasing it
		// passes false.
		if (mBossNode != null)
		{
			mBossNode.Fasten(true);
		}
	}
	
	public void OnProcessBtnReleased()
	{
		if (mBossNode != null)
		{
			mBossNode.Fasten(false);
		}
	}
	
	//-----------------------------------------------------------------------
	public override bool OnClicked(string winName, long param)
	{
		// The click sound plays for every window name, including names this method doesn't handle
		// and passes on to the base class.
		mSoundMgr.PlaySound("btn_click", false);

		if (winName == "ProcessBtn")
		{
			// What the process button does depends on the stage: in BossEmerge it opens the meet
			// dialog, in InNode it advances the node. In MeetBoss and AllDone it does nothing
			// here.
			if (mCurSceneProcess == ESceneProcess.ESceneProcess_BossEmerge)
			{
				mUIBattleMeetBoss = new DlgBattleMeetBoss(MSceneData.Instance.mRandomBossNodeInfo, true, mBaseInfoMgr.BarHeight);
				mUIBattleMeetBoss.MoveIn();
				mUIBattleMeetBoss.SetCallback(this);
				mCurSceneProcess = ESceneProcess.ESceneProcess_MeetBoss;
			}
			else if (mCurSceneProcess == ESceneProcess.ESceneProcess_InNode)
			{
				if (mBossNode != null)
				{
					mBossNode.Next(false);
				}
			}
		}
		else if (winName == "BossStartFight")
		{
			mUIBattleMeetBoss = null;
			// A battle log with a positive ReviveMoney opens the revive box instead of sending the
			// request, and BattleReviveBtnYes sends it later. The early return skips
			// base.OnClicked.
			if (MSceneData.Instance.mRandomBossNodeDetail.BattleLog != null && MSceneData.Instance.mRandomBossNodeDetail.BattleLog.ReviveMoney > 0)
			{
				mUIBattleReviveMsgBox = new DlgBattleReviveMsgBox(MSceneData.Instance.mRandomBossNodeDetail.BattleLog.ReviveMoney, MSceneData.Instance.mRandomBossNodeDetail.BattleLog.UseEnergy);
				mUIBattleReviveMsgBox.SetCallback(this);
				Event.current.Use();
				return true;
			}

			// SystemWait is set once the request is sent and cleared by SystemDone in the ack, so
			// repeated clicks before the reply send no second request.
			if (!mMigrator.IsSystemWait)
			{
				NetworkManager.Instance.TakeRandomBossBattleReq(MSceneData.Instance.mAccountBrief.nRandomBossNodeSrl);
				mMigrator.SystemWait();
			}
			Event.current.Use();
			return true;
		}
		else if (winName == "BossBackFormation")
		{
			// Editing the team only starts when no team operation is already running.
			if (mTeamOperation == null)
			{
				// The boss node is cleaned up only while the meet dialog is open.
				if (mUIBattleMeetBoss != null && mBossNode != null)
				{
					mBossNode.CleanUp(false);
					mBossNode = null;
				}
	
				mUIBattleMeetBoss = null;
				
				HideAllGUI();
				// The component is added by type name, and OnUpdate polls its mbCompleted flag to
				// tear it down.
				mTeamOperation = gameObject.AddComponent("TeamOperation") as TeamOperation;
				mTeamOperation.mVerticalMargin = mBaseInfoMgr.BarHeight;

				if (mSpriteRandomBossAppear != null)
				{
					mSpriteRandomBossAppear.Show(false);
				}
			}
		}
		else if (winName == "ReAttack")
		{
			mUIBattleMeetBoss = new DlgBattleMeetBoss(MSceneData.Instance.mRandomBossNodeInfo, true, mBaseInfoMgr.BarHeight);
			mUIBattleMeetBoss.MoveIn();
			mUIBattleMeetBoss.SetCallback(this);
			Event.current.Use();

			// The stage goes back to BossEmerge, not MeetBoss, even though the meet dialog is open
			// again.
			mCurSceneProcess = ESceneProcess.ESceneProcess_BossEmerge;
		}
		else if (winName == "ProcessBackBtn")
		{
			if (!mMigrator.IsSystemWait)
			{
				NetworkManager.Instance.BackMainReq();
				mMigrator.SystemWait();
			}
			Event.current.Use();
		}
		else if (winName == "BattleReviveBtnYes")
		{
			mUIBattleReviveMsgBox = null;
			
			if (!mMigrator.IsSystemWait)
			{
				NetworkManager.Instance.TakeRandomBossBattleReq(MSceneData.Instance.mAccountBrief.nRandomBossNodeSrl);
				mMigrator.SystemWait();
			}
			Event.current.Use();
		}
		else if (winName == "BattleReviveBtnNo")
		{
			mUIBattleReviveMsgBox = null;

			// disable auto-revive option
			if (MSceneData.Instance.mAccountData.nGMoney < MSceneData.Instance.mRandomBossNodeDetail.BattleLog.ReviveMoney
			    && MSceneData.Instance.IsAutoOptionSet(ENetAutoOption.ENetAuto_FightAgain))
			{
				// ToggleAutoOption flips the flag, so the IsAutoOptionSet check keeps this from
				// switching it on. For example, with 50 money, a ReviveMoney of 100 and the option
				// set, it is switched off; with 150 money it stays set.
				MSceneData.Instance.ToggleAutoOption(ENetAutoOption.ENetAuto_FightAgain);
			}
			
			Event.current.Use();
		}

		// Every handled name except BossStartFight also falls through to the base handler.
		return base.OnClicked(winName, param);
	}
	
	public void GameInitAck (int nResult, AccountInfo accountInfo, CardInventory cardInven, ItemInventory itemInven, TimeBaseItemInventory timeBaseItemInven, DaliyRewardList daliyReward, AccountBrief accountBrief, AccountRecords myRecords, GameStartNoti notis)
	{
	}
	public void UsermapDataAck(int nResult, UserMapInfo mapData)
	{
	}
	public void ActionmapDataAck (int nResult, ActionMapList mapInfo)
	{
	}
	public void SocialRankAck (int nResult, AccountRecords myRecords, AccountRecordAckData rankPage)
	{
	}
	public void SocialFriendAck (int nResult, AccountRecords myRecords, FriendDataPack friendList, AccountRecordAckData friendReqList)
	{
	}
	public void SocialMailAck(int nResult, MailPack mailPack)
	{
	}
	public void BackMainAck(int nResult, AccountBrief accountBrief)
	{
		// SystemDone runs first, so the wait is cleared on both success and failure.
		mMigrator.SystemDone();
		if (nResult == (int)ENetAckResult.ENET_RESULT_SUCCESS)
		{
			MSceneData.Instance.mAccountBrief = accountBrief;
			mMigrator.MigrateTo(MSceneIDs.CardMainScene);
		}
		else
		{
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
		}
	}
	public void FriendShopAck(int nResult, FriendPtItemList friendShop)
	{
	}
	public void DailyEventAck(int nResult, DaliyEventInfo eventInfo)
	{}
	public void AccomplishmentAck(int nResult, AccomplishmentPack dataPack)
	{}
	public void TakeRandomBossNodeAck(int nResult, CardChapterInfo chapterInfo, GameNodeInfo nodeInfo)
	{}

	public void TakeRandomBossBattleAck(int nResult, GameNodeDetail curNodeDetail)
	{
		mMigrator.SystemDone();
		if (nResult == (int)ENetAckResult.ENET_RESULT_SUCCESS)
		{
			MSceneData.Instance.mRandomBossNodeDetail = curNodeDetail;
	
			// The appear sprite is dropped only if it has finished playing. While it still plays,
			// it stays, and the lead card and formation stay hidden.
			if (mSpriteRandomBossAppear != null && !mSpriteRandomBossAppear.IsPlaying())
			{
				if(mSpriteRandomBossAppear!=null)
				{
					mSpriteRandomBossAppear.CleanUp();
					mSpriteRandomBossAppear = null;
				}

				mMyAttackCardObj.renderer.enabled = true;
				mCardFormation.Show(true);
			}

			// Any earlier node is cleaned up with false before the new one replaces it; scene
			// teardown passes true instead.
			if (mBossNode != null)
			{
				mBossNode.CleanUp(false);
				mBossNode = null;
			}

			// The time left comes from the first entry of lBattleData, and a bRespawn above zero
			// becomes true.
			mBossNode = new CardSceneNodes.TakeInviteBossSceneNode(MSceneData.Instance.mRandomBossNodeDetail.nodeReward,
				MSceneData.Instance.mRandomBossNodeInfo.lBattleData[0].nTimeLeft,
				MSceneData.Instance.mRandomBossNodeDetail.nRandomBossNodeSrl,
				(MSceneData.Instance.mRandomBossNodeDetail.bRespawn > 0),
				MSceneData.Instance.mRandomBossNodeInfo);

			mBossNode.Init(mSoundMgr, MSceneData.Instance.mRandomBossNodeDetail.BattleLog,
				MSceneData.Instance.mRandomBossNodeDetail.nodeReward,
	
				mUIProcessBtn, mBackground, mMyAttackCard, mEnemyAttackCard, mCardFormation, mBaseInfoMgr.BarHeight);
	
			// Entering InNode lets OnUpdate and OnInput drive the node. The process button's
			// SetFast receives this scene.
			mCurSceneProcess = ESceneProcess.ESceneProcess_InNode;
			mUIProcessBtn.SetFast(this);
		}
		else
		{
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
			// On failure the stored boss node serial is reset to 0.
			MSceneData.Instance.mAccountBrief.nRandomBossNodeSrl = 0;
		}
	}

	/// <summary>
	/// The background is not set up here; OnStart instantiates the battle background instead.
	/// </summary>
	protected override void InitBackground()
	{
		// disable static background
	}

	//-----------------------------------------------------------------------
	protected override void OnAwake()
	{
		base.OnAwake();
		mNetStubMigrate = new GameMigrationStub(this);
		NetworkManager.Instance.AddStub(mNetStubMigrate);
	}

	protected override void OnStart(string sBackgdSound)
	{
		// The background sound parameter is ignored, and the fixed name "4radiate" is passed
		// instead.
		base.OnStart("4radiate");
		InitSceneRes();

		Vector3 vCenter = new Vector3(Screen.width / 2, Screen.height / 2, 1.0f);
		mBackgroundObj = GameObject.Instantiate(Resources.Load("Cards/CardBattleBackground"), vCenter, Quaternion.identity) as GameObject;
		if (mBackgroundObj != null)
		{
			mBackground = mBackgroundObj.GetComponent<BackgroundSprite>();
			if (mBackground != null)
			{
				mBackground.InitSprite(1024,512, 1.1f);
				mBackground.SetSpriteTexture(MSceneData.Instance.mRandomChapterInfo.sBGGroup, MSceneData.Instance.mRandomChapterInfo.sBGElement);
			}
		}

		// process btn
		mUIProcessBtn = new DlgProcessBtnList(mBaseInfoMgr.BarHeight);
		mUIProcessBtn.SetCallback(this);

		// The process button must exist before ShowBossAppear, which calls SetConfirm on it.
		// InitSceneRes must have run for the card and the formation.
		ShowBossAppear();

		mCurSceneProcess = ESceneProcess.ESceneProcess_BossEmerge;
	}

	protected override void OnSceneDestroy()
	{
		base.OnSceneDestroy();
		NetworkManager.Instance.RemoveStub(mNetStubMigrate);

		if (mBossNode != null)
		{
			// Scene teardown cleans up the node with true, unlike the false used when a node is
			// replaced or dropped.
			mBossNode.CleanUp(true);
			mBossNode = null;
		}

		if (mBackgroundObj != null)
		{
			GameObject.Destroy(mBackgroundObj);
			mBackgroundObj = null;
		}

		if (mMyAttackCardObj != null)
		{
			GameObject.Destroy(mMyAttackCardObj);
			mMyAttackCardObj = null;
			mMyAttackCard = null;
		}

		if (mEnemyAttackCardObj != null)
		{
			GameObject.Destroy(mEnemyAttackCardObj);
			mEnemyAttackCardObj = null;
			mEnemyAttackCard = null;
		}

		if (mCardFormation != null)
		{
			mCardFormation.CleanUp();
			mCardFormation = null;
		}
	}

	protected override void OnUpdate()
	{
		// during team/edit card process
		if (mTeamOperation != null && mTeamOperation.mbCompleted)
		{
			GameObject.Destroy(mTeamOperation);
			mTeamOperation = null;

			mMigrator.PurgeImgRes();
			// When the card exchange was paused and the composite context is in PickBase, control
			// moves on to the composite component. Otherwise the scene is rebuilt.
			if (MSceneData.Instance.mCardOpExchangeContext.mPasueEditMode != ECardExchangeMode.ECardExchange_None
			    && MSceneData.Instance.mCardOpCompositeContext.EditMode == ECardCompositeMode.ECardComposite_PickBase)
			{
				mCompositeOperation = gameObject.AddComponent("CompositeOperation") as CompositeOperation;
				mCompositeOperation.mVerticalMargin = mBaseInfoMgr.BarHeight;
			}
			else
			{
				RestoreAllGUI();

				// The formation and the lead card are rebuilt from current account data, in the
				// same order as InitSceneRes.
				mCardFormation.CleanUp();
				mCardFormation = new CardBattleFormation(new DefaultCardInfoPool());
				mCardFormation.InitFromSrl(MSceneData.Instance.mAccountData.FormationCardSrls);
				mCardFormation.SetBattleStatics(MSceneData.Instance.GetFormationOverall());
				mCardFormation.SetFixedPos();

				mMyAttackCard.SetCardID(MSceneData.Instance.GetLeadCardID());

				// The process button is created again and its callback reattached before
				// ShowBossAppear calls SetConfirm on it.
				mUIProcessBtn = new DlgProcessBtnList(mBaseInfoMgr.BarHeight);
				mUIProcessBtn.SetCallback(this);

				mUIBattleMeetBoss = new MGUIWindows.DlgBattleMeetBoss(MSceneData.Instance.mRandomBossNodeInfo, true, mBaseInfoMgr.BarHeight);
				mUIBattleMeetBoss.MoveIn();
				mUIBattleMeetBoss.SetCallback(this);
		
				ShowBossAppear();

				// The scene returns straight to MeetBoss with the meet dialog already open.
				mCurSceneProcess = ESceneProcess.ESceneProcess_MeetBoss;
			}
			// Returning here skips the composite check and the node update for the rest of this
			// frame.
			return;
		}
		
		// during compositing card process
		if (mCompositeOperation != null && mCompositeOperation.mbCompleted)
		{
			GameObject.Destroy(mCompositeOperation);
			mCompositeOperation = null;

			mMigrator.PurgeImgRes();
			// A finished composite returns to team editing only while the exchange is paused.
			// Otherwise an error is logged and no editing component is left active.
			if (MSceneData.Instance.mCardOpExchangeContext.mPasueEditMode != ECardExchangeMode.ECardExchange_None)
			{
				mTeamOperation = gameObject.AddComponent("TeamOperation") as TeamOperation;
				mTeamOperation.mVerticalMargin = mBaseInfoMgr.BarHeight;
			}
			else
			{
				Debug.LogError("battle card composite hasn't paused");
			}
		}

		// Once the node stops playing, the button switches to back-only and the stage becomes
		// AllDone, so this block runs no more.
		if (mCurSceneProcess == ESceneProcess.ESceneProcess_InNode)
		{
			if (mBossNode != null)
			{
				mBossNode.Update();
				
				if (!mBossNode.IsPlaying())
				{
					mUIProcessBtn.SetOnlyBack();
					mCurSceneProcess = ESceneProcess.ESceneProcess_AllDone;
				}
			}
		}
	}

	/// <summary>
	/// Overlays are drawn in a fixed order, with the revive box last.
	/// </summary>
	protected override bool OnDrawGUI()
	{
		if (mBossNode != null)
		{
			mBossNode.OnDrawGUI();
		}

		if (mSpriteRandomBossAppear != null)
		{
			mSpriteRandomBossAppear.OnDrawGUI();
		}

		if (mUIProcessBtn != null)
		{
			mUIProcessBtn.OnDraw();
		}
		
		if (mUIBattleMeetBoss != null)
		{
			mUIBattleMeetBoss.OnDraw();
		}

		if (mUIBattleReviveMsgBox != null)
		{
			mUIBattleReviveMsgBox.OnDraw();
		}

		return base.OnDrawGUI();
	}
	
	/// <summary>
	/// The boss node receives input here only during InNode. Further down it is called again
	/// whenever it exists, whatever the stage.
	/// </summary>
	protected override void OnInput()
	{
		if (mCurSceneProcess == ESceneProcess.ESceneProcess_InNode)
		{
			if (mBossNode != null)
			{
				mBossNode.OnInput();
			}
		}

		if (mUIProcessBtn != null)
		{
			mUIProcessBtn.OnInput();
		}
	
		if (mBossNode != null)
		{
			mBossNode.OnInput();
		}

		if (mUIBattleMeetBoss != null)
		{
			mUIBattleMeetBoss.OnInput();
		}

		if (mUIBattleReviveMsgBox != null)
		{
			mUIBattleReviveMsgBox.OnInput();
		}

		base.OnInput();
	}
}
