/*
 * Runs the season-battle lobby screen. On start it builds the player's PK card formation, the lead
 * attack card and the season dialogs, then turns button clicks into requests on the parent
 * controller. Server acknowledgements move the screen from the group list to the rival list, and
 * then hand control to an added SeasonBattleFight component. While that component exists, pause
 * and restore are skipped and the lobby dialogs are dropped. OnUpdate waits for the fight to
 * finish, rebuilds the lobby GUI and removes the fight. It also closes out the first-entry
 * tutorial once it ends.
 */
using UnityEngine;
using MGUIElements;
using MGUIWindows;
using CSNetBase;

public class SeasonBattleSeason : BaseSceneComponent
{
	/// <summary>
	/// Fetched from the same GameObject in OnAwake and null-checked before each request, so clicks
	/// send nothing when it is absent.
	/// </summary>
	private SeasonBattleContrller mParentController;
	
	/// <summary>
	/// Set to true when the player leaves the season screen; after that, the start and result acks
	/// no longer create a fight.
	/// </summary>
	public bool mbCompleted = false;
	public BackgroundSprite 	mBackground;
	
	private GameObject 			mMyAttackCardObj;
	private BattleCard 			mMyAttackCard;

	private CardBattleFormation  mCardFormation;
	
	private DlgBattleSeasonTop		 	mUISeasonTop = null;
	private DlgBattleSeasonGroup		mUISeasonGroup = null;
	private DlgBattleSeasonEnterItem	mUISeasonEnterItem = null;
	private DlgBattleSeasonOpFunc		mUISeasonOpFunc = null;
	private DlgBattleSeasonRivalList	mUIRivalList = null;
	private MsgboxYesNo					mMsgBoxLeaveSeason = null;
	
	private DlgBattleSeasonGroupReward	mUIBattleSeasonGroupReward = null;
	
	/// <summary>
	/// Non-null exactly while a fight runs; IsFighting and all four pause/restore overrides test
	/// this field.
	/// </summary>
	private SeasonBattleFight 	mSeasonBattleFight = null;
	
	private Tutorial1  	mTutorial = null;

	public SeasonBattleSeason()
	{
	}

	public override void PauseHideScene() {
		if (mSeasonBattleFight != null)
			return;
		base.PauseHideScene();
	}
	public override void RestoreScene() {
		if (mSeasonBattleFight != null)
			return;
		base.RestoreScene();	
	}	
	public override void OnPauseHideScene()
	{
		// for season battle fight, the scene will be distory, so request side can not been pause restored
		if (mSeasonBattleFight != null)
			return;
	
		// The three dialogs below are used without null checks; they are cleared only when a fight
		// starts, and the guard above returns in that case.
		mCardFormation.Show(false);	
		
		mUISeasonTop.Show(false);
		mUISeasonEnterItem.Show(false);
		mUISeasonOpFunc.Show(false);
		// The group list slides out instead of hiding; it is null once the rival list has replaced
		// it.
		if (mUISeasonGroup != null)
			mUISeasonGroup.MoveOut();
		if (mUIRivalList != null)
			mUIRivalList.Show(false);
		
		if (mMyAttackCardObj != null)
			mMyAttackCardObj.renderer.enabled = false;
		
		if (mMsgBoxLeaveSeason != null)
		{
			// Dropping the reference closes the leave confirmation, and OnRestoreScene does not
			// reopen it.
			mMsgBoxLeaveSeason = null;
		}
				
		base.OnPauseHideScene();
	}
		
	public override void OnRestoreScene()
	{
		// for season battle fight, the scene will be distory, so request side can not been pause restored
		if (mSeasonBattleFight != null)
			return;		
	
		mCardFormation.Show(true);		

		mUISeasonTop.Show(true);
		mUISeasonEnterItem.Show(true);
		mUISeasonOpFunc.Show(true);
		if (mUISeasonGroup != null)
			mUISeasonGroup.MoveIn();
		if (mUIRivalList != null)
			mUIRivalList.Show(true);
		
		if (mMyAttackCardObj != null)
			mMyAttackCardObj.renderer.enabled = true;
				
		base.OnRestoreScene();
	}
	
	public bool IsFighting() {
		return (mSeasonBattleFight != null);
	}
	
	/// <summary>
	/// Reached through OnSceneDestroy; stops the looping "pk" sound started in OnEnterSeasonGroup
	/// and brings back the main track.
	/// </summary>
	public void CleanUp()
	{
		mSoundMgr.StopSound("pk");	
		mSoundMgr.ResumeMainTrack();	
		Destroy(mMyAttackCardObj);

		mCardFormation.CleanUp();
			
		mBackground = null;
	}


