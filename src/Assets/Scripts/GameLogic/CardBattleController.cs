/*
 * Runs one chapter of a card quest as a chain of server-driven nodes, with mCurSceneProcess as the
 * state that every handler reads and writes. A button press or the auto option calls
 * MoveToNextStep, which either shows a meet dialog for battle and random-boss nodes or calls
 * NetStartSceneNode. GameNodeStartAck stores the node detail and calls StartSceneNode, which
 * builds the matching CardSceneNodes object as mCurrentNode. OnUpdate ticks that node and, once it
 * stops playing, sends GameNodeCompleteReq; GameNodeCompleteAck then runs OnNodeFinished to pick
 * the next state. Requests are paired as mMigrator.SystemWait() before a request and SystemDone()
 * in its ack, and senders check IsSystemWait so only one request is outstanding.
 */
using UnityEngine;
using System.Collections.Generic;
using CSNetBase;
using MGUIElements;
using MGUIWindows;
using MGameDefines;

/// <summary>
/// Implements the card, migration and social stub interfaces so the stubs made in OnAwake can route
/// server acks to the methods below; acks this scene does not handle are empty bodies.
/// </summary>
public class CardBattleController : BaseScene, MGUIWindows.IProcessBtnPress, ICardStub, IMigrationStub, ISocialModuleStub
{
	/// <summary>
	/// Each stub wraps this object; OnAwake adds them to NetworkManager and OnSceneDestroy removes
	/// them.
	/// </summary>
	protected GameMigrationStub mNetStubMigrate;
	protected GameCardStub mNetStubCard;	
	protected GameSocialModuleStub mNetStubSocial;

	/// <summary>
	/// The order of these values matters: NetStartSceneNode sends a start request only while the
	/// state compares below ESceneProcess_Finished. So None through AcquireReward (0 to 6) allow
	/// requests, and Finished and every later value block them. Inserting a value changes which
	/// states can start a node.
	/// </summary>
	public enum ESceneProcess
	{
		ESceneProcess_None = 0,
		ESceneProcess_QuestStart,
		ESceneProcess_NetStartNode,
		ESceneProcess_InNode,
		ESceneProcess_MeetEnemy,
		ESceneProcess_MeetBoss,
		ESceneProcess_AcquireReward,
		ESceneProcess_Finished,
		ESceneProcess_FinalAcquireReward,
		ESceneProcess_AcquireChapterReward,
		ESceneProcess_CanNotMoveOn,
		ESceneProcess_LeaveRandomBoss,
		ESceneProcess_AllDone,
	};
	
	/// <summary>
	/// Both attack cards come from the same "Cards/BattleCard" prefab in OnStart; HideAllGUI and
	/// RestoreAllGUI toggle them, and CleanUp destroys them.
	/// </summary>
	protected GameObject mMyAttackCardObj = null;
	protected BattleCard mMyAttackCard = null;
	protected GameObject mEnemyAttackCardObj = null;
	protected BattleCard mEnemyAttackCard = null;
	protected BattleEndDisplay mUIQuestComplete = null;
	protected CardBattleFormation mCardFormation = null;
	/// <summary>
	/// Built for each battle node by OnPreStartBattleNode and discarded before any node starts, in
	/// HideAllGUI, and in CleanUp.
	/// </summary>
	protected CardBattleFormation mEnemyFormationPreview = null;
	protected MGUIWindows.DlgBattleSceneTop mUISceneTop = null;	
	protected MGUIWindows.DlgProcessBtnList mUIProcessBtn = null;
	protected MGUIWindows.DlgBattleMeetEnemy mUIBattleMeetEnemy = null;
	protected MGUIWindows.DlgBattleAccquireReward mUIAccquireReward = null;
	protected MGUIWindows.DlgBattleQuestStart mUIQuestStart = null;
	protected GiveUpBossMsgbox mUIGiveUpBossMsgbox = null;
	protected RandomBossAppear mSpriteRandomBossAppear = null;
	protected DlgBattleReviveMsgBox mUIBattleReviveMsgBox = null;
	protected DlgBattleMeetBoss mUIBattleMeetBoss = null;

	protected ESceneProcess mCurSceneProcess = ESceneProcess.ESceneProcess_None;
	/// <summary>
	/// Set only by GameNodeStartAck and holds the battle log, reward and revive cost of the node
	/// last started. Handlers that react later compare its nCurNodeIdx with mGameNodes.nCurNodeIdx
	/// before they trust it.
	/// </summary>
	protected GameNodeDetail mCurNodeDetail = null;
	protected CardChapterInfo mCurChapterInfo = null;
	/// <summary>
	/// Only one scene node lives at a time; every path that replaces it calls CleanUp(false) on the
	/// old one first.
	/// </summary>
	protected CardSceneNodes.ICardSceneNode mCurrentNode = null;
	/// <summary>
	/// Both operations are components added to this gameObject; OnUpdate polls their mbCompleted
	/// flag, destroys them, and can hand over from one to the other.
	/// </summary>
	protected TeamOperation mTeamOperation = null;
	protected CompositeOperation mCompositeOperation = null;
	/// <summary>
	/// While set, OnDrawGUI gives the tutorial the input pass, and OnHealthItemUsed does nothing.
	/// </summary>
	protected Tutorial1 mTutorial = null;

	/// <summary>
	/// Full teardown, called with true from OnSceneDestroy; bDestroy is passed on to the current
	/// node.
	/// </summary>
	public void CleanUp( bool bDestroy )
	{
		mCurSceneProcess = ESceneProcess.ESceneProcess_None;		
		if( mCurrentNode != null )
		{
			mCurrentNode.CleanUp(bDestroy);
			mCurrentNode = null;
		}
		if( mMyAttackCardObj != null )
		{
			Destroy(mMyAttackCardObj);
		}
		if( mEnemyAttackCardObj != null )
		{
			Destroy(mEnemyAttackCardObj);
		}
		// Clears any replacement shader on the scene camera, such as the grayscale shader set when
		// a chapter fails.
		if( mCamera != null )
		{
			mCamera.ResetReplacementShader();	
		}
		if( mEnemyFormationPreview != null )
		{
			mEnemyFormationPreview.CleanUp();
			mEnemyFormationPreview = null;
		}
	}

	/// <summary>
	/// Hides the battle view before the TeamOperation editor opens. RestoreAllGUI undoes everything
	/// here except the enemy preview, which is dropped and later rebuilt by OnPreStartBattleNode.
	/// </summary>
	public void HideAllGUI()
	{
		mCardFormation.Show(false);	
		mUISceneTop.Show(false);
		mUIProcessBtn.Show(false);
		mMyAttackCardObj.SetActiveRecursively(false);
		mEnemyAttackCardObj.SetActiveRecursively(false);
		if( mEnemyFormationPreview != null )
		{
			mEnemyFormationPreview.CleanUp();
			mEnemyFormationPreview = null;
		}	
	}
	
	public void RestoreAllGUI()
	{
		mCardFormation.Show(true);	
		mUISceneTop.Show(true);
		mUIProcessBtn.Show(true);
		mMyAttackCardObj.SetActiveRecursively(true);
		mEnemyAttackCardObj.SetActiveRecursively(true);	
	}
	
	/// <summary>
	/// A reward counts when any one of its five parts is non-zero or non-empty; for example Cash 0,
	/// GMoney 0, Exp 0, no drops and one card returns true.
	/// </summary>
	protected bool HasReward( GameNodeReward reward )
	{
		if( reward.Cash > 0 || reward.GMoney > 0 || reward.Exp > 0 || reward.DropList.Count > 0 || reward.Cards.Count > 0 )
		{
			return true;
		}		
		return false;
	}
	
	/// <summary>
	/// Shows the pre-fight dialog for a battle node without contacting the server. The fight itself
	/// starts from the "StartFight" click, or from OnUpdate once the dialog fades out with
	/// auto-fight set. Only the first battle data entry is used.
	/// </summary>
	private void OnPreStartBattleNode( GameNodeInfo battleNode )
	{
		// With no battle data the method returns with the state unchanged.
		if( battleNode.lBattleData.Count == 0 )
		{
			return;
		}		
		mUIBattleMeetEnemy = new DlgBattleMeetEnemy( DlgBattleMeetEnemy.EMeetStatus.EMeetBeforeFight , mSoundMgr, mBaseInfoMgr.BarHeight );
		mUIBattleMeetEnemy.SetCallback(this);
		// If no card base matches the leader ID, the dialog keeps its default text.
		CardBase leaderBase = MLDB.Instance.GetCardBase(battleNode.lBattleData[0].nEnemyLeaderID);
		if( leaderBase != null )
		{			
			string meetText = MLDB.Instance.GetString("BattleBattleNode_MeetEnemy" );
			meetText = string.Format(meetText, leaderBase.Name );
			mUIBattleMeetEnemy.SetMeetText(meetText);
		}
		mUIBattleMeetEnemy.MoveIn();		
		if( mEnemyAttackCard != null )
		{			
			mEnemyAttackCard.renderer.enabled = true;
			mEnemyAttackCard.SetCardID(battleNode.lBattleData[0].nEnemyLeaderID);
			// The enemy card starts transparent and is revealed by the "moveinright" sprite
			// animation.
			mEnemyAttackCard.SetColor(Color.clear);
			mEnemyAttackCard.PlaySpriteAnim( "moveinright" );
			if( mEnemyFormationPreview != null )
			{
				mEnemyFormationPreview.CleanUp();
			}
			mEnemyFormationPreview = new CardBattleFormation( new DefaultCardInfoPool() );
			mEnemyFormationPreview.InitFromID( battleNode.lBattleData[0].enemyInfo.EnemyCards );
			mEnemyFormationPreview.SetBattleStatics(battleNode.lBattleData[0].enemyInfo);
			// Anchors the preview in the top-right corner. With a 1000-pixel-wide screen and a
			// preview size of (200, 100): x = 1000 - 100 - 30 = 870 and y = 50 + 5 = 55, at depth
			// -0.5.
			Vector3 vTeamPos = new Vector3( Screen.width - mEnemyFormationPreview.Size.x/2 - 0.03f * Screen.width,  mEnemyFormationPreview.Size.y/2 + 0.005f * Screen.width, -0.5f );
			mEnemyFormationPreview.SetPos(vTeamPos);
		}	
		// During the meet only the back button is offered.
		mUIProcessBtn.SetOnlyBack();
		mCurSceneProcess = ESceneProcess.ESceneProcess_MeetEnemy;
		
		// The first-formation tutorial points at the back-to-formation button. When this method
		// runs again after the formation editor closes, an existing Formation0 tutorial moves on
		// to point at the start-fight button.
		if( MSceneData.Instance.IsOnTutorial(ENetTutorialStep.ENetTutorial_FirstFormation) )
		{
			mTutorial = gameObject.AddComponent("Tutorial1") as Tutorial1;			
			mTutorial.Init((uint)METutorialTalkId.METutorialTalk_Formation0,(uint)METutorialTalkId.METutorialTalk_Formation1,mUIBattleMeetEnemy.mBtnBackFormation, null, false);
		}
		else if( mTutorial != null )
		{
			if( mTutorial.nStartTalkId == (uint)METutorialTalkId.METutorialTalk_Formation0 )
			{
				mTutorial.NextStep(mUIBattleMeetEnemy.mBtnStartFight, null, false);
			}
		}
	}

