// Stand-in for the game server, BaseInfo module (3000): the account's own state and the pushes that change it.
// Its other requests (cash shop, recharge, 360, invite status, the battle array's shield) belong to those modules.
using System;
using System.Collections.Generic;
using CSNetBase;
using CSNetLogic;

namespace GameServer
{
	// What a daily quest, an accomplishment, a daily login or a gift code gives.
	public class Reward
	{
		public uint mnGMoney;
		public uint mnExp;
		public uint mnItemId;
		public uint mnItemCount;
		public uint mnCardId;

		public Reward(uint nGMoney, uint nExp, uint nItemId, uint nItemCount, uint nCardId = 0)
		{
			mnGMoney = nGMoney;
			mnExp = nExp;
			mnItemId = nItemId;
			mnItemCount = nItemCount;
			mnCardId = nCardId;
		}
	}

	public partial class Server
	{
		// Gift codes: the code, the team level it needs, what it gives; each account uses a code once.
		private static readonly Dictionary<string, KeyValuePair<uint, Reward>> msGiftCodes = new Dictionary<string, KeyValuePair<uint, Reward>>
		{
			{ "WELCOME1", new KeyValuePair<uint, Reward>(1, new Reward(500, 0, HealthPotionId, 1)) },
			{ "VETERAN5", new KeyValuePair<uint, Reward>(5, new Reward(0, 0, 20002, 1)) },
		};

		// Card packs (itemdatas.xml CardPoolId): the cards a pack of each pool may hold.
		private static readonly Dictionary<uint, uint[]> msCardPools = new Dictionary<uint, uint[]>
		{
			{ 20001, new uint[] { 10002, 10003, 10005, 10006 } },
			{ 20002, new uint[] { 10004, 10006, 10007, 10008 } },
		};

		public const uint HealthPotionId = 11;
		public const int MaxShortResume = 25;

		// A Health Potion refills the health; refused without a potion or at full health.
		[Req(Protocol_BaseInfoProxy.Protocol_UseHealthRecoverReq)]
		private void UseHealthRecoverReq(Session session, CSInPacket packet)
		{
			Account account = session.mAccount;
			ENetAckResult eResult = ENetAckResult.ENetAck_Successed;
			if (account == null)
			{
				eResult = ENetAckResult.ENetAck_AccountNotFound;
			}
			else
			{
				account.UpdateHealth(DateTime.UtcNow);
				if (InvenCount(account, HealthPotionId) == 0)
				{
					eResult = ENetAckResult.ENetAck_ItemNotEnough;
				}
				else if (account.mInfo.nHealth >= account.MaxHealth)
				{
					eResult = ENetAckResult.ENetAck_HealthFull;
				}
				else
				{
					TakeItem(account, HealthPotionId, 1);
					account.mInfo.nHealth = account.MaxHealth;
					PushHealth(account);
				}
			}
			session.Send(Ack(Protocol_BaseInfoStub.Protocol_UseHealthRecoverAck, eResult));
		}

		[Req(Protocol_BaseInfoProxy.Protocol_PersonalShortResumeReq)]
		private void PersonalShortResumeReq(Session session, CSInPacket packet)
		{
			string sResume = packet.DecodeSTRING() ?? string.Empty;
			Account account = session.mAccount;
			ENetAckResult eResult = ENetAckResult.ENetAck_Successed;
			if (account == null)
			{
				eResult = ENetAckResult.ENetAck_AccountNotFound;
			}
			else if (sResume.Length > MaxShortResume)
			{
				eResult = ENetAckResult.ENetAck_InvalidRequest;
			}
			else
			{
				account.msShortResume = sResume;
			}
			CSOutPacket ack = Ack(Protocol_BaseInfoStub.Protocol_PersonalShortResumeAck, eResult);
			ack.EncodeSTRING(account != null ? account.msShortResume : string.Empty);
			session.Send(ack);
		}

		[Req(Protocol_BaseInfoProxy.Protocol_TakeGiftPackReq)]
		private void TakeGiftPackReq(Session session, CSInPacket packet)
		{
			string sCode = packet.DecodeSTRING() ?? string.Empty;
			Account account = session.mAccount;
			KeyValuePair<uint, Reward> gift;
			ENetAckResult eResult = ENetAckResult.ENetAck_Successed;
			uint nMinLv = 0;
			if (account == null)
			{
				eResult = ENetAckResult.ENetAck_AccountNotFound;
			}
			else if (!msGiftCodes.TryGetValue(sCode, out gift) || account.mlGiftCodes.Contains(sCode))
			{
				eResult = ENetAckResult.ENetAck_GiftPack_InvalidCode;
			}
			else if (account.Level < gift.Key)
			{
				eResult = ENetAckResult.ENetAck_GiftPack_InvalidLevel;
				nMinLv = gift.Key;
			}
			else
			{
				account.mlGiftCodes.Add(sCode);
				Give(account, gift.Value);
			}
			CSOutPacket ack = Ack(Protocol_BaseInfoStub.Protocol_TakeGiftPackAck, eResult);
			ack.EncodeULONG(nMinLv);
			session.Send(ack);
		}

