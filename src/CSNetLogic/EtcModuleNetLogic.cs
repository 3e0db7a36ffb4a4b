/*
 * Defines one Req code and one Ack code, both 9000.
 */
using CSProtocol;

namespace CSNetLogic
{
	public enum Protocol_EtcModuleProxy
	{
		Protocol_BindAccountReq = 9000,
	}

	public enum Protocol_EtcModuleStub
	{
		Protocol_BindAccountAck = 9000,
	}
}