	/// <summary>
	/// Has two stages. The first call creates the boss-appear sprite and hides the player's card
	/// and formation. A later call, made while the sprite exists, opens the boss dialog instead.
	/// Either way the state becomes MeetBoss, where MoveToNextStep also opens the dialog once the
	/// sprite stops playing.
	/// </summary>
	private void OnPreStartRandomBossNode( GameNodeInfo bossNode )
	{
		if( mSpriteRandomBossAppear != null )
		{
			mUIBattleMeetBoss = new DlgBattleMeetBoss( bossNode, false, mBaseInfoMgr.BarHeight );
			mUIBattleMeetBoss.MoveIn();
			mUIBattleMeetBoss.SetCallback(this);
			mSpriteRandomBossAppear.Show(true);        
			mCardFormation.Show(false);
			mUISceneTop.Show(false);					
			mUIProcessBtn.SetDefault( mCurChapterInfo.fProgress >= 1, false );
			// A bSkip of zero or less marks a boss that cannot be skipped, so the process button
			// is switched to its non-forward form.
			if( bossNode.lBattleData[0].bSkip <= 0 )
			{
				mUIProcessBtn.SetNonForward();
			}		
		}
		else
		{
			mSpriteRandomBossAppear = new RandomBossAppear();
			mSpriteRandomBossAppear.Init( mSoundMgr, mBaseInfoMgr.BarHeight, bossNode );
			// The player's card stays hidden until StartSceneNode removes the appear sprite and
			// enables the card again.
			mMyAttackCardObj.renderer.enabled = false;        
			mCardFormation.Show(false);
			mUISceneTop.Show(false);			
			mUIProcessBtn.SetDefault( mCurChapterInfo.fProgress >= 1, true );			
		}
		mCurSceneProcess = ESceneProcess.ESceneProcess_MeetBoss;	
	}
	
	/// <summary>
	/// Called only from GameNodeStartAck, after mCurNodeDetail has been set. It builds the scene
	/// node that matches the current node type. bSkip is true for a RandomBossWin result.
	/// </summary>
	private void StartSceneNode( bool bSkip )
	{
		GameNodeInfo curNode = new GameNodeInfo();
		// With no current node it returns, and the state stays NetStartNode; GameNodeStartAck then
		// turns that into CanNotMoveOn.
		if( !MSceneData.Instance.GetCurGameNode(ref curNode) )
		{
			return;
		}
		if( mEnemyFormationPreview != null )
		{
			mEnemyFormationPreview.CleanUp();
			mEnemyFormationPreview = null;
		}		
		if( curNode.nNodeType == (uint)ENetGameNodeType.ENetGameNode_Talk )
		{
			if( mCurrentNode != null )
			{
				mCurrentNode.CleanUp(false);
			}	
			CardSceneNodes.TalkSceneNode newNode = new CardSceneNodes.TalkSceneNode( mSoundMgr, mMyAttackCard, mCardFormation, mCurChapterInfo.fProgress >= 1 );
			newNode.Init( curNode.nNodeID );
			mCurrentNode = newNode;
			mUIProcessBtn.SetNext();
			mCurSceneProcess = ESceneProcess.ESceneProcess_InNode;
		}
		else if( curNode.nNodeType == (uint)ENetGameNodeType.ENetGameNode_ItemObtain )
		{
			if( mCurrentNode != null )
			{
				mCurrentNode.CleanUp(false);
			}
			CardSceneNodes.ItemSceneNode newNode = new CardSceneNodes.ItemSceneNode();
			newNode.Init( mSoundMgr, curNode.nNodeID );
			mCurrentNode = newNode;			
			mCurSceneProcess = ESceneProcess.ESceneProcess_InNode;
		}
		else if( curNode.nNodeType == (uint)ENetGameNodeType.ENetGameNode_Battle )
		{
			// A battle needs the node detail; without it, control falls through to the walk-node
			// fallback at the end.
			if( mCurNodeDetail != null )
			{
				if( mCurrentNode != null )
				{
					mCurrentNode.CleanUp(false);
				}
				
				CardSceneNodes.BattleSceneNode newNode = new CardSceneNodes.BattleSceneNode();
				newNode.Init( mSoundMgr, mCurNodeDetail.BattleLog, mCurNodeDetail.nodeReward,
					mUIProcessBtn, mBackground, mMyAttackCard, mEnemyAttackCard, mCardFormation, 
					mBaseInfoMgr.BarHeight );
				mCurrentNode = newNode;
				mUISceneTop.Show(false);
				mUIProcessBtn.SetFast( this );
				mCurSceneProcess = ESceneProcess.ESceneProcess_InNode;
			}
		}
		else if( curNode.nNodeType == (uint)ENetGameNodeType.ENetGameNode_FriendRcmd )
		{
			// Needs at least one recommended friend, and only the first entry in the list is
			// shown.
			if( mCurNodeDetail != null && mCurNodeDetail.RecommendFriend.dataList.Count > 0 )
			{
				if( mCurrentNode != null )
				{
					mCurrentNode.CleanUp(false);
				}
				
				CardSceneNodes.FriendRecommendNode  newNode = new CardSceneNodes.FriendRecommendNode();
				newNode.Init( mCurNodeDetail.RecommendFriend.dataList[0] , this );
				mCurrentNode = newNode;
				mUIProcessBtn.SetDefault( mCurChapterInfo.fProgress >= 1, true );
				mCurSceneProcess = ESceneProcess.ESceneProcess_InNode;
			}
		}
		else if( curNode.nNodeType == (uint)ENetGameNodeType.ENetGameNode_Walk )
		{			
			// The walk node is told the type of the node that follows.
			ENetGameNodeType nextNodeType = MSceneData.Instance.GetNextNodeType();
			if( mCurrentNode != null )
			{
				mCurrentNode.CleanUp(false);
			}			
			CardSceneNodes.WalkNode newNode = new CardSceneNodes.WalkNode( mSoundMgr, mBackground, nextNodeType );			
			mCurrentNode = newNode;
			mUIProcessBtn.SetDefault( mCurChapterInfo.fProgress >= 1, true );
			mCurSceneProcess = ESceneProcess.ESceneProcess_InNode;
		}		
		else if( curNode.nNodeType == (uint) ENetGameNodeType.ENetGameNode_UI )
		{
			ENetGameNodeType nextNodeType = MSceneData.Instance.GetNextNodeType();
			if( mCurrentNode != null )
			{
				mCurrentNode.CleanUp(false);
			}
			CardSceneNodes.WaitNode newNode = new CardSceneNodes.WaitNode( mSoundMgr, mBackground, nextNodeType );
			mCurrentNode = newNode;
			mUIProcessBtn.SetWait( mCurChapterInfo.fProgress >= 1 );	
			mCurSceneProcess = ESceneProcess.ESceneProcess_InNode;
		}
		else if( curNode.nNodeType == (uint) ENetGameNodeType.ENetGameNode_RndBoss )
		{
			// Removes the appear sprite and shows the player's card and formation again, which
			// OnPreStartRandomBossNode had hidden.
			if( mSpriteRandomBossAppear != null )
			{
				mSpriteRandomBossAppear.CleanUp();
				mSpriteRandomBossAppear = null;
				mMyAttackCardObj.renderer.enabled = true;
				mCardFormation.Show(true);
			}
					
			if( mCurrentNode != null )
			{
				mCurrentNode.CleanUp(false);
			}	
			
			// A boss fight is played only when the log has rounds and the node was not skipped.
			// Otherwise, for example after a RandomBossWin ack, nothing is built here and the
			// fallback below makes a walk node.
			if( mCurNodeDetail.BattleLog.BattleRounds.Count > 0 &&
				!bSkip )
			{
				CardSceneNodes.RandomBossSceneNode  newNode = new CardSceneNodes.RandomBossSceneNode( 
					mCurNodeDetail.bInviteFriend > 0, curNode.lBattleData[0].bSkip > 0, 
					mCurNodeDetail.bRespawn > 0, curNode.lBattleData[0].nTimeLeft,
					mCurNodeDetail.RecommendFriend, mCurNodeDetail.nRandomBossNodeSrl, curNode );
					
				newNode.Init( mSoundMgr, mCurNodeDetail.BattleLog, mCurNodeDetail.nodeReward,
					mUIProcessBtn, mBackground, mMyAttackCard, mEnemyAttackCard, mCardFormation, 
					mBaseInfoMgr.BarHeight );
				mCurrentNode = newNode;
				mUISceneTop.Show(false);
				mUIProcessBtn.SetFast(this);
				mCurSceneProcess = ESceneProcess.ESceneProcess_InNode;
			}        
		}
		// Fallback: any node type not handled above, or whose guard failed, becomes a walk node.
		// So once a current node exists this method always leaves the state at InNode.
		if( mCurSceneProcess != ESceneProcess.ESceneProcess_InNode )
		{
			ENetGameNodeType nextNodeType = MSceneData.Instance.GetNextNodeType();
			if( mCurrentNode != null )
			{
				mCurrentNode.CleanUp(false);
			}			
			CardSceneNodes.WalkNode newNode = new CardSceneNodes.WalkNode( mSoundMgr, mBackground, nextNodeType );			
			mCurrentNode = newNode;
			mUIProcessBtn.SetDefault( mCurChapterInfo.fProgress >= 1, true );
			mCurSceneProcess = ESceneProcess.ESceneProcess_InNode;
		}
	}

