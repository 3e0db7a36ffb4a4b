// Stand-in for the game server, BattleSeason module (8000-8003): the 1v1 season league. A season runs for a calendar
// month; a player joins the group of his level with a PK ticket (item 10001), meets three rivals of that group (other
// characters with a PK team, nearest in season score) and fights each once with the PK team; the answer to the third
// fight is the match's result (8003) with its score, chain bonus, rating and rewards. The battle array (8004-8017)
// is not part of this file.
using System;
using System.Collections.Generic;
using System.Globalization;
using CSNetBase;
using CSNetLogic;

namespace GameServer
{
	// An account's season: its record of the current season and its open match (the three rivals and how each went).
	public class SeasonPlayer
	{
		public uint mnSeasonSrl;
		public uint mnScore;
		public uint mnMatchCount;
		public uint mnWinCount;
		public uint mnLoseCount;
		public uint mnConsecutiveWon;
		public uint mnRecentRating;
		public DateTime mtLastMatch;
		public uint mnMatchGroup;
		public List<BattleRival> mlRivals = new List<BattleRival>();

		public bool InMatch
		{
			get { return mlRivals.Exists(r => r.nBattleStatus == 0); }
		}
	}

	public partial class Server
	{
		public const uint SeasonTicketItemId = 10001;
		public const uint SeasonTicketMaxCount = 10;
		public const int SeasonRivalCount = 3;
		public const double SeasonChainHours = 24;

		private class SeasonGroup
		{
			public uint mnId;
			public string msName;
			public uint mnMinLv;
			public uint mnMaxLv;
			public uint[] mnTopRewardCard;

			public SeasonGroup(uint nId, string sName, uint nMinLv, uint nMaxLv, params uint[] nTopRewardCard)
			{
				mnId = nId;
				msName = sName;
				mnMinLv = nMinLv;
				mnMaxLv = nMaxLv;
				mnTopRewardCard = nTopRewardCard;
			}
		}

		private Dictionary<uint, SeasonPlayer> mdSeasonPlayers = new Dictionary<uint, SeasonPlayer>();

		private static readonly SeasonGroup[] msSeasonGroups =
		{
			new SeasonGroup(1, "Rookie League", 1, 9, 10007),
			new SeasonGroup(2, "Veteran League", 10, 19, 10008),
		};

		// The server's own players (made at its start), so that a lone player meets rivals in each group and in the
		// battle array's search: SeasonRivalCount characters at the lowest levels of each group, their cards as the PK
		// team and a Footman (10003) guarding their first base.
		private static readonly string[] msOwnPlayers = { "Aldric", "Mirela", "Kestin", "Thorne", "Velka", "Gundar" };

		private void AddOwnPlayers()
		{
			for (int i = 0; i < msOwnPlayers.Length; i++)
			{
				uint nLv = msSeasonGroups[i / SeasonRivalCount].mnMinLv + (uint)(i % SeasonRivalCount);
				Account account = AddAccount(string.Empty, string.Empty, string.Empty, msOwnPlayers[i]);
				GiveExp(account, 25 * (nLv - 1) * nLv);
				account.mInfo.PKFormationCardSrls.AddRange(account.mlCards.ConvertAll(c => c.nCardSrl));
				CardInfo guard = GiveCard(account, 10003);
				account.mlCards.Remove(guard);
				BattleArray(account).mlCards.Add(guard);
				account.mBattleArray.mlBases[0].mlFormation[0] = guard.nCardSrl;
			}
		}

		// The account's season, started over when a new season begins.
		public SeasonPlayer SeasonOf(Account account)
		{
			SeasonPlayer season;
			uint nSrl = SeasonSrl(DateTime.UtcNow);
			if (!mdSeasonPlayers.TryGetValue(account.ASN, out season) || season.mnSeasonSrl != nSrl)
			{
				season = new SeasonPlayer();
				season.mnSeasonSrl = nSrl;
				mdSeasonPlayers[account.ASN] = season;
			}
			return season;
		}