		// Opening a card pack uses one and gives one card of its pool.
		[Req(Protocol_BaseInfoProxy.Protocol_OpenCardPackReq)]
		private void OpenCardPackReq(Session session, CSInPacket packet)
		{
			uint nItemId = packet.DecodeULONG();
			Account account = session.mAccount;
			ENetAckResult eResult = ENetAckResult.ENetAck_Successed;
			uint[] pool;
			ItemInfo used = new ItemInfo();
			used.nItemID = nItemId;
			CardInventory gained = new CardInventory();
			if (account == null)
			{
				eResult = ENetAckResult.ENetAck_AccountNotFound;
			}
			else if (!msCardPools.TryGetValue(nItemId, out pool))
			{
				eResult = ENetAckResult.ENetAck_InvalidRequest;
			}
			else if (InvenCount(account, nItemId) == 0)
			{
				eResult = ENetAckResult.ENetAck_ItemNotEnough;
			}
			else
			{
				used = TakeItem(account, nItemId, 1, false);
				CardInfo card = NewCard(pool[mRandom.Next(pool.Length)]);
				account.mlCards.Add(card);
				gained.nASN = account.ASN;
				gained.CardList.Add(card);
			}
			CSOutPacket ack = Ack(Protocol_BaseInfoStub.Protocol_OpenCardPackAck, eResult);
			ack.EncodeItemInfo(used);
			ack.EncodeCardInventory(gained);
			session.Send(ack);
		}

		[Req(Protocol_BaseInfoProxy.Protocol_TakeDailyQuestRewardReq)]
		private void TakeDailyQuestRewardReq(Session session, CSInPacket packet)
		{
			uint nType = packet.DecodeULONG();
			Account account = session.mAccount;
			ENetAckResult eResult = ENetAckResult.ENetAck_Successed;
			DailyQuest quest = Array.Find(msDailyQuests, q => q.mnType == nType);
			if (account == null)
			{
				eResult = ENetAckResult.ENetAck_AccountNotFound;
			}
			else if (quest == null)
			{
				eResult = ENetAckResult.ENetAck_InvalidRequest;
			}
			else if (DailyCount(account, nType) < quest.mnMax || account.mlDailyTaken.Contains(nType))
			{
				eResult = ENetAckResult.ENetAck_NotCompleted;
			}
			else
			{
				account.mlDailyTaken.Add(nType);
				Give(account, quest.mReward);
			}
			CSOutPacket ack = Ack(Protocol_BaseInfoStub.Protocol_TakeDailyQuestRewardAck, eResult);
			ack.EncodeULONG(nType);
			session.Send(ack);
		}

		// A bonus is there for each recharge made; the stand-in refuses recharges, so there is none to take.
		[Req(Protocol_BaseInfoProxy.Protocol_TakeRechargeBonusReq)]
		private void TakeRechargeBonusReq(Session session, CSInPacket packet)
		{
			uint nId = packet.DecodeULONG();
			Account account = session.mAccount;
			ENetAckResult eResult = ENetAckResult.ENetAck_Successed;
			if (account == null)
			{
				eResult = ENetAckResult.ENetAck_AccountNotFound;
			}
			else if (nId != RechargeBonusId || RechargeBonusCount(account) == 0)
			{
				eResult = ENetAckResult.ENetAck_NotCompleted;
			}
			else
			{
				account.mnRechargeBonusTaken++;
				Give(account, msRechargeBonus);
			}
			CSOutPacket ack = Ack(Protocol_BaseInfoStub.Protocol_TakeRechargeBonusAck, eResult);
			ack.EncodeULONG(nId);
			session.Send(ack);
		}

