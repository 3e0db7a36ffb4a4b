/// <summary>
/// Lists the rank, friend, mail and friend-point replies as ISocialModuleStub. GameSocialModuleStub
/// overrides the matching CSNetLogic.SocialModuleStub callbacks to pass them on, each as one call
/// on the constructor's owner with the arguments unchanged and in order. Result codes and payloads
/// are not read here.
/// </summary>
public interface ISocialModuleStub
{
	void GetRankPageAck(int nResult, CSNetBase.AccountRecordAckData rankPage);
	void GetFriendRecommendAck(int nResult, CSNetBase.AccountRecordAckData recommend);
	void FriendSearchWildcardAck(int nResult, CSNetBase.AccountRecordAckData searchRet);
	void FriendRequestAck(int nResult, uint nFriendASN);
	/// <summary>
	/// The ...All replies carry a FriendBatRetList or SRLBatRetList instead of one id, and the stub
	/// passes the list on unread.
	/// </summary>
	void FriendReqAllAck(int nResult, CSNetBase.FriendBatRetList friendReqAll);
	void FriendConfirmAck(int nResult, uint nFriendASN);
	void FriendConfirmAllAck(int nResult, CSNetBase.FriendBatRetList friendConfirmAll);
	void FriendDeleteAck(int nResult, uint nFriendASN);
	void FriendReqDelAck(int nResult, uint nReqASN);
	void FriendReqDelAllAck(int nResult, CSNetBase.FriendBatRetList friendReqDelAll);
	void MailAcceptAck(int nResult, long nMailSrl);
	void MailAcceptAllAck(int nResult, CSNetBase.SRLBatRetList acceptRet);
	void MailDeleteAck(int nResult, long nMailSrl);
	void MailDelAllAck(int nResult, CSNetBase.SRLBatRetList delRet);
	void MailSendAck(int nResult);
	void BuyFriendPtItemAck(int nResult, uint nFriendPt);
	void FriendFightAck(int nResult, uint nFriendASN, uint nFriendPt, uint nFriendFight, CSNetBase.CardBattleLog friendBattleLog);
}

/// <summary>
/// Replies reach the owner only through these overrides; a method added to ISocialModuleStub alone
/// is never called from here.
/// </summary>
public class GameSocialModuleStub : CSNetLogic.SocialModuleStub
{
	/// <summary>
	/// Set only in the constructor; with a null owner, the first reply throws
	/// NullReferenceException.
	/// </summary>
	private ISocialModuleStub mOwner;

	public GameSocialModuleStub(ISocialModuleStub owner)
	{
		mOwner = owner;
	}

	public override void GetRankPageAck(int nResult, CSNetBase.AccountRecordAckData rankPage)
	{
		mOwner.GetRankPageAck(nResult, rankPage);
	}

	public override void GetFriendRecommendAck(int nResult, CSNetBase.AccountRecordAckData recommend)
	{
		mOwner.GetFriendRecommendAck(nResult, recommend);
	}

	public override void FriendSearchWildcardAck(int nResult, CSNetBase.AccountRecordAckData searchRet)
	{
		mOwner.FriendSearchWildcardAck(nResult, searchRet);
	}

	/// <summary>
	/// Single-friend replies pass the friend's id as a uint alongside the result code, unchanged.
	/// </summary>
	public override void FriendRequestAck(int nResult, uint nFriendASN)
	{
		mOwner.FriendRequestAck(nResult, nFriendASN);
	}

	public override void FriendReqAllAck(int nResult, CSNetBase.FriendBatRetList friendReqAll)
	{
		mOwner.FriendReqAllAck(nResult, friendReqAll);
	}

	public override void FriendConfirmAck(int nResult, uint nFriendASN)
	{
		mOwner.FriendConfirmAck(nResult, nFriendASN);
	}

	public override void FriendConfirmAllAck(int nResult, CSNetBase.FriendBatRetList friendConfirmAll)
	{
		mOwner.FriendConfirmAllAck(nResult, friendConfirmAll);
	}

	public override void FriendDeleteAck(int nResult, uint nFriendASN)
	{
		mOwner.FriendDeleteAck(nResult, nFriendASN);
	}

	public override void FriendReqDelAck(int nResult, uint nReqASN)
	{
		mOwner.FriendReqDelAck(nResult, nReqASN);
	}

	public override void FriendReqDelAllAck(int nResult, CSNetBase.FriendBatRetList friendReqDelAll)
	{
		mOwner.FriendReqDelAllAck(nResult, friendReqDelAll);
	}

	/// <summary>
	/// Single-mail replies carry the mail serial as a long, and it is forwarded without lookup.
	/// </summary>
	public override void MailAcceptAck(int nResult, long nMailSrl)
	{
		mOwner.MailAcceptAck(nResult, nMailSrl);
	}

	public override void MailAcceptAllAck(int nResult, CSNetBase.SRLBatRetList acceptRet)
	{
		mOwner.MailAcceptAllAck(nResult, acceptRet);
	}

	public override void MailDeleteAck(int nResult, long nMailSrl)
	{
		mOwner.MailDeleteAck(nResult, nMailSrl);
	}

	public override void MailDelAllAck(int nResult, CSNetBase.SRLBatRetList delRet)
	{
		mOwner.MailDelAllAck(nResult, delRet);
	}

	/// <summary>
	/// MailSendAck carries only the result code, so the owner gets no mail id back from this call.
	/// </summary>
	public override void MailSendAck(int nResult)
	{
		mOwner.MailSendAck(nResult);
	}

	public override void BuyFriendPtItemAck(int nResult, uint nFriendPt)
	{
		mOwner.BuyFriendPtItemAck(nResult, nFriendPt);
	}

	/// <summary>
	/// Four values and the battle log go to the owner in one call. The three uint values keep their
	/// order, and swapping two of them would still compile.
	/// </summary>
	public override void FriendFightAck(int nResult, uint nFriendASN, uint nFriendPt, uint nFriendFight, CSNetBase.CardBattleLog friendBattleLog)
	{
		mOwner.FriendFightAck(nResult, nFriendASN, nFriendPt, nFriendFight, friendBattleLog);
	}
}
