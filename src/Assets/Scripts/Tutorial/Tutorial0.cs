/*
 * Runs the first tutorial scene as a fixed five-step script of talk and battle nodes. A state
 * machine in Update and the button callbacks in OnClicked advance the script. Start sets up the
 * camera, background, cards and script, then enters the first node. Each finished node picks what
 * follows: a forward button that starts a walk, the meet-enemy dialog, the character-name dialog,
 * or the final back button. Battle, naming and exit steps send a server request, block further
 * requests with mMigrator.SystemWait, and continue in the matching Ack method. The migrator's
 * migrating and modal flags pause both Update and GUI input.
 */
using UnityEngine;
using System.Collections.Generic;
using MGUIElements;
using MGUIWindows;
using CardsBase;
using CSNetBase;
using CardSceneNodes;

/// <summary>
/// Passes itself to the two stubs made in Awake; the Ack methods in the last two regions handle the
/// replies this scene uses, and the rest have empty bodies.
/// </summary>
public class Tutorial0 : MonoBehaviour, IMigrationStub, IGUICallback, IProcessBtnPress, ITutorialModuleStub
{
	/// <summary>
	/// None waits for a forward press to walk. InNode covers a running scene node and also the gaps
	/// where a dialog is open with no node. Walking lasts while the background walk plays. AllDone
	/// leaves only the back button.
	/// </summary>
	public enum ETutorial0State
	{
		ETutorial0_None,
		ETutorial0_InNode,
		ETutorial0_Walking,
		ETutorial0_AllDone,
	}

	public Camera 					mCamera;
	
	private SceneMigrator 			mMigrator;
	private BaseInfoMgr 			mBaseInfoMgr;
	private SoundMgr 				mSoundMgr;
	private GameMigrationStub 		mNetStubMigration;
	private GameTutorialModuleStub	mNetTutorialModuleStub;
	
	private ETutorial0State 		mCurState 	= ETutorial0State.ETutorial0_None;
	
	/// <summary>
	/// Helper card received with the battle log; it sits in the inventory and formation only until
	/// the battle node finishes.
	/// </summary>
	private CSNetBase.CardInfo 		mHelpNpcInfo;
	
	/// <summary>
	/// Filled once by InitNodeData. The index starts at -1 so the first NextNode lands on entry 0.
	/// </summary>
	private List<CSNetBase.GameNodeInfo> mNodeList = new List<CSNetBase.GameNodeInfo>();
	private int 					mCurNodeIdx = -1;
	private ICardSceneNode 			mCurrentNode;
	
	private DlgProcessBtnList 		mUIProcessBtn;
	private DlgBattleMeetEnemy 		mUIBattleMeetEnemy;
	private DlgTutorialClickEffect	mUIClickEffect;
	private DlgTutorialCreateCharName mUICreateCharName;
	
	/// <summary>
	/// Window the click-effect hint is drawn under; NextNode clears it, so no hint is positioned
	/// until a branch assigns a new one.
	/// </summary>
	private MWindow 				mInputRcver;
	
	private GameObject 				mBackgroundObj;
	private BackgroundSprite    	mBackground;
	
	/// <summary>
	/// The two battle cards are created once and shared with every scene node, not rebuilt per
	/// node.
	/// </summary>
	private GameObject 				mMyAttackCardObj;
	private BattleCard 				mMyAttackCard;
	private GameObject 				mEnemyAttackCardObj;
	private BattleCard 				mEnemyAttackCard;

	private CardBattleFormation 	mCardFormation;
	
	// Use this for initialization
	void Awake ()
	{
		// Both stubs are removed in OnDestroy, so they live exactly as long as this component.
		mNetStubMigration = new GameMigrationStub(this);
		NetworkManager.Instance.AddStub(mNetStubMigration);
		
		mNetTutorialModuleStub = new GameTutorialModuleStub(this);
		NetworkManager.Instance.AddStub(mNetTutorialModuleStub);
		
		mSoundMgr  = gameObject.AddComponent("SoundMgr") as SoundMgr;
		mMigrator = gameObject.AddComponent("SceneMigrator") as SceneMigrator;
	}
	
