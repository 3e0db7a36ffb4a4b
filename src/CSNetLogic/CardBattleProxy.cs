/*
 * Queues six requests with codes 2000 to 2005, encoding each argument in parameter order into a
 * CSOutPacket and returning true once it is queued. The first five carry ULONG fields, one with an
 * extra byte; the last mixes a 64-bit value with a list. As with every queued packet, it is sent
 * only after the handshake, one per Update.
 */
using CSNetBase;

namespace CSNetLogic
{
	public class CardBattleProxy
	{
		public CardBattleProxy()
		{
        }
        /// <summary>
        /// A single ULONG body; 2001 and 2002 use the same shape.
        /// </summary>
        public bool CardDungeonChapterInfoReq(ref CSClientSocket sender, uint nDungeonId)
        {
            CSOutPacket out_packet = new CSOutPacket(2000);
            out_packet.EncodeULONG(nDungeonId);
            sender.SendPacket(out_packet);
            return true;
        }
        public bool ChapterGameNodeListReq(ref CSClientSocket sender, uint nChapterId)
        {
            CSOutPacket out_packet = new CSOutPacket(2001);
            out_packet.EncodeULONG(nChapterId);
            sender.SendPacket(out_packet);
            return true;
        }
        public bool NextChapterReq(ref CSClientSocket sender, uint nChapterId)
        {
            CSOutPacket out_packet = new CSOutPacket(2002);
            out_packet.EncodeULONG(nChapterId);
            sender.SendPacket(out_packet);
            return true;
        }
        /// <summary>
        /// Chapter id first, then node index, both as ULONGs.
        /// </summary>
        public bool GameNodeCompleteReq(ref CSClientSocket sender, uint nChapterId, uint nNodeIdx)
        {
            CSOutPacket out_packet = new CSOutPacket(2003);
            out_packet.EncodeULONG(nChapterId);
            out_packet.EncodeULONG(nNodeIdx);
            sender.SendPacket(out_packet);
            return true;
        }
        /// <summary>
        /// The same two ULONGs as 2003, followed by bSkip as one byte.
        /// </summary>
        public bool GameNodeStartReq(ref CSClientSocket sender, uint nChapterId, uint nNodeIdx, byte bSkip)
        {
            CSOutPacket out_packet = new CSOutPacket(2004);
            out_packet.EncodeULONG(nChapterId);
            out_packet.EncodeULONG(nNodeIdx);
            out_packet.EncodeBYTE(bSkip);
            sender.SendPacket(out_packet);
            return true;
        }
        /// <summary>
        /// nNodeSrl is written as INT64 before the invitee list, whose layout comes from
        /// EncodeIDList.
        /// </summary>
        public bool RandomBossInviteReq(ref CSClientSocket sender, long nNodeSrl, IDList lInvitee)
        {
            CSOutPacket out_packet = new CSOutPacket(2005);
            out_packet.EncodeINT64(nNodeSrl);
            out_packet.EncodeIDList(lInvitee);
            sender.SendPacket(out_packet);
            return true;
        }
	}
}
