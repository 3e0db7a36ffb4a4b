/*
 * Runs the social scene, which shows one of four subviews (rank, friend, mail, friend shop), each
 * added as a component on this GameObject. GotoCurState destroys whichever subviews exist and adds
 * the one named by mCurUIState, so at most one field holds a live subview. Two network stubs,
 * registered in OnAwake and removed in OnSceneDestroy, deliver server acks to the handlers here. A
 * handler stores successful data in MSceneData, shows an error box for a non-zero result, and then
 * notifies the live subview. Requests that leave the scene, open the shop or buy items call
 * mMigrator.SystemWait, and the matching ack calls SystemDone.
 */
using UnityEngine;
using System;
using MGUIElements;
using MGUIWindows;
using CSNetBase;

/**
 * @brief 主要的人机交互处理
 */
public class SocialController : BaseScene , IMigrationStub , ISocialModuleStub 
{	
	/// <summary>
	/// Built with this instance, so acks from NetworkManager arrive at the interface methods below.
	/// </summary>
	protected GameSocialModuleStub	mNetStubSocial;
	protected GameMigrationStub mNetStubMigrate;

	enum EUIState
	{
		ERank,
		EFriend,
		EMail,
		EFriendShop,
	}
	SocialRank mSocialRank;
	SocialFriend mSocialFriend;
	SocialMail mSocialMail;
	SocialShop mSocialFriendShop;
	/// <summary>
	/// Survives pause: OnPauseHideScene destroys the subviews, and OnRestoreScene rebuilds the one
	/// recorded here.
	/// </summary>
	EUIState mCurUIState = EUIState.ERank;

	public SocialController()
	{
	}

	public override void OnPauseHideScene()
	{
		HideAll();
		base.OnPauseHideScene();
	}
	
	public override void OnRestoreScene()
	{
		GotoCurState();
		base.OnRestoreScene();
	}

	/// <summary>
	/// Called by pause, GotoCurState and GotoMyInfo; image resources are purged after each subview
	/// is destroyed, and ClearMyInfo runs every time.
	/// </summary>
	protected void HideAll()
	{
		if ( this.mSocialRank != null )
		{
			GameObject.Destroy(this.mSocialRank);
			this.mSocialRank = null;
			mMigrator.PurgeImgRes();
		}

		if (this.mSocialFriend != null) {
			GameObject.Destroy(mSocialFriend);
			this.mSocialFriend = null;
			mMigrator.PurgeImgRes();
		}

		if (this.mSocialMail != null) {
			GameObject.Destroy(mSocialMail);
			this.mSocialMail = null;
			mMigrator.PurgeImgRes();
		}
		if (this.mSocialFriendShop != null) {
			GameObject.Destroy(this.mSocialFriendShop);
			this.mSocialFriendShop = null;
			mMigrator.PurgeImgRes();
		}
		ClearMyInfo();
	}

	/// <summary>
	/// Each new subview is pushed down by the info bar height through mVerticalMargin.
	/// </summary>
	protected void GotoCurState()
	{
		HideAll();
		if (mCurUIState == EUIState.ERank) {
			mSocialRank = (SocialRank)this.gameObject.AddComponent("SocialRank");
			mSocialRank.mVerticalMargin = mBaseInfoMgr.BarHeight;
		} else if (mCurUIState == EUIState.EFriend) {
			mSocialFriend = (SocialFriend)this.gameObject.AddComponent("SocialFriend");
			mSocialFriend.mVerticalMargin = mBaseInfoMgr.BarHeight;
		} else if (mCurUIState == EUIState.EMail) {
			mSocialMail = (SocialMail)this.gameObject.AddComponent("SocialMail");
			mSocialMail.mVerticalMargin = mBaseInfoMgr.BarHeight;
		} else if (mCurUIState == EUIState.EFriendShop) {
			mSocialFriendShop = (SocialShop)this.gameObject.AddComponent("SocialShop");
			mSocialFriendShop.mVerticalMargin = mBaseInfoMgr.BarHeight;
		}
	}