	/// <summary>
	/// Shows the quest-complete or quest-failed banner. A failure also puts a grayscale replacement
	/// shader on the main camera, and CleanUp removes it.
	/// </summary>
	private void OnChapterEnd( bool bFailed )
	{
		if( bFailed)
		{
			mUIQuestComplete = new BattleEndDisplay( new Vector3(Screen.width/2, Screen.height * 0.4f, 0), "GUI_CardBattle", "txt_quest_failed" );		
			
			Shader newShader = Shader.Find("Custom/Grayscale");
			Camera.main.SetReplacementShader(newShader, "RenderType");
		}
		else
		{
			mUIQuestComplete = new BattleEndDisplay( new Vector3(Screen.width/2, Screen.height * 0.4f, 0), "GUI_CardBattle", "txt_quest_complete" );		
			mSoundMgr.PlaySound("quest_completed" );		
		}
		// Progress above 1 gets the next-quest button; progress of 1 or less, or a failure, gets
		// the confirm button.
		if( !bFailed )
		{
			if( mCurChapterInfo.fProgress > 1 )
			{
				mUIProcessBtn.SetNextQuest();
			}
			else
			{			
				mUIProcessBtn.SetConfirm();			
			}
		}
		else
		{
			mUIProcessBtn.SetConfirm();
		}
		
		// CheckChapterCompleteReward also requires progress below 1. With fProgress exactly 1 this
		// test passes but that call returns false, so the state becomes Finished.
		if( mCurChapterInfo.fProgress <= 1 && CheckChapterCompleteReward() )
		{
			mCurSceneProcess = ESceneProcess.ESceneProcess_AcquireChapterReward;
			mUIProcessBtn.Show(true);			
			mUIProcessBtn.SetNextQuest();				

			// At most one of these tutorials starts, checked in this order, and each points at the
			// back button. The first two also tell the server the tutorial step and mark it done
			// locally, so they do not fire again.
			if( !MSceneData.Instance.IsTutorialDone(ENetTutorialStep.ENetTutorial_FirstRecvPKEnterItemStart) &&
				mTutorial == null && MSceneData.Instance.GetInvenItemCount((uint)MGameDefines.MEItemConst.MatchSeasonEnterItemId) > 0 )
			{
				mTutorial = gameObject.AddComponent("Tutorial1") as Tutorial1;
				mTutorial.Init((uint)METutorialTalkId.METutorialTalk_FirstPKEnterItemStart,(uint)METutorialTalkId.METutorialTalk_FirstPKEnterItemStart,mUIProcessBtn.mBackBtn, null,false);
				NetworkManager.Instance.CheckTutorial((uint)ENetTutorialStep.ENetTutorial_FirstRecvPK);
				MSceneData.Instance.SetTutorialDone( ENetTutorialStep.ENetTutorial_FirstRecvPKEnterItemStart );	
			}			
			else if( MSceneData.Instance.IsTutorialDone(ENetTutorialStep.ENetTutorial_FirstCardEnhanceEnded) &&
				!MSceneData.Instance.IsTutorialDone(ENetTutorialStep.ENetTutorial_FirstCardStrengthenEnd) &&
				MSceneData.Instance.HasStrengthenItem() )
			{
				mTutorial = gameObject.AddComponent("Tutorial1") as Tutorial1;
				mTutorial.Init((uint)METutorialTalkId.METutorialTalk_CardStrengthen0,(uint)METutorialTalkId.METutorialTalk_CardStrengthen0,mUIProcessBtn.mBackBtn, null,false);
				NetworkManager.Instance.CheckTutorial((uint)ENetTutorialStep.ENetTutorial_FirstCardStrengthen);
				MSceneData.Instance.SetTutorialDone( ENetTutorialStep.ENetTutorial_FirstCardStrengthenStarted );	
			}				
			else if( mTutorial == null && 
					 ( MSceneData.Instance.IsInvenItemFull((uint)ENetInventoryType.ENetInventory_Card) ||
					   MSceneData.Instance.IsInvenItemFull((uint)ENetInventoryType.ENetInventory_Card) )  )  			
			{
				mTutorial = gameObject.AddComponent("Tutorial1") as Tutorial1;
				mTutorial.Init((uint)METutorialTalkId.METutorialTalk_ActionItemFull,(uint)METutorialTalkId.METutorialTalk_ActionItemFull,mUIProcessBtn.mBackBtn, null,false);
			}	
			else if( mTutorial == null && MSceneData.Instance.IsInvenItemFull(10001) )  
			{
				mTutorial = gameObject.AddComponent("Tutorial1") as Tutorial1;
				mTutorial.Init((uint)METutorialTalkId.METutorialTalk_PKItemFull,(uint)METutorialTalkId.METutorialTalk_PKItemFull,mUIProcessBtn.mBackBtn, null,false);
			}
		}
		else
		{
			// In Finished, the next process step replays the chapter in auto mode or moves to the
			// next chapter when a button is pressed.
			mCurSceneProcess = ESceneProcess.ESceneProcess_Finished;			
		}		
	}
	
	/// <summary>
	/// Decides what follows a node once the server confirms it is complete. A lost fight returns
	/// early with the node kept and a fight-again or boss UI shown. A won fight with a reward
	/// returns early in an AcquireReward state. Every other path clears the node and sets the state
	/// to None, so the next MoveToNextStep starts the next node.
	/// </summary>
	private void OnNodeFinished( bool bFinal, ref bool bAutoNext )
	{
		bAutoNext = false;
		mUISceneTop.Show(true);
		mUISceneTop.SetProgress( MSceneData.Instance.GetPostGameNodeProgress() );
		GameNodeInfo curNode = new GameNodeInfo();
		if( MSceneData.Instance.GetCurGameNode(ref curNode) )
		{
			if( curNode.nNodeType == (uint)ENetGameNodeType.ENetGameNode_Battle )
			{
				if( mCurNodeDetail.BattleLog.bWon <= 0 )
				{
					// When the player cannot pay the revive cost, auto fight-again is turned off
					// so OnUpdate does not keep restarting the fight.
					if( MSceneData.Instance.mAccountData.nGMoney < mCurNodeDetail.BattleLog.ReviveMoney &&
						MSceneData.Instance.IsAutoOptionSet(ENetAutoOption.ENetAuto_FightAgain) )
					{
						MSceneData.Instance.ToggleAutoOption(ENetAutoOption.ENetAuto_FightAgain);
					}
					mUIBattleMeetEnemy = new DlgBattleMeetEnemy( DlgBattleMeetEnemy.EMeetStatus.EMeetAfterFight , mSoundMgr, mBaseInfoMgr.BarHeight );
					mUIBattleMeetEnemy.SetCallback(this);
					mUIBattleMeetEnemy.SetMeetText(MLDB.Instance.GetString("BattleMeetEnemy_FightAgain"));
					mUIBattleMeetEnemy.MoveIn();
					mCurSceneProcess = ESceneProcess.ESceneProcess_MeetEnemy;
					mUIProcessBtn.SetOnlyBack();
					mUISceneTop.Show(false);					
					return;
				}
				else if( mCurNodeDetail.BattleLog.bWon > 0 && HasReward(mCurNodeDetail.nodeReward) )
				{
					mUIProcessBtn.SetConfirm();
					if( bFinal )
					{
						mCurSceneProcess = ESceneProcess.ESceneProcess_FinalAcquireReward;
					}
					else
					{					
						mCurSceneProcess = ESceneProcess.ESceneProcess_AcquireReward;
					}
					// The node is dropped here because the early return skips the common cleanup
					// at the end.
					mCurrentNode.CleanUp(false);
					mCurrentNode = null;
					return;
				}				
				else
				{
					mUIProcessBtn.SetDefault( mCurChapterInfo.fProgress >= 1, true );
				}
			}
			// This is a separate if rather than an else-if. A battle node that ends with no reward
			// therefore also reaches the last else below, which sets the same default buttons.
			if( curNode.nNodeType == (uint)ENetGameNodeType.ENetGameNode_RndBoss )
			{
				if( mCurNodeDetail.BattleLog.bWon <= 0 )
				{
					// A lost boss fight keeps the RandomBossSceneNode alive for ReAttack and
					// friend calls. If the boss can be skipped, the give-up box is also offered.
					if( curNode.lBattleData[0].bSkip > 0 )
					{
						if( mUIBattleMeetBoss != null )
						{
							mUIBattleMeetBoss = null; 
						}
						mUIGiveUpBossMsgbox = new GiveUpBossMsgbox( "BattleMeetEnemy_SkipBoss" );   
						mUIGiveUpBossMsgbox.SetCallback(this);
					}
					mCurSceneProcess = ESceneProcess.ESceneProcess_MeetBoss;
					if( mCurNodeDetail.bInviteFriend > 0 )
					{
						mUIProcessBtn.SetBossHelpCall();
					}
					else
					{
						mUIProcessBtn.SetBossNoInvite();
					}
					if( curNode.lBattleData[0].bSkip <= 0 )
					{
						mUIProcessBtn.SetNonForward();
					}
					return;
				}
				else if( mCurNodeDetail.BattleLog.bWon > 0 && HasReward(mCurNodeDetail.nodeReward) )
				{
					mUIProcessBtn.SetConfirm();
					if( bFinal )
					{
						mCurSceneProcess = ESceneProcess.ESceneProcess_FinalAcquireReward;
					}
					else
					{					
						mCurSceneProcess = ESceneProcess.ESceneProcess_AcquireReward;
					}
					mCurrentNode.CleanUp(false);
					mCurrentNode = null;
					return;
				}
				else
				{
					mUIProcessBtn.SetDefault( mCurChapterInfo.fProgress >= 1, true );
				}				
			}
			else if( curNode.nNodeType == (uint)ENetGameNodeType.ENetGameNode_Talk )
			{
				// Talk node 20002 starts the go-to-action tutorial once, guarded by the
				// FirstActionStarted flag.
				if( curNode.nNodeID == 20002 && 
					!MSceneData.Instance.IsTutorialDone(ENetTutorialStep.ENetTutorial_FirstActionStarted) )
				{	
					mTutorial = gameObject.AddComponent("Tutorial1") as Tutorial1;
					mTutorial.Init((uint)METutorialTalkId.METutorialTalk_GotoAction,(uint)METutorialTalkId.METutorialTalk_GotoAction,mUIProcessBtn.mBackBtn, null,false);
					NetworkManager.Instance.CheckTutorial((uint)ENetTutorialStep.ENetTutorial_FirstActionStart);
					MSceneData.Instance.SetTutorialDone( ENetTutorialStep.ENetTutorial_FirstActionStarted );	
				}
				mUIProcessBtn.SetDefault( mCurChapterInfo.fProgress >= 1, true );
			}
			else if( curNode.nNodeType == (uint)ENetGameNodeType.ENetGameNode_Walk &&
					 !bFinal )
			{
				// Walk, UI and friend-recommend nodes that are not the last node set bAutoNext, so
				// GameNodeCompleteAck moves on without a button press.
				bAutoNext = true;					
			}
			else if( curNode.nNodeType == (uint)ENetGameNodeType.ENetGameNode_UI &&
					 !bFinal )
			{
				bAutoNext = true;							
			}
			else if( curNode.nNodeType == (uint)ENetGameNodeType.ENetGameNode_FriendRcmd &&
					 !bFinal )
			{
				bAutoNext = true;							
			}
			else if( curNode.nNodeType == (uint)ENetGameNodeType.ENetGameNode_ItemObtain )
			{
				bAutoNext = false;							
			}						
			else
			{
				mUIProcessBtn.SetDefault( mCurChapterInfo.fProgress >= 1, true );
			}
		}			
		// Shared tail for every path that did not return early.
		mCurrentNode.CleanUp(false);
		mCurrentNode = null;
		mCurSceneProcess = ESceneProcess.ESceneProcess_None;
	}	
	
