// Packet helpers of the game server's stand-in: the start of every ack, and the client's wire structs built from an
// account's state, shared by the protocol modules.
using System;
using CSNetBase;

namespace GameServer
{
	public partial class Server
	{
		public static CSOutPacket Ack(object eAckId, ENetAckResult eResult)
		{
			CSOutPacket packet = new CSOutPacket(Convert.ToUInt32(eAckId));
			packet.EncodeLONG((int)eResult);
			return packet;
		}

		public CardInventory Cards(Account account)
		{
			CardInventory inven = new CardInventory();
			inven.nASN = account.ASN;
			inven.CardList.AddRange(account.mlCards);
			return inven;
		}

		public ItemInventory Items(Account account)
		{
			ItemInventory inven = new ItemInventory();
			inven.nASN = account.ASN;
			inven.ItemList.AddRange(account.mlItems);
			return inven;
		}

		public TimeBaseItemInventory TimeItems(Account account)
		{
			TimeBaseItemInventory inven = new TimeBaseItemInventory();
			inven.nASN = account.ASN;
			inven.ItemList.AddRange(account.mlTimeItems);
			return inven;
		}

		// The modules that keep mails, friends, maps and events fill in their counts here.
		public AccountBrief Brief(Account account)
		{
			AccountBrief brief = new AccountBrief();
			brief.nNeMailCount = (uint)account.mlMails.FindAll(m => !m.mbRead).Count;
			brief.nNewFriendCount = (uint)(account.mlFriendRequests.Count + account.mlFriends.FindAll(f => f.mbNew).Count);
			brief.PendingBADefCnt = (uint)mlBALogs.FindAll(l => l.mnDefASN == account.ASN && !l.mbViewed).Count;
			QuestBrief(account, brief);
			EventCounts(account, brief);
			return brief;
		}

		// nRank is the place among the characters by honour points, then by age.
		public AccountRecords Records(Account account)
		{
			AccountRecords records = new AccountRecords();
			records.nLv = account.Level;
			records.nVipRank = VipRank(account);
			foreach (long nSrl in account.mInfo.FormationCardSrls)
			{
				CardInfo card = account.GetCard(nSrl);
				if (card == null)
				{
					continue;
				}
				if (records.nLeaderCardID == 0)
				{
					records.nLeaderCardID = card.nCardID;
				}
				records.nOverall += card.nHP + card.nMP + card.nAtk + card.nDef + card.nAgi + card.nWis;
			}
			records.nRank = 1 + (uint)mlAccounts.FindAll(a => a.HasCharacter &&
				(a.mnHonorPoint > account.mnHonorPoint || (a.mnHonorPoint == account.mnHonorPoint && a.ASN < account.ASN))).Count;
			records.nHonorPoint = account.mnHonorPoint;
			records.nTotalMatchCnt = account.mnTotalMatchCnt;
			records.nTotalWinCnt = account.mnTotalWinCnt;
			records.nTotalLoseCnt = account.mnTotalLoseCnt;
			records.nCurFriendCnt = (uint)account.mlFriends.Count;
			records.nCurCardCnt = (uint)account.mlCards.Count;
			records.sShortResume = account.msShortResume;
			records.sCharName = account.mInfo.sCharName;
			DateTime tNow = DateTime.Now;
			records.nLastUpdateYear = (short)tNow.Year;
			records.nLastUpdateMonth = (short)tNow.Month;
			records.nLastUpdateDay = (short)tNow.Day;
			return records;
		}
	}
}