	void GotoSocialRank()
	{
		mCurUIState = EUIState.ERank;
		GotoCurState();
	}
	void GotoSocialFriend()
	{
		mCurUIState = EUIState.EFriend;
		GotoCurState();
	}
	void GotoSocialMail()
	{
		mCurUIState = EUIState.EMail;
		GotoCurState();
	}
	void GotoFriendShop()
	{
		mCurUIState = EUIState.EFriendShop;
		GotoCurState();	
	}
	/// <summary>
	/// Leaves mCurUIState alone, so a later restore returns to the previous subview rather than the
	/// info view.
	/// </summary>
	void GotoMyInfo()
	{
		HideAll();
		ShowMyInfo();
	}

	/// <summary>
	/// The wait flag blocks repeat purchases until BuyFriendPtItemAck calls SystemDone.
	/// </summary>
	public void SendBuyFriendPtItemReq(uint nItemId)
	{
		if (!mMigrator.IsSystemWait) {
			NetworkManager.Instance.BuyFriendPtItemReq(nItemId);
			mMigrator.SystemWait();
		}
	}

	public override bool OnClicked(string winName, long param) {
		this.mSoundMgr.PlaySound("btn_click",false);
		if (winName == "btnSocialBack") {
			if (!mMigrator.IsSystemWait) {
				NetworkManager.Instance.BackMainReq();
				mMigrator.SystemWait();
			}
		}
		else if (winName == "btnSocialShop") {
			// With no cached shop items, it fetches them first and FriendShopAck opens the shop;
			// otherwise it opens the cached list directly.
			if (MSceneData.Instance.mFriendShop.Item.Count <= 0) {
				if (!mMigrator.IsSystemWait) {
					NetworkManager.Instance.FriendShopReq();
					mMigrator.SystemWait();
				}
			} else {
				GotoFriendShop();
			}

		}
		else if (winName == "btnSocialFriendShopBack") {
			// Switches back to the friend view only when it is not already showing.
			if (this.mSocialFriend == null)
				GotoSocialFriend();
		}
		return base.OnClicked(winName, param);
	}

