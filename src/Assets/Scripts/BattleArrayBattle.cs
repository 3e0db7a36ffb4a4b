/*
 * Plays one attack's battle log as an animated card fight and flags when it has finished. OnStart
 * builds the cards, formation, base icon and process button, then creates a single battle scene
 * node. OnUpdate ticks that node until it stops playing, cleans it up and sets mbCompleted, which
 * BattleArrayAttackView polls before destroying this component. Player input reaches the node
 * through the process button: a click advances it, and a press or release toggles its fast mode.
 */
using UnityEngine;
using CSNetBase;
using MGUIWindows;
using CardSceneNodes;

public class BattleArrayBattle : BaseSceneComponent, MGUIWindows.IProcessBtnPress
{
	// input info
	public BattleArrayBattleLog	mBattleLog = new BattleArrayBattleLog();
	public string			msRivalName = string.Empty;
	
	/// <summary>
	/// Set once when the node stops playing and never cleared.
	/// </summary>
	public bool				mbCompleted = false;
	
	// battle flow node
	protected DlgProcessBtnList mUIProcessBtn;
	protected DlgBattleArrayFightTop mUISceneTop = null;
	
	// battle card
	protected GameObject mMyAttackCardObj = null;
	protected BattleCard mMyAttackCard = null;
	protected GameObject mEnemyAttackCardObj = null;
	protected BattleCard mEnemyAttackCard = null;
	
	// fixed formation
	protected CardBattleFormation mCardFormation;
	
	protected GameObject mBaseIconSpriteObj = null;
	protected EffectSprite mBaseIconSprite = null;
	
	protected CardSceneNodes.ICardSceneNode mCurrentNode = null;
	
	// process
	private ESceneProcess mCurSceneProcess = ESceneProcess.ESceneProcess_None;
	/// <summary>
	/// None before OnStart, InNode while the node plays, AllDone afterwards; OnUpdate, OnInput and
	/// the ProcessBtn click act only in InNode.
	/// </summary>
	public enum ESceneProcess
	{
		ESceneProcess_None = 0,
		ESceneProcess_InNode = 1,
		ESceneProcess_AllDone = 2
	}
	
	void InitSceneRes()
	{
		// inst battle card1
		CreateMyAttackCard();
		
		// isnt battle card2
		float offsetZ = .5f;
		Vector3 pos = new Vector3(Screen.width / 2, Screen.height / 2, offsetZ);
		mEnemyAttackCardObj = Instantiate(Resources.Load("Cards/BattleCard"), pos, UnityEngine.Quaternion.identity) as GameObject;
		
		if (mEnemyAttackCardObj != null) {
			mEnemyAttackCard = mEnemyAttackCardObj.GetComponent<BattleCard>();
			if (mEnemyAttackCard != null) {
				mEnemyAttackCard.InitCard(MEBattleCardSide.MEBattleCardSide_Right, mSoundMgr);
				
				// The enemy card starts invisible, with a clear colour and its renderer switched
				// off.
				mEnemyAttackCard.SetColor(Color.clear);
				mEnemyAttackCard.renderer.enabled = false;
			}
		}
		
		// The cards and formation must exist before CreateBattleNode, which hands them to the
		// node.
		CreateCardFormation();
		
		CreateBaseIconSprit();
	}
	
	protected virtual void CreateBaseIconSprit()
	{
		// Looks up the attacked base in the rival's data by the log's base serial; with no match,
		// or no image, no icon is made.
		BattleArrayBaseInfo baseInfo = MSceneData.Instance.GetBABaseInfo(mBattleLog.nBaseSrl, MSceneData.Instance.mBattleArrayRivalUserInfo);
		if (baseInfo != null) {
			MGUIElements.MImageDisplay imageDisplay = MGUIManager.Instance.GetWindowRes(baseInfo.IconGroup, baseInfo.IconElement);
			if (imageDisplay != null) {	
				float offsetZ = .5f;
				Vector3 pos = new Vector3(Screen.width / 2, Screen.height / 2, offsetZ);
				mBaseIconSpriteObj = Instantiate(Resources.Load("Cards/BlankSprite"), pos, UnityEngine.Quaternion.identity) as GameObject;
				if (mBaseIconSpriteObj != null)
				{
					mBaseIconSprite = mBaseIconSpriteObj.GetComponent<EffectSprite>();
					// The sprite is 1.5 times the screen-scaled pixel size: if GetScreenScale
					// gives 100 and 80, the sprite is 150 by 120.
					mBaseIconSprite.InitSprite(null, new Vector3(GetScreenScale(imageDisplay.pixelSize.x) * 1.5f, GetScreenScale(imageDisplay.pixelSize.y) * 1.5f, 0));
					
					mBaseIconSprite.SetSpriteTexture(imageDisplay);
					// The icon is drawn at 60 percent opacity.
					mBaseIconSprite.SetColor(new Color(1f,1f,1f,.6f));
				}
			}
		}
	}
	
	protected virtual void CreateMyAttackCard()
	{
		mMyAttackCardObj = Instantiate(Resources.Load("Cards/BattleCard")) as GameObject;
		if (mMyAttackCardObj != null) {
			mMyAttackCard = mMyAttackCardObj.GetComponent<BattleCard>();
			if (mMyAttackCard != null) {
				mMyAttackCard.InitCard(MEBattleCardSide.MEBattleCardSide_Left, mSoundMgr);
				// The left card shows the player's lead card.
				mMyAttackCard.SetCardID(MSceneData.Instance.GetLeadCardID());
			}
		}
	}
	
