/// <summary>
/// Lists the season-battle and battle-array replies a game object can receive as IBattleSeasonStub.
/// GameBattleSeasonStub overrides the matching CSNetLogic.BattleSeasonStub callbacks to pass them
/// on. Each override is one call on the owner from the constructor, with the arguments unchanged
/// and in order. The stub reads none of the arguments and keeps no state besides that owner.
/// </summary>
public interface IBattleSeasonStub
{
	void BattleSeasonInitAck(int nResult, CSNetBase.MatchSeason seasonData, CSNetBase.BattleSeasonRecord record);
	void EnterSeasonGroupAck(int nResult, string sRuleDesc, CSNetBase.BattleSeasonContext battleContext);
	void SeasonBattleStartAck(int nResult, CSNetBase.SeasonBattleLog seasonBattleLog);
	void SeasonBattleResultAck(int nResult, CSNetBase.SeasonBattleLog seasonBattleLog, CSNetBase.BattleSeasonReward rewardInfo);
	/// <summary>
	/// bIsFirst is a byte, not a bool, so owners compare it themselves.
	/// </summary>
	void EnterBattleArrayMainAck(int nResult, byte bIsFirst, CSNetBase.BattleArrayUserInfo myBattleArrayInfo, CSNetBase.CardInventory cardBAInven);
	void LeaveBattleArrayMainAck(int nResult);
	void BABaseFormationUpdateAck(int nResult, long nBaseSrl, CSNetBase.CardFormation lDefFormation, CSNetBase.CardFormation lOldDefFormation);
	void BAGetBasePropertyAck(int nResult, long nBaseSrl, uint nTakeProperty, uint nReadyProperty, uint nProducing, uint nNextReadyTime);
	/// <summary>
	/// bVisit is also a byte and is passed on with nRevengeLogSrl and the rival's data in one call.
	/// </summary>
	void BAFindRivalAck(int nResult, byte bVisit, long nRevengeLogSrl, CSNetBase.BattleArrayUserInfo rivalBattleArrayInfo, CSNetBase.CardInventory rivalCardBAInven);
	void BAAttackAck(int nResult, CSNetBase.BattleArrayBattleLog baBattleLog);
	void BAAttackEndAck(int nResult);
	void BAGetDefLogAck(int nResult, CSNetBase.BattleArrayBattleLogBriefList defLogList);
	void BAReplayBattleAck(int nResult, CSNetBase.BattleArrayReplayData replayData, CSNetBase.CardInventory cardBAReplayInven, CSNetBase.BattleArrayBattleLog baBattleLog);
	void BARevengeAck(int nResult, long nLogSrl);
	void BAGetAtkLogAck(int nResult, CSNetBase.BattleArrayBattleLogBriefList atkLogList);
	void BAGetRankAck(int nResult, CSNetBase.BattleArrayRankList lRankList);
	void BAVisitAck(int nResult);
	void BABaseUpdateAck(int nResult, CSNetBase.BattleArrayBaseInfo updatedInfo);
}

/// <summary>
/// An owner only hears of replies this class overrides. Adding a method to IBattleSeasonStub alone
/// makes owners implement it, but nothing calls it until an override here forwards it.
/// </summary>
public class GameBattleSeasonStub : CSNetLogic.BattleSeasonStub
{
	/// <summary>
	/// Set once in the constructor; with a null owner, the first forwarded reply throws
	/// NullReferenceException.
	/// </summary>
	private IBattleSeasonStub mOwner;

	public GameBattleSeasonStub(IBattleSeasonStub owner)
	{
		mOwner = owner;
	}

	public override void BattleSeasonInitAck(int nResult, CSNetBase.MatchSeason seasonData, CSNetBase.BattleSeasonRecord record)
	{
		mOwner.BattleSeasonInitAck(nResult, seasonData, record);
	}

	public override void EnterSeasonGroupAck(int nResult, string sRuleDesc, CSNetBase.BattleSeasonContext battleContext)
	{
		mOwner.EnterSeasonGroupAck(nResult, sRuleDesc, battleContext);
	}

	public override void SeasonBattleStartAck(int nResult, CSNetBase.SeasonBattleLog seasonBattleLog)
	{
		mOwner.SeasonBattleStartAck(nResult, seasonBattleLog);
	}