		// Taking an accomplishment's reward answers with the next tier (or the last one, taken).
		[Req(Protocol_BaseInfoProxy.Protocol_TakeAccomplishmentReq)]
		private void TakeAccomplishmentReq(Session session, CSInPacket packet)
		{
			uint nId = packet.DecodeULONG();
			Account account = session.mAccount;
			ENetAckResult eResult = ENetAckResult.ENetAck_Successed;
			AccomplishmentInfo info = new AccomplishmentInfo();
			info.ID = nId;
			info.Desc = string.Empty;
			Accomplishment goal = Array.Find(msAccomplishments, a => a.mnCategory == nId / 1000);
			if (account == null)
			{
				eResult = ENetAckResult.ENetAck_AccountNotFound;
			}
			else if (goal == null || AccomplishmentInfoOf(account, goal).ID != nId)
			{
				eResult = ENetAckResult.ENetAck_InvalidRequest;
			}
			else
			{
				info = AccomplishmentInfoOf(account, goal);
				if (info.bTaken > 0 || info.CurCount < info.MaxCount)
				{
					eResult = ENetAckResult.ENetAck_NotCompleted;
				}
				else
				{
					uint nTier = nId % 1000;
					account.mdAccomplishTaken[goal.mnCategory] = nTier;
					Give(account, goal.mRewards[nTier - 1]);
					info = AccomplishmentInfoOf(account, goal);
				}
			}
			CSOutPacket ack = Ack(Protocol_BaseInfoStub.Protocol_TakeAccomplishmentAck, eResult);
			ack.EncodeAccomplishmentInfo(info);
			session.Send(ack);
		}

		// Pushes: each change of an account's own state goes to its game connection, when it has one.
		public Session SessionOf(Account account)
		{
			return mlSessions.FindLast(s => s.mAccount == account);
		}

		public void Push(Account account, CSOutPacket push)
		{
			Session session = SessionOf(account);
			if (session != null)
			{
				session.Send(push);
			}
		}

		// After each request: each account online whose level, card count or honour changed since its client last saw
		// them gets its records (UpdateRankAck).
		private void PushRecords()
		{
			foreach (Session session in mlSessions)
			{
				Account account = session.mAccount;
				string sRecords = account != null ? account.Level + " " + account.mlCards.Count + " " + account.mnHonorPoint : null;
				if (account != null && account.HasCharacter && sRecords != account.msRecordsTold)
				{
					account.msRecordsTold = sRecords;
					CSOutPacket push = Ack(Protocol_BaseInfoStub.Protocol_UpdateRankAck, ENetAckResult.ENetAck_Successed);
					push.EncodeAccountRecords(Records(account));
					session.Send(push);
				}
			}
		}

		public void Give(Account account, Reward reward)
		{
			if (reward.mnGMoney > 0)
			{
				GiveGMoney(account, reward.mnGMoney);
			}
			if (reward.mnExp > 0)
			{
				GiveExp(account, reward.mnExp);
			}
			if (reward.mnItemId > 0)
			{
				GiveItem(account, reward.mnItemId, reward.mnItemCount);
			}
			if (reward.mnCardId > 0)
			{
				GiveCard(account, reward.mnCardId);
			}
		}

		public CardInfo GiveCard(Account account, uint nCardId)
		{
			CardInfo card = NewCard(nCardId);
			account.mlCards.Add(card);
			CardInventory added = new CardInventory();
			added.nASN = account.ASN;
			added.CardList.Add(card);
			CSOutPacket push = new CSOutPacket((uint)Protocol_BaseInfoStub.Protocol_AddCardAck);
			push.EncodeCardInventory(added);
			Push(account, push);
			return card;
		}

		public void GiveGMoney(Account account, long nGMoney)
		{
			account.mInfo.nGMoney += nGMoney;
			PushGMoney(account);
		}

		public void PushGMoney(Account account)
		{
			CSOutPacket push = Ack(Protocol_BaseInfoStub.Protocol_UpdateGMoneyAck, ENetAckResult.ENetAck_Successed);
			push.EncodeINT64(account.mInfo.nGMoney);
			Push(account, push);
		}

		// A level gained fills the health up to the new level's maximum.
		public void GiveExp(Account account, uint nExp)
		{
			uint nLevel = account.Level;
			account.mInfo.nExpAll += nExp;
			CSOutPacket push = Ack(Protocol_BaseInfoStub.Protocol_UpdateExpAck, ENetAckResult.ENetAck_Successed);
			push.EncodeULONG(account.mInfo.nExpAll);
			Push(account, push);
			if (account.Level > nLevel && account.mInfo.nHealth < account.MaxHealth)
			{
				account.mInfo.nHealth = account.MaxHealth;
				account.mtHealth = DateTime.UtcNow;
				push = Ack(Protocol_BaseInfoStub.Protocol_UpdateOnlyHealthAck, ENetAckResult.ENetAck_Successed);
				push.EncodeULONG(account.mInfo.nHealth);
				Push(account, push);
			}
		}