	public void GetRankPageAck(int nResult, AccountRecordAckData rankPage)
	{
	}
	public void GetFriendRecommendAck(int nResult, AccountRecordAckData recommend)
	{
		// Result 0 means success; any other value is cast to ENetAckResult for the error box. The
		// friend view is notified either way with a success flag.
		if (0 == nResult) {
			MSceneData.Instance.mSocialFriendRecommend = recommend;
		} else {
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
		}

		if (this.mSocialFriend != null) {
			this.mSocialFriend.OnGetFriendRecommendAck(0 == nResult);
		}
	}
	public void FriendSearchWildcardAck(int nResult, AccountRecordAckData searchRet)
	{
		if (0 == nResult) {
			MSceneData.Instance.mSocialFriendSearchRet = searchRet;
		} else {
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
		}

		if (this.mSocialFriend != null) {
			this.mSocialFriend.OnFriendSearchWildcardAck(0 == nResult);
		}
	}
	public void FriendRequestAck(int nResult, uint nFriendASN)
	{
		if (0 == nResult) {
			MSceneData.Instance.OnFriendRequestAck(nFriendASN);
		} else {
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
		}

		if (this.mSocialFriend != null) {
			this.mSocialFriend.OnFriendRequestAck(0 == nResult);
		}
		if (this.mSocialRank != null) {
			this.mSocialRank.OnFriendRequestAck(0 == nResult);
		}
	}
	/// <summary>
	/// The outer and per-item results are handled separately: e.g. outer 0 with one of two items
	/// failing stores one request, shows one error box, and still tells the subviews success.
	/// </summary>
	public void FriendReqAllAck(int nResult, FriendBatRetList friendReqAll)
	{
		if (0 != nResult) {
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
		}
		foreach (FriendBatRet ret in friendReqAll.lRet )
		{
			if (0 == ret.nResult) {
				MSceneData.Instance.OnFriendRequestAck(ret.nASN);
			} else {
				mMigrator.ShowNetErrorMsgBox((ENetAckResult)ret.nResult);
			}
		}

		if (this.mSocialFriend != null) {
			this.mSocialFriend.OnFriendRequestAck(0 == nResult);
		}
		if (this.mSocialRank != null) {
			this.mSocialRank.OnFriendRequestAck(0 == nResult);
		}
	}
	public void FriendConfirmAck(int nResult, uint nFriendASN)
	{
		if (0 == nResult) {
			MSceneData.Instance.OnFriendConfirmAck(nFriendASN);
		} else {
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
		}

		if (this.mSocialFriend != null) {
			this.mSocialFriend.OnFriendConfirmAck(0 == nResult);
		}
	}
	public void FriendConfirmAllAck(int nResult, FriendBatRetList friendConfirmAll)
	{
		if (0 != nResult) {
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
		}
		foreach (FriendBatRet ret in friendConfirmAll.lRet )
		{
			if (0 == ret.nResult) {
				MSceneData.Instance.OnFriendConfirmAck(ret.nASN);
			} else {
				mMigrator.ShowNetErrorMsgBox((ENetAckResult)ret.nResult);
			}
		}

		if (this.mSocialFriend != null) {
			this.mSocialFriend.OnFriendConfirmAck(0 == nResult);
		}
	}
	public void FriendDeleteAck(int nResult, uint nFriendASN)
	{
		if (0 == nResult) {
			MSceneData.Instance.OnFriendDeleteAck(nFriendASN);
		} else {
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
		}

		if (this.mSocialFriend != null) {
			this.mSocialFriend.OnFriendDeleteAck(0 == nResult);
		}
	}
	public void FriendReqDelAck(int nResult, uint nReqASN)
	{
		if (0 == nResult) {
			MSceneData.Instance.OnFriendReqDelAck(nReqASN);
		} else {
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
		}

		if (this.mSocialFriend != null) {
			this.mSocialFriend.OnFriendReqDelAck(0 == nResult);
		}
	}
	public void FriendReqDelAllAck(int nResult, FriendBatRetList friendReqDelAll)
	{
		if (0 != nResult) {
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
		}
		foreach (FriendBatRet ret in friendReqDelAll.lRet )
		{
			if (0 == ret.nResult) {
				MSceneData.Instance.OnFriendReqDelAck(ret.nASN);
			} else {
				mMigrator.ShowNetErrorMsgBox((ENetAckResult)ret.nResult);
			}
		}

		if (this.mSocialFriend != null) {
			this.mSocialFriend.OnFriendReqDelAck(0 == nResult);
		}
	}
	public void MailAcceptAck(int nResult, long nMailSrl)
	{
		if (0 == nResult) {
			if (MSceneData.Instance.OnMailAcceptAck(nMailSrl)) {
				mMigrator.ShowMsgByMsgID("MailAcceptAck_Success");
			}
		} else {
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
		}

		if (this.mSocialMail != null) {
			this.mSocialMail.OnMailAcceptAck(0 == nResult);
		}
	}
	/// <summary>
	/// Shows the success message once from the outer result, then passes every serial in the list
	/// to MSceneData; per-item outcomes are not read here.
	/// </summary>
	public void MailAcceptAllAck(int nResult, SRLBatRetList acceptRet)
	{
		if (0 == nResult) {
			mMigrator.ShowMsgByMsgID("MailAcceptAck_Success");
		} else {
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
		}
		foreach (SRLBatRet ret in acceptRet.lRet )
		{
			MSceneData.Instance.OnMailAcceptAck(ret.nSrl);
		}

		if (this.mSocialMail != null) {
			this.mSocialMail.OnMailAcceptAck(0 == nResult);
		}
	}
	public void MailDeleteAck(int nResult, long nMailSrl)
	{
		if (0 == nResult) {
			MSceneData.Instance.OnMailDeleteAck(nMailSrl);
		} else {
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
		}

		if (this.mSocialMail != null) {
			this.mSocialMail.OnMailDeleteAck(0 == nResult);
		}
	}
	/// <summary>
	/// Every listed serial is removed from MSceneData, even when the outer result reported an
	/// error.
	/// </summary>
	public void MailDelAllAck(int nResult, SRLBatRetList delRet)
	{
		if (0 != nResult) {
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
		}
		foreach (SRLBatRet ret in delRet.lRet )
		{
			MSceneData.Instance.OnMailDeleteAck(ret.nSrl);
		}

		if (this.mSocialMail != null) {
			this.mSocialMail.OnMailDeleteAck(0 == nResult);
		}
	}
	/// <summary>
	/// Notifies whichever of the rank, mail and friend subviews exists.
	/// </summary>
	public void MailSendAck(int nResult)
	{
		if (0 == nResult) {
			
		} else {
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
		}

		if (this.mSocialMail != null) {
			this.mSocialMail.OnMailSendAck(0 == nResult);
		}
		if (this.mSocialRank != null) {
			this.mSocialRank.OnMailSendAck(0 == nResult);
		}
		if (this.mSocialFriend != null) {
			this.mSocialFriend.OnMailSendAck(0 == nResult);
		}
	}
	/// <summary>
	/// The wait ends first, so even an error lets input continue. Success data is applied only
	/// while the friend view exists. The gain is the new total minus the stored one, e.g. 120
	/// stored and 150 received gives nPtAdd 30.
	/// </summary>
	public void FriendFightAck(int nResult, uint nFriendASN, uint nFriendPt, uint nFriendFight, CardBattleLog friendBattleLog)
	{
		mMigrator.SystemDone();
		if (0 == nResult) {
			if (this.mSocialFriend != null) {
				MSceneData.Instance.mAccountData.nFriendFight = nFriendFight;
				uint nPtAdd = nFriendPt - MSceneData.Instance.mAccountData.nFriendPt;
				MSceneData.Instance.mAccountData.nFriendPt = nFriendPt;
				MSceneData.Instance.OnFriendFighted(nFriendASN);
				this.mSocialFriend.OnFriendFightAck(nResult, nPtAdd, mBackground, friendBattleLog);
			}
		} else {
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
		}	
	}


