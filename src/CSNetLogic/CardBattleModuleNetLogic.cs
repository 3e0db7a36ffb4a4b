/*
 * Numbers the card battle messages: the Req and Ack enums both run 2000 to 2005 in the same order,
 * so each pair shares one value.
 */
using CSProtocol;

namespace CSNetLogic
{
	public enum Protocol_CardBattleProxy
	{
		Protocol_CardDungeonChapterInfoReq = 2000,
		Protocol_ChapterGameNodeListReq,
		Protocol_NextChapterReq,
		Protocol_GameNodeCompleteReq,
		Protocol_GameNodeStartReq,
		Protocol_RandomBossInviteReq,
	}

	public enum Protocol_CardBattleStub
	{
		Protocol_CardDungeonChapterInfoAck = 2000,
		Protocol_ChapterGameNodeListAck,
		Protocol_NextChapterAck,
		Protocol_GameNodeCompleteAck,
		Protocol_GameNodeStartAck,
		Protocol_RandomBossInviteAck,
	}
}