	void Start () {
	    if (mCamera == null)
		{
			mCamera = Camera.main;
		}
		// Half the screen height as orthographic size, with the camera centred on the screen,
		// makes one world unit one pixel with the origin at bottom-left. For example, a 960x640
		// screen gives size 320 and a camera at (480, 320). Integer division drops half pixels.
		mCamera.orthographicSize = Screen.height / 2;
		mCamera.transform.position = new Vector3(Screen.width / 2, Screen.height / 2, -10);
		mSoundMgr.RegistToListener(mCamera.gameObject, "main");
		
		// z of 1 keeps the background farther from the camera at z -10 than the enemy card at z
		// 0.5.
		Vector3 pos = new Vector3(Screen.width / 2, Screen.height / 2, 1);
		mBackgroundObj  = Instantiate(Resources.Load("Cards/CardBattleBackground"), pos, Quaternion.identity) as GameObject;
		if (mBackgroundObj != null)
		{
			mBackground = mBackgroundObj.GetComponent<BackgroundSprite>();
			if (mBackground != null)
			{
				mBackground.InitSprite(1024, 512, 1.1f);
				mBackground.SetSpriteTexture("DungeonBG01", "d1");
				mBackground.SetSoundMgr(mSoundMgr);
			}
		}
		
		mUIProcessBtn = new DlgProcessBtnList(60f);
		mUIProcessBtn.SetCallback(this);
		
		// Node data and scene resources must exist before NextNode builds the first talk node from
		// them.
		InitNodeData();
		InitSceneRes();
		NextNode();
		
		// Assigned after NextNode because NextNode clears mInputRcver.
		mInputRcver = mUIProcessBtn.mProcessBtn;
	}
	
