/*
 * Tutorial message codes: the Req and Ack enums each hold 10000, 10001 and 10002 in matching
 * order.
 */
using CSProtocol;

namespace CSNetLogic
{
	public enum Protocol_TutorialModuleProxy
	{
		Protocol_TutorialBattleLogReq = 10000,
		Protocol_GetARandomCharacterNameReq,
		Protocol_CreateCharacterReq,
	}

	public enum Protocol_TutorialModuleStub
	{
		Protocol_TutorialBattleLogAck = 10000,
		Protocol_GetARandomCharacterNameAck,
		Protocol_CreateCharacterAck,
	}
}