	public override void SeasonBattleResultAck(int nResult, CSNetBase.SeasonBattleLog seasonBattleLog, CSNetBase.BattleSeasonReward rewardInfo)
	{
		mOwner.SeasonBattleResultAck(nResult, seasonBattleLog, rewardInfo);
	}

	public override void EnterBattleArrayMainAck(int nResult, byte bIsFirst, CSNetBase.BattleArrayUserInfo myBattleArrayInfo, CSNetBase.CardInventory cardBAInven)
	{
		mOwner.EnterBattleArrayMainAck(nResult, bIsFirst, myBattleArrayInfo, cardBAInven);
	}

	public override void LeaveBattleArrayMainAck(int nResult)
	{
		mOwner.LeaveBattleArrayMainAck(nResult);
	}

	/// <summary>
	/// Both the new and the old defence formation reach the owner in one call, new first, then old.
	/// </summary>
	public override void BABaseFormationUpdateAck(int nResult, long nBaseSrl, CSNetBase.CardFormation lDefFormation, CSNetBase.CardFormation lOldDefFormation)
	{
		mOwner.BABaseFormationUpdateAck(nResult, nBaseSrl, lDefFormation, lOldDefFormation);
	}

	/// <summary>
	/// The six values are forwarded in declaration order. The four trailing uint parameters share a
	/// type, so swapping them here would still compile; keep both signatures aligned.
	/// </summary>
	public override void BAGetBasePropertyAck(int nResult, long nBaseSrl, uint nTakeProperty, uint nReadyProperty, uint nProducing, uint nNextReadyTime)
	{
		mOwner.BAGetBasePropertyAck(nResult, nBaseSrl, nTakeProperty, nReadyProperty, nProducing, nNextReadyTime);
	}

	public override void BAFindRivalAck(int nResult, byte bVisit, long nRevengeLogSrl, CSNetBase.BattleArrayUserInfo rivalBattleArrayInfo, CSNetBase.CardInventory rivalCardBAInven)
	{
		mOwner.BAFindRivalAck(nResult, bVisit, nRevengeLogSrl, rivalBattleArrayInfo, rivalCardBAInven);
	}

	public override void BAAttackAck(int nResult, CSNetBase.BattleArrayBattleLog baBattleLog)
	{
		mOwner.BAAttackAck(nResult, baBattleLog);
	}

	public override void BAAttackEndAck(int nResult)
	{
		mOwner.BAAttackEndAck(nResult);
	}

	public override void BAGetDefLogAck(int nResult, CSNetBase.BattleArrayBattleLogBriefList defLogList)
	{
		mOwner.BAGetDefLogAck(nResult, defLogList);
	}

	/// <summary>
	/// replayData, the card inventory and the battle log are forwarded in that order, matching the
	/// interface.
	/// </summary>
	public override void BAReplayBattleAck(int nResult, CSNetBase.BattleArrayReplayData replayData, CSNetBase.CardInventory cardBAReplayInven, CSNetBase.BattleArrayBattleLog baBattleLog)
	{
		mOwner.BAReplayBattleAck(nResult, replayData, cardBAReplayInven, baBattleLog);
	}

	/// <summary>
	/// nLogSrl is handed on unchanged; the stub does not relate it to the revenge serial from
	/// BAFindRivalAck.
	/// </summary>
	public override void BARevengeAck(int nResult, long nLogSrl)
	{
		mOwner.BARevengeAck(nResult, nLogSrl);
	}

	public override void BAGetAtkLogAck(int nResult, CSNetBase.BattleArrayBattleLogBriefList atkLogList)
	{
		mOwner.BAGetAtkLogAck(nResult, atkLogList);
	}

	public override void BAGetRankAck(int nResult, CSNetBase.BattleArrayRankList lRankList)
	{
		mOwner.BAGetRankAck(nResult, lRankList);
	}

	/// <summary>
	/// Replies that carry only a result code, like this one and BAAttackEndAck, still pass through,
	/// so the owner learns the outcome.
	/// </summary>
	public override void BAVisitAck(int nResult)
	{
		mOwner.BAVisitAck(nResult);
	}

	public override void BABaseUpdateAck(int nResult, CSNetBase.BattleArrayBaseInfo updatedInfo)
	{
		mOwner.BABaseUpdateAck(nResult, updatedInfo);
	}
}