	/// <summary>
	/// Removing the tutorial matters because OnDrawGUI returns early and keeps the input while a
	/// tutorial exists.
	/// </summary>
	public void OnEnterSeasonGroupFailed()
	{
		if (mTutorial != null)
		{
			Destroy(mTutorial);
			mTutorial = null;
		}
	}
	
	/// <summary>
	/// Places the rival list under the bar and the top dialog, e.g. BarHeight 40 plus a top height
	/// of 100 puts it at y=140. OnUpdate passes bAnim=false when it reopens the list after an
	/// in-process fight.
	/// </summary>
	public void OnEnterSeasonGroup(bool bAnim)
	{
		if (mUISeasonTop != null)
 		{
        	mUIRivalList = new DlgBattleSeasonRivalList((int)(mBaseInfoMgr.BarHeight + mUISeasonTop.Height));
			mUIRivalList.ResetItems(MSceneData.Instance.mMatchSeason.Rivals);
			mUIRivalList.SetCallback(this);
			mSoundMgr.PlaySound("pk", true);
			mSoundMgr.PauseMainTrack();
			if (bAnim)
				mUIRivalList.EnlargeAnim();
			else
				mUIRivalList.Enlarge();
			
			if (mUISeasonEnterItem != null)
				mUISeasonEnterItem.Show(false);	
			
			if (!MSceneData.Instance.IsTutorialDone(ENetTutorialStep.ENetTutorial_FirstEnterPK) && mTutorial != null)
			{
				mTutorial.NextStep(null, null, false);
			}
		}	
		
		// Cleared so OnDrawGUI and OnInput skip the group list from now on.
		mUISeasonGroup = null;
	}
	
	public void OnSeasonBattleStartAck()
	{
		// 发起战斗请求
		if (!mbCompleted) {
			// Marked InProcess with rank 0; when it completes, OnUpdate reopens the rival list
			// instead of returning to the group list.
			mSeasonBattleFight = (SeasonBattleFight)this.gameObject.AddComponent("SeasonBattleFight");
			mSeasonBattleFight.Init(mBackground, mMyAttackCard, mCardFormation, 
						SeasonBattleResultType.SeasonBattleResult_InProcess,
						0);	
								
			// Nulling the lobby dialogs makes this component's OnDrawGUI and OnInput draw and read
			// nothing while the fight owns the screen.
			mUISeasonTop = null;
			mUIRivalList = null;
			mUISeasonOpFunc = null;
			mUISeasonEnterItem = null;
			mSoundMgr.StopSound("pk");
		}
	}
	
	/// <summary>
	/// Same hand-off as the start ack, but marked Final with the new rank; on completion OnUpdate
	/// only resumes the main track.
	/// </summary>
	public void OnSeasonBattleResultAck(int updateRank)
	{
		if (!mbCompleted) {
			mSeasonBattleFight = (SeasonBattleFight)this.gameObject.AddComponent("SeasonBattleFight");
			mSeasonBattleFight.Init(mBackground, mMyAttackCard, mCardFormation, 
						SeasonBattleResultType.SeasonBattleResult_Final,
						updateRank);	
			mUISeasonTop = null;
			mUIRivalList = null;
			mUISeasonOpFunc = null;
			mUISeasonEnterItem = null;
			mSoundMgr.StopSound("pk");
		}
	}