	/// <summary>
	/// Interface members with no effect in this scene.
	/// </summary>
	public void GameInitAck(int nResult, AccountInfo accountInfo, CardInventory cardInven, ItemInventory itemInven, TimeBaseItemInventory timeBaseItemInven, DaliyRewardList daliyReward, AccountBrief accountBrief, AccountRecords myRecords, GameStartNoti notis)
	{
	}
	public void UsermapDataAck(int nResult, UserMapInfo mapData)
	{
	}
	public void ActionmapDataAck(int nResult, ActionMapList mapInfo)
	{
	}
	public void SocialRankAck(int nResult, AccountRecords myRecords, AccountRecordAckData rankPage)
	{
	}
	public void SocialFriendAck(int nResult, AccountRecords myRecords, FriendDataPack friendList, AccountRecordAckData friendReqList)
	{
	}
	public void SocialMailAck(int nResult, MailPack mailPack)
	{
	}
	/// <summary>
	/// On success, stores the brief before migrating so the main scene can read it.
	/// </summary>
	public void BackMainAck(int nResult, AccountBrief accountBrief)
	{
		mMigrator.SystemDone();
		if (0 == nResult)
		{
			MSceneData.Instance.mAccountBrief = accountBrief;
			this.mMigrator.MigrateTo(MGameDefines.MSceneIDs.CardMainScene);
		} else {
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
		}
	}
	/// <summary>
	/// Caches the shop list, so later shop clicks skip the request while it is non-empty.
	/// </summary>
	public void FriendShopAck(int nResult, FriendPtItemList friendShop)
	{
		mMigrator.SystemDone();
		if (0 == nResult) {
			MSceneData.Instance.mFriendShop = friendShop;
			GotoFriendShop();
		} else {
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
		}
	}