	protected virtual void CreateCardFormation()
	{
		// Built from the player's own formation serials; SetFixedPos then pins the cards in place.
		mCardFormation = new CardBattleFormation(new DefaultCardInfoPool());
		mCardFormation.InitFromSrl(MSceneData.Instance.mAccountData.FormationCardSrls);
		mCardFormation.SetBattleStatics(MSceneData.Instance.GetFormationOverall());
		
		// set fixed to the card
		mCardFormation.SetFixedPos();
	}
	
	protected virtual ICardSceneNode CreateBattleNode ()
	{
		BackgroundSprite backgroundSprite = null;
		// Without a BaseScene on the object, the node gets a null background sprite.
		if (gameObject.GetComponent<BaseScene>() != null) {
			backgroundSprite = gameObject.GetComponent<BaseScene>().GetBackgroundSprite();
		}
		
		BattleArrayBattleSceneNode node = new BattleArrayBattleSceneNode();
		node.Init(mSoundMgr, mBattleLog.BattleLog, null, mUIProcessBtn, backgroundSprite, mMyAttackCard, mEnemyAttackCard, mCardFormation, mBaseInfoMgr.BarHeight);
		node.HideFightStatusSide(); // no HP gauge in BA
		
		// The top bar with both names exists only when a BaseInfoMgr is on the same object.
		if (gameObject.GetComponent<BaseInfoMgr>() != null) {
			mUISceneTop = new DlgBattleArrayFightTop(gameObject.GetComponent<BaseInfoMgr>().BarHeight);
			mUISceneTop.SetNames(MSceneData.Instance.mAccountData.sCharName,
								 msRivalName);
		}
		
		return node;
	}
	
	public override bool OnClicked (string winName, long param)
	{
		mSoundMgr.PlaySound("btn_click", false);
		
		if (winName == "ProcessBtn") {
			// Clicks outside InNode, or after the node is gone, are ignored.
			if (mCurSceneProcess == ESceneProcess.ESceneProcess_InNode) {
				if (mCurrentNode != null) {
					mCurrentNode.Next(false);
				}
			}
		}

		return base.OnClicked(winName, param);
	}
	
	/// <summary>
	/// These are the IProcessBtnPress handlers passed to the button list through SetFast in
	/// OnStart: a press calls Fasten(true) on the current node, and a release calls Fasten(false).
	/// </summary>
	public void OnProcessBtnPressed ()
	{
		if (mCurrentNode != null) {
			mCurrentNode.Fasten(true);
		}
	}
	
	public void OnProcessBtnReleased()
	{
		if (mCurrentNode != null) {
			mCurrentNode.Fasten(false);
		}
	}
	
	protected override void OnAwake ()
	{
		base.OnAwake();		
	}
	
	protected override void OnSceneDestroy ()
	{
		base.OnSceneDestroy();
		
		if (mCurrentNode != null) {
			// Destroying the component mid-battle cleans up with true, while the normal end in
			// OnUpdate uses false.
			mCurrentNode.CleanUp(true);
			mCurrentNode = null;
		}
		
		if (mMyAttackCardObj != null) {
			Destroy(mMyAttackCardObj);
			mMyAttackCardObj = null;
			mMyAttackCard = null;
		}
		
		if (mEnemyAttackCardObj != null) {
			Destroy(mEnemyAttackCardObj);
			mEnemyAttackCardObj = null;
			mEnemyAttackCard = null;
		}
		
		if (mCardFormation != null) {
			mCardFormation.CleanUp();
			mCardFormation = null;
		}
		
		if (mBaseIconSpriteObj != null) {
			mBaseIconSprite = null;
			Destroy(mBaseIconSpriteObj);
			mBaseIconSpriteObj = null;
		}
	}
	
	protected override void OnStart ()
	{
		base.OnStart ();
		InitSceneRes();
		
		// The button list is made after InitSceneRes but before CreateBattleNode, which passes it
		// to the node.
		mUIProcessBtn = new DlgProcessBtnList(mBaseInfoMgr.BarHeight);
		mUIProcessBtn.SetCallback(this);
		
		mCurrentNode = CreateBattleNode();
		mCurSceneProcess = ESceneProcess.ESceneProcess_InNode;
		
		mUIProcessBtn.SetFast(this);
	}
	
	protected override void OnUpdate ()
	{
		base.OnUpdate();
		
		if (mCurSceneProcess == ESceneProcess.ESceneProcess_InNode) {
			
			if (mCurrentNode != null) {
				mCurrentNode.Update();
				
				// wait for a node to hold
				if (mCurrentNode.IsPlaying() == false) {
					// IsPlaying returning false ends the battle: the node is cleaned up, and the
					// move to AllDone stops further updates and input to it.
					mCurrentNode.CleanUp(false);
					mCurrentNode = null;
					
					mbCompleted = true;
					mCurSceneProcess = ESceneProcess.ESceneProcess_AllDone;
				}
			}
		}		
	}
	
	protected override bool OnDrawGUI ()
	{
		if (mCurrentNode != null) {
			mCurrentNode.OnDrawGUI();
		}
		
		if (mUIProcessBtn != null) {
			mUIProcessBtn.OnDraw();
		}
		
		if (mUISceneTop != null) {
			mUISceneTop.OnDraw();
		}
		
		return base.OnDrawGUI();
	}
	
	protected override void OnInput ()
	{
		if (mCurSceneProcess == ESceneProcess.ESceneProcess_InNode) {
			if (mCurrentNode != null) {
				mCurrentNode.OnInput();
			}
		}
		
		if (mUIProcessBtn != null) {
			mUIProcessBtn.OnInput();
		}
		
		base.OnInput();
	}
}