		[Req(Protocol_BattleSeasonProxy.Protocol_BattleSeasonInitReq)]
		private void BattleSeasonInitReq(Session session, CSInPacket packet)
		{
			Account account = session.mAccount;
			DateTime tNow = DateTime.UtcNow;
			CSOutPacket ack = Ack(Protocol_BattleSeasonStub.Protocol_BattleSeasonInitAck,
				account != null ? ENetAckResult.ENetAck_Successed : ENetAckResult.ENetAck_AccountNotFound);
			ack.EncodeMatchSeason(Season(tNow));
			ack.EncodeBattleSeasonRecord(account != null ? SeasonRecord(account, tNow) : new BattleSeasonRecord());
			session.Send(ack);
		}

		// Resumes the open match of the group, or opens a new one for a PK ticket.
		[Req(Protocol_BattleSeasonProxy.Protocol_EnterSeasonGroupReq)]
		private void EnterSeasonGroupReq(Session session, CSInPacket packet)
		{
			uint nGroupId = packet.DecodeULONG();
			Account account = session.mAccount;
			DateTime tNow = DateTime.UtcNow;
			ENetAckResult eResult = ENetAckResult.ENetAck_Successed;
			string sRule = string.Empty;
			SeasonGroup group = Array.Find(msSeasonGroups, g => g.mnId == nGroupId);
			if (account == null)
			{
				eResult = ENetAckResult.ENetAck_AccountNotFound;
			}
			else
			{
				SeasonPlayer season = SeasonOf(account);
				if (season.InMatch)
				{
					if (season.mnMatchGroup != nGroupId)
					{
						eResult = ENetAckResult.ENetAck_SeasonCantEnterGroup;
						sRule = "Finish your match in the " + SeasonGroupOf(season.mnMatchGroup).msName + " first.";
					}
				}
				else if (group == null || account.Level < group.mnMinLv || account.Level > group.mnMaxLv)
				{
					eResult = ENetAckResult.ENetAck_SeasonCantEnterGroup;
					sRule = group != null ? "This group is for LV" + group.mnMinLv + " - LV" + group.mnMaxLv + "." : string.Empty;
				}
				else if (PKCards(account).Count == 0)
				{
					eResult = ENetAckResult.ENetAck_SeasonCantEnterGroup;
					sRule = "Your PK team has no cards.";
				}
				else if (InvenCount(account, SeasonTicketItemId) == 0)
				{
					eResult = ENetAckResult.ENetAck_SeasonNoEnterItem;
				}
				else
				{
					List<Account> rivals = SeasonRivals(account, group);
					if (rivals.Count < SeasonRivalCount)
					{
						eResult = ENetAckResult.ENetAck_SeasonCantEnterGroup;
						sRule = "Not enough players in this group yet.";
					}
					else
					{
						season.mnMatchGroup = nGroupId;
						season.mlRivals.Clear();
						foreach (Account rival in rivals)
						{
							season.mlRivals.Add(Rival(rival, tNow));
						}
						TakeItem(account, SeasonTicketItemId, 1);
					}
				}
			}
			BattleSeasonContext context = new BattleSeasonContext();
			if (eResult == ENetAckResult.ENetAck_Successed)
			{
				context.record = SeasonRecord(account, tNow);
				context.Rivals.AddRange(SeasonOf(account).mlRivals);
			}
			CSOutPacket ack = Ack(Protocol_BattleSeasonStub.Protocol_EnterSeasonGroupAck, eResult);
			ack.EncodeSTRING(sRule);
			ack.EncodeBattleSeasonContext(context);
			session.Send(ack);
		}