	void OnDestroy()
	{
		NetworkManager.Instance.RemoveStub(mNetStubMigration);
		NetworkManager.Instance.RemoveStub(mNetTutorialModuleStub);
		
		if (mCurrentNode != null)
		{
			// The current node is cleaned with a true argument only here; the other CleanUp calls
			// pass nothing.
			mCurrentNode.CleanUp(true);
			mCurrentNode= null;
		}
		
		if (mBackgroundObj != null)
		{
			Destroy(mBackgroundObj);
		}
		
		if (mMyAttackCardObj != null)
		{
			Destroy(mMyAttackCardObj);
		}
		
		if (mEnemyAttackCardObj != null)
		{
			Destroy(mEnemyAttackCardObj);
		}
		
		if (mCardFormation != null)
		{
			mCardFormation.CleanUp();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	    // Same gate as the input half of OnGUI: while a migration, modal box or item view is up,
	    // the script does not advance.
	    if (mMigrator.IsMigrating 
	    	|| mMigrator.IsModal
	    	|| mBaseInfoMgr != null && mBaseInfoMgr.IsShowItem) {return;}
	    
		if (mCurState == ETutorial0State.ETutorial0_InNode)
		{
			if (mCurrentNode != null)
			{
				mCurrentNode.Update();
	            if (!mCurrentNode.IsPlaying())
	            {
	            	// The helper card is removed from inventory and formation, and the formation
	            	// is rebuilt from what remains, so the next talk nodes show only the player's
	            	// cards.
	            	if (mHelpNpcInfo != null)
	            	{
	            		MSceneData.Instance.mDictCardInventory.Remove(mHelpNpcInfo.nCardSrl);
						MSceneData.Instance.mAccountData.FormationCardSrls.Remove(mHelpNpcInfo.nCardSrl);
						mCardFormation.CleanUp();
						mCardFormation = new CardBattleFormation(new DefaultCardInfoPool());
						mCardFormation.InitFromSrl(MSceneData.Instance.mAccountData.FormationCardSrls);
						mCardFormation.SetBattleStatics(MSceneData.Instance.GetFormationOverall());
						mCardFormation.SetFixedPos();
						
						mHelpNpcInfo = null;
	            	}
	            	
	              	mCurrentNode.CleanUp();
	               	mCurrentNode = null;
	               	
	               	// Peeks at the next entry without advancing; the index only moves in NextNode,
	               	// so GetCurNodeInfo below still returns the node that just ended.
	               	CSNetBase.GameNodeInfo gni = GetNextNodeInfo();
	               	if (gni == null)
	               	{
		               	// Script finished: only the back button remains, and the hint moves to it.
		               	mUIProcessBtn.SetOnlyBack();
		               	
		               	mInputRcver = mUIProcessBtn.mBackBtn;
	               		mCurState = ETutorial0State.ETutorial0_AllDone;
	               	}
	               	else if (gni.nNodeType == (uint)ENetGameNodeType.ENetGameNode_Battle)
	               	{
		               	// Next is a battle. The meet-enemy dialog opens, but the state stays
		               	// InNode with no node, so Update idles until StartFight calls NextNode.
		               	mUIBattleMeetEnemy = new DlgBattleMeetEnemy(DlgBattleMeetEnemy.EMeetStatus.EMeetBeforeFight, mSoundMgr, 0f);
		               	mUIBattleMeetEnemy.SetCallback(this);
		               	string meet_enemy_msg = "";
		               	meet_enemy_msg = MLDB.Instance.GetString("BattleBattleNode_MeetEnemy");
		               	meet_enemy_msg = string.Format(meet_enemy_msg, MLDB.Instance.GetString("Tutorial0MeetEnemy_txtEnemyName"));
		               	mUIBattleMeetEnemy.SetMeetText(meet_enemy_msg);
		               	mUIBattleMeetEnemy.mBtnBackFormation.Enable(false);
		               	mUIBattleMeetEnemy.MoveIn();
		               	
		               	mInputRcver = mUIBattleMeetEnemy.mBtnStartFight;
		               	
		               	if (mEnemyAttackCard != null)
		            	{
		            		mEnemyAttackCard.renderer.enabled = true;
		               		// Uses the leader ID set in InitNodeData (10140).
		               		mEnemyAttackCard.SetCardID(gni.lBattleData[0].nEnemyLeaderID);
							mEnemyAttackCard.SetColor(Color.clear);
							mEnemyAttackCard.PlaySpriteAnim("moveinright");
		            	}
	               	}
	               	else if (GetCurNodeInfo() != null
	        			&& GetCurNodeInfo().nNodeID == 3)
	               	{
	               		mUICreateCharName = new DlgTutorialCreateCharName();
	               		mUICreateCharName.SetCallback(this);
	               	}
	               	else
	               	{
		               	// Any other ending shows the forward button and drops to None, so the next
		               	// ProcessBtn click starts a walk.
		               	mUIProcessBtn.SetOnlyForward();
		               	
		               	mInputRcver = mUIProcessBtn.mProcessBtn;
	               		mCurState = ETutorial0State.ETutorial0_None;
	               	}
	            }
			}
		}
		else if (mCurState == ETutorial0State.ETutorial0_Walking)
		{
			// The walk ends once the background stops and no server request is pending. NextNode
			// then builds the next node.
			if (!mBackground.IsPlaying() && !mMigrator.IsSystemWait)
			{
				NextNode();
				mSoundMgr.StopSound("run");
			}
		}
		
		if (mInputRcver != null)
		{
			// The hint is created lazily and then placed directly under the receiver, offset
			// downward by its own height.
			if (mUIClickEffect == null)
			{
				mUIClickEffect = new DlgTutorialClickEffect();
			}
			
			mUIClickEffect.SetScreenPos(new Vector3(mInputRcver.ScreenPos.x, mInputRcver.ScreenPos.y - mUIClickEffect.Height, 0));
		}
	}
	
	void OnGUI()
	{
		// Lower GUI.depth draws on top of other OnGUI scripts, so this scene draws above them
		// while a hint is shown.
		if (mUIClickEffect != null)
		{
			GUI.depth = 1;
		}
		else
		{
			GUI.depth = 8;
		}
		
		if (mUIProcessBtn != null)
		{
			mUIProcessBtn.OnDraw();
		}
		
		if (mUIBattleMeetEnemy != null)
		{
			mUIBattleMeetEnemy.OnDraw();
		}
		
		if (mUICreateCharName != null)
		{
			mUICreateCharName.OnDraw();
		}
		
		if (mCurState == ETutorial0State.ETutorial0_InNode
			&& mCurrentNode != null)
		{
			mCurrentNode.OnDrawGUI();
		}
		
		// Drawn after the dialogs and the node so the hint is on top within this OnGUI.
		if (mUIClickEffect != null)
		{
			mUIClickEffect.OnDraw();
		}
		
		// Drawing above always runs; only input handling is blocked by the migrator and item view.
		if (mMigrator.IsMigrating 
	    	|| mMigrator.IsModal
	    	|| mBaseInfoMgr != null && mBaseInfoMgr.IsShowItem) {return;}
	    
	    if (mUICreateCharName != null)
		{
			// The name dialog takes input exclusively. The return keeps the process button and
			// node from reacting underneath it.
			mUICreateCharName.OnInput();
			return;
		}
	    
	    if (mUIBattleMeetEnemy != null)
		{
			mUIBattleMeetEnemy.OnInput();
		}
		
		if (mUIProcessBtn != null)
		{
			mUIProcessBtn.OnInput();
		}
		
		if (mCurState == ETutorial0State.ETutorial0_InNode
			&& mCurrentNode != null)
		{
			mCurrentNode.OnInput();
		}
	}
	
	/// <summary>
	/// Hard-codes the script: talk 1, talk 2, battle 1, talk 3, talk 4. IDs are numbered per node
	/// type, and the battle ID is what NextNode sends to the server.
	/// </summary>
	private void InitNodeData()
	{
		CSNetBase.GameNodeInfo node = new CSNetBase.GameNodeInfo();
		node.nNodeType = (uint)ENetGameNodeType.ENetGameNode_Talk;
		node.nNodeID = 1;
		mNodeList.Add(node);
		
		node = new CSNetBase.GameNodeInfo();
		node.nNodeType = (uint)ENetGameNodeType.ENetGameNode_Talk;
		node.nNodeID = 2;
		mNodeList.Add(node);
		
		node = new CSNetBase.GameNodeInfo();
		node.nNodeType = (uint)ENetGameNodeType.ENetGameNode_Battle;
		node.nNodeID = 1;
		CSNetBase.BattleNodeInfo battleData = new CSNetBase.BattleNodeInfo();
		battleData.nEnemyLeaderID = 10140;
		node.lBattleData.Add(battleData);
		mNodeList.Add(node);
		
		node = new CSNetBase.GameNodeInfo();
		node.nNodeType = (uint)ENetGameNodeType.ENetGameNode_Talk;
		node.nNodeID = 3;
		mNodeList.Add(node);
		
		node = new CSNetBase.GameNodeInfo();
		node.nNodeType = (uint)ENetGameNodeType.ENetGameNode_Talk;
		node.nNodeID = 4;
		mNodeList.Add(node);
	}
	
	private void InitSceneRes()
	{
		// Runs first because the lead card ID and the formation serials below are read from
		// MSceneData.
		MSceneData.Instance.InitForTutorial();
		
		mMyAttackCardObj = Instantiate(Resources.Load("Cards/BattleCard")) as GameObject;
		if (mMyAttackCardObj != null)
		{
			mMyAttackCard = mMyAttackCardObj.GetComponent<BattleCard>();
			if (mMyAttackCard != null)
			{
				mMyAttackCard.InitCard(MEBattleCardSide.MEBattleCardSide_Left, mSoundMgr);
				mMyAttackCard.SetCardID(MSceneData.Instance.GetLeadCardID());
			}
		}
		
		Vector3 pos = new Vector3(Screen.width / 2, Screen.height / 2, (float)(0.5));
		
		mEnemyAttackCardObj = Instantiate(Resources.Load("Cards/BattleCard"), pos, Quaternion.identity) as GameObject;
		if (mEnemyAttackCardObj != null)
		{
			mEnemyAttackCard = mEnemyAttackCardObj.GetComponent<BattleCard>();
			if (mEnemyAttackCard != null)
			{
				mEnemyAttackCard.InitCard(MEBattleCardSide.MEBattleCardSide_Right, mSoundMgr);
				mEnemyAttackCard.SetColor(Color.clear);
				// The enemy card starts transparent and hidden; Update shows it when a battle node
				// is next.
				mEnemyAttackCard.renderer.enabled = false;
			}
		}
		
		// The formation is built from the tutorial account's serials. It is rebuilt whenever those
		// serials change, in TutorialBattleLogAck and after the battle.
		mCardFormation = new CardBattleFormation(new DefaultCardInfoPool());
		mCardFormation.InitFromSrl(MSceneData.Instance.mAccountData.FormationCardSrls);
		mCardFormation.SetBattleStatics(MSceneData.Instance.GetFormationOverall());
		mCardFormation.SetFixedPos();
	}
	
	/// <summary>
	/// Returns false and does nothing while a walk is already playing. Otherwise it starts the walk
	/// and a looping run sound, which Update stops when the walk ends.
	/// </summary>
	private bool WalkBackground()
	{
		if (mBackground.IsPlaying())
		{
			return false;
		}
		
		mBackground.WalkIn();
		mSoundMgr.PlaySound("run", true);
		
		return true;
	}
	
	/// <summary>
	/// Bounds-checked look-ahead; returns null past the last entry, which Update treats as the end
	/// of the script.
	/// </summary>
	private CSNetBase.GameNodeInfo GetNextNodeInfo()
	{
		if (mCurNodeIdx + 1 < 0 || mCurNodeIdx + 1 >= mNodeList.Count)
		{
			return null;
		}
		
		return mNodeList[mCurNodeIdx + 1];
	}
	
	/// <summary>
	/// Returns null while the index is -1 or past the end.
	/// </summary>
	private CSNetBase.GameNodeInfo GetCurNodeInfo()
	{
		if (mCurNodeIdx < 0 || mCurNodeIdx >= mNodeList.Count)
		{
			return null;
		}
		
		return mNodeList[mCurNodeIdx];
	}
	
	/// <summary>
	/// Advances one entry and clears the hint. Past the end it returns without touching the state.
	/// A battle entry only sends the request, and its node is built in TutorialBattleLogAck. A talk
	/// entry builds its node at once.
	/// </summary>
	private void NextNode()
	{
		mInputRcver = null;
		mUIClickEffect = null;
		
		mCurNodeIdx++;
		if (mCurNodeIdx < 0 || mCurNodeIdx >= mNodeList.Count)
		{
			return;
		}
		
		ENetGameNodeType eNodeType = (ENetGameNodeType)(int)mNodeList[mCurNodeIdx].nNodeType;
		uint nNodeId = mNodeList[mCurNodeIdx].nNodeID;
		
		if (eNodeType == ENetGameNodeType.ENetGameNode_Battle)
		{
			// Skipping while a request is pending stops the battle log from being requested twice.
			if (!mMigrator.IsSystemWait)
			{
				NetworkManager.Instance.TutorialBattleLogReq(nNodeId);
				mMigrator.SystemWait();
			}
		}
		else if (eNodeType == ENetGameNodeType.ENetGameNode_Talk)
		{
			TalkSceneNode tsn = new TalkSceneNode(mSoundMgr, mMyAttackCard, mCardFormation, false);
			tsn.Init(nNodeId);
			
			if (mCurrentNode != null)
			{
				mCurrentNode.CleanUp();
			}
			
			mCurrentNode = tsn;
			
			// The process button switches to its next mode with the back button hidden; its clicks
			// reach the node through OnClicked.
			mUIProcessBtn.SetNext();
            mUIProcessBtn.mBackBtn.Show(false);
			
			mCurState = ETutorial0State.ETutorial0_InNode;
        }
	}
	
	#region IProcessBtnPress
	/// <summary>
	/// Holding the process button speeds up the current node and releasing it stops that.
	/// TutorialBattleLogAck registers this object for these calls via SetFast.
	/// </summary>
	public void OnProcessBtnPressed()
	{
		if (mCurrentNode != null)
		{
			mCurrentNode.Fasten(true);
		}
	}
	
	public void OnProcessBtnReleased()
	{
		if (mCurrentNode != null)
		{
			mCurrentNode.Fasten(false);
		}
	}
	#endregion
	
	#region IGUICallback implementation	
	/// <summary>
	/// Dispatches on the clicked window's name and always returns true. Every button except
	/// ProcessBtn plays the click sound here; ProcessBtn plays it only when it starts a walk.
	/// </summary>
	public bool OnClicked (string winName, long param)
	{
		if (winName != "ProcessBtn")
		{
			mSoundMgr.PlaySound("btn_click");
		}
		
		if (winName == "ProcessBtn")
		{
			if (mCurState == ETutorial0State.ETutorial0_None)
			{
				mSoundMgr.PlaySound("btn_click");
				WalkBackground();
				mCurState = ETutorial0State.ETutorial0_Walking;
			}
			else if (mCurState == ETutorial0State.ETutorial0_InNode)
			{
				if (mCurrentNode != null)
				{
					mCurrentNode.Next();
				}
			}
		}
		else if (winName == "ProcessBackBtn")
		{
			// Leaving the tutorial first fetches the user map; UsermapDataAck then migrates.
			if (!mMigrator.IsSystemWait)
			{
				NetworkManager.Instance.UsermapDataReq();
				mMigrator.SystemWait();
			}
		}
		else if (winName == "StartFight")
		{
			// This scene opens the dialog with the before-fight status, so here it normally just
			// closes and NextNode requests the battle.
			if (mUIBattleMeetEnemy.MeetStatus == DlgBattleMeetEnemy.EMeetStatus.EMeetAfterFight)
			{
				if 	(mCurrentNode != null)
				{
					mCurrentNode.CleanUp();
					mCurrentNode = null;
				}
			}
			
			mUIBattleMeetEnemy.CleanUp();
			mUIBattleMeetEnemy = null;
			mUIClickEffect = null;
			
			NextNode();
		}
		else if (winName == "BtnConfirmCharName")
		{
			if (mUICreateCharName != null)
			{
				string strCharNme = mUICreateCharName.mCharNameEdit.GetText();
				string strInviteCode = mUICreateCharName.mInviteCodeEdit.GetText();
				
				string strError = string.Empty;
				// The name is checked locally first, and a failure message comes back through
				// strError without contacting the server.
				if (!MSceneData.Instance.IsValidCharacterName(strCharNme, ref strError))
				{
					mMigrator.ShowMsg(strError);
				}
				else if (!mMigrator.IsSystemWait)
				{
					NetworkManager.Instance.CreateCharacterReq(strCharNme, strInviteCode);
					mMigrator.SystemWait();
					
					// The dialog is dropped only once the request is sent; CreateCharacterAck
					// reopens it on failure.
					mUICreateCharName = null;
				}
			}
		}
		else if (winName == "BtnRandomCharName")
		{
			if (!mMigrator.IsSystemWait)
			{
				NetworkManager.Instance.GetARandomCharacterNameReq();
				mMigrator.SystemWait();
			}
		}
		
		return true;
	}
	#endregion	
	
	#region ITutorialModuleStub
	public void TutorialBattleLogAck(int nResult, CSNetBase.CardInfo helpNpcInfo, CSNetBase.CardBattleLog battleLog)
	{
		// Releases the wait gate first, on success and failure alike.
		mMigrator.SystemDone();
		
		if (nResult == 0)
		{
			// The formation becomes the helper plus the first other inventory key in dictionary
			// order, so it holds at most two cards. For example, an inventory of {A, B} plus
			// helper H gives [H, A].
			mHelpNpcInfo = helpNpcInfo;
			
			MSceneData.Instance.mDictCardInventory.Add(helpNpcInfo.nCardSrl, helpNpcInfo);
			MSceneData.Instance.mAccountData.FormationCardSrls.Clear();
			MSceneData.Instance.mAccountData.FormationCardSrls.Add(helpNpcInfo.nCardSrl);
			foreach (long cardsrl in MSceneData.Instance.mDictCardInventory.Keys)
			{
				if (cardsrl != helpNpcInfo.nCardSrl)
				{
					MSceneData.Instance.mAccountData.FormationCardSrls.Add(cardsrl);
					break;
				}
			}
			// The lead card may have changed with the new formation, so my attack card is reset
			// from it.
			mMyAttackCard.SetCardID(MSceneData.Instance.GetLeadCardID());
			
			mCardFormation.CleanUp();
			mCardFormation = new CardBattleFormation(new DefaultCardInfoPool());
			mCardFormation.InitFromSrl(MSceneData.Instance.mAccountData.FormationCardSrls);
			mCardFormation.SetBattleStatics(MSceneData.Instance.GetFormationOverall());
			mCardFormation.SetFixedPos();
			
			BattleSceneNode bsn = new BattleSceneNode();
			bsn.Init(mSoundMgr, battleLog, null, mUIProcessBtn, mBackground, 
					mMyAttackCard, mEnemyAttackCard, mCardFormation, 0);
			
			if (mCurrentNode != null)
			{
				mCurrentNode.CleanUp();
			}
			
			mCurrentNode = bsn;
			
			// Turns the process button into the fast button, wired to OnProcessBtnPressed and
			// Released.
			mUIProcessBtn.SetFast(this);
			
			mCurState = ETutorial0State.ETutorial0_InNode;
		}
		else
		{
			// On failure no node is built and the state is left as it was.
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
		}
	}
	
	public void GetARandomCharacterNameAck(int nResult, string sCurCharName)
	{
		mMigrator.SystemDone();
		
		if (nResult == 0)
		{
			if (mUICreateCharName != null)
			{
				// The server's name is applied only if the name dialog is still open.
				mUICreateCharName.mCharNameEdit.SetText(sCurCharName);
			}
		}
		else
		{
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
		}
	}
	#endregion
	
	#region IMigrationStub
	/// <summary>
	/// On success, replaces the tutorial account, cards and both item inventories with the server's
	/// data. The item loops remove an existing key before adding, so a repeated item keeps its last
	/// entry. Adding BaseInfoMgr here also arms the IsShowItem checks in Update and OnGUI. NextNode
	/// then plays the last talk node.
	/// </summary>
	public void CreateCharacterAck(int nResult,
                                	CSNetBase.AccountInfo accountInfo,
                                   	CSNetBase.CardInventory cardInven,
                                   	CSNetBase.ItemInventory itemInven,
			                      	CSNetBase.TimeBaseItemInventory timeBaseItemInven)
	{
		mMigrator.SystemDone();
		
		if (nResult == 0)
		{
			MSceneData.Instance.mAccountData = accountInfo;
			MSceneData.Instance.mHealthUpdateTime = System.DateTime.Now;
			
			MSceneData.Instance.mDictCardInventory.Clear();
			foreach(CSNetBase.CardInfo card in cardInven.CardList)
			{
				MSceneData.Instance.mDictCardInventory.Add(card.nCardSrl, card);
			}
			
			MSceneData.Instance.mDictItemInventory.Clear();
			foreach(CSNetBase.ItemInfo item in itemInven.ItemList)
			{
				if (MSceneData.Instance.mDictItemInventory.ContainsKey(item.nItemID))
				{
					MSceneData.Instance.mDictItemInventory.Remove(item.nItemID);
				}
				MSceneData.Instance.mDictItemInventory.Add(item.nItemID, item);
			}
			
			MSceneData.Instance.mDictTimeBaseItemInventory.Clear();
			foreach(CSNetBase.TimeBaseItemInfo item in timeBaseItemInven.ItemList)
			{
				if (MSceneData.Instance.mDictTimeBaseItemInventory.ContainsKey(item.nItemSrl))
				{
					MSceneData.Instance.mDictTimeBaseItemInventory.Remove(item.nItemSrl);
				}
				MSceneData.Instance.mDictTimeBaseItemInventory.Add(item.nItemSrl, item);
			}
			
			mBaseInfoMgr  = gameObject.AddComponent("BaseInfoMgr") as BaseInfoMgr;
			NextNode();
		}
		else
		{
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
			
			// Reopens the name dialog so the player can try again.
			mUICreateCharName = new DlgTutorialCreateCharName();
        	mUICreateCharName.SetCallback(this);
		}
	}
	
    /// <summary>
    /// Has an empty body; this scene takes no action on this reply, nor on the empty members after
    /// UsermapDataAck.
    /// </summary>
    public void GameInitAck(int nResult, 
                            CSNetBase.AccountInfo accountInfo,
                            CSNetBase.CardInventory cardInven,
                            CSNetBase.ItemInventory itemInven,
			                CSNetBase.TimeBaseItemInventory timeBaseItemInven,
			                CSNetBase.DaliyRewardList daliyReward,
			                CSNetBase.AccountBrief accountBrief,
			                CSNetBase.AccountRecords myRecords,
			                CSNetBase.GameStartNoti notis) {}
	
	/// <summary>
	/// Stores the map data and migrates to the quest map scene; on failure the player stays on the
	/// back button.
	/// </summary>
	public void UsermapDataAck(int nResult, CSNetBase.UserMapInfo mapData)
	{
		mMigrator.SystemDone();
		
		if (nResult == 0)
		{
			MSceneData.Instance.mUserMapInfo = mapData;
			mMigrator.MigrateTo(MGameDefines.MSceneIDs.CardQuestMap);
		}
		else
		{
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
		}
	}
	public void ActionmapDataAck(int nResult, CSNetBase.ActionMapList mapInfo) {}
	
	public void SocialRankAck(int nResult, 
                       	CSNetBase.AccountRecords myRecords,
                        CSNetBase.AccountRecordAckData rankPage) {}
    public void SocialFriendAck( int nResult,
                            CSNetBase.AccountRecords myRecords,
                            CSNetBase.FriendDataPack friendList,
                            CSNetBase.AccountRecordAckData friendReqList) {}
    public void SocialMailAck(int nResult,
                            CSNetBase.MailPack mailPack) {}
    public void BackMainAck(int nResult, CSNetBase.AccountBrief accountBrief) {}
	
	public void FriendShopAck(int nResult, CSNetBase.FriendPtItemList friendShop) {}
	
	public void DailyEventAck(int nResult, CSNetBase.DaliyEventInfo eventInfo) {}
	
	public void AccomplishmentAck(int nResult, CSNetBase.AccomplishmentPack dataPack) {}
	
	public void TakeRandomBossNodeAck(int nResult, CSNetBase.CardChapterInfo chapterInfo, CSNetBase.GameNodeInfo nodeInfo) {}
	
	public void TakeRandomBossBattleAck(int nResult, CSNetBase.GameNodeDetail curNodeDetail) {}
	#endregion
}
