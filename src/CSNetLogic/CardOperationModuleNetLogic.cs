/*
 * Gives the Req and Ack enums matching codes 5000 to 5005, one per member in the same order, so
 * paired names hold equal values.
 */
using CSProtocol;

namespace CSNetLogic
{
	public enum Protocol_CardOperationProxy
	{
		Protocol_QuestFormationUpdateReq = 5000,
		Protocol_PKFormationUpdateReq,
		Protocol_AutoFormationReq,
		Protocol_CardEnhanceReq,
		Protocol_CardUpgradeReq,
		Protocol_CardSkillUpdateReq,
	}

	public enum Protocol_CardOperationStub
	{
		Protocol_QuestFormationUpdateAck = 5000,
		Protocol_PKFormationUpdateAck,
		Protocol_AutoFormationAck,
		Protocol_CardEnhanceAck,
		Protocol_CardUpgradeAck,
		Protocol_CardSkillUpdateAck,
	}
}