	/// <summary>
	/// Called from OnStart and again after each fight, so every dialog is rebuilt from
	/// MSceneData.Instance.mMatchSeason and any earlier one is replaced.
	/// </summary>
	private void InitDefaultGUI()
	{
        mUISeasonTop = new DlgBattleSeasonTop((int)(this.mBaseInfoMgr.BarHeight));
		mUISeasonTop.SetData(MSceneData.Instance.mMatchSeason);
		
		mUISeasonEnterItem = new DlgBattleSeasonEnterItem();
		// Right-aligns the item with the formation's right edge and sets it just above it: a
		// formation at (100,500) that is 400 wide with a 120x60 item gives (380,440,0).
		mUISeasonEnterItem.SetScreenPos(new Vector3(mCardFormation.GetScreenPos().x+mCardFormation.Size.x-mUISeasonEnterItem.mRect.width, mCardFormation.GetScreenPos().y-mUISeasonEnterItem.mRect.height,0));
		
		mUISeasonOpFunc = new DlgBattleSeasonOpFunc();
		// Gap of 20 px at a 960-wide screen, scaled with width: at 1920 wide the dialog sits 40 px
		// below the bar.
		float fTopPos = (float)mBaseInfoMgr.BarHeight + (20*Screen.width/960.0f);
		mUISeasonOpFunc.SetScreenPos(new Vector3 (Screen.width-mUISeasonOpFunc.mRect.width, fTopPos, 0));
		
		mUISeasonOpFunc.SetCallback(this);
				
        mUISeasonGroup = new DlgBattleSeasonGroup((int)(this.mBaseInfoMgr.BarHeight + mUISeasonTop.Height));
		mUISeasonGroup.mGroupContainer.ResetItems(MSceneData.Instance.mMatchSeason);
 		mUISeasonGroup.SetCallback(this);
		mUISeasonGroup.MoveIn();
	}
		
	/// <summary>
	/// The click param carries a group id for the group buttons; every branch still falls through
	/// to the base handler.
	/// </summary>
	public override bool OnClicked(string winName, long param)
	{
		mSoundMgr.PlaySound("btn_click", false);
		
		if (winName == "btnEnterSeasonGroup")
		{
				// 发起一个 perform 游戏轮请求
				if (mParentController != null) {
					mParentController.SendEnterSeasonGroupReq((uint)param);
				}
		} else if (winName == "btnBattleSeasonBack")
		{
				// With the rival list open (inside a group), leaving asks for confirmation first;
				// otherwise the screen completes at once.
				if (mUIRivalList != null) {
					mMsgBoxLeaveSeason = new MsgboxYesNo("BattleSeason_Leave");
					mMsgBoxLeaveSeason.SetCallback(this);
				} else {
					mbCompleted = true;
				}	
		} else if (winName == "btnCheckGroupReward"){
			mUIBattleSeasonGroupReward = new DlgBattleSeasonGroupReward((int)(this.mBaseInfoMgr.BarHeight));
			mUIBattleSeasonGroupReward.SetCallback(this);
			mUIBattleSeasonGroupReward.SetItem(MSceneData.Instance.mMatchSeason.GetGroup((uint)param));	
			mUIBattleSeasonGroupReward.MoveIn();
		} else if (winName == "BattleSeasonGroupReward")
		{
			// The reward dialog reports its own name when it closes, so the reference is dropped
			// here.
			mUIBattleSeasonGroupReward = null;
		} else if (winName == "btnSeasonStartFight")
		{	
				// 发起一个 perform 游戏轮请求
				if (mParentController != null) {
					mParentController.SendSeasonBattleStartReq((uint)param);
				}
		} else if (winName == "MsgBtnYes")
		{
			// Yes only completes the screen when the leave confirmation is the open box.
			if (mMsgBoxLeaveSeason != null)
			{
				mMsgBoxLeaveSeason = null;
				mbCompleted = true;
			}
		} else if (winName == "MsgBtnNo")
		{
			mMsgBoxLeaveSeason = null;
		} 
		return base.OnClicked(winName, param);
	}
	
	public void OnItemAdded()
	{
		if (mUISeasonEnterItem != null)
			mUISeasonEnterItem.UpdateItem();
	}

	protected override void OnAwake()
	{
		base.OnAwake();
	
		mParentController = (SeasonBattleContrller)this.gameObject.GetComponent("SeasonBattleContrller");
	}

	protected override void OnSceneDestroy()
	{
		base.OnSceneDestroy();
		CleanUp();
	}
		