	/// <summary>
	/// Called after GMoney is added. If the scene is stuck in CanNotMoveOn on the same node and a
	/// revive cost exists, it offers the revive box again and goes back to MeetEnemy or MeetBoss by
	/// node type.
	/// </summary>
	public void OnGMoneyAdded()
	{
		if( mCurSceneProcess == ESceneProcess.ESceneProcess_CanNotMoveOn && 
			mCurNodeDetail != null &&
			MSceneData.Instance.mGameNodes.nCurNodeIdx  == mCurNodeDetail.nCurNodeIdx &&
			mCurNodeDetail.BattleLog.ReviveMoney > 0 )
		{
			mUIBattleReviveMsgBox = new DlgBattleReviveMsgBox( mCurNodeDetail.BattleLog.ReviveMoney, mCurNodeDetail.BattleLog.UseEnergy);
			mUIBattleReviveMsgBox.SetCallback(this);
			GameNodeInfo curNode = new GameNodeInfo();
			if( MSceneData.Instance.GetCurGameNode(ref curNode) )
			{
				if( curNode.nNodeType == (uint)ENetGameNodeType.ENetGameNode_Battle )
				{			
					mCurSceneProcess = ESceneProcess.ESceneProcess_MeetEnemy;	
				}
				else if( curNode.nNodeType == (uint)ENetGameNodeType.ENetGameNode_RndBoss )
				{			
					mCurSceneProcess = ESceneProcess.ESceneProcess_MeetBoss;	
				}
			}
		}
	}

	/// <summary>
	/// After a health item is used, the current node is entered again: a random boss goes back
	/// through the meet UI, and any other node requests a new start. While a tutorial is active the
	/// method does nothing.
	/// </summary>
	public void OnHealthItemUsed()
	{		
		if( mTutorial != null )
		{
			return;
		}
		mUIProcessBtn.SetDefault( mCurChapterInfo.fProgress >= 1, true );		
		mCurSceneProcess = ESceneProcess.ESceneProcess_None;
		GameNodeInfo curNode = new GameNodeInfo();
		if( MSceneData.Instance.GetCurGameNode(ref curNode) )
		{
			if( curNode.nNodeType == (uint)ENetGameNodeType.ENetGameNode_RndBoss )
			{			
				OnPreStartRandomBossNode( curNode );	
			}
			else
			{
				NetStartSceneNode(0);
			}
		}
	}
		
	/// <summary>
	/// When item use is cancelled in CanNotMoveOn after a lost fight on the same node, the
	/// fight-again dialog is shown again. In any other CanNotMoveOn case the state is cleared to
	/// None.
	/// </summary>
	public void OnItemUseCanceled()
	{
		if( mCurSceneProcess == ESceneProcess.ESceneProcess_CanNotMoveOn && 
			mCurNodeDetail != null &&
			MSceneData.Instance.mGameNodes.nCurNodeIdx  == mCurNodeDetail.nCurNodeIdx &&
			mCurNodeDetail.BattleLog.bWon <= 0 )
		{		
			if( MSceneData.Instance.mAccountData.nGMoney < mCurNodeDetail.BattleLog.ReviveMoney &&
				MSceneData.Instance.IsAutoOptionSet(ENetAutoOption.ENetAuto_FightAgain) )
			{
				MSceneData.Instance.ToggleAutoOption(ENetAutoOption.ENetAuto_FightAgain);
			}
			mUIBattleMeetEnemy = new DlgBattleMeetEnemy( DlgBattleMeetEnemy.EMeetStatus.EMeetAfterFight , mSoundMgr, mBaseInfoMgr.BarHeight );
			mUIBattleMeetEnemy.SetCallback(this);
			mUIBattleMeetEnemy.SetMeetText(MLDB.Instance.GetString("BattleMeetEnemy_FightAgain"));
			mUIBattleMeetEnemy.MoveIn();
			mCurSceneProcess = ESceneProcess.ESceneProcess_MeetEnemy;
			mUIProcessBtn.SetOnlyBack();
		}
		else if( mCurSceneProcess == ESceneProcess.ESceneProcess_CanNotMoveOn )
		{
			mCurSceneProcess = ESceneProcess.ESceneProcess_None;
		}
	}
	
	/// <summary>
	/// Clearing ReviveMoney for the matching boss serial means the next StartFight or
	/// BossStartFight goes straight to a start request without the revive box.
	/// </summary>
	public void OnRandomBossTaked( long nNodeSrl )
	{
		if( mCurNodeDetail != null &&
			MSceneData.Instance.mGameNodes.nCurNodeIdx  == mCurNodeDetail.nCurNodeIdx &&
			mCurNodeDetail.nRandomBossNodeSrl == nNodeSrl )
		{
			mCurNodeDetail.BattleLog.ReviveMoney = 0;
		}		
	}
	
	/// <summary>
	/// Image resources are purged on every call, even when no request is sent. The request goes out
	/// only while the state is below Finished and no other request is pending. Skip paths pass 1 as
	/// bSkip.
	/// </summary>
	public void NetStartSceneNode( byte bSkip )
	{
		mMigrator.PurgeImgRes();
		if( mCurSceneProcess < ESceneProcess.ESceneProcess_Finished && !mMigrator.IsSystemWait )
		{		
			NetworkManager.Instance.GameNodeStartReq( MSceneData.Instance.mGameNodes.nChapterId, MSceneData.Instance.mGameNodes.nCurNodeIdx, bSkip );
			mCurSceneProcess = ESceneProcess.ESceneProcess_NetStartNode;
			mMigrator.SystemWait();
		}
	}
	
	/// <summary>
	/// Returns true only when the chapter is finished, has a reward, and has progress below 1. In
	/// that case it also sets the confirm button, opens the reward dialog, plays a sound and dims
	/// the ambient light; the AcquireChapterReward step and OnSceneDestroy set the light back to
	/// white.
	/// </summary>
	private bool CheckChapterCompleteReward()
	{
		if( !MSceneData.Instance.IsCurrentChapterFinished() )
		{
			return false;
		}		
		if( HasReward( mCurChapterInfo.reward ) && mCurChapterInfo.fProgress < 1 )
		{
			mUIProcessBtn.SetConfirm();
			mUIAccquireReward = new DlgBattleAccquireReward(mUIProcessBtn.Width);				
			mUIAccquireReward.SetReward( mCurChapterInfo.reward);
			mUIAccquireReward.MoveIn();
			mSoundMgr.PlaySound("quest_reward" );
			RenderSettings.ambientLight = Color.gray;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// GameInitAck and the other empty acks below exist only to satisfy the stub interfaces.
	/// </summary>
	public void GameInitAck( int nResult, AccountInfo accountInfo, CardInventory cardInven, ItemInventory itemInven, 
							TimeBaseItemInventory timeBaseItemInven, DaliyRewardList daliyReward, AccountBrief accountBrief, AccountRecords myRecords, GameStartNoti notis )
	{
	}
	
	/// <summary>
	/// Reply to the user-map requests sent by LeaveScene, OnGoNextChapter, ReplayCurChapter and
	/// OnClicked. On success it stores the map and migrates to the quest map scene.
	/// </summary>
	public void UsermapDataAck( int nResult, UserMapInfo mapData )
	{		
		mMigrator.SystemDone();
		if( nResult == (int)ENetAckResult.ENetAckOk )
		{
			MSceneData.Instance.mUserMapInfo = mapData;
			mMigrator.MigrateTo(MSceneIDs.CardQuestMap);
		}
		else
		{
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
		}
	}
	
	public void ActionmapDataAck( int nResult, ActionMapList mapInfo )
	{	
	}
	
	public void SocialRankAck( int nResult, AccountRecords myRecords, AccountRecordAckData rankPage )
	{	
	}
	
	public void SocialFriendAck( int nResult, AccountRecords myRecords, FriendDataPack friendList, AccountRecordAckData friendReqList )
	{	
	}
	
	public void SocialMailAck( int nResult, MailPack mailPack )
	{	
	}
	
	public void BackMainAck( int nResult, AccountBrief accountBrief )
	{
	}
	
	public void FriendShopAck( int nResult, FriendPtItemList friendShop )
	{	
	}

	public void DailyEventAck( int nResult, DaliyEventInfo eventInfo )
	{	
	}
        
    public void AccomplishmentAck(int nResult, AccomplishmentPack dataPack)
    {
    }	
	
	public void TakeRandomBossNodeAck( int nResult, CardChapterInfo chapterInfo, GameNodeInfo nodeInfo )
	{	
	}
	
	public void TakeRandomBossBattleAck( int nResult, GameNodeDetail curNodeDetail )
	{	
	}
			
	public void CardDungeonChapterInfoAck( int nResult, CardDungeonChapterInfo dungeonChapterInfo )
	{	
	}
	
	/// <summary>
	/// Reply to ReplayCurChapter. It stores the node list, records when it was received, and
	/// restarts the chapter through InitContents.
	/// </summary>
	public void ChapterGameNodeListAck( int nResult, GameNodeList gameNodeList)
	{	
		mMigrator.SystemDone();
		if( nResult == (int)ENetAckResult.ENetAckOk )
		{
			MSceneData.Instance.mGameNodes = gameNodeList;	
			MSceneData.Instance.mRandomBossRecvTime = System.DateTime.Now;
			InitContents();			
		}
		else
		{
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);		
		}
	}		
	
	/// <summary>
	/// On OK the scene reinitialises with the new dungeon and node list. ENetAckNextDungeon instead
	/// requests the user map and sets scene init parameters so the quest map opens on the next
	/// dungeon's map.
	/// </summary>
	public void NextChapterAck( int nResult, CardDungeonChapterInfo dungeonChapterInfo, GameNodeList gameNodeList )
	{
		mMigrator.SystemDone();
		if( nResult == (int)ENetAckResult.ENetAckOk )
		{
			MSceneData.Instance.mCurrentCardDungeon = dungeonChapterInfo;
			MSceneData.Instance.mGameNodes = gameNodeList;	
			MSceneData.Instance.mRandomBossRecvTime = System.DateTime.Now;
			InitContents();
		}
		else if( nResult == (int)ENetAckResult.ENetAckNextDungeon )
		{
			if( !mMigrator.IsSystemWait )
			{						
				NetworkManager.Instance.UsermapDataReq();					
				MSceneData.Instance.mSceneInitParam = MESceneInitFlag.MESceneSubInitFlag_QuestMapNextDungeon;
				MSceneData.Instance.mSceneInitParam1 = dungeonChapterInfo.nMapId;			
				mMigrator.SystemWait();				
			}			
		}
		else
		{
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);		
		}
	}
	
	/// <summary>
	/// OnNodeFinished runs while mGameNodes.nCurNodeIdx still holds the old index; the server's
	/// index is stored only afterwards. ReachEnd and ReachFinal end the chapter only if
	/// OnNodeFinished left the state at None. When a reward is pending, OnChapterEnd(false) runs
	/// later from the FinalAcquireReward step. Any other result leaves the scene stuck in
	/// CanNotMoveOn.
	/// </summary>
	public void GameNodeCompleteAck( int nResult, uint nCurChapterId, uint nCurNodeIdx )
	{		
		mMigrator.SystemDone();			
		if( nResult == (int)ENetAckResult.ENetAckOk )
		{
			bool bAutoNext = false;
			OnNodeFinished( false, ref bAutoNext );
			MSceneData.Instance.mGameNodes.nCurNodeIdx = nCurNodeIdx;
			if( bAutoNext )
			{
				MoveToNextStep(false);
			}
		}
		else if( nResult == (int)ENetAckResult.ENetAckGameNodeReachEnd )
		{
			bool bAutoNext = false;
			OnNodeFinished( false, ref bAutoNext );
			if( mCurSceneProcess == ESceneProcess.ESceneProcess_None )
			{				
				OnChapterEnd(true);
			}			
		}
		else if( nResult == (int)ENetAckResult.ENetAckGameNodeReachFinal )
		{
			bool bAutoNext = false;
			OnNodeFinished( true, ref bAutoNext );
			MSceneData.Instance.mGameNodes.nCurNodeIdx = 0;
			if( mCurSceneProcess == ESceneProcess.ESceneProcess_None )
			{				
				OnChapterEnd(false);
			}			
		}
		else
		{
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
			mCurSceneProcess = ESceneProcess.ESceneProcess_CanNotMoveOn;
		}
	}
	
