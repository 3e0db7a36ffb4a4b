/*
 * Builds four requests, each a CSOutPacket with a fixed code from 4000 to 4003 and its arguments
 * encoded in parameter order. SendPacket only queues them, so true is returned before anything is
 * sent.
 */
using System;
using CSNetBase;

namespace CSNetLogic
{
	public class ActionBattleProxy
	{
		public ActionBattleProxy()
		{
        }
        public bool ActionMapEnterReq(ref CSClientSocket sender, UInt32 uSceneId, byte bSenior)
        {
            CSOutPacket out_packet = new CSOutPacket(4000);
            // uSceneId is written as a ULONG, then bSenior as one byte; the packet layout follows
            // this call order.
            out_packet.EncodeULONG(uSceneId);
            out_packet.EncodeBYTE(bSenior);
            sender.SendPacket(out_packet);
            return true;
        }
        public bool ActionMapConfirmCardReq(ref CSClientSocket sender, uint nCardId)
        {
            CSOutPacket out_packet = new CSOutPacket(4001);
            out_packet.EncodeULONG(nCardId);
            sender.SendPacket(out_packet);
            return true;
        }
        public bool ActionMapWinCardsReq(ref CSClientSocket sender)
        {
		    CSOutPacket out_packet = new CSOutPacket(4002);
            sender.SendPacket(out_packet);
            return true;
        }
        public bool ActionCardCollectReq(ref CSClientSocket sender, uint nMapId)
        {
		    CSOutPacket out_packet = new CSOutPacket(4003);
		    out_packet.EncodeULONG(nMapId);
            sender.SendPacket(out_packet);
            return true;
        }
	}
}