		// One fight of the open match: the PK team against the rival's PK team as it stands now (his main team if he
		// has emptied it since).
		[Req(Protocol_BattleSeasonProxy.Protocol_SeasonBattleStartReq)]
		private void SeasonBattleStartReq(Session session, CSInPacket packet)
		{
			uint nRivalASN = packet.DecodeULONG();
			Account account = session.mAccount;
			BattleRival rival = account != null ? SeasonOf(account).mlRivals.Find(r => r.nASN == nRivalASN && r.nBattleStatus == 0) : null;
			Account rivalAccount = FindByASN(nRivalASN);
			SeasonBattleLog log = new SeasonBattleLog();
			List<CardInfo> mine = account != null ? PKCards(account) : new List<CardInfo>();
			List<CardInfo> theirs = rivalAccount != null ? PKCards(rivalAccount) : new List<CardInfo>();
			if (theirs.Count == 0 && rivalAccount != null)
			{
				theirs = rivalAccount.mInfo.FormationCardSrls.ConvertAll(n => rivalAccount.GetCard(n)).FindAll(c => c != null);
			}
			if (rival == null || mine.Count == 0 || theirs.Count == 0)
			{
				CSOutPacket refused = Ack(Protocol_BattleSeasonStub.Protocol_SeasonBattleStartAck,
					rival == null ? ENetAckResult.ENetAck_AccountNotFound : ENetAckResult.ENetAck_SeasonCantEnterGroup);
				refused.EncodeSeasonBattleLog(log);
				session.Send(refused);
				return;
			}
			List<NpcCardInfo> npcs = new List<NpcCardInfo>();
			foreach (CardInfo card in theirs)
			{
				npcs.Add(Battle.Npc(card, CardTable.Level(card)));
			}
			log.nRivalASN = nRivalASN;
			log.enemyInfo = Battle.Enemy(npcs, theirs);
			log.bWon = (byte)(Battle.Fight(mine, theirs, mRandom, log.BattleRounds) ? 1 : 0);
			rival.nBattleStatus = log.bWon > 0 ? 1u : 2u;
			if (log.bWon > 0)
			{
				SeasonOf(account).mnWinCount++;
			}
			else
			{
				SeasonOf(account).mnLoseCount++;
			}
			if (SeasonOf(account).InMatch)
			{
				CSOutPacket ack = Ack(Protocol_BattleSeasonStub.Protocol_SeasonBattleStartAck, ENetAckResult.ENetAck_Successed);
				ack.EncodeSeasonBattleLog(log);
				session.Send(ack);
				return;
			}
			BattleSeasonReward reward = SeasonMatchEnd(session, account, DateTime.UtcNow);
			CSOutPacket result = Ack(Protocol_BattleSeasonStub.Protocol_SeasonBattleResultAck, ENetAckResult.ENetAck_Successed);
			result.EncodeSeasonBattleLog(log);
			result.EncodeBattleSeasonReward(reward);
			session.Send(result);
		}

		// Score: 10 a won fight, plus the chain bonus of 10% a match in a row won (2 of 3 fights), up to 50%, kept for
		// 24 hours. Gold 50 + 50 a won fight; a 3-0 match gives a PK ticket back. Rating C, B, A, S by wins, "+" in a chain.
		private BattleSeasonReward SeasonMatchEnd(Session session, Account account, DateTime tNow)
		{
			SeasonPlayer season = SeasonOf(account);
			uint nWin = (uint)season.mlRivals.FindAll(r => r.nBattleStatus == 1).Count;
			uint nLose = (uint)season.mlRivals.Count - nWin;
			if ((tNow - season.mtLastMatch).TotalHours >= SeasonChainHours || nWin * 2 < (uint)season.mlRivals.Count)
			{
				season.mnConsecutiveWon = 0;
			}
			if (nWin * 2 > (uint)season.mlRivals.Count)
			{
				season.mnConsecutiveWon++;
			}
			BattleSeasonReward reward = new BattleSeasonReward();
			reward.winCnt = nWin;
			reward.loseCnt = nLose;
			reward.earnScore = 10 * nWin;
			reward.consecutiveBonus = (uint)Math.Round(reward.earnScore * (SeasonChain(season.mnConsecutiveWon) - 1f));
			reward.nRating = SeasonRating(nWin, season.mnConsecutiveWon);
			reward.nNextRating = SeasonRating(SeasonRivalCount, season.mnConsecutiveWon + 1);
			reward.rewardGMoney = 50 + 50 * nWin;
			season.mnScore += reward.earnScore + reward.consecutiveBonus;
			season.mnMatchCount++;
			season.mnRecentRating = reward.nRating;
			season.mtLastMatch = tNow;
			season.mlRivals.Clear();

			GiveGMoney(account, reward.rewardGMoney);
			if (nWin == SeasonRivalCount && InvenCount(account, SeasonTicketItemId) < SeasonTicketMaxCount)
			{
				reward.rewardItem.nItemID = SeasonTicketItemId;
				reward.rewardItem.nItemCount = 1;
				GiveItem(account, SeasonTicketItemId, 1);
			}
			reward.record = SeasonRecord(account, tNow);
			CountDaily(account, DailyQuestSeasonBattle);
			account.msSeasonName = Season(tNow).sSeasonName;
			account.mnSeasonRank = reward.record.nSeasonRank;
			return reward;
		}