	/// <summary>
	/// On OK or RandomBossWin it adopts the node detail and server index, then builds the node. A
	/// failure, or a missing current node, leaves CanNotMoveOn, which the process button turns into
	/// leaving the scene.
	/// </summary>
	public void GameNodeStartAck( int nResult, GameNodeDetail gameNodeDetail )
	{
		mMigrator.SystemDone();
		
		if( nResult == (int)ENetAckResult.ENetAckOk )
		{		
			mCurNodeDetail = gameNodeDetail;
			MSceneData.Instance.mGameNodes.nCurNodeIdx = gameNodeDetail.nCurNodeIdx;						
			StartSceneNode(false);	
			if( mCurSceneProcess != ESceneProcess.ESceneProcess_InNode )
			{
				mCurSceneProcess = ESceneProcess.ESceneProcess_CanNotMoveOn;
			}
		}
		else if( nResult == (int)ENetAckResult.ENetAckRandomBossWin )
		{			
			mCurNodeDetail = gameNodeDetail;
			MSceneData.Instance.mGameNodes.nCurNodeIdx = gameNodeDetail.nCurNodeIdx;						
			StartSceneNode(true);	
			if( mCurSceneProcess != ESceneProcess.ESceneProcess_InNode )
			{
				mCurSceneProcess = ESceneProcess.ESceneProcess_CanNotMoveOn;
			}
		}
		else if( nResult == (int)ENetAckResult.ENetAckEnergyShort )
		{						
			ItemBase itemBase = new ItemBase();
			itemBase.nItemID = 11;
			itemBase.nItemCount = 1;
			mBaseInfoMgr.ShowItemUseMsgbox(itemBase, true);
			if( MSceneData.Instance.IsAutoOptionSet(ENetAutoOption.ENetAuto_TalkWalk) )
			{
				MSceneData.Instance.ToggleAutoOption(ENetAutoOption.ENetAuto_TalkWalk);
				NetworkManager.Instance.CheckAutoOption(MSceneData.Instance.mAccountData.nAutoOption);
			}
			mUIProcessBtn.SetDefault( mCurChapterInfo.fProgress >= 1, true );
			mCurSceneProcess = ESceneProcess.ESceneProcess_CanNotMoveOn;
		}
		else if( nResult == (int)ENetAckResult.ENetAckGMoneyShort )
		{							
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
			mBaseInfoMgr.ShowGMoneyBuy();	
			if( MSceneData.Instance.IsAutoOptionSet(ENetAutoOption.ENetAuto_TalkWalk) )
			{
				MSceneData.Instance.ToggleAutoOption(ENetAutoOption.ENetAuto_TalkWalk);
				NetworkManager.Instance.CheckAutoOption(MSceneData.Instance.mAccountData.nAutoOption);
			}
			mUIProcessBtn.SetDefault( mCurChapterInfo.fProgress >= 1, true );
			mCurSceneProcess = ESceneProcess.ESceneProcess_CanNotMoveOn;
		}
		else
		{
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
			mCurSceneProcess = ESceneProcess.ESceneProcess_CanNotMoveOn;
		}
	}
	
	/// <summary>
	/// On success the invite list is passed to the live boss node. If that node has already gone,
	/// no message is shown.
	/// </summary>
	public void RandomBossInviteAck( int nResult, IDList lInvitee )
	{
		mMigrator.SystemDone();
		if( nResult == (int)ENetAckResult.ENetAckOk )
		{
			if( mCurrentNode != null && mCurrentNode is CardSceneNodes.RandomBossSceneNode )
			{
				CardSceneNodes.RandomBossSceneNode scNode = (CardSceneNodes.RandomBossSceneNode)mCurrentNode;
				scNode.UpdateCallList(lInvitee);
				mMigrator.ShowMsgByMsgID("RandomBossInviteAck_Success");
			}
		}
		else
		{
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
		}		
	}
	
	public void GetRankPageAck( int nResult, AccountRecordAckData rankPage )
	{		
	}
	
	public void GetFriendRecommendAck( int nResult, AccountRecordAckData recommend )
	{	
	}
	
	public void FriendSearchWildcardAck( int nResult, AccountRecordAckData searchRet )
	{		
	}
		
	/// <summary>
	/// The result goes to a friend-recommend node whatever its value, and then a success or error
	/// message is shown.
	/// </summary>
	public void FriendRequestAck( int nResult, uint nFriendASN )
	{	
		if( mCurrentNode is CardSceneNodes.FriendRecommendNode )
		{
			CardSceneNodes.FriendRecommendNode scNode = (CardSceneNodes.FriendRecommendNode)mCurrentNode;
			scNode.OnFriendRequestAck(nResult);
		}
		if( nResult == (int)ENetAckResult.ENetAckOk )
		{
			mMigrator.ShowMsgByMsgID("SocialFriend_ReqSendSuccessed");
		}
		else if( mMigrator != null )
		{
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
		}
	}

	public void FriendReqAllAck( int nResult, FriendBatRetList friendReqAll )
	{
	}

	public void FriendConfirmAck( int nResult, uint nFriendASN )
	{	
	}

	public void FriendConfirmAllAck( int nResult, FriendBatRetList friendConfirmAll )
	{		
	}

	public void FriendDeleteAck( int nResult, uint nFriendASN )
	{		
	}

	public void FriendReqDelAck( int nResult, uint nReqASN )
	{
	}

	public void FriendReqDelAllAck( int nResult, FriendBatRetList friendReqDelAll )
	{	
	}
	
    public void MailAcceptAck( int nResult, long nMailSrl )
    {
    }    
    
    public void MailAcceptAllAck( int nResult, SRLBatRetList acceptRet )
    {        
    }
    
    public void MailDeleteAck( int nResult, long nMailSrl )
    {        
    }
    
    public void MailDelAllAck( int nResult, SRLBatRetList delRet )
    {        
    }
    
    public void MailSendAck( int nResult )
    {
    }

	public void PersonalShortResumeAck( int nResult, string sShortResume )
	{
	}

	public void BuyFriendPtItemAck( int nResult, uint nFriendPt )
	{
	}

	public void FriendFightAck( int nResult, uint nFriendASN, uint nFriendPt, uint nFriendFight, CardBattleLog friendBattleLog )
	{
	}

	public void InviteStatusAck( int nResult, uint nInviteeCnt, uint nLv10InviteeCnt )
	{
	}	

	/// <summary>
	/// A finished chapter asks the server for the next chapter; otherwise the scene returns to the
	/// user map. Nothing is sent while a request is pending.
	/// </summary>
	private void OnGoNextChapter()
	{
		if( !mMigrator.IsSystemWait && MSceneData.Instance.IsCurrentChapterFinished() )
		{									
			NetworkManager.Instance.NextChapterReq( mCurChapterInfo.nChapterId );		
			mMigrator.SystemWait();
		}
		else if( !mMigrator.IsSystemWait )
		{
			NetworkManager.Instance.UsermapDataReq();							
			mMigrator.SystemWait();			
		}
	}	
	
	/// <summary>
	/// The node index is reset to 0 before the request, so InitContents shows the quest-start
	/// dialog when the node list arrives.
	/// </summary>
	private void ReplayCurChapter()
	{
		if( !mMigrator.IsSystemWait && MSceneData.Instance.IsCurrentChapterFinished() )
		{			
			MSceneData.Instance.mGameNodes.nCurNodeIdx = 0;
			NetworkManager.Instance.ChapterGameNodeListReq( mCurChapterInfo.nChapterId );					
			mMigrator.SystemWait();
		}
		else if( !mMigrator.IsSystemWait )
		{						
			NetworkManager.Instance.UsermapDataReq();					
			mMigrator.SystemWait();			
		}
	}
	
	/// <summary>
	/// Removes the tutorial and the meet dialog at once; the scene changes when UsermapDataAck
	/// arrives.
	/// </summary>
	private void LeaveScene()
	{
		if( mTutorial != null )
		{
			Destroy(mTutorial);
			mTutorial = null;
		}
		if( mUIBattleMeetEnemy != null )
		{
			mUIBattleMeetEnemy.CleanUp();
			mUIBattleMeetEnemy = null;
		}
		if( !mMigrator.IsSystemWait )
		{		
			NetworkManager.Instance.UsermapDataReq();	
			mMigrator.SystemWait();
		}
	}

