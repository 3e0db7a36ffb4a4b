/*
 * Defines a single Req code and its Ack, both 6000.
 */
using CSProtocol;

namespace CSNetLogic
{
	public enum Protocol_CardStrengthenProxy
	{
		Protocol_CardStrengthenReq = 6000,
	}

	public enum Protocol_CardStrengthenStub
	{
		Protocol_CardStrengthenAck = 6000,
	}
}