		public static float SeasonChain(uint nConsecutiveWon)
		{
			return 1f + 0.1f * Math.Min(nConsecutiveWon, 5u);
		}

		// 1 S+, 2 S, 3 A+, 4 A, 5 B+, 6 B, 7 C+, 8 C (MGUIManager.GetSeasonRating).
		public static uint SeasonRating(uint nWin, uint nConsecutiveWon)
		{
			uint nRating = 8 - 2 * Math.Min(nWin, 3u);
			return nConsecutiveWon >= 2 ? nRating - 1 : nRating;
		}

		// The season of the current calendar month (UTC); its serial is yyyymm.
		private MatchSeason Season(DateTime tNow)
		{
			DateTime tStart = new DateTime(tNow.Year, tNow.Month, 1, 0, 0, 0, DateTimeKind.Utc);
			DateTime tEnd = tStart.AddMonths(1).AddDays(-1);
			MatchSeason season = new MatchSeason();
			season.nSeasonSrl = SeasonSrl(tNow);
			season.sSeasonName = tStart.ToString("MMMM", CultureInfo.InvariantCulture) + " Season";
			season.nStartMonth = (short)tStart.Month;
			season.nStartDay = (short)tStart.Day;
			season.nEndMonth = (short)tEnd.Month;
			season.nEndDay = (short)tEnd.Day;
			season.nLeftTimeInSec = (uint)(tStart.AddMonths(1) - tNow).TotalSeconds;
			foreach (SeasonGroup g in msSeasonGroups)
			{
				MatchSeasonGroup group = new MatchSeasonGroup();
				group.nSeasonGroup = g.mnId;
				group.sGroupName = g.msName;
				group.nMinLv = g.mnMinLv;
				group.nMaxLv = g.mnMaxLv;
				group.lRewardInfo.Add(SeasonReward(1, 1, g.mnTopRewardCard, SeasonTicketItemId, 3));
				group.lRewardInfo.Add(SeasonReward(2, 10, new uint[0], SeasonTicketItemId, 2));
				group.lRewardInfo.Add(SeasonReward(11, 100, new uint[0], 40001, 1));
				season.Groups.Add(group);
			}
			return season;
		}

		private static MatchSeasonReward SeasonReward(uint nRankStart, uint nRankEnd, uint[] nCards, uint nItemId, uint nItemCount)
		{
			MatchSeasonReward reward = new MatchSeasonReward();
			reward.RankStart = nRankStart;
			reward.RankEnd = nRankEnd;
			reward.RewardCard.AddRange(nCards);
			ItemBase item = new ItemBase();
			item.nItemID = nItemId;
			item.nItemCount = nItemCount;
			reward.RewardItem.Add(item);
			return reward;
		}

		private static uint SeasonSrl(DateTime tNow)
		{
			return (uint)(tNow.Year * 100 + tNow.Month);
		}

		private static SeasonGroup SeasonGroupOf(uint nGroupId)
		{
			return Array.Find(msSeasonGroups, g => g.mnId == nGroupId);
		}