	/// <summary>
	/// Advances the scene one step from its current state. bAuto is true from OnUpdate's auto mode
	/// and false from the process button. A true result makes OnClicked play the click sound; the
	/// InNode and Finished steps return false.
	/// </summary>
	private bool MoveToNextStep( bool bAuto )
	{	
		// From None, battle and boss nodes first show their meet UI; every other node, or no node
		// at all, goes straight to a start request.
		if( mCurSceneProcess == ESceneProcess.ESceneProcess_None )
		{
			GameNodeInfo curNode = new GameNodeInfo();
			if( MSceneData.Instance.GetCurGameNode(ref curNode) )
			{
				if( curNode.nNodeType == (uint)ENetGameNodeType.ENetGameNode_Battle )
				{			
					OnPreStartBattleNode( curNode );	
					return true;
				}
				else if( curNode.nNodeType == (uint)ENetGameNodeType.ENetGameNode_RndBoss )
				{
					OnPreStartRandomBossNode( curNode );	
					return true;
				}
			}			
			NetStartSceneNode(0);
			return true;
		}
		else if( mCurSceneProcess == ESceneProcess.ESceneProcess_QuestStart )
		{
			// The quest-start dialog closes only when it is not already moving; the press after
			// that finds the state at None.
			if(mUIQuestStart != null && !mUIQuestStart.IsMoving() )
			{
				mUIQuestStart.MoveOut();
				mCurSceneProcess = ESceneProcess.ESceneProcess_None;
			}	
			return true;
		}
		else if( mCurSceneProcess == ESceneProcess.ESceneProcess_MeetBoss )
		{						
			// The boss dialog waits until the appear animation ends and then opens once. After
			// that, a manual press on a skippable boss opens the give-up box; auto presses never
			// do, and an open give-up box makes this step return false.
			if( mSpriteRandomBossAppear != null && mSpriteRandomBossAppear.IsPlaying() )
			{
				return true;
			}
			if( mUIGiveUpBossMsgbox == null && mSpriteRandomBossAppear != null && !mSpriteRandomBossAppear.IsPlaying() &&
				mUIBattleMeetBoss == null )
			{
				GameNodeInfo curNode = new GameNodeInfo();
				if( MSceneData.Instance.GetCurGameNode(ref curNode) )
				{
					if( curNode.nNodeType == (uint)ENetGameNodeType.ENetGameNode_RndBoss )
					{
						mUIBattleMeetBoss = new DlgBattleMeetBoss( curNode, false, mBaseInfoMgr.BarHeight );
						mUIBattleMeetBoss.MoveIn();
						mUIBattleMeetBoss.SetCallback(this);
						mUIProcessBtn.SetDefault( mCurChapterInfo.fProgress >= 1, false );
						if( curNode.lBattleData[0].bSkip <= 0 )
						{
							mUIProcessBtn.SetNonForward();
						}	
						return true;
					}
				}			
			}
			if( mUIGiveUpBossMsgbox != null )
			{
				return false;
			}
			if( !bAuto )
			{			
				if( mUIBattleMeetBoss != null )
				{
					mUIBattleMeetBoss = null; 
				}	
				GameNodeInfo curNode = new GameNodeInfo();
				if( MSceneData.Instance.GetCurGameNode(ref curNode) && curNode.lBattleData.Count > 0 &&
					curNode.lBattleData[0].bSkip <= 0 )
				{
					mMigrator.ShowMsgByMsgID("BattleMeetEnemy_NonSkipableBoss");
					return true;
				}
				mUIGiveUpBossMsgbox = new GiveUpBossMsgbox( "BattleMeetEnemy_SkipBoss" );   
				mUIGiveUpBossMsgbox.SetCallback(this);
			}
			return true;		
		}
		else if( mCurSceneProcess == ESceneProcess.ESceneProcess_InNode )
		{
			// Inside a node the step is handed to the node itself.
			if( mCurrentNode != null )
			{
				mCurrentNode.Next( bAuto );
			}
		}
		else if( mCurSceneProcess == ESceneProcess.ESceneProcess_AcquireReward || mCurSceneProcess == ESceneProcess.ESceneProcess_FinalAcquireReward )
		{       		
			// Waits for the reward animation to end, then adds each item drop to the top bar
			// before going on.
			if( mUIAccquireReward != null )
			{
				if( mUIAccquireReward.IsAnimating() )
				{
					return true;
				}					
				List<uint> lCardDrops = new List<uint>();
				List<ItemBase> lItemDrops = new List<ItemBase>();
				mUIAccquireReward.GetData( ref lCardDrops, ref lItemDrops );
				if( lItemDrops.Count > 0 )
				{
					foreach( ItemBase itemBase in lItemDrops )
					{
						mUISceneTop.UpdateDrop(itemBase.nItemID, true);
					}
				}
				mUIAccquireReward = null;
			}
			if( mCurSceneProcess == ESceneProcess.ESceneProcess_FinalAcquireReward )
			{
				OnChapterEnd( false );
			}
			else
			{
				NetStartSceneNode(0);
			}
			return true;
		}
		else if( mCurSceneProcess == ESceneProcess.ESceneProcess_AcquireChapterReward )
		{
			// mUIAccquireReward was created by CheckChapterCompleteReward before this state was
			// set. Auto mode replays the chapter; a press marks AllDone and moves to the next
			// chapter.
			if( mUIAccquireReward.IsAnimating() )
			{
				return true;
			}				
			mUIAccquireReward = null;
			mUIQuestComplete = null;
			RenderSettings.ambientLight = Color.white;
			if( bAuto )
			{									
				ReplayCurChapter();
			}
			else
			{
				mCurSceneProcess = ESceneProcess.ESceneProcess_AllDone;
				OnGoNextChapter();
			}		
			return true;
		}
		else if( mCurSceneProcess == ESceneProcess.ESceneProcess_Finished )
		{
			mUIQuestComplete = null;
			if( bAuto )
			{									
				ReplayCurChapter();
			}
			else
			{
				OnGoNextChapter();
			}		
		}
		return false;
	}

	/// <summary>
	/// Routes clicks by window name. The process button plays its click sound only when
	/// MoveToNextStep returns true; every other name plays it up front. Branches that do not return
	/// fall through to the base handler.
	/// </summary>
	public override bool OnClicked( string winName, long param )
	{		
		if( winName != "ProcessBtn" )
		{
			mSoundMgr.PlaySound("btn_click");
		}		
		if( winName == "ProcessBtn" )
		{			
			if( MoveToNextStep( false ) )
			{
				mSoundMgr.PlaySound("btn_click");
			}
			// Pressing on while stuck sets AllDone, which blocks further node starts, and returns
			// to the user map.
			if( mCurSceneProcess == ESceneProcess.ESceneProcess_CanNotMoveOn )
			{				
				mUIProcessBtn.SetDefault( mCurChapterInfo.fProgress >= 1, true );
				mCurSceneProcess = ESceneProcess.ESceneProcess_AllDone;
				if( !mMigrator.IsSystemWait )
				{						
					NetworkManager.Instance.UsermapDataReq();					
					mMigrator.SystemWait();					
				}
			}
			return true;			
		}
		else if( winName == "ProcessBackBtn" )
		{
			// On a boss that cannot be skipped, back leaves at once. Otherwise a leave
			// confirmation opens in LeaveRandomBoss, and GiveUpBossBtnYes then calls LeaveScene.
			if( mCurSceneProcess == ESceneProcess.ESceneProcess_MeetBoss )
			{
				GameNodeInfo curNode = new GameNodeInfo();
				if( MSceneData.Instance.GetCurGameNode(ref curNode) && curNode.lBattleData.Count > 0 &&
					curNode.lBattleData[0].bSkip <= 0 )
				{					
					LeaveScene();
					return true;
				}
				if( mUIGiveUpBossMsgbox == null )
				{
					if( mUIBattleMeetBoss != null )
					{
						mUIBattleMeetBoss = null; 
					}				
					mUIGiveUpBossMsgbox = new GiveUpBossMsgbox( "BattleMeetBoss_Leave" );   
					mUIGiveUpBossMsgbox.SetCallback(this);
					mCurSceneProcess = ESceneProcess.ESceneProcess_LeaveRandomBoss;
				}
				return true;
			}
			LeaveScene();
		}
		else if( winName == "AutoBtn" )
		{
			// Toggles auto talk/walk locally and sends the whole option bitmask to the server.
			MSceneData.Instance.ToggleAutoOption( ENetAutoOption.ENetAuto_TalkWalk );	
			NetworkManager.Instance.CheckAutoOption( MSceneData.Instance.mAccountData.nAutoOption );			
			mUIProcessBtn.SetDefault( mCurChapterInfo.fProgress >= 1, true );
		}
		else if( winName == "StartFight" )
		{
			// If a revive cost is pending, the revive box opens and no start is requested until
			// BattleReviveBtnYes; otherwise the old node is dropped and a new start is requested.
			// The meet dialog closes in both cases.
			if( mCurNodeDetail != null && mCurNodeDetail.BattleLog.ReviveMoney > 0 )
			{
				mUIBattleReviveMsgBox = new DlgBattleReviveMsgBox( mCurNodeDetail.BattleLog.ReviveMoney, mCurNodeDetail.BattleLog.UseEnergy);
				mUIBattleReviveMsgBox.SetCallback(this);
			}
			else if( mCurrentNode != null )
			{
				mCurrentNode.CleanUp(false);
				mCurrentNode = null;
			}
			mUIBattleMeetEnemy.CleanUp();			
			mUIBattleMeetEnemy = null;
			if( mUIBattleReviveMsgBox == null )
			{
				NetStartSceneNode(0);			
			}
			if( mTutorial != null && mTutorial.nStartTalkId == (uint)METutorialTalkId.METutorialTalk_Formation0 )
			{
				Destroy(mTutorial);
				mTutorial = null;
			}
			// Consumes the IMGUI event so later GUI code in the same pass does not act on the same
			// click.
			Event.current.Use();
			return true;
		}
		else if( winName == "BossStartFight" )
		{
			mUIBattleMeetBoss = null;			
			if( mCurNodeDetail != null && mCurNodeDetail.BattleLog.ReviveMoney > 0 )
			{
				mUIBattleReviveMsgBox = new DlgBattleReviveMsgBox( mCurNodeDetail.BattleLog.ReviveMoney, mCurNodeDetail.BattleLog.UseEnergy);
				mUIBattleReviveMsgBox.SetCallback(this);	
				return true;			
			}
			else if( mCurrentNode != null )
			{
				mCurrentNode.CleanUp(false);
				mCurrentNode = null;
			}
			NetStartSceneNode(0);
			Event.current.Use(); 
		}
		else if( winName == "BackFormation" )
		{
			// Opens the formation editor only once. After a lost fight, the finished battle node
			// is discarded first; OnUpdate re-enters the node when the editor completes.
			if( mTeamOperation == null )
			{
				if( mUIBattleMeetEnemy.MeetStatus == DlgBattleMeetEnemy.EMeetStatus.EMeetAfterFight &&
					mCurrentNode != null )
				{
					mCurrentNode.CleanUp(false);
					mCurrentNode = null;
				}
				mUIBattleMeetEnemy.CleanUp();
				mUIBattleMeetEnemy = null;
				HideAllGUI();         
				mTeamOperation = gameObject.AddComponent("TeamOperation") as TeamOperation;
				mTeamOperation.mVerticalMargin = mBaseInfoMgr.BarHeight;
			}	
			Event.current.Use();			
			return true;
		}
		else if( winName == "BossBackFormation" )
		{
			if( mTeamOperation == null )
			{				
				mUIBattleMeetBoss = null;
				HideAllGUI();         
				mTeamOperation = gameObject.AddComponent("TeamOperation") as TeamOperation;
				mTeamOperation.mVerticalMargin = mBaseInfoMgr.BarHeight;
				if( mSpriteRandomBossAppear != null )
				{
					mSpriteRandomBossAppear.Show(false);
				}
			}
			Event.current.Use();			
			return true;
		}		
		else if( winName == "CheckIcon" )
		{
			if( mUIBattleMeetEnemy != null )
			{
				mUIBattleMeetEnemy.ToggleCheckBox();
			}
			if( mUIBattleMeetBoss != null )
			{
				GameNodeInfo curNode = new GameNodeInfo();
				if( MSceneData.Instance.GetCurGameNode(ref curNode) && curNode.lBattleData.Count > 0 &&
					curNode.lBattleData[0].bSkip <= 0 )
				{
					mMigrator.ShowMsgByMsgID("BattleMeetEnemy_NonSkipableBoss");
					return true;
				}				
			}
			Event.current.Use();
			return true;
		}
		else if( winName == "BattleReviveBtnYes" )
		{
			mUIBattleReviveMsgBox = null;
			NetStartSceneNode(0);
			Event.current.Use();
		}
		else if( winName == "BattleReviveBtnNo" )
		{
			mUIBattleReviveMsgBox = null;	

			if( MSceneData.Instance.mAccountData.nGMoney < mCurNodeDetail.BattleLog.ReviveMoney &&
				MSceneData.Instance.IsAutoOptionSet(ENetAutoOption.ENetAuto_FightAgain) )
			{
				MSceneData.Instance.ToggleAutoOption(ENetAutoOption.ENetAuto_FightAgain);
			}
						
			if( mCurSceneProcess == ESceneProcess.ESceneProcess_MeetEnemy )
			{
				mUIBattleMeetEnemy = new DlgBattleMeetEnemy( DlgBattleMeetEnemy.EMeetStatus.EMeetAfterFight , mSoundMgr, mBaseInfoMgr.BarHeight );
				mUIBattleMeetEnemy.SetCallback(this);
				mUIBattleMeetEnemy.SetMeetText(MLDB.Instance.GetString("BattleMeetEnemy_FightAgain"));
				mUIBattleMeetEnemy.MoveIn();
			}
			Event.current.Use();
		}
		else if( winName == "GiveUpBossBtnYes" )
		{
			if( mCurSceneProcess == ESceneProcess.ESceneProcess_MeetBoss )
			{									
				GameNodeInfo curNode = new GameNodeInfo();
				if( MSceneData.Instance.GetCurGameNode(ref curNode) && curNode.lBattleData.Count > 0 &&
					curNode.lBattleData[0].bSkip <= 0 )
				{
					mUIGiveUpBossMsgbox = null;			
					mMigrator.ShowMsgByMsgID("BattleMeetEnemy_NonSkipableBoss");
					return true;
				}
				NetStartSceneNode(1);	
				mUIGiveUpBossMsgbox = null;					
			}
			else if( mCurSceneProcess == ESceneProcess.ESceneProcess_LeaveRandomBoss ||
					 mCurSceneProcess == ESceneProcess.ESceneProcess_CanNotMoveOn	)
			{
				LeaveScene();					
			}
			Event.current.Use();
			return true;
		}		
		else if( winName == "GiveUpBossBtnNo" )
		{
			mUIGiveUpBossMsgbox = null;	
			GameNodeInfo curNode = new GameNodeInfo();
			if( MSceneData.Instance.GetCurGameNode(ref curNode) )
			{
				mUIBattleMeetBoss = new DlgBattleMeetBoss( curNode, false, mBaseInfoMgr.BarHeight );
				mUIBattleMeetBoss.MoveIn();
				mUIBattleMeetBoss.SetCallback(this);
			}
			mCurSceneProcess = ESceneProcess.ESceneProcess_MeetBoss;
			Event.current.Use();
			return true;
		}
		else if( winName == "ReAttack" )
		{	
			GameNodeInfo curNode = new GameNodeInfo();
			if( MSceneData.Instance.GetCurGameNode(ref curNode) )
			{
				mUIBattleMeetBoss = new DlgBattleMeetBoss( curNode, false , mBaseInfoMgr.BarHeight);
				mUIBattleMeetBoss.MoveIn();
				mUIBattleMeetBoss.SetCallback(this);
			}
			CardSceneNodes.RandomBossSceneNode scNode = (CardSceneNodes.RandomBossSceneNode)mCurrentNode;
			if( scNode != null )
			{
				scNode.OnReattack();
			}
			Event.current.Use();
			return true;		
		}
		else if( winName == "CallFriend" )
		{
			if( mCurrentNode != null && mCurrentNode is CardSceneNodes.RandomBossSceneNode )
			{
				CardSceneNodes.RandomBossSceneNode scNode = (CardSceneNodes.RandomBossSceneNode)mCurrentNode;
				IDList lFriends = new IDList();
				if( scNode.GetSelectedIDs( ref lFriends ) && !mMigrator.IsSystemWait )
				{
					NetworkManager.Instance.RandomBossInviteReq(scNode.GetNodeSrl(), lFriends);					
					mMigrator.SystemWait();
				}
				else
				{
					mMigrator.ShowMsgByMsgID("DlgCardQuestFriendRecommend_AllFriendDone");
				}
			}
		}
		else if( winName == "CallAllFriend" )
		{
			if( !mMigrator.IsSystemWait && mCurrentNode != null && mCurrentNode is CardSceneNodes.RandomBossSceneNode )
			{
				CardSceneNodes.RandomBossSceneNode scNode = (CardSceneNodes.RandomBossSceneNode)mCurrentNode;
				IDList lFriends = new IDList();				
				if( scNode.GetAllIDs( ref lFriends ) && !mMigrator.IsSystemWait )
				{					
					NetworkManager.Instance.RandomBossInviteReq(scNode.GetNodeSrl(), lFriends);					
					mMigrator.SystemWait();
				}
				else
				{
					mMigrator.ShowMsgByMsgID("DlgCardQuestFriendRecommend_AllFriendDone");
				}
			}
		}
		return base.OnClicked(winName, param);
	}
	
