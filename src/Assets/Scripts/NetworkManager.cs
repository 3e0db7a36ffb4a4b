/*
 * Holds the game's single client connection and the feature proxies that build requests on it.
 * Init creates the socket and every proxy once, and Connect starts the socket. After that, each
 * request method checks IsValid, which needs the socket in the ClientState_Verified state, then
 * hands the socket by ref to one proxy and returns that proxy's result. Stubs are added to the
 * socket at once but removed only through a queue. UpdateNetwork drains that queue and then calls
 * mSocket.Update, so it must keep being called for queued removals to reach the socket.
 */
using System;
using System.Net.Sockets;
using System.Collections.Generic;
using UnityEngine;
using CSNetBase;
using CSNetLogic;

//Note: All Send functions are Non-Thread-Safe

public class NetworkManager {

    //Singleton
    private static NetworkManager _instance;
    /// <summary>
    /// Private, so the instance built by the static constructor is the only one; callers reach it
    /// through Instance.
    /// </summary>
    private NetworkManager() { }
    /// <summary>
    /// Runs once before the type is first used, so Instance never returns null. The object it
    /// builds has no socket or proxies until Init is called.
    /// </summary>
    static NetworkManager() {
        _instance = new NetworkManager();
    }

    public static NetworkManager Instance {
        get {
            return _instance;
        }
    }
	
	#region Property

    /// <summary>
    /// Null until Init. IsValid, Connect, Disconnect, ClearForMigrate and UpdateNetwork check it
    /// for null, but AddStub, SetCallback and SocketState use it directly, so those three need Init
    /// to have run.
    /// </summary>
    private CSClientSocket mSocket = null;
    /// <summary>
    /// Gates every request method: false while the socket is missing or in any state other than
    /// ClientState_Verified. For example, right after Connect it stays false until the socket
    /// reports verification, so requests made then return false and the proxy is not called.
    /// </summary>
    public bool IsValid {
        get {
            if (mSocket == null) {
                return false;
            }

            return mSocket.GetSocketState() == CSClientSocket.ClientState.ClientState_Verified;
        }
    }

    /// <summary>
    /// Unlike IsValid, reads the state with no null check, so it needs Init first.
    /// </summary>
    public CSClientSocket.ClientState SocketState {
        get {
            return mSocket.GetSocketState();
        }
    }

    #endregion

    #region Member

    /// <summary>
    /// The first call creates the socket and one of each proxy and then sets mbInited. Later calls
    /// return at once, keeping the existing socket with its stubs and callback. Init opens no
    /// connection; Connect does that.
    /// </summary>
    public void Init() {
        if (mbInited ) {
            return;
        }

        // Created only after the guard, so a repeated Init never swaps out the socket that stubs
        // were added to.
        mSocket = new CSClientSocket();

        mAuthProxy = new AuthProxy();
        mMigrateProxy = new MigrationProxy();
        mBaseInfoProxy = new BaseInfoProxy();
        mCardProxy = new CardBattleProxy();
        mActionBattleProxy = new ActionBattleProxy();
        mCardOperationProxy = new CardOperationProxy();
        mCardStrengthenProxy = new CardStrengthenProxy();
        mSocialModuleProxy = new SocialModuleProxy();
        mBattleSeasonProxy = new BattleSeasonProxy();
        mTutorialModuleProxy = new TutorialModuleProxy();
        mEtcModuleProxy = new EtcModuleProxy();

        // Set last, so the flag is true only once the socket and all eleven proxies exist. If a
        // constructor above throws, it stays false and Init can run again.
        mbInited = true;
    }

    /// <summary>
    /// Registers the stub with the socket immediately, unlike RemoveStub; null is ignored. Order
    /// matters within one frame: RemoveStub(s) then AddStub(s) adds s now, and the queued removal
    /// takes it out again at the next UpdateNetwork.
    /// </summary>
    public void AddStub( CSStub stub )
    {
        if ( stub == null )
            return;

        mSocket.AddStub( stub );
    }

