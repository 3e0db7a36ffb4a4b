/*
 * Req and Ack codes count from 1100 in orders that differ, so equal names need not share a value.
 */
using CSProtocol;

namespace CSNetLogic
{
	public enum Protocol_MigrationProxy
	{
		Protocol_GameInitReq = 1100,
		Protocol_ActionmapDataReq,
		Protocol_UsermapDataReq,
		Protocol_SocialRankReq,
		Protocol_SocialFriendReq,
		Protocol_SocialMailReq,
		Protocol_BackMainReq,
		Protocol_FriendShopReq,
		Protocol_DailyEventReq,
		Protocol_AccomplishmentReq,
		Protocol_CheckTutorial,
		Protocol_CheckAutoOption,
		Protocol_TakeRandomBossNodeReq,
		Protocol_TakeRandomBossBattleReq,
	}

	public enum Protocol_MigrationStub
	{
		Protocol_GameInitAck = 1100,
		/// <summary>
		/// Swapped against the Req order: UsermapDataReq is 1102, UsermapDataAck 1101.
		/// </summary>
		Protocol_UsermapDataAck,
		Protocol_ActionmapDataAck,
		Protocol_SocialRankAck,
		Protocol_SocialFriendAck,
		Protocol_SocialMailAck,
		Protocol_BackMainAck,
		Protocol_FriendShopAck,
		Protocol_DailyEventAck,
		Protocol_AccomplishmentAck,
		/// <summary>
		/// This is 1110, two below its Req, because CheckTutorial and CheckAutoOption have no Acks.
		/// </summary>
		Protocol_TakeRandomBossNodeAck,
		Protocol_TakeRandomBossBattleAck,
	}
}