	/// <summary>
	/// The hold-to-speed-up callbacks come from the process button once SetFast(this) has been
	/// called; pressing and releasing switch the node's fast mode on and off.
	/// </summary>
	public void OnProcessBtnPressed()
	{
		if( mCurrentNode != null )
		{
			mCurrentNode.Fasten(true);
		}
	}
	
	public void OnProcessBtnReleased()
	{
		if( mCurrentNode != null )
		{
			mCurrentNode.Fasten(false);
		}
	}
	
	/// <summary>
	/// Resets the scene for the chapter held in MSceneData, using the top bar and process button
	/// made in OnStart. At node index 0 it shows the quest-start dialog; otherwise it enters the
	/// current node the same way MoveToNextStep does from None.
	/// </summary>
	private void InitContents()
	{
		mCurChapterInfo = MSceneData.Instance.GetCurrentChapter();		
		mCurSceneProcess = ESceneProcess.ESceneProcess_None;
		mUISceneTop.SetDropList( mCurChapterInfo.reward.Cards, mCurChapterInfo.fProgress >= 1, mCurChapterInfo.ItemStatus );
		mUISceneTop.SetProgress( MSceneData.Instance.GetPreGameNodeProgress() );
		mUISceneTop.SetMapName( mCurChapterInfo.sChapterName );
		string sBgGroup = mCurChapterInfo.sBGGroup;
		string sBgElement = mCurChapterInfo.sBGElement;
		// The background is replaced only when both names are non-empty.
		if( mBackground != null && sBgGroup != string.Empty && sBgElement != string.Empty )
		{
			mBackground.SetSpriteTexture( sBgGroup, sBgElement );
		}
		mUIQuestComplete = null;
		GameNodeInfo curNode = new GameNodeInfo();
		if( MSceneData.Instance.GetCurGameNode(ref curNode) )
		{
			if( MSceneData.Instance.mGameNodes.nCurNodeIdx == 0 )
			{					
				mUIQuestStart = new DlgBattleQuestStart(mBaseInfoMgr.BarHeight);
				string sMap = MSceneData.Instance.mCurrentCardDungeon.sMapName;
				string sCardDungeon = MSceneData.Instance.mCurrentCardDungeon.sDungeonName;
				string sChapter = mCurChapterInfo.sChapterName;
				mUIQuestStart.SetContent( sMap, sCardDungeon, sChapter );
				mUIQuestStart.MoveIn();
				mSoundMgr.PlaySound("quest_accept" );
				mUIProcessBtn.SetDefault( mCurChapterInfo.fProgress >= 1, true );
				mCurSceneProcess = ESceneProcess.ESceneProcess_QuestStart;
			}
			else if( curNode.nNodeType == (uint)ENetGameNodeType.ENetGameNode_Battle )
			{			
				OnPreStartBattleNode( curNode );
			}
			else if( curNode.nNodeType == (uint)ENetGameNodeType.ENetGameNode_RndBoss )
			{			
				OnPreStartRandomBossNode( curNode );
			}
			else
			{
				NetStartSceneNode(0);
			}
		}		
	}		
		
	protected override void InitBackground()
	{			
	}
	
	public override void OnPauseHideScene()
	{
	}
	
	public override void OnRestoreScene()
	{
	}
	
	/// <summary>
	/// User info is refused during a quest, and the pause-hide flag is cleared.
	/// </summary>
	public override void ShowMyInfo()
	{
		mMigrator.ShowMsgByMsgID("cant_show_userinfo_in_quest");
		mbPauseHide = false;
	}	

	protected override void OnAwake()
	{	
		base.OnAwake();
		mNetStubMigrate = new GameMigrationStub(this);	
		NetworkManager.Instance.AddStub( mNetStubMigrate );	
		mNetStubCard = new GameCardStub(this);
		NetworkManager.Instance.AddStub( mNetStubCard );
		mNetStubSocial = new GameSocialModuleStub(this);
		NetworkManager.Instance.AddStub( mNetStubSocial );
	}
	
	/// <summary>
	/// Also restores the ambient light that the chapter-reward dialog dims.
	/// </summary>
	protected override void OnSceneDestroy()
	{	
		CleanUp(true);
		NetworkManager.Instance.RemoveStub( mNetStubMigrate );
		NetworkManager.Instance.RemoveStub( mNetStubCard );
		NetworkManager.Instance.RemoveStub( mNetStubSocial );
		RenderSettings.ambientLight = Color.white;	
	}	

	/// <summary>
	/// The background sound passed in is ignored in favour of "4radiate". Everything InitContents
	/// touches is built before the final call to it.
	/// </summary>
	protected override void OnStart( string sBackgdSound )
	{		
		base.OnStart( "4radiate" );
		
		mCardFormation = new CardBattleFormation( new DefaultCardInfoPool() );
		mCardFormation.InitFromSrl( MSceneData.Instance.mAccountData.FormationCardSrls );
		mCardFormation.SetBattleStatics( MSceneData.Instance.GetFormationOverall() );
		mCardFormation.SetFixedPos();		

		mUISceneTop = new MGUIWindows.DlgBattleSceneTop();
		Vector3 sceneTopPos = Vector3.zero;
		sceneTopPos.y = mBaseInfoMgr.BarHeight;
		mUISceneTop.SetScreenPos(sceneTopPos);
		
		mUIProcessBtn = new MGUIWindows.DlgProcessBtnList(mBaseInfoMgr.BarHeight);
		mUIProcessBtn.SetCallback(this);
		
		mMyAttackCardObj = Instantiate(Resources.Load("Cards/BattleCard")) as GameObject;
		if( mMyAttackCardObj != null )
		{
			mMyAttackCard = mMyAttackCardObj.GetComponent<BattleCard>();	
			if( mMyAttackCard != null )
			{
				mMyAttackCard.InitCard( MEBattleCardSide.MEBattleCardSide_Left, mSoundMgr);
				mMyAttackCard.SetCardID( MSceneData.Instance.GetLeadCardID() );
			}
		}
		
		// The enemy card starts at screen centre, transparent and not rendered, until
		// OnPreStartBattleNode reveals it.
		Vector3 vMiddlePos = new Vector3( Screen.width/2, Screen.height/2, 0.5f );
		mEnemyAttackCardObj = Instantiate(Resources.Load("Cards/BattleCard"), vMiddlePos, Quaternion.identity ) as GameObject;
		if( mEnemyAttackCardObj != null )
		{
			mEnemyAttackCard = mEnemyAttackCardObj.GetComponent<BattleCard>();	
			if( mEnemyAttackCard != null )
			{
				mEnemyAttackCard.InitCard( MEBattleCardSide.MEBattleCardSide_Right, mSoundMgr);
				mEnemyAttackCard.SetColor(Color.clear);
				mEnemyAttackCard.renderer.enabled = false;
			}
		}
		
		// At depth 3.0 the background sits behind both cards, which are at depth 0.5 or less.
		Vector3 vMiddlePos2 = new Vector3( Screen.width/2, Screen.height/2, 3.0f );
		mBackgroundObj = Instantiate(Resources.Load("Cards/CardBattleBackground"), vMiddlePos2, Quaternion.identity ) as GameObject;
		if( mBackgroundObj != null )
		{
			mBackground = mBackgroundObj.GetComponent<BackgroundSprite>();	
			mBackground.InitSprite( 1024, 512, 1.1f );
		}
		
		InitContents();		
	}
	