    /// <summary>
    /// Stubs waiting for removal, kept in the order they were queued. RemoveStub fills it and only
    /// UpdateNetwork empties it; ClearForMigrate and Init leave it alone.
    /// </summary>
    private List< CSStub > mPendingDelStub = new List< CSStub >();
    /// <summary>
    /// Queues instead of removing, so code running inside mSocket.Update can call this without
    /// changing the socket's stubs during that call. The removal takes effect at the start of the
    /// next UpdateNetwork. Null is ignored; a stub queued twice is passed to mSocket.RemoveStub
    /// twice.
    /// </summary>
    public void RemoveStub( CSStub stub )
    {
        if ( stub == null )
            return;

        mPendingDelStub.Add( stub );
    }
#endregion

    #region Public Function 
    
    /// <summary>
    /// Detaches all stubs and the callback but does not close the socket, so the connection stays
    /// open while new handlers are installed. Stubs still queued in mPendingDelStub are passed to
    /// RemoveStub at the next UpdateNetwork anyway. Before Init it does nothing.
    /// </summary>
    public void ClearForMigrate()
    {
        if ( mSocket != null )
        {
            mSocket.ClearStubs();
            mSocket.SetCallback( null );
        }
    }

    /// <summary>
    /// Replaces the socket's callback, which ClearForMigrate resets to null. Needs Init first.
    /// </summary>
    public void SetCallback( IClientSocketCallback callback )
    {
        mSocket.SetCallback( callback );
    }

