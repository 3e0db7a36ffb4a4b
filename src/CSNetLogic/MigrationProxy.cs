/*
 * Queues fourteen requests with codes 1100 to 1113. Each method builds a CSOutPacket with its
 * fixed code, encodes any arguments in parameter order and calls SendPacket, which only queues the
 * packet. Packets leave one per Update in call order, so several calls in a row are sent across
 * several Updates. The return value is always true.
 */
using System;
using CSNetBase;

namespace CSNetLogic
{
	public class MigrationProxy
	{
		public MigrationProxy()
		{
        }
        /// <summary>
        /// The body is whatever EncodeAuthInfo writes for authInfo.
        /// </summary>
        public bool GameInitReq(ref CSClientSocket sender, AuthInfo authInfo)
        {
            CSOutPacket out_packet = new CSOutPacket( 1100 );
		    out_packet.EncodeAuthInfo(authInfo);
            sender.SendPacket(out_packet);
		    return true;
        }
        /// <summary>
        /// Codes 1101 to 1109 carry only their code and no body.
        /// </summary>
        public bool ActionmapDataReq( ref CSClientSocket sender)
        {
            CSOutPacket out_packet = new CSOutPacket( 1101 );
            sender.SendPacket(out_packet);
            return true;
        }
        public bool UsermapDataReq( ref CSClientSocket sender)
        {
            CSOutPacket out_packet = new CSOutPacket( 1102 );
            sender.SendPacket(out_packet);
            return true;
        }
        public bool SocialRankReq(ref CSClientSocket sender)
        {
            CSOutPacket out_packet = new CSOutPacket(1103);
            sender.SendPacket(out_packet);
            return true;
        }
        public bool SocialFriendReq(ref CSClientSocket sender)
        {
            CSOutPacket out_packet = new CSOutPacket(1104);
            sender.SendPacket(out_packet);
            return true;
        }
        public bool SocialMailReq(ref CSClientSocket sender)
        {
            CSOutPacket out_packet = new CSOutPacket(1105);
            sender.SendPacket(out_packet);
            return true;
        }
        public bool BackMainReq(ref CSClientSocket sender)
        {
            CSOutPacket out_packet = new CSOutPacket(1106);
            sender.SendPacket(out_packet);
            return true;
        }
        public bool FriendShopReq(ref CSClientSocket sender)
        {
            CSOutPacket out_packet = new CSOutPacket(1107);
            sender.SendPacket(out_packet);
            return true;
        }
        public bool DailyEventReq(ref CSClientSocket sender)
        {
            CSOutPacket out_packet = new CSOutPacket(1108);
            sender.SendPacket(out_packet);
            return true;
        }
        public bool AccomplishmentReq(ref CSClientSocket sender)
        {
            CSOutPacket out_packet = new CSOutPacket(1109);
            sender.SendPacket(out_packet);
            return true;
        }
        /// <summary>
        /// The flag goes out as a single ULONG; CheckAutoOption uses the same layout under 1111.
        /// </summary>
        public bool CheckTutorial(ref CSClientSocket sender, UInt32 nTutorialFlag)
        {
            CSOutPacket out_packet = new CSOutPacket(1110);
            out_packet.EncodeULONG(nTutorialFlag);
            sender.SendPacket(out_packet);
            return true;
        }
        public bool CheckAutoOption(ref CSClientSocket sender, UInt32 nAutoOptionFlag)
        {
            CSOutPacket out_packet = new CSOutPacket(1111);
            out_packet.EncodeULONG(nAutoOptionFlag);
            sender.SendPacket(out_packet);
            return true;
        }
        /// <summary>
        /// nNodeSrl is encoded as INT64; 1113 sends the same field under its own code.
        /// </summary>
        public bool TakeRandomBossNodeReq(ref CSClientSocket sender, long nNodeSrl)
        {
            CSOutPacket out_packet = new CSOutPacket(1112);
            out_packet.EncodeINT64(nNodeSrl);
            sender.SendPacket(out_packet);
            return true;
        }
        public bool TakeRandomBossBattleReq(ref CSClientSocket sender, long nNodeSrl)
        {
            CSOutPacket out_packet = new CSOutPacket(1113);
            out_packet.EncodeINT64(nNodeSrl);
            sender.SendPacket(out_packet);
            return true;
        }
	}
}