	/// <summary>
	/// Rebuilds the formation and lead card from account data after team editing, because the old
	/// formation object no longer matches it.
	/// </summary>
	protected void RefreshMyFormation()
	{
		mCardFormation.CleanUp();
		mCardFormation = new CardBattleFormation( new DefaultCardInfoPool() );
		mCardFormation.InitFromSrl( MSceneData.Instance.mAccountData.FormationCardSrls );
		mCardFormation.SetBattleStatics( MSceneData.Instance.GetFormationOverall() );
		mCardFormation.SetFixedPos();	
		mMyAttackCard.SetCardID( MSceneData.Instance.GetLeadCardID() );	
	}
	
	/// <summary>
	/// Each frame, in order: editor hand-offs, meet-dialog auto actions, node ticking and
	/// completion, then auto-advance. An open TeamOperation stops everything after its check, and a
	/// live quest-complete banner stops node ticking and auto-advance.
	/// </summary>
	protected override void OnUpdate()
	{
		if( mTeamOperation != null )
		{
			if( mTeamOperation.mbCompleted )
			{
				Destroy(mTeamOperation);
				mTeamOperation = null;
				mMigrator.PurgeImgRes();
				
				// While a card exchange is paused and composite is picking its base, team editing
				// hands over to the composite editor instead of returning to battle.
				if( MSceneData.Instance.mCardOpExchangeContext.mPasueEditMode != ECardExchangeMode.ECardExchange_None &&
					MSceneData.Instance.mCardOpCompositeContext.EditMode == ECardCompositeMode.ECardComposite_PickBase )
				{
					mCompositeOperation = gameObject.AddComponent("CompositeOperation") as CompositeOperation;
					mCompositeOperation.mVerticalMargin = mBaseInfoMgr.BarHeight;
				}
				else
				{
					RestoreAllGUI();         	
					RefreshMyFormation();
					GameNodeInfo curNode = new GameNodeInfo();
					if( MSceneData.Instance.GetCurGameNode(ref curNode) )
					{
						if( curNode.nNodeType == (uint)ENetGameNodeType.ENetGameNode_Battle )
						{			
							OnPreStartBattleNode( curNode );
						}
						else if( curNode.nNodeType == (uint)ENetGameNodeType.ENetGameNode_RndBoss )
						{
							CardSceneNodes.RandomBossSceneNode scNode = (CardSceneNodes.RandomBossSceneNode)mCurrentNode;
							if( scNode != null )
							{
								mUIBattleMeetBoss = new DlgBattleMeetBoss( curNode, false , mBaseInfoMgr.BarHeight);
								mUIBattleMeetBoss.MoveIn();
								mUIBattleMeetBoss.SetCallback(this);	
								// The new formation goes to the boss node only when the node is
								// showing one; otherwise it stays hidden.
								if( scNode.mCardFormation == null || !scNode.mCardFormation.IsShow() )
								{
									mCardFormation.Show(false);
								}
								else
								{
									scNode.mCardFormation = mCardFormation;
								}
							}
							else
							{
								OnPreStartRandomBossNode( curNode );		
							}						
						}
					}
					else
					{
						NetStartSceneNode(0);						
					}			
				}
			}
			return;
		}
		if( mCompositeOperation != null && mCompositeOperation.mbCompleted )
		{
			Destroy(mCompositeOperation);
			mCompositeOperation = null;
			mMigrator.PurgeImgRes();
			// Composite editing returns to team editing only when a paused exchange is waiting;
			// otherwise it just logs the error.
			if( MSceneData.Instance.mCardOpExchangeContext.mPasueEditMode != ECardExchangeMode.ECardExchange_None )
			{
				mTeamOperation = gameObject.AddComponent("TeamOperation") as TeamOperation;
				mTeamOperation.mVerticalMargin = mBaseInfoMgr.BarHeight;
			}		
			else
			{
				Debug.LogError( "battle card composite hasn't paused");
			}
		}
		// Once the meet dialog fades out, auto-fight (before a fight) or auto fight-again (after a
		// loss) drops the node and requests a start.
		if( mUIBattleMeetEnemy != null )
		{
			mUIBattleMeetEnemy.Update();
			if( mUIBattleMeetEnemy.IsFadeOut() )
			{
				if( mUIBattleMeetEnemy.MeetStatus == DlgBattleMeetEnemy.EMeetStatus.EMeetBeforeFight &&
				   MSceneData.Instance.IsAutoOptionSet(ENetAutoOption.ENetAuto_Fight) )
				{
					if( mCurrentNode != null )
					{
						mCurrentNode.CleanUp(false);
						mCurrentNode = null;
					}
					mUIBattleMeetEnemy.CleanUp();			
					mUIBattleMeetEnemy = null;
					NetStartSceneNode(0);					
				}
				else if( mUIBattleMeetEnemy.MeetStatus == DlgBattleMeetEnemy.EMeetStatus.EMeetAfterFight &&
						 MSceneData.Instance.IsAutoOptionSet(ENetAutoOption.ENetAuto_FightAgain) )
				{
					if( mCurrentNode != null )
					{
						mCurrentNode.CleanUp(false);
						mCurrentNode = null;
					}
					mUIBattleMeetEnemy.CleanUp();			
					mUIBattleMeetEnemy = null;
					NetStartSceneNode(0);						
				}
			}
		}
		// With auto-skip set, a faded boss dialog leads straight to a skip request.
		if( mUIBattleMeetBoss != null && mUIBattleMeetBoss.IsFadeOut() &&
			MSceneData.Instance.IsAutoOptionSet(ENetAutoOption.ENetAuto_SkipRandomBoss) )
		{
			if( mCurrentNode != null )
			{
				mCurrentNode.CleanUp(false);
				mCurrentNode = null;
			}
			mUIBattleMeetBoss = null;			
			NetStartSceneNode(1);			
		}
		if( mUIQuestComplete != null && mUIQuestComplete.IsAlive() )
		{
			return;
		}
		if( mCurSceneProcess == ESceneProcess.ESceneProcess_InNode )
		{
			if( mCurrentNode != null )
			{
				mCurrentNode.Update();
				// The completion request goes out once the node stops playing; SystemWait stops it
				// being sent again every frame until GameNodeCompleteAck.
				if( !mCurrentNode.IsPlaying() && !mMigrator.IsSystemWait )
				{
					NetworkManager.Instance.GameNodeCompleteReq( MSceneData.Instance.mGameNodes.nChapterId, MSceneData.Instance.mGameNodes.nCurNodeIdx );
					mMigrator.SystemWait();					
				}
			}
		}
		if( mBaseInfoMgr.mUILevelUp != null || mBaseInfoMgr.IsTutorialing )
		{
			return;
		}
		// Auto-advance runs only when chapter progress is at least 1, auto talk/walk is on, and no
		// editor is open.
		if( mTeamOperation == null && mCompositeOperation == null && mCurChapterInfo != null && mCurChapterInfo.fProgress >= 1 )
		{		
			if( MSceneData.Instance.IsAutoOptionSet(ENetAutoOption.ENetAuto_TalkWalk) )
			{		
				MoveToNextStep( true );
			}
		}
	}
	
	/// <summary>
	/// Draws windows in back-to-front order. An open give-up or revive box draws last, takes the
	/// input pass, and returns true before the base GUI and tutorial. A live tutorial likewise
	/// takes input after the base GUI.
	/// </summary>
	protected override bool OnDrawGUI()
	{
		if( mUISceneTop != null )
		{
			mUISceneTop.OnDraw();
		}
		if( mSpriteRandomBossAppear != null )
		{
			mSpriteRandomBossAppear.OnDrawGUI();
		}
		if( mCurSceneProcess == ESceneProcess.ESceneProcess_InNode && mCurrentNode != null )
		{
			mCurrentNode.OnDrawGUI();
		}
		if( mUIQuestComplete != null )
		{
			mUIQuestComplete.OnDraw();
		}
		if( mUIAccquireReward != null )
		{
			mUIAccquireReward.OnDraw();
		}
		if( mUIBattleMeetEnemy != null )
		{
			mUIBattleMeetEnemy.OnDraw();
		}
		if( mUIBattleMeetBoss != null )
		{
			mUIBattleMeetBoss.OnDraw();
		}		
		if( mUIProcessBtn != null )
		{
			mUIProcessBtn.OnDraw();
		}
		if( mUIQuestStart != null )
		{
			mUIQuestStart.OnDraw();
		}
		if( mUIGiveUpBossMsgbox != null )
		{
			mUIGiveUpBossMsgbox.OnDraw();
			mUIGiveUpBossMsgbox.OnInput();
			return true;
		}
		if( mUIBattleReviveMsgBox != null )
		{
			mUIBattleReviveMsgBox.OnDraw();
			mUIBattleReviveMsgBox.OnInput();
			return true;
		}
		base.OnDrawGUI();
		if( mTutorial != null )
		{
			mTutorial.OnDrawGUI();
			mTutorial.OnInput();
			return true;		
		}
		return false;
	}	
	
	/// <summary>
	/// Input is blocked while a level-up or tutorial is shown, or while the quest-complete banner
	/// is alive; otherwise each open window gets its input pass before the base class.
	/// </summary>
	protected override void OnInput()
	{
		if( mBaseInfoMgr.mUILevelUp != null || mBaseInfoMgr.IsTutorialing )
		{
			return;
		}
		if( mUIQuestComplete != null && mUIQuestComplete.IsAlive() )
		{
			return;
		}
		if( mUIAccquireReward != null )
		{
			mUIAccquireReward.OnInput();
		}
		if( mUIBattleMeetEnemy != null )
		{
			mUIBattleMeetEnemy.OnInput();
		}		
		if( mUIBattleMeetBoss != null )
		{
			mUIBattleMeetBoss.OnInput();
		}		
		if( mCurSceneProcess == ESceneProcess.ESceneProcess_InNode && mCurrentNode != null )
		{
			mCurrentNode.OnInput();
		}		
		if( mUIProcessBtn != null )
		{
			mUIProcessBtn.OnInput();
		}
		base.OnInput();		
	}	
}