	/// <summary>
	/// Order matters: the formation must exist before InitDefaultGUI positions the enter item
	/// against it, and the group list must exist before the tutorial targets its first enter
	/// button.
	/// </summary>
	protected override void OnStart()
	{
		base.OnStart();

		mCardFormation = new CardBattleFormation(new DefaultCardInfoPool());
		mCardFormation.InitFromSrl(MSceneData.Instance.mAccountData.PKFormationCardSrls);
		mCardFormation.SetBattleStatics(MSceneData.Instance.GetPKFormationOverall());
		mCardFormation.SetFixedPos();
		
		// 构造右侧的 GUI
		InitDefaultGUI();
		mMyAttackCardObj = Instantiate(Resources.Load("Cards/BattleCard")) as GameObject;
        if (mMyAttackCardObj != null) {
			mMyAttackCard = mMyAttackCardObj.GetComponent<BattleCard>();
            if (mMyAttackCard != null) {
                mMyAttackCard.InitCard(MEBattleCardSide.MEBattleCardSide_Left, mSoundMgr);
                mMyAttackCard.SetCardID(MSceneData.Instance.GetLeadPKCardID());
            }
		}
		
		if (!MSceneData.Instance.IsTutorialDone(ENetTutorialStep.ENetTutorial_FirstEnterPK))
		{
			// Removes any Tutorial1 already on the GameObject, so only the one added next remains.
			mTutorial = (Tutorial1)this.gameObject.GetComponent("Tutorial1");
			if (mTutorial != null)
			{
				Destroy(mTutorial);
				mTutorial = null;
			}

			mTutorial = (Tutorial1)this.gameObject.AddComponent("Tutorial1");				
			mTutorial.Init((uint)MGameDefines.METutorialTalkId.METutorialTalk_SeasonBattle0, (uint)MGameDefines.METutorialTalkId.METutorialTalk_SeasonBattle1, mUISeasonGroup.GetFristGroupEnterBtn(), null, false);
		}
	}	
	
	
	protected override void OnUpdate()
	{
		// The rebuilt GUI must exist before OnEnterSeasonGroup, which needs mUISeasonTop to build
		// the rival list.
		if (mSeasonBattleFight != null && mSeasonBattleFight.mbCompleted)
		{
			InitDefaultGUI();
			
			// 刷新界面信息
			if ( mSeasonBattleFight.mResultType == SeasonBattleResultType.SeasonBattleResult_InProcess)
				OnEnterSeasonGroup(false);
			else
				mSoundMgr.ResumeMainTrack();
				
			Destroy(mSeasonBattleFight);
			mSeasonBattleFight = null;

            mMigrator.PurgeImgRes();
		}
		
		// 看是否有教学要继续及删除
		if (mTutorial != null)
		{
			// Only the tutorial that starts at SeasonBattle0 is reported to the server and marked
			// done locally once it ends.
			if (mTutorial.nStartTalkId == (uint)MGameDefines.METutorialTalkId.METutorialTalk_SeasonBattle0 && mTutorial.IsEnd())
			{
				NetworkManager.Instance.CheckTutorial((uint)ENetTutorialStep.ENetTutorial_FirstEnterPK);
				MSceneData.Instance.SetTutorialDone(ENetTutorialStep.ENetTutorial_FirstEnterPK);
				Destroy(mTutorial);
				mTutorial = null;
			}
		}
	}
	
	/// <summary>
	/// Returns true when a modal overlay (tutorial or group reward) has drawn and handled its own
	/// input this frame.
	/// </summary>
	protected override bool OnDrawGUI()
	{
		if (mUISeasonTop != null)
			mUISeasonTop.OnDraw();
		if (mUISeasonGroup != null)
			mUISeasonGroup.OnDraw();
		if (mUISeasonEnterItem != null)
			mUISeasonEnterItem.OnDraw();
		if (mUISeasonOpFunc != null)
			mUISeasonOpFunc.OnDraw();
		if (mUIRivalList != null)
			mUIRivalList.OnDraw();
				
		base.OnDrawGUI();
		
		// While a tutorial exists, the leave box and the reward dialog are not drawn.
		if (mTutorial != null) 
		{
			mTutorial.OnDrawGUI();
			mTutorial.OnInput();
			return true;
		}
		if (mMsgBoxLeaveSeason != null)
		{
			mMsgBoxLeaveSeason.OnDraw();
		}
		if (mUIBattleSeasonGroupReward != null)
		{
			mUIBattleSeasonGroupReward.OnDraw();
			mUIBattleSeasonGroupReward.OnInput();
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// The leave confirmation is modal here: it takes the input and returns before any lobby dialog
	/// or the base class sees it.
	/// </summary>
	protected override void OnInput()
	{
		if (mMsgBoxLeaveSeason != null)
		{
			mMsgBoxLeaveSeason.OnInput();
			return;
		}

		if (mUISeasonTop != null)
			mUISeasonTop.OnInput();
		if (mUISeasonGroup != null)
			mUISeasonGroup.OnInput();
		if (mUISeasonEnterItem != null)
			mUISeasonEnterItem.OnInput();
		if (mUISeasonOpFunc != null)
			mUISeasonOpFunc.OnInput();
		if (mUIRivalList != null)
			mUIRivalList.OnInput();		
		
		base.OnInput();
	}	
}
