// Stand-in for the game server, BaseInfo module (3000): the cash shop, the VIP ranks and their packs, the recharge
// coupons, and the 360 SDK's pay and anti-addiction requests. Buying spends the account's premium cash (nCash), which
// this server never grants: every recharge is refused and credits nothing, so the VIP rank (from the money an account
// has recharged) never rises here either.
using System;
using CSNetBase;
using CSNetLogic;

namespace GameServer
{
	public partial class Server
	{
		// ShopID, item, count, price in cash, gold given (a gold row gives gold instead of the item).
		private static readonly uint[][] CashShopRows =
		{
			new uint[] { 1, 21, 1, 10, 1000 },
			new uint[] { 2, 11, 1, 20, 0 },
			new uint[] { 3, 30001, 1, 30, 0 },
		};

		// Rank, recharge needed, max PK and action tickets, pack price in cash, pack gold, then item/count pairs of the
		// daily reward (first pair) and of the pack (the rest).
		private static readonly uint[][] VipRankRows =
		{
			new uint[] { 1, 10, 12, 12, 50, 2000, 11, 1, 11, 5 },
			new uint[] { 2, 100, 15, 15, 200, 10000, 11, 2, 20002, 1, 30001, 1 },
		};

		// CouponID, money price, cash bought, sales tag.
		private static readonly string[][] CouponRows =
		{
			new[] { "1", "6", "60", "NA" },
			new[] { "2", "30", "330", "+10%" },
		};

		public static uint VipRank(Account account)
		{
			uint nRank = 0;
			foreach (uint[] row in VipRankRows)
			{
				if (account.mnRechargeTotal >= row[1])
				{
					nRank = row[0];
				}
			}
			return nRank;
		}

		private static CashItemList CashShopItems()
		{
			CashItemList list = new CashItemList();
			foreach (uint[] row in CashShopRows)
			{
				CashItemData item = new CashItemData();
				item.ShopID = row[0];
				item.ItemData = new ItemBase();
				item.ItemData.nItemID = row[1];
				item.ItemData.nItemCount = row[2];
				item.nNeedCash = row[3];
				item.AddGMoney = row[4];
				list.Item.Add(item);
			}
			return list;
		}

		private static VIPContent VipContentOf(Account account)
		{
			VIPContent content = new VIPContent();
			content.nCurAccRecharge = account.mnRechargeTotal;
			foreach (uint[] row in VipRankRows)
			{
				VIPRankInfo rank = new VIPRankInfo();
				rank.Rank = row[0];
				rank.RechargeAmount = row[1];
				rank.lDaliyRewards.Add(CashShopItemBase(row[6], row[7]));
				VIPRightInfo right = new VIPRightInfo();
				right.MaxPK = row[2];
				right.MaxAction = row[3];
				rank.lRights.Add(right);
				VIPGiftPackInfo pack = new VIPGiftPackInfo();
				pack.Rank = row[0];
				pack.Price = row[4];
				pack.GMoney = row[5];
				for (int i = 8; i + 1 < row.Length; i += 2)
				{
					pack.lItems.Add(CashShopItemBase(row[i], row[i + 1]));
				}
				rank.lGiftPacks.Add(pack);
				content.lRanks.Add(rank);
			}
			return content;
		}

		private static ItemBase CashShopItemBase(uint nItemId, uint nCount)
		{
			ItemBase item = new ItemBase();
			item.nItemID = nItemId;
			item.nItemCount = nCount;
			return item;
		}

		private static CashCouponList CashCoupons()
		{
			CashCouponList list = new CashCouponList();
			foreach (string[] row in CouponRows)
			{
				CashCouponItem coupon = new CashCouponItem();
				coupon.CouponID = uint.Parse(row[0]);
				coupon.Price = uint.Parse(row[1]);
				coupon.Cash = uint.Parse(row[2]);
				coupon.IconGroup = "GUI_ItemIcon";
				coupon.IconElement = "item_cash";
				coupon.ExtraDesc = row[3];
				coupon.Note = "Pay " + row[1] + " for " + row[2] + " diamonds?";
				list.lItems.Add(coupon);
			}
			return list;
		}

		private static ENetAckResult CashShopResult(Account account)
		{
			return account != null ? ENetAckResult.ENetAck_Successed : ENetAckResult.ENetAck_AccountNotFound;
		}

		[Req(Protocol_BaseInfoProxy.Protocol_CashShopReq)]
		private void CashShopReq(Session session, CSInPacket packet)
		{
			CSOutPacket ack = Ack(Protocol_BaseInfoStub.Protocol_CashShopAck, CashShopResult(session.mAccount));
			ack.EncodeCashItemList(CashShopItems());
			ack.EncodeVIPContent(VipContentOf(session.mAccount ?? new Account()));
			session.Send(ack);
		}

		[Req(Protocol_BaseInfoProxy.Protocol_CashCouponReq)]
		private void CashCouponReq(Session session, CSInPacket packet)
		{
			CSOutPacket ack = Ack(Protocol_BaseInfoStub.Protocol_CashCouponAck, CashShopResult(session.mAccount));
			ack.EncodeCashCouponList(CashCoupons());
			session.Send(ack);
		}

		[Req(Protocol_BaseInfoProxy.Protocol_CashRechargeReq)]
		private void CashRechargeReq(Session session, CSInPacket packet)
		{
			CSOutPacket ack = Ack(Protocol_BaseInfoStub.Protocol_CashRechargeAck, CashShopResult(session.mAccount));
			ack.EncodeCashCouponList(CashCoupons());
			ack.EncodeVIPContent(VipContentOf(session.mAccount ?? new Account()));
			session.Send(ack);
		}

