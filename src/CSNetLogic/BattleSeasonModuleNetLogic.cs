/*
 * Numbers one message group: the Req and Ack enums each start at 8000 and count up by one per
 * member in declaration order.
 */
using CSProtocol;

namespace CSNetLogic
{
	public enum Protocol_BattleSeasonProxy
	{
		Protocol_BattleSeasonInitReq = 8000,
		Protocol_EnterSeasonGroupReq,
		Protocol_SeasonBattleStartReq,
		Protocol_EnterBattleArrayMainReq,
		Protocol_LeaveBattleArrayMainReq,
		Protocol_BABaseFormationUpdateReq,
		Protocol_BAGetBasePropertyReq,
		Protocol_BAFindRivalReq,
		Protocol_BAAttackReq,
		Protocol_BAAttackEndReq,
		Protocol_BAGetDefLogReq,
		Protocol_BAReplayBattleReq,
		Protocol_BARevengeReq,
		Protocol_BAUnrivalReq,
		Protocol_BAGetAtkLogReq,
		Protocol_BAGetRankReq,
		Protocol_BAVisitReq,
	}

	public enum Protocol_BattleSeasonStub
	{
		Protocol_BattleSeasonInitAck = 8000,
		Protocol_EnterSeasonGroupAck,
		Protocol_SeasonBattleStartAck,
		/// <summary>
		/// This Ack shifts each later Ack one above its same-named Req (EnterBattleArrayMainReq
		/// 8003, EnterBattleArrayMainAck 8004) until BAUnrivalReq, which has no Ack, realigns them
		/// from BAGetAtkLog at 8014.
		/// </summary>
		Protocol_SeasonBattleResultAck,
		Protocol_EnterBattleArrayMainAck,
		Protocol_LeaveBattleArrayMainAck,
		Protocol_BABaseFormationUpdateAck,
		Protocol_BAGetBasePropertyAck,
		Protocol_BAFindRivalAck,
		Protocol_BAAttackAck,
		Protocol_BAAttackEndAck,
		Protocol_BAGetDefLogAck,
		Protocol_BAReplayBattleAck,
		Protocol_BARevengeAck,
		Protocol_BAGetAtkLogAck,
		Protocol_BAGetRankAck,
		Protocol_BAVisitAck,
		Protocol_BABaseUpdateAck,
	}
}