		private static SeasonGroup SeasonGroupOf(Account account)
		{
			return Array.Find(msSeasonGroups, g => account.Level >= g.mnMinLv && account.Level <= g.mnMaxLv);
		}

		// The account's record of the current season; a new season starts it over.
		private BattleSeasonRecord SeasonRecord(Account account, DateTime tNow)
		{
			SeasonPlayer season = SeasonOf(account);
			if ((tNow - season.mtLastMatch).TotalHours >= SeasonChainHours)
			{
				season.mnConsecutiveWon = 0;
			}
			BattleSeasonRecord record = new BattleSeasonRecord();
			record.nASN = account.ASN;
			record.nSeasonSrl = season.mnSeasonSrl;
			record.nSeasonGroup = SeasonGroupOf(account) != null ? SeasonGroupOf(account).mnId : 0;
			record.nSeasonScore = season.mnScore;
			record.nSeasonRank = SeasonRank(account);
			record.nSeasonMatchCount = season.mnMatchCount;
			record.nSeasonWinCount = season.mnWinCount;
			record.nSeasonLoseCount = season.mnLoseCount;
			record.nConsecutiveWon = season.mnConsecutiveWon;
			record.fCurChain = SeasonChain(season.mnConsecutiveWon);
			record.nChainLeftTimeInSec = season.mnConsecutiveWon > 0 ?
				(uint)Math.Max(0, (season.mtLastMatch.AddHours(SeasonChainHours) - tNow).TotalSeconds) : 0;
			record.nRecentRating = season.mnRecentRating;
			return record;
		}

		// The place among the characters of the same group by season score, then by age.
		private uint SeasonRank(Account account)
		{
			SeasonGroup group = SeasonGroupOf(account);
			uint nScore = SeasonOf(account).mnScore;
			return 1 + (uint)mlAccounts.FindAll(a => a != account && a.HasCharacter && SeasonGroupOf(a) == group &&
				(SeasonOf(a).mnScore > nScore || (SeasonOf(a).mnScore == nScore && a.ASN < account.ASN))).Count;
		}

		// Three other characters of the group with a PK team, nearest in season score.
		private List<Account> SeasonRivals(Account account, SeasonGroup group)
		{
			long nScore = SeasonOf(account).mnScore;
			List<Account> rivals = mlAccounts.FindAll(a => a != account && a.HasCharacter && SeasonGroupOf(a) == group &&
				PKCards(a).Count > 0);
			rivals.Sort((a, b) =>
			{
				int nCmp = Math.Abs(SeasonOf(a).mnScore - nScore).CompareTo(Math.Abs(SeasonOf(b).mnScore - nScore));
				return nCmp != 0 ? nCmp : a.ASN.CompareTo(b.ASN);
			});
			return rivals.GetRange(0, Math.Min(SeasonRivalCount, rivals.Count));
		}

		private BattleRival Rival(Account account, DateTime tNow)
		{
			BattleRival rival = new BattleRival();
			rival.nASN = account.ASN;
			rival.sName = account.mInfo.sCharName;
			List<CardInfo> cards = PKCards(account);
			rival.nLeaderCardID = cards.Count > 0 ? cards[0].nCardID : 0;
			foreach (CardInfo card in cards)
			{
				rival.nOverall += card.nHP + card.nMP + card.nAtk + card.nDef + card.nAgi + card.nWis;
			}
			rival.nSeasonRank = SeasonRecord(account, tNow).nSeasonRank;
			return rival;
		}

		// The PK team's cards in formation order (empty slots are 0).
		private static List<CardInfo> PKCards(Account account)
		{
			List<CardInfo> cards = new List<CardInfo>();
			foreach (long nSrl in account.mInfo.PKFormationCardSrls)
			{
				CardInfo card = nSrl > 0 ? account.GetCard(nSrl) : null;
				if (card != null)
				{
					cards.Add(card);
				}
			}
			return cards;
		}
	}
}