		[Req(Protocol_BaseInfoProxy.Protocol_BuyCashItemReq)]
		private void BuyCashItemReq(Session session, CSInPacket packet)
		{
			uint nShopId = packet.DecodeULONG();
			packet.DecodeINT64();
			BuyCashItem(session, Array.Find(CashShopRows, r => r[0] == nShopId));
		}

		[Req(Protocol_BaseInfoProxy.Protocol_BuyCashItemByItemIdReq)]
		private void BuyCashItemByItemIdReq(Session session, CSInPacket packet)
		{
			uint nItemId = packet.DecodeULONG();
			BuyCashItem(session, Array.Find(CashShopRows, r => r[1] == nItemId));
		}

		private void BuyCashItem(Session session, uint[] row)
		{
			Account account = session.mAccount;
			ENetAckResult eResult = CashShopResult(account);
			if (eResult == ENetAckResult.ENetAck_Successed && row == null)
			{
				eResult = ENetAckResult.ENetAck_NoSuchCashItem;
			}
			else if (eResult == ENetAckResult.ENetAck_Successed && account.mInfo.nCash < row[3])
			{
				eResult = ENetAckResult.ENetAck_CashNotEnough;
			}
			if (eResult == ENetAckResult.ENetAck_Successed)
			{
				account.mInfo.nCash -= row[3];
				if (row[4] > 0)
				{
					CashShopGive(session, row[4], new ItemBase[0]);
				}
				else
				{
					CashShopGive(session, 0, new[] { CashShopItemBase(row[1], row[2]) });
				}
			}
			CSOutPacket ack = Ack(Protocol_BaseInfoStub.Protocol_BuyCashItemAck, eResult);
			ack.EncodeINT64(account != null ? account.mInfo.nCash : 0);
			session.Send(ack);
		}

		// A VIP pack is for the accounts of its rank and up.
		[Req(Protocol_BaseInfoProxy.Protocol_BuyVipPackReq)]
		private void BuyVipPackReq(Session session, CSInPacket packet)
		{
			uint nRank = packet.DecodeULONG();
			Account account = session.mAccount;
			ENetAckResult eResult = CashShopResult(account);
			VIPGiftPackInfo pack = null;
			if (eResult == ENetAckResult.ENetAck_Successed)
			{
				VIPRankInfo rank = VipContentOf(account).lRanks.Find(r => r.Rank == nRank);
				pack = rank != null && rank.lGiftPacks.Count > 0 ? rank.lGiftPacks[0] : null;
				if (pack == null)
				{
					eResult = ENetAckResult.ENetAck_NoSuchCashItem;
				}
				else if (VipRank(account) < nRank)
				{
					eResult = ENetAckResult.ENetAck_VipRankTooLow;
				}
				else if (account.mInfo.nCash < pack.Price)
				{
					eResult = ENetAckResult.ENetAck_CashNotEnough;
				}
			}
			if (eResult == ENetAckResult.ENetAck_Successed)
			{
				account.mInfo.nCash -= pack.Price;
				CashShopGive(session, pack.GMoney, pack.lItems.ToArray());
			}
			CSOutPacket ack = Ack(Protocol_BaseInfoStub.Protocol_BuyVipPackAck, eResult);
			ack.EncodeINT64(account != null ? account.mInfo.nCash : 0);
			session.Send(ack);
		}

		// Adds the gold and the items to the session's account and pushes the new gold and item counts.
		private void CashShopGive(Session session, uint nGMoney, ItemBase[] items)
		{
			Account account = session.mAccount;
			if (nGMoney > 0)
			{
				GiveGMoney(account, nGMoney);
			}
			foreach (ItemBase item in items)
			{
				GiveItem(account, item.nItemID, item.nItemCount);
			}
		}

		// Real-money recharge: refused; no order is made, so no SDK pay starts and no cash is credited.
		[Req(Protocol_BaseInfoProxy.Protocol_StartRechargeReq)]
		private void StartRechargeReq(Session session, CSInPacket packet)
		{
			packet.DecodeULONG();
			CSOutPacket ack = Ack(Protocol_BaseInfoStub.Protocol_StartRechargeAck, ENetAckResult.ENetAck_RechargeRefused);
			ack.EncodeULONG(0);
			ack.EncodeINT64(0);
			ack.EncodeSTRING(string.Empty);
			session.Send(ack);
		}

		// The 360 SDK's recharge order: refused like every recharge.
		[Req(Protocol_BaseInfoProxy.Protocol_GetAccessInfo360Req)]
		private void GetAccessInfo360Req(Session session, CSInPacket packet)
		{
			CSOutPacket ack = Ack(Protocol_BaseInfoStub.Protocol_GetAccessInfo360Ack, ENetAckResult.ENetAck_RechargeRefused);
			ack.EncodeINT64(0);
			ack.EncodeSTRING(string.Empty);
			ack.EncodeSTRING(string.Empty);
			ack.EncodeSTRING(string.Empty);
			session.Send(ack);
		}

		// The 360 SDK's anti-addiction status (adult or not); the answer is the status push.
		[Req(Protocol_BaseInfoProxy.Protocol_CheckAntiAddictReq)]
		private void CheckAntiAddictReq(Session session, CSInPacket packet)
		{
			packet.DecodeBYTE();
			session.Send(Ack(Protocol_BaseInfoStub.Protocol_InformAntiAddictStatus, CashShopResult(session.mAccount)));
		}
	}
}
