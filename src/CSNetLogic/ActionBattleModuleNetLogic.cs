/*
 * Message codes for the action battle module: requests and matching acknowledgements, both
 * numbered from 4000.
 */
using CSProtocol;

namespace CSNetLogic
{
	public enum Protocol_ActionBattleProxy
	{
		Protocol_ActionMapEnterReq = 4000,
		Protocol_ActionMapConfirmCardReq,
		Protocol_ActionMapWinCardsReq,
		Protocol_ActionCardCollectReq,
	}

	public enum Protocol_ActionBattleStub
	{
		/// <summary>
		/// Each Ack gets the same code as the Req in the same position.
		/// </summary>
		Protocol_ActionMapEnterAck = 4000,
		Protocol_ActionMapConfirmCardAck,
		Protocol_ActionMapWinCardsAck,
		Protocol_ActionCardCollectAck,
	}
}
