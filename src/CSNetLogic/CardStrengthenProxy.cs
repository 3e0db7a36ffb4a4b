/*
 * Queues one request with code 6000: a 64-bit serial as INT64, then an item id as ULONG, returning
 * true once queued.
 */
using System;
using CSNetBase;

namespace CSNetLogic
{
	public class CardStrengthenProxy
	{
		public CardStrengthenProxy()
		{
        }
        public bool CardStrengthenReq(ref CSClientSocket sender, Int64 nBaseCardSrl, UInt32 nItemId)
        {
            CSOutPacket out_packet = new CSOutPacket(6000);
            out_packet.EncodeINT64(nBaseCardSrl);
            out_packet.EncodeULONG(nItemId);
            sender.SendPacket(out_packet);
            return true;
        }
	}
}