    /// <summary>
    /// Returns true as soon as Start has been called on an existing socket, and false only before
    /// Init. It does not report whether the connection succeeds; IsValid stays false until the
    /// socket reaches ClientState_Verified.
    /// </summary>
    public bool Connect( string sIP, int nPort ) {
        if (mSocket != null) {
            mSocket.Start( sIP, nPort );
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same as the string overload, but the address is given as a long.
    /// </summary>
    public bool Connect( long nIP, int nPort ) 
    {
        if ( mSocket != null )
        {
            mSocket.Start( nIP, nPort );
            return true;
        }
        return false;
    }

    /// <summary>
    /// Closes with SocketError.Success but keeps the socket object, so a later Connect calls Start
    /// on the same instance. This method itself clears neither stubs nor the callback.
    /// </summary>
    public void Disconnect() {
        if (mSocket != null) {
            mSocket.Close(SocketError.Success);
        }
    }

    /// <summary>
    /// Every request method from here down has this shape: return false without calling the proxy
    /// while IsValid is false, otherwise return the proxy's own bool. The socket is passed by ref,
    /// so a proxy can replace mSocket itself. Logging in therefore requires a socket that is
    /// already verified.
    /// </summary>
    public bool LoginByAccountReq( string sDeviceId, string sAccountId, string sPassword )
    {
        if ( !IsValid )
            return false;
 
        return mAuthProxy.LoginByAccountReq( ref mSocket, sDeviceId, sAccountId, sPassword );
    }

    public bool LoginByDeviceIdReq( string sDeviceId )
    {
        if ( !IsValid )
            return false;

        return mAuthProxy.LoginByDeviceIdReq( ref mSocket, sDeviceId );
    }

    /// <summary>
    /// QihooGameSDK.onGotAuthorizationCode calls this with the code it receives and ignores the
    /// returned bool. If IsValid is false, that code is not passed on and nothing here keeps it.
    /// </summary>
    public bool LoginBy360sdkReq( string sAuthCode ) 
    {
        if ( !IsValid )
            return false;

        return mAuthProxy.LoginBy360sdkReq( ref mSocket, sAuthCode );
    }

    public bool LoginByUCSDKReq( string sSID )
    {
        if ( !IsValid )
            return false;

        return mAuthProxy.LoginByUCSDKReq( ref mSocket, sSID );
    }

    public bool LoginByMYSDKReq( string userid )
    {
        if ( !IsValid )
            return false;

        return mAuthProxy.LoginByMYSDKReq( ref mSocket, userid );
    }

    //get user data
    public bool GameInitReq(AuthInfo authinfo) {
        if (!IsValid)
            return false;

        // authinfo is forwarded unchecked; any null handling is left to the migration proxy.
        return mMigrateProxy.GameInitReq(ref mSocket, authinfo);
    }

    public bool ActionmapDataReq() {
        if (!IsValid)
            return false;

        return mMigrateProxy.ActionmapDataReq(ref mSocket);
    }

    public bool UsermapDataReq() {
        if (!IsValid)
            return false;

        return mMigrateProxy.UsermapDataReq(ref mSocket);
    }

    public bool SocialFriendReq() {
        if (!IsValid)
            return false;

        return mMigrateProxy.SocialFriendReq(ref mSocket);
    }

    public bool SocialRankReq() {
        if (!IsValid)
            return false;

        return mMigrateProxy.SocialRankReq(ref mSocket);
    }

    public bool SocialMailReq() {
        if (!IsValid)
            return false;

        return mMigrateProxy.SocialMailReq(ref mSocket);
    }

    public bool BackMainReq() {
        if (!IsValid)
            return false;

        return mMigrateProxy.BackMainReq(ref mSocket);
    }

    public bool FriendShopReq() {
        if (!IsValid)
            return false;

        return mMigrateProxy.FriendShopReq(ref mSocket);
    }

    public bool CheckTutorial(uint nTutorialFlag)
    {
        if (!IsValid)
            return false;

        // Makes no local check beyond IsValid; the flag is forwarded unchanged and the migration
        // proxy's result is returned.
        return mMigrateProxy.CheckTutorial(ref mSocket, nTutorialFlag );
    }

    public bool CheckAutoOption(uint nAutoOption)
    {
        if (!IsValid)
            return false;

        return mMigrateProxy.CheckAutoOption(ref mSocket, nAutoOption );
    }

    public bool DailyEventReq()
    {
        if ( !IsValid )
            return false;

        return mMigrateProxy.DailyEventReq( ref mSocket );
    }

    public bool AccomplishmentReq()
    {
        if ( !IsValid )
            return false;

        return mMigrateProxy.AccomplishmentReq( ref mSocket );
    }

    public bool TakeRandomBossNodeReq( long nNodeSrl )
    {
        if ( !IsValid )
            return false;

        // Takes the same node serial as TakeRandomBossBattleReq; only the proxy method called
        // differs.
        return mMigrateProxy.TakeRandomBossNodeReq( ref mSocket, nNodeSrl );
    }

    public bool TakeRandomBossBattleReq( long nNodeSrl )
    {
        if ( !IsValid )
            return false;

        return mMigrateProxy.TakeRandomBossBattleReq( ref mSocket, nNodeSrl );
    }

    //card
    public bool CardDungeonChapterInfoReq(uint nDungeonId) {
        // The card-battle requests take plain uint chapter and node ids, with no range check here.
        if (!IsValid)
            return false;

        return mCardProxy.CardDungeonChapterInfoReq(ref mSocket, nDungeonId);
    }
    
    public bool ChapterGameNodeListReq(uint nChapterId) {
        if (!IsValid)
            return false;

        return mCardProxy.ChapterGameNodeListReq(ref mSocket, nChapterId);
    }

    public bool NextChapterReq(uint nChapterId) {
        if (!IsValid)
            return false;

        return mCardProxy.NextChapterReq(ref mSocket, nChapterId);
    }

    public bool GameNodeCompleteReq(uint nChapterId, uint nNodeIdx) {
        if (!IsValid)
            return false;

        return mCardProxy.GameNodeCompleteReq(ref mSocket, nChapterId, nNodeIdx);
    }

    public bool GameNodeStartReq( uint nChapterId, uint nNodeIdx, byte bSkip )
    {
        if ( !IsValid )
            return false;

        // bSkip is forwarded as a raw byte; no value range is enforced here.
        return mCardProxy.GameNodeStartReq( ref mSocket, nChapterId, nNodeIdx, bSkip );
    }

    public bool RandomBossInviteReq( long nNodeSrl, IDList lInvitee )
    {
        if ( !IsValid )
            return false;

        // lInvitee is forwarded as given; an empty or null list is left to the proxy.
        return mCardProxy.RandomBossInviteReq( ref mSocket, nNodeSrl, lInvitee );
    }

    //baseinfo
    public bool UpdateHealthReq() {
        if (!IsValid)
            return false;

        return mBaseInfoProxy.UpdateHealthReq(ref mSocket);
    }

    public bool UseHealthRecoverReq() {
        if (!IsValid)
            return false;

        return mBaseInfoProxy.UseHealthRecoverReq(ref mSocket);
    }

    public bool SellCardReq(SRLList lSaleCards) {
        if (!IsValid)
            return false;

        // lSaleCards is forwarded unchanged; the list is not copied or validated here.
        return mBaseInfoProxy.SellCardReq(ref mSocket, lSaleCards);
    }

    public bool CashShopReq() {
        if (!IsValid)
            return false;

        return mBaseInfoProxy.CashShopReq(ref mSocket);
    }

    public bool CashCouponReq()
    {
        if ( !IsValid )
            return false;

        return mBaseInfoProxy.CashCouponReq( ref mSocket );
    }

    public bool CashRechargeReq() {
        if (!IsValid)
            return false;

        return mBaseInfoProxy.CashRechargeReq(ref mSocket);
    }

    public bool BuyCashItemReq(uint nItemID, long nUseItemSrl) {
        if (!IsValid)
            return false;

        // Differs from BuyCashItemByItemIdReq only in also forwarding nUseItemSrl.
        return mBaseInfoProxy.BuyCashItemReq(ref mSocket, nItemID, nUseItemSrl);
    }

    public bool BuyCashItemByItemIdReq(uint nItemID) {
        if (!IsValid)
            return false;

        return mBaseInfoProxy.BuyCashItemByItemIdReq(ref mSocket, nItemID);
    }

    public bool BuyVipPackReq( uint nRank )
    {
        if ( !IsValid )
            return false;

        return mBaseInfoProxy.BuyVipPackReq( ref mSocket, nRank );
    }

    public bool InviteStatusReq() {
        if (!IsValid)
            return false;

        return mBaseInfoProxy.InviteStatusReq(ref mSocket);
    }

    public bool PersonalShortResumeReq(string sShortResume) {
        if (!IsValid)
            return false;

        return mBaseInfoProxy.PersonalShortResumeReq(ref mSocket, sShortResume);
    }

    public bool GetAccessInfo360Req() {
        if (!IsValid)
            return false;

        return mBaseInfoProxy.GetAccessInfo360Req(ref mSocket);
    }

    public bool CheckAntiAddictReq(byte bIsAdult) {
        if (!IsValid)
            return false;

        // QihooGameSDK.onGotAntiAddictionStatus passes 1 or 0 here. When IsValid is false the
        // value is not sent, yet that caller still stores it in MSceneData and marks itself
        // inited.
        return mBaseInfoProxy.CheckAntiAddictReq(ref mSocket, bIsAdult);
    }

    public bool StartRechargeReq( uint nCouponId )
    {
        if ( !IsValid )
            return false;

        return mBaseInfoProxy.StartRechargeReq( ref mSocket, nCouponId );
    }

    public bool TakeGiftPackReq( string sCode )
    {
        if ( !IsValid )
            return false;

        // sCode is forwarded as typed; no trimming or empty check happens here.
        return mBaseInfoProxy.TakeGiftPackReq( ref mSocket, sCode );
    }

    public bool OpenCardPackReq( uint nItemId )
    {
        if ( !IsValid )
            return false;

        return mBaseInfoProxy.OpenCardPackReq( ref mSocket, nItemId );
    }

    public bool UseShieldItemReq( uint nItemId, long nBaseSrl )
    {
        if ( !IsValid )
            return false;

        return mBaseInfoProxy.UseShieldItemReq( ref mSocket, nItemId, nBaseSrl );
    }

    public bool TakeDailyQuestRewardReq( uint nQuestType )
    {
        if ( !IsValid )
            return false;

        return mBaseInfoProxy.TakeDailyQuestRewardReq( ref mSocket, nQuestType );
    }

    public bool TakeRechargeBonusReq( uint nID )
    {
        if ( !IsValid )
            return false;

        return mBaseInfoProxy.TakeRechargeBonusReq( ref mSocket, nID );
    }

    public bool TakeAccomplishmentReq( uint nID )
    {
        if ( !IsValid )
            return false;

        return mBaseInfoProxy.TakeAccomplishmentReq( ref mSocket, nID );
    }

    //action battle
    public bool ActionMapEnterReq(uint uSceneId, byte bSenior) {
        // bSenior is forwarded as a raw byte flag, with no range check.
        if (!IsValid)
            return false;

        return mActionBattleProxy.ActionMapEnterReq(ref mSocket, uSceneId, bSenior );
    }

    public bool ActionMapConfirmCardReq(uint nCardId) {
        if (!IsValid)
            return false;

        return mActionBattleProxy.ActionMapConfirmCardReq(ref mSocket, nCardId);
    }

    public bool ActionMapWinCardsReq() {
        if (!IsValid)
            return false;

        return mActionBattleProxy.ActionMapWinCardsReq(ref mSocket);
    }

    public bool ActionCardCollectReq(uint nMapId) {
        if (!IsValid)
            return false;

        return mActionBattleProxy.ActionCardCollectReq(ref mSocket, nMapId);
    }
    
    //card operation

    public bool QuestFormationUpdateReq(CardFormation formation)
    {
        if (!IsValid)
            return false;

        return mCardOperationProxy.QuestFormationUpdateReq(ref mSocket, formation);
    }

    public bool PKFormationUpdateReq(CardFormation formation)
    {
        if (!IsValid)
            return false;

        return mCardOperationProxy.PKFormationUpdateReq(ref mSocket, formation);
    }

    public bool AutoFormationReq(byte IsQuest) {
        if(!IsValid)
            return false;

        // IsQuest is a byte flag, not a bool, and is forwarded unchanged.
        return mCardOperationProxy.AutoFormationReq(ref mSocket, IsQuest);
    }

    public bool CardEnhanceReq(CardEnhanceProcess enhanceProcess) {
        if (!IsValid)
            return false;

        // The whole CardEnhanceProcess object is handed to the proxy; nothing is read from it
        // here.
        return mCardOperationProxy.CardEnhanceReq(ref mSocket, enhanceProcess);
    }
    
    public bool CardUpgradeReq(long nBaseCard, long nBaseMat) {
        if (!IsValid)
            return false;

        return mCardOperationProxy.CardUpgradeReq(ref mSocket, nBaseCard, nBaseMat);
    }

    public bool CardSkillUpdateReq(long nCardSrl, uint nForgetSkill, uint nReplaceSkill) {
        if (!IsValid)
            return false;

        return mCardOperationProxy.CardSkillUpdateReq(ref mSocket, nCardSrl, nForgetSkill, nReplaceSkill);
    }

    //card strengthen

    public bool CardStrengthenReq(long nBaseCardSrl, uint nItemId)
    {
        if(!IsValid)
            return false;

        return mCardStrengthenProxy.CardStrengthenReq(ref mSocket, nBaseCardSrl, nItemId);
    }

    //Social module
    public bool GetRankPageReq(byte bNext)
    {
        if (!IsValid)
            return false;

        // bNext is a byte flag forwarded unchanged; page position is not tracked in this class.
        return mSocialModuleProxy.GetRankPageReq(ref mSocket, bNext);
    }

    public bool GetFriendRecommendReq()
    {
        if (!IsValid)
            return false;

        return mSocialModuleProxy.GetFriendRecommendReq(ref mSocket);
    }

    public bool FriendSearchWildcardReq(string sWildcard)
    {
        if (!IsValid)
            return false;

        return mSocialModuleProxy.FriendSearchWildcardReq(ref mSocket, sWildcard);
    }

    public bool FriendRequestReq(uint nFriendASN)
    {
        if (!IsValid)
            return false;

        return mSocialModuleProxy.FriendRequestReq(ref mSocket, nFriendASN);
    }

    public bool FriendReqAllReq(IDList reqASNs)
    {
        if (!IsValid)
            return false;

        // The All variants pass the whole IDList in one proxy call rather than looping over the
        // single-ASN forms.
        return mSocialModuleProxy.FriendReqAllReq(ref mSocket, reqASNs);
    }

    public bool FriendReqDelReq(uint nReqASN)
    {
        if (!IsValid)
            return false;

        return mSocialModuleProxy.FriendReqDelReq(ref mSocket, nReqASN);
    }

    public bool FriendReqDelAllReq()
    {
        if (!IsValid)
            return false;

        return mSocialModuleProxy.FriendReqDelAllReq(ref mSocket);
    }

    public bool FriendConfirmReq(uint nFriendASN)
    {
        if (!IsValid)
            return false;

        return mSocialModuleProxy.FriendConfirmReq(ref mSocket, nFriendASN);
    }

    public bool FriendConfirmAllReq(IDList confirmASNs)
    {
        if (!IsValid)
            return false;

        return mSocialModuleProxy.FriendConfirmAllReq(ref mSocket, confirmASNs);
    }

    public bool FriendDeleteReq(uint nFriendASN)
    {
        if (!IsValid)
            return false;

        return mSocialModuleProxy.FriendDeleteReq(ref mSocket, nFriendASN);
    }

    public bool MailAcceptReq(long nMailSrl)
    {
        if (!IsValid)
            return false;

        return mSocialModuleProxy.MailAcceptReq(ref mSocket, nMailSrl);
    }

    public bool MailAcceptAllReq(SRLList lMailSrl)
    {
        if (!IsValid)
            return false;

        // Like FriendReqAllReq, the full SRLList goes to the proxy in one call.
        return mSocialModuleProxy.MailAcceptAllReq(ref mSocket, lMailSrl);
    }

    public bool MailDeleteReq(long nMailSrl)
    {
        if (!IsValid)
            return false;

        return mSocialModuleProxy.MailDeleteReq(ref mSocket, nMailSrl);
    }

    public bool MailDelAllReq(SRLList lMailSrl)
    {
        if (!IsValid)
            return false;

        return mSocialModuleProxy.MailDelAllReq(ref mSocket, lMailSrl);
    }

    public bool MailSendReq(IDList RecvASNs, SendMailData maildata)
    {
        if (!IsValid)
            return false;

        // Both the recipient list and the mail data are forwarded unchanged.
        return mSocialModuleProxy.MailSendReq(ref mSocket, RecvASNs, maildata );
    }

    public bool BuyFriendPtItemReq(uint nItemID)
    {
        if (!IsValid)
            return false;

        return mSocialModuleProxy.BuyFriendPtItemReq(ref mSocket, nItemID);
    }

    public bool FriendFightReq(uint nFriendASN)
    {
        if (!IsValid)
            return false;

        return mSocialModuleProxy.FriendFightReq(ref mSocket, nFriendASN);
    }

    public bool ClearFriendNewStatusReq()
    {
        if (!IsValid)
            return false;

        return mSocialModuleProxy.ClearFriendNewStatusReq(ref mSocket);
    }

    //Battle Season
    public bool BattleSeasonInitReq()
    {
        if (!IsValid)
            return false;

        // Season and battle-array requests all go through mBattleSeasonProxy.
        return mBattleSeasonProxy.BattleSeasonInitReq(ref mSocket);
    }

    public bool EnterSeasonGroupReq(uint nGroupId)
    {
        if (!IsValid)
            return false;

        return mBattleSeasonProxy.EnterSeasonGroupReq(ref mSocket, nGroupId);
    }

    public bool SeasonBattleStartReq(uint nRivalASN)
    {
        if (!IsValid)
            return false;

        return mBattleSeasonProxy.SeasonBattleStartReq(ref mSocket, nRivalASN);
    }

    //Battle Array
    public bool EnterBattleArrayMainReq()
    {
        // Battle-array requests have no proxy of their own and also use mBattleSeasonProxy.
        if ( !IsValid )
            return false;

        return mBattleSeasonProxy.EnterBattleArrayMainReq( ref mSocket );
    }

    public bool LeaveBattleArrayMainReq()
    {
        if ( !IsValid )
            return false;

        return mBattleSeasonProxy.LeaveBattleArrayMainReq( ref mSocket );
    }

    public bool BABaseFormationUpdateReq( long nBaseSrl, CardFormation lDefFormation )
    {
        if ( !IsValid )
            return false;

        return mBattleSeasonProxy.BABaseFormationUpdateReq( ref mSocket, nBaseSrl, lDefFormation );
    }
    
    public bool BAFindRivalReq()
    {
        if ( !IsValid )
            return false;

        return mBattleSeasonProxy.BAFindRivalReq( ref mSocket );
    }

    public bool BARevengeReq( long nLogSrl )
    {
        if ( !IsValid )
            return false;

        return mBattleSeasonProxy.BARevengeReq( ref mSocket, nLogSrl );
    }

    public bool BAGetBasePropertyReq( long nBaseSrl )
    {
        if ( !IsValid )
            return false;

        return mBattleSeasonProxy.BAGetBasePropertyReq( ref mSocket, nBaseSrl );
    }

    public bool BAAttackReq( long nBaseSrl )
    {
        if ( !IsValid )
            return false;

        return mBattleSeasonProxy.BAAttackReq( ref mSocket, nBaseSrl );
    }

    public bool BAAttackEndReq( long nBaseSrl )
    {
        if ( !IsValid )
            return false;

        return mBattleSeasonProxy.BAAttackEndReq( ref mSocket, nBaseSrl );
    }

    public bool BAGetDefLogReq( long nBaseSrl )
    {
        if ( !IsValid )
            return false;

        return mBattleSeasonProxy.BAGetDefLogReq( ref mSocket, nBaseSrl );
    }

    public bool BAReplayBattleReq( long nLogSrl, byte bDef )
    {
        if ( !IsValid )
            return false;

        // bDef is a byte flag forwarded unchanged alongside the log serial.
        return mBattleSeasonProxy.BAReplayBattleReq( ref mSocket, nLogSrl, bDef );
    }

    public bool BAGetAtkLogReq()
    {
        if ( !IsValid )
            return false;

        return mBattleSeasonProxy.BAGetAtkLogReq( ref mSocket );
    }


    public bool BAGetRankReq()
    {
        if ( !IsValid )
            return false;

        return mBattleSeasonProxy.BAGetRankReq( ref mSocket );
    }

    public bool BAVisitReq( uint nVisitASN )
    {
        if ( !IsValid )
            return false;

        return mBattleSeasonProxy.BAVisitReq( ref mSocket, nVisitASN );
    }

    public bool BAUnrivalReq()
    {
        if ( !IsValid )
            return false;

        return mBattleSeasonProxy.BAUnrivalReq( ref mSocket );
    }

    //Tutorial
    public bool TutorialBattleLogReq(uint nNodeId) {
        if (!IsValid)
            return false;

        // The tutorial requests go through mTutorialModuleProxy with the same IsValid gate as
        // every other request.
        return mTutorialModuleProxy.TutorialBattleLogReq(ref mSocket, nNodeId);
    }

    public bool CreateCharacterReq(string sCharName, string sInviteCode) {
        if (!IsValid)
            return false;

        return mTutorialModuleProxy.CreateCharacterReq(ref mSocket, sCharName, sInviteCode);
    }

    public bool GetARandomCharacterNameReq() {
        if (!IsValid)
            return false;

        return mTutorialModuleProxy.GetARandomCharacterNameReq(ref mSocket);
    }

    //Web Etc
    public bool BindAccountReq(string sDeviceId, string sAccount, string sPWord) {
        if (!IsValid)
            return false;

        // Sends the device id with the account and password through the etc proxy and, like login,
        // needs a verified socket.
        return mEtcModuleProxy.BindAccountReq(ref mSocket, sDeviceId, sAccount, sPWord);
    }

    #endregion

    #region Update Function
    /// <summary>
    /// Per-frame pump. Before Init it does nothing; otherwise it applies every queued removal,
    /// oldest first, and then runs mSocket.Update. Stubs queued during that Update call wait for
    /// the next UpdateNetwork.
    /// </summary>
    public void UpdateNetwork() {
        if (mSocket == null)
            return;

        // Drains from the front so removals happen in RemoveStub order. For example, a queue of
        // [a, b] removes a, then b, and leaves the list empty.
        while (mPendingDelStub.Count > 0) {
            mSocket.RemoveStub(mPendingDelStub[0]);
            mPendingDelStub.RemoveAt(0);
        }
        mSocket.Update();
    }
    #endregion

    /*
	 	All proxies
	 */
    private AuthProxy						mAuthProxy						= null;
    /// <summary>
    /// Each proxy is null until Init. Request methods read them only after IsValid passes, and
    /// mSocket is set only in Init alongside these, so a method that passes IsValid finds its proxy
    /// already created.
    /// </summary>
    private MigrationProxy                  mMigrateProxy                   = null;
    private BaseInfoProxy                   mBaseInfoProxy                  = null;
    private CardBattleProxy                 mCardProxy                      = null;
    private ActionBattleProxy               mActionBattleProxy              = null;
    private CardOperationProxy              mCardOperationProxy             = null;
    private CardStrengthenProxy             mCardStrengthenProxy            = null;
    private SocialModuleProxy               mSocialModuleProxy              = null;
    private BattleSeasonProxy               mBattleSeasonProxy              = null;
    private TutorialModuleProxy             mTutorialModuleProxy            = null;
    private EtcModuleProxy                  mEtcModuleProxy                 = null;

    /// <summary>
    /// Guards Init and is never reset in this class, so once set, the socket and proxies are not
    /// recreated.
    /// </summary>
    private bool mbInited = false;
};