	public void DailyEventAck(int nResult, DaliyEventInfo eventInfo)
	{
	}
	public void AccomplishmentAck(int nResult, AccomplishmentPack dataPack)
	{
	}

	public void TakeRandomBossNodeAck(int nResult, CardChapterInfo chapterInfo, GameNodeInfo nodeInfo)
	{
	}
	public void TakeRandomBossBattleAck(int nResult, GameNodeDetail curNodeDetail)
	{
	}
	/// <summary>
	/// Stores the remaining friend points before the shop subview reacts.
	/// </summary>
	public void BuyFriendPtItemAck(int nResult, uint nFriendPt)
	{
		mMigrator.SystemDone();
		if (0 == nResult) {
			MSceneData.Instance.mAccountData.nFriendPt = nFriendPt;
			if (this.mSocialFriendShop != null) {
				this.mSocialFriendShop.OnBuyFriendPtItemSuccess();
			}
		} else {
			mMigrator.ShowNetErrorMsgBox((ENetAckResult)nResult);
		}
	}


	protected override void OnAwake()
	{
		base.OnAwake();

		this.mNetStubSocial = new GameSocialModuleStub(this);
		mNetStubMigrate = new GameMigrationStub(this);
		
		NetworkManager.Instance.AddStub(mNetStubSocial);
		NetworkManager.Instance.AddStub(mNetStubMigrate);
	}

	protected override void OnSceneDestroy()
	{
		base.OnSceneDestroy();
	
		NetworkManager.Instance.RemoveStub(mNetStubSocial);
		NetworkManager.Instance.RemoveStub(mNetStubMigrate);
	}

	/// <summary>
	/// The init flag is reset to None in every branch, so a later entry without a new flag opens
	/// the rank view.
	/// </summary>
	protected override void OnStart(string sBackgdSound)
	{
		base.OnStart(sBackgdSound);

		if (MSceneData.Instance.mSceneInitParam == MESceneInitFlag.MESceneSubInitFlag_SocialFriend) {
			MSceneData.Instance.mSceneInitParam = MESceneInitFlag.MESceneSubInitFlag_None;
			GotoSocialFriend();
		} else if (MSceneData.Instance.mSceneInitParam == MESceneInitFlag.MESceneSubInitFlag_SocialMail) {
			MSceneData.Instance.mSceneInitParam = MESceneInitFlag.MESceneSubInitFlag_None;
			GotoSocialMail();
		} else {
			MSceneData.Instance.mSceneInitParam = MESceneInitFlag.MESceneSubInitFlag_None;
			GotoSocialRank();
		}
	}

	/// <summary>
	/// While waiting, nothing runs. When the friend or mail view completes, one BackMainReq is
	/// sent; the repeated wait check stops a second request in the same frame.
	/// </summary>
	protected override void OnUpdate()
	{
		if (mMigrator.IsSystemWait) {
			return;
		}
		if (mSocialFriend != null && mSocialFriend.mbCompleted && !mMigrator.IsSystemWait) {
			// back to main
			NetworkManager.Instance.BackMainReq();
			mMigrator.SystemWait();
		}
		
		if (mSocialMail != null && mSocialMail.mbCompleted && !mMigrator.IsSystemWait) {
			// back to main
			NetworkManager.Instance.BackMainReq();
			mMigrator.SystemWait();
		}

	}	

	protected override bool OnDrawGUI()
	{
		return base.OnDrawGUI();
	}

	protected override void OnInput()
	{
		base.OnInput();
	}	
}
