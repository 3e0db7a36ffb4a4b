/*
 * Login message codes from 1000: five request kinds, three acknowledgements.
 */
using CSProtocol;

namespace CSNetLogic
{
	public enum Protocol_AuthProxy
	{
		Protocol_LoginByDeviceIdReq = 1000,
		Protocol_LoginByAccountReq,
		Protocol_LoginBy360sdkReq,
		Protocol_LoginByUCSDKReq,
		Protocol_LoginByMYSDKReq,
	}

	public enum Protocol_AuthStub
	{
		/// <summary>
		/// Codes match by position only: 1002 is the UC ack and the 360sdk request.
		/// </summary>
		Protocol_LoginAck = 1000,
		Protocol_LoginBy360sdkAck,
		Protocol_LoginByUCSDKAck,
	}
}
