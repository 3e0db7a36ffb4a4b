/*
 * Queues five requests with codes 1000 to 1004, each carrying its string arguments encoded in
 * parameter order. Nothing is sent until the socket is verified and Update runs, and a request
 * queued before Start is dropped when the connection begins.
 */
using System;
using CSNetBase;

namespace CSNetLogic
{
	public class AuthProxy
	{
		public AuthProxy()
		{
        }
        public bool LoginByDeviceIdReq(ref CSClientSocket sender, String sDeviceId)
        {
            CSOutPacket out_packet = new CSOutPacket(1000);
            out_packet.EncodeSTRING(sDeviceId);
            sender.SendPacket(out_packet);
            return true;
        }          
        /// <summary>
        /// Three strings in the order device id, account, then password; reordering these calls
        /// would change the packet layout.
        /// </summary>
        public bool LoginByAccountReq(ref CSClientSocket sender, String sDeviceId, String sAccount, String sPWord)
        {
            CSOutPacket out_packet = new CSOutPacket(1001);
            out_packet.EncodeSTRING(sDeviceId);
            out_packet.EncodeSTRING(sAccount);
            out_packet.EncodeSTRING(sPWord);
            sender.SendPacket(out_packet);
            // True means only that the packet was queued, the same for every method here.
            return true;
        }          
        public bool LoginBy360sdkReq(ref CSClientSocket sender, String sAuthCode)
        {
            CSOutPacket out_packet = new CSOutPacket(1002);
            out_packet.EncodeSTRING(sAuthCode);
            sender.SendPacket(out_packet);
            return true;
        }          
        public bool LoginByUCSDKReq(ref CSClientSocket sender, String sSID)
        {
            CSOutPacket out_packet = new CSOutPacket(1003);
            out_packet.EncodeSTRING(sSID);
            sender.SendPacket(out_packet);
            return true;
        }          
        public bool LoginByMYSDKReq(ref CSClientSocket sender, String useid)
        {
            CSOutPacket out_packet = new CSOutPacket(1004);
            out_packet.EncodeSTRING(useid);
            sender.SendPacket(out_packet);
            return true;
        }
	}
}
