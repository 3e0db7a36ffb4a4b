/*
 * Queues twenty requests with codes 3000 to 3019, one method per code. Each method builds a
 * CSOutPacket, encodes its arguments in parameter order and calls SendPacket, which only queues
 * the packet. The packet leaves during a later Update once the handshake is done, and packets
 * queued before Start are dropped by ClearContext. Every method returns true, so the result says
 * nothing about delivery.
 */
using System;
using CSNetBase;

namespace CSNetLogic
{
	public class BaseInfoProxy
	{
		public BaseInfoProxy()
		{
        }
        /// <summary>
        /// Carries only its code and no body, as do 3001, 3003 to 3005, 3009 and 3011.
        /// </summary>
        public bool UpdateHealthReq(ref CSClientSocket sender)
        {
            CSOutPacket out_packet = new CSOutPacket(3000);
            sender.SendPacket(out_packet);
            return true;
        }
        public bool UseHealthRecoverReq(ref CSClientSocket sender)
        {
            CSOutPacket out_packet = new CSOutPacket(3001);
            sender.SendPacket(out_packet);
            return true;
        }
        /// <summary>
        /// The body layout is whatever EncodeSRLList writes for the list.
        /// </summary>
        public bool SellCardReq(ref CSClientSocket sender, SRLList lSaleCards)
        {
            CSOutPacket out_packet = new CSOutPacket(3002);
            out_packet.EncodeSRLList( lSaleCards );
            sender.SendPacket(out_packet);
            return true;
        }
        public bool CashShopReq(ref CSClientSocket sender)
        {
            CSOutPacket out_packet = new CSOutPacket(3003);
            sender.SendPacket(out_packet);
            return true;
        }
        public bool CashCouponReq(ref CSClientSocket sender)
        {
            CSOutPacket out_packet = new CSOutPacket(3004);
            sender.SendPacket(out_packet);
            return true;
        }
        public bool CashRechargeReq(ref CSClientSocket sender)
        {
            CSOutPacket out_packet = new CSOutPacket(3005);
            sender.SendPacket(out_packet);
            return true;
        }
        /// <summary>
        /// A ULONG shop id followed by an INT64 value; BuyCashItemByItemIdReq sends a single ULONG
        /// instead.
        /// </summary>
        public bool BuyCashItemReq(ref CSClientSocket sender, uint nShopID, Int64 nUseItemSrl)
        {
            CSOutPacket out_packet = new CSOutPacket(3006);
            out_packet.EncodeULONG(nShopID);
            out_packet.EncodeINT64(nUseItemSrl);
            sender.SendPacket(out_packet);
            return true;
        }
        public bool BuyCashItemByItemIdReq(ref CSClientSocket sender, uint nItemID)
        {
            CSOutPacket out_packet = new CSOutPacket(3007);
            out_packet.EncodeULONG(nItemID);
            sender.SendPacket(out_packet);
            return true;
        }
        /// <summary>
        /// One ULONG, the same body shape as 3007, 3013 and 3015.
        /// </summary>
        public bool BuyVipPackReq( ref CSClientSocket sender, uint nRank)
        {
            CSOutPacket out_packet = new CSOutPacket(3008);
            out_packet.EncodeULONG(nRank);
            sender.SendPacket(out_packet);
            return true;
        }
        public bool InviteStatusReq( ref CSClientSocket sender)
        {
            CSOutPacket out_packet = new CSOutPacket(3009);
            sender.SendPacket(out_packet);
            return true;
        }
        /// <summary>
        /// The string goes to EncodeSTRING unchanged; null or empty input is not checked here.
        /// </summary>
        public bool PersonalShortResumeReq( ref CSClientSocket sender, String sShortResume)
        {
            CSOutPacket out_packet = new CSOutPacket(3010);
            out_packet.EncodeSTRING(sShortResume);
            sender.SendPacket(out_packet);
            return true;
        }
        public bool GetAccessInfo360Req(ref CSClientSocket sender)
        {
            CSOutPacket out_packet = new CSOutPacket(3011);
            sender.SendPacket(out_packet);
            return true;
        }
        /// <summary>
        /// Sent as one raw byte; no range check is made, so any value goes out as given.
        /// </summary>
        public bool CheckAntiAddictReq(ref CSClientSocket sender, byte bIsAdult)
        {
            CSOutPacket out_packet = new CSOutPacket(3012);
            out_packet.EncodeBYTE(bIsAdult);
            sender.SendPacket(out_packet);
            return true;
        }
        public bool StartRechargeReq(ref CSClientSocket sender, uint nCouponId)
        {
            CSOutPacket out_packet = new CSOutPacket(3013);
            out_packet.EncodeULONG(nCouponId);
            sender.SendPacket(out_packet);
            return true;
        }
        /// <summary>
        /// One string, passed unchanged like the short resume in 3010.
        /// </summary>
        public bool TakeGiftPackReq(ref CSClientSocket sender, string sCode)
        {
            CSOutPacket out_packet = new CSOutPacket(3014);
            out_packet.EncodeSTRING(sCode);
            sender.SendPacket(out_packet);
            return true;
        }
        public bool OpenCardPackReq(ref CSClientSocket sender, uint nItemId)
        {
            CSOutPacket out_packet = new CSOutPacket(3015);
            out_packet.EncodeULONG(nItemId);
            sender.SendPacket(out_packet);
            return true;
        }
        /// <summary>
        /// The same ULONG-then-INT64 layout as BuyCashItemReq, under code 3016.
        /// </summary>
        public bool UseShieldItemReq(ref CSClientSocket sender, uint nItemId, Int64 nBaseSrl)
        {
            CSOutPacket out_packet = new CSOutPacket(3016);
            out_packet.EncodeULONG(nItemId);
            out_packet.EncodeINT64( nBaseSrl );
            sender.SendPacket(out_packet);
            return true;
        }
        /// <summary>
        /// 3017, 3018 and 3019 each send one ULONG and differ only in code.
        /// </summary>
        public bool TakeDailyQuestRewardReq(ref CSClientSocket sender, uint nQuestType)
        {
		    CSOutPacket out_packet = new CSOutPacket(3017);
		    out_packet.EncodeULONG(nQuestType);
		    sender.SendPacket(out_packet);
            return true;
        }
        public bool TakeRechargeBonusReq(ref CSClientSocket sender, uint nID)
        {
		    CSOutPacket out_packet = new CSOutPacket(3018);
		    out_packet.EncodeULONG(nID);
		    sender.SendPacket(out_packet);
            return true;
        }
        public bool TakeAccomplishmentReq(ref CSClientSocket sender, uint nID)
        {
		    CSOutPacket out_packet = new CSOutPacket(3019);
		    out_packet.EncodeULONG(nID);
            sender.SendPacket(out_packet);
            return true;
        }
	}
}