		public void PushHealth(Account account)
		{
			account.UpdateHealth(DateTime.UtcNow);
			CSOutPacket push = Ack(Protocol_BaseInfoStub.Protocol_UpdateHealthAck, ENetAckResult.ENetAck_Successed);
			push.EncodeULONG(account.mInfo.nHealth);
			push.EncodeFLOAT(account.mInfo.fNextUpdate);
			Push(account, push);
		}

		public uint InvenCount(Account account, uint nItemId)
		{
			ItemInfo item = account.mlItems.Find(i => i.nItemID == nItemId);
			return item != null ? item.nItemCount : 0;
		}

		// The account's item of that id (a new one when it had none), nCount more; AddItemAck carries the new count
		// unless the caller tells the client later.
		public ItemInfo GiveItem(Account account, uint nItemId, uint nCount, bool bPush = true)
		{
			ItemInfo item = account.mlItems.Find(i => i.nItemID == nItemId);
			if (item == null)
			{
				item = new ItemInfo();
				item.nItemSrl = mnNextSrl++;
				item.nItemID = nItemId;
				account.mlItems.Add(item);
			}
			item.nItemCount += nCount;
			if (bPush)
			{
				ItemInventory added = new ItemInventory();
				added.nASN = account.ASN;
				added.ItemList.Add(item);
				CSOutPacket push = new CSOutPacket((uint)Protocol_BaseInfoStub.Protocol_AddItemAck);
				push.EncodeItemInventory(added);
				Push(account, push);
			}
			return item;
		}

		// nCount fewer (the caller checked there are enough); an item at 0 leaves the inventory. UseItemAck carries the
		// new count unless the caller's own ack does.
		public ItemInfo TakeItem(Account account, uint nItemId, uint nCount, bool bPush = true)
		{
			ItemInfo item = account.mlItems.Find(i => i.nItemID == nItemId);
			item.nItemCount -= nCount;
			if (item.nItemCount == 0)
			{
				account.mlItems.Remove(item);
			}
			if (bPush)
			{
				PushItemCount(account, item);
			}
			return item;
		}

		// UseItemAck: the item's count, with no other effect on the client.
		public void PushItemCount(Account account, ItemInfo item)
		{
			CSOutPacket push = new CSOutPacket((uint)Protocol_BaseInfoStub.Protocol_UseItemAck);
			push.EncodeItemInfo(item);
			Push(account, push);
		}

		[Req(Protocol_BaseInfoProxy.Protocol_UpdateHealthReq)]
		private void UpdateHealthReq(Session session, CSInPacket packet)
		{
			Account account = session.mAccount;
			if (account == null)
			{
				CSOutPacket refused = Ack(Protocol_BaseInfoStub.Protocol_UpdateHealthAck, ENetAckResult.ENetAck_AccountNotFound);
				refused.EncodeULONG(0);
				refused.EncodeFLOAT(Account.HealthRecoverSeconds);
				session.Send(refused);
				return;
			}
			account.UpdateHealth(DateTime.UtcNow);
			CSOutPacket ack = Ack(Protocol_BaseInfoStub.Protocol_UpdateHealthAck, ENetAckResult.ENetAck_Successed);
			ack.EncodeULONG(account.mInfo.nHealth);
			ack.EncodeFLOAT(account.mInfo.fNextUpdate);
			session.Send(ack);
		}

		// Cards outside the teams go for their price (CardTable.SellPrice); the ack carries the new gold.
		[Req(Protocol_BaseInfoProxy.Protocol_SellCardReq)]
		private void SellCardReq(Session session, CSInPacket packet)
		{
			SRLList cards = packet.DecodeSRLList();
			Account account = session.mAccount;
			ENetAckResult eResult = account == null || cards.Srl.Count == 0 ? ENetAckResult.ENetAck_CardOp_InvalidCard : ENetAckResult.ENetAck_Successed;
			for (int i = 0; i < cards.Srl.Count && eResult == ENetAckResult.ENetAck_Successed; i++)
			{
				if (account.GetCard(cards.Srl[i]) == null || IsInFormation(account, cards.Srl[i]) || cards.Srl.IndexOf(cards.Srl[i]) != i)
				{
					eResult = ENetAckResult.ENetAck_CardOp_InvalidCard;
				}
			}
			if (eResult == ENetAckResult.ENetAck_Successed)
			{
				foreach (long nSrl in cards.Srl)
				{
					CardInfo card = account.GetCard(nSrl);
					account.mInfo.nGMoney += CardTable.SellPrice(card);
					account.mlCards.Remove(card);
				}
			}
			CSOutPacket ack = Ack(Protocol_BaseInfoStub.Protocol_SellCardAck, eResult);
			ack.EncodeINT64(account != null ? account.mInfo.nGMoney : 0);
			ack.EncodeSRLList(cards);
			session.Send(ack);
		}
	}
}
