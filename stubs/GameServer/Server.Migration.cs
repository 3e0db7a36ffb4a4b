// Stand-in for the game server, Migration module (1100): the game connection's start and the scene changes.
using System;
using System.Collections.Generic;
using CSNetBase;
using CSNetLogic;

namespace GameServer
{
	public class DailyQuest
	{
		public uint mnType;
		public uint mnMax;
		public string msDesc;
		public Reward mReward;

		public DailyQuest(uint nType, uint nMax, string sDesc, Reward reward)
		{
			mnType = nType;
			mnMax = nMax;
			msDesc = sDesc;
			mReward = reward;
		}
	}

	// An accomplishment in tiers: ID = category * 1000 + tier (1..); each tier needs its count and gives its reward.
	public class Accomplishment
	{
		public uint mnCategory;
		public Func<Account, uint> mCount;
		public uint[] mnTargets;
		public string[] msDescs;
		public Reward[] mRewards;

		public Accomplishment(uint nCategory, Func<Account, uint> count, uint[] nTargets, string[] sDescs, Reward[] rewards)
		{
			mnCategory = nCategory;
			mCount = count;
			mnTargets = nTargets;
			msDescs = sDescs;
			mRewards = rewards;
		}
	}

	public partial class Server
	{
		// Daily quests; the modules where they happen call CountDaily.
		public const uint DailyQuestLogin = 1;
		public const uint DailyQuestQuestWin = 2;
		public const uint DailyQuestSeasonBattle = 3;
		private static readonly DailyQuest[] msDailyQuests =
		{
			new DailyQuest(DailyQuestLogin, 1, "Log in today: 100 gold, 50 exp", new Reward(100, 50, 0, 0)),
			new DailyQuest(DailyQuestQuestWin, 3, "Win 3 quest battles: 1 Health Potion", new Reward(0, 0, HealthPotionId, 1)),
			new DailyQuest(DailyQuestSeasonBattle, 1, "Fight a season battle: 200 gold", new Reward(200, 0, 0, 0)),
		};

		private static readonly Accomplishment[] msAccomplishments =
		{
			new Accomplishment(1, a => (uint)a.mlCards.Count, new uint[] { 3, 5, 10, 20 },
				new[] { "Own 3 cards: 300 gold, 1 Upgrade Stone", "Own 5 cards: 500 gold", "Own 10 cards: 1000 gold", "Own 20 cards: 2000 gold" },
				new[] { new Reward(300, 0, 50001, 1), new Reward(500, 0, 0, 0), new Reward(1000, 0, 0, 0), new Reward(2000, 0, 0, 0) }),
			new Accomplishment(2, a => a.Level, new uint[] { 2, 5, 10, 15 },
				new[] { "Reach level 2: 1 Bronze Card Pack", "Reach level 5: 1 Bronze Card Pack", "Reach level 10: 1 Silver Card Pack",
					"Reach level 15: a Gold Paladin" },
				new[] { new Reward(0, 0, 20001, 1), new Reward(0, 0, 20001, 1), new Reward(0, 0, 20002, 1), new Reward(0, 0, 0, 0, 10007) }),
			new Accomplishment(3, a => a.mnTotalWinCnt, new uint[] { 1, 10, 50 },
				new[] { "Win a season battle: 100 exp", "Win 10 season battles: 500 exp", "Win 50 season battles: 2000 exp" },
				new[] { new Reward(0, 100, 0, 0), new Reward(0, 500, 0, 0), new Reward(0, 2000, 0, 0) }),
		};

		// The daily login rewards of days 1..7 (gold or items, never diamonds).
		private static readonly Reward[] msDailyRewards =
		{
			new Reward(200, 0, 0, 0), new Reward(0, 0, HealthPotionId, 1), new Reward(500, 0, 0, 0), new Reward(0, 0, 1, 2),
			new Reward(0, 0, 20001, 1), new Reward(1000, 0, 0, 0), new Reward(0, 0, 20002, 1),
		};

		public const uint RechargeBonusId = 1;
		private const string RechargeBonusDesc = "Each recharge: 500 gold bonus";
		private static readonly Reward msRechargeBonus = new Reward(500, 0, 0, 0);

		public void CountDaily(Account account, uint nType)
		{
			uint nCount = DailyCount(account, nType);
			account.mdDailyCounts[nType] = nCount + 1;
		}

		public uint DailyCount(Account account, uint nType)
		{
			if (account.mtDaily != DateTime.Today)
			{
				account.mtDaily = DateTime.Today;
				account.mdDailyCounts.Clear();
				account.mlDailyTaken.Clear();
			}
			uint nCount;
			return account.mdDailyCounts.TryGetValue(nType, out nCount) ? nCount : 0;
		}

		public uint RechargeBonusCount(Account account)
		{
			return account.mnRechargeCnt - account.mnRechargeBonusTaken;
		}

		// The brief with the daily quests and accomplishments done but not taken, and the recharge bonuses to take.
		private void EventCounts(Account account, AccountBrief brief)
		{
			brief.DaliyQuestCnt = (uint)Array.FindAll(msDailyQuests,
				q => DailyCount(account, q.mnType) >= q.mnMax && !account.mlDailyTaken.Contains(q.mnType)).Length;
			brief.ReChargeBonusCnt = RechargeBonusCount(account);
			brief.AccomplishmentCnt = (uint)Array.FindAll(msAccomplishments, g =>
			{
				AccomplishmentInfo info = AccomplishmentInfoOf(account, g);
				return info.bTaken == 0 && info.CurCount >= info.MaxCount;
			}).Length;
		}

		// The tier after the ones taken, or the last tier once all are taken.
		private AccomplishmentInfo AccomplishmentInfoOf(Account account, Accomplishment goal)
		{
			uint nTaken;
			account.mdAccomplishTaken.TryGetValue(goal.mnCategory, out nTaken);
			bool bAllTaken = nTaken >= goal.mnTargets.Length;
			int nTier = bAllTaken ? goal.mnTargets.Length : (int)nTaken + 1;
			AccomplishmentInfo info = new AccomplishmentInfo();
			info.ID = goal.mnCategory * 1000 + (uint)nTier;
			info.CurCount = goal.mCount(account);
			info.MaxCount = goal.mnTargets[nTier - 1];
			info.bTaken = (byte)(bAllTaken ? 1 : 0);
			info.Desc = goal.msDescs[nTier - 1];
			return info;
		}

		[Req(Protocol_MigrationProxy.Protocol_DailyEventReq)]
		private void DailyEventReq(Session session, CSInPacket packet)
		{
			Account account = session.mAccount;
			DaliyEventInfo info = new DaliyEventInfo();
			if (account != null)
			{
				foreach (DailyQuest quest in msDailyQuests)
				{
					DaliyQuestInfo item = new DaliyQuestInfo();
					item.QuestType = quest.mnType;
					item.CurCount = Math.Min(DailyCount(account, quest.mnType), quest.mnMax);
					item.MaxCount = quest.mnMax;
					item.bTaken = (byte)(account.mlDailyTaken.Contains(quest.mnType) ? 1 : 0);
					item.QuestDesc = quest.msDesc;
					info.lDaliyQuest.Add(item);
				}
				RechargeBonusInfo bonus = new RechargeBonusInfo();
				bonus.ID = RechargeBonusId;
				bonus.Count = RechargeBonusCount(account);
				bonus.QuestDesc = RechargeBonusDesc;
				info.lRecharge.Add(bonus);
			}
			CSOutPacket ack = Ack(Protocol_MigrationStub.Protocol_DailyEventAck,
				account != null ? ENetAckResult.ENetAck_Successed : ENetAckResult.ENetAck_AccountNotFound);
			ack.EncodeDaliyEventInfo(info);
			session.Send(ack);
		}

		[Req(Protocol_MigrationProxy.Protocol_AccomplishmentReq)]
		private void AccomplishmentReq(Session session, CSInPacket packet)
		{
			Account account = session.mAccount;
			AccomplishmentPack pack = new AccomplishmentPack();
			if (account != null)
			{
				foreach (Accomplishment goal in msAccomplishments)
				{
					pack.lAccomplishment.Add(AccomplishmentInfoOf(account, goal));
				}
			}
			CSOutPacket ack = Ack(Protocol_MigrationStub.Protocol_AccomplishmentAck,
				account != null ? ENetAckResult.ENetAck_Successed : ENetAckResult.ENetAck_AccountNotFound);
			ack.EncodeAccomplishmentPack(pack);
			session.Send(ack);
		}

		// The daily login reward: the first login of a day takes the next day of the row (day 1 again after a day
		// missed or past the last day) and gets its reward.
		private DaliyRewardList DailyLogin(Account account)
		{
			DaliyRewardList list = new DaliyRewardList();
			DateTime tToday = DateTime.Today;
			if (DailyCount(account, DailyQuestLogin) == 0)
			{
				CountDaily(account, DailyQuestLogin);
			}
			if (account.mtDailyReward >= tToday)
			{
				return list;
			}
			bool bNext = account.mtDailyReward == tToday.AddDays(-1) && account.mnDailyRewardDay < msDailyRewards.Length;
			account.mnDailyRewardDay = bNext ? account.mnDailyRewardDay + 1 : 1;
			account.mtDailyReward = tToday;
			list.CurrentDay = account.mnDailyRewardDay;
			for (int i = 0; i < msDailyRewards.Length; i++)
			{
				DaliyRewardItem item = new DaliyRewardItem();
				item.Day = (uint)i + 1;
				item.Gmoney = msDailyRewards[i].mnGMoney;
				item.ItemData = new ItemBase();
				item.ItemData.nItemID = msDailyRewards[i].mnItemId;
				item.ItemData.nItemCount = msDailyRewards[i].mnItemCount;
				list.Item.Add(item);
			}
			Give(account, msDailyRewards[account.mnDailyRewardDay - 1]);
			return list;
		}

		// What the start of the game tells once: the running season and how the rank moved since the last telling,
		// and who attacked the battle-array base.
		private GameStartNoti StartNoti(Account account)
		{
			GameStartNoti noti = new GameStartNoti();
			noti.curSeasonName = account.msSeasonName;
			noti.nSeasonOldRank = account.mnSeasonRankTold;
			noti.nSeasonCurrentRank = account.mnSeasonRank;
			noti.bBAAttacked = (byte)(account.msBAAttacker.Length > 0 ? 1 : 0);
			noti.sBAAtker = account.msBAAttacker;
			account.mnSeasonRankTold = account.mnSeasonRank;
			account.msBAAttacker = string.Empty;
			return noti;
		}

		// Binds the connection to the account that the login's AuthInfo names (a connection the account had before is
		// kicked); 1004 while it has no character.
		[Req(Protocol_MigrationProxy.Protocol_GameInitReq)]
		private void GameInitReq(Session session, CSInPacket packet)
		{
			AuthInfo authInfo = packet.DecodeAuthInfo();
			Account account = FindByASN(authInfo.nASN);
			ENetAckResult eResult = ENetAckResult.ENetAck_Successed;
			if (account == null || account.mnSequenceKey != authInfo.nSequenceKey)
			{
				eResult = ENetAckResult.ENetAck_AccountNotFound;
			}
			else
			{
				Session other = SessionOf(account);
				if (other != null && other != session)
				{
					other.mAccount = null;
					other.Send(Ack(Protocol_BaseInfoStub.Protocol_KickAck, ENetAckResult.ENetAck_DuplicatedLogin));
				}
				session.mAccount = account;
				if (!account.HasCharacter)
				{
					eResult = ENetAckResult.ENetAck_NoCharacter;
				}
			}
			Account data = eResult == ENetAckResult.ENetAck_Successed ? account : new Account();
			DaliyRewardList daily = eResult == ENetAckResult.ENetAck_Successed ? DailyLogin(account) : new DaliyRewardList();
			data.UpdateHealth(DateTime.UtcNow);
			AccountRecords records = Records(data);
			data.mInfo.nRank = records.nRank;
			CSOutPacket ack = Ack(Protocol_MigrationStub.Protocol_GameInitAck, eResult);
			ack.EncodeAccountInfo(data.mInfo);
			ack.EncodeCardInventory(Cards(data));
			ack.EncodeItemInventory(Items(data));
			ack.EncodeTimeBaseItemInventory(TimeItems(data));
			ack.EncodeDaliyRewardList(daily);
			ack.EncodeAccountBrief(Brief(data));
			ack.EncodeAccountRecords(records);
			ack.EncodeGameStartNoti(StartNoti(data));
			session.Send(ack);
		}

		[Req(Protocol_MigrationProxy.Protocol_UsermapDataReq)]
		private void UsermapDataReq(Session session, CSInPacket packet)
		{
			Account account = session.mAccount;
			bool bOk = account != null && account.HasCharacter;
			CSOutPacket ack = Ack(Protocol_MigrationStub.Protocol_UsermapDataAck,
				bOk ? ENetAckResult.ENetAck_Successed : ENetAckResult.ENetAck_AccountNotFound);
			ack.EncodeUserMapInfo(bOk ? UserMap(account) : new UserMapInfo());
			session.Send(ack);
		}

		[Req(Protocol_MigrationProxy.Protocol_BackMainReq)]
		private void BackMainReq(Session session, CSInPacket packet)
		{
			Account account = session.mAccount;
			CSOutPacket ack = Ack(Protocol_MigrationStub.Protocol_BackMainAck,
				account != null ? ENetAckResult.ENetAck_Successed : ENetAckResult.ENetAck_AccountNotFound);
			ack.EncodeAccountBrief(Brief(account ?? new Account()));
			session.Send(ack);
		}

		// The action maps with the share of each map's cards that the account has collected.
		[Req(Protocol_MigrationProxy.Protocol_ActionmapDataReq)]
		private void ActionmapDataReq(Session session, CSInPacket packet)
		{
			Account account = session.mAccount;
			CSOutPacket ack = Ack(Protocol_MigrationStub.Protocol_ActionmapDataAck,
				account != null ? ENetAckResult.ENetAck_Successed : ENetAckResult.ENetAck_AccountNotFound);
			ack.EncodeActionMapList(account != null ? ActionMapInfos(account) : new ActionMapList());
			session.Send(ack);
		}

		// The first rank page, with the player's own records.
		[Req(Protocol_MigrationProxy.Protocol_SocialRankReq)]
		private void SocialRankReq(Session session, CSInPacket packet)
		{
			Account account = session.mAccount;
			CSOutPacket ack = Ack(Protocol_MigrationStub.Protocol_SocialRankAck,
				account != null ? ENetAckResult.ENetAck_Successed : ENetAckResult.ENetAck_AccountNotFound);
			account = account ?? new Account();
			mRankPages[account.ASN] = 0;
			ack.EncodeAccountRecords(Records(account));
			ack.EncodeAccountRecordAckData(account.HasCharacter ? RankPage(0) : new AccountRecordAckData());
			session.Send(ack);
		}

		// The friends (fought today, still new) and the friend requests received.
		[Req(Protocol_MigrationProxy.Protocol_SocialFriendReq)]
		private void SocialFriendReq(Session session, CSInPacket packet)
		{
			Account account = session.mAccount;
			CSOutPacket ack = Ack(Protocol_MigrationStub.Protocol_SocialFriendAck,
				account != null ? ENetAckResult.ENetAck_Successed : ENetAckResult.ENetAck_AccountNotFound);
			account = account ?? new Account();
			FriendDataPack friends = new FriendDataPack();
			foreach (FriendLink link in account.mlFriends)
			{
				Account friend = FindByASN(link.mnASN);
				if (friend == null)
				{
					continue;
				}
				FriendData data = new FriendData();
				data.nASN = link.mnASN;
				data.bFighted = (byte)(link.mtFought.Date == DateTime.Now.Date ? 1 : 0);
				data.bNew = (byte)(link.mbNew ? 1 : 0);
				data.records = Records(friend);
				friends.dataList.Add(data);
			}
			AccountRecordAckData requests = new AccountRecordAckData();
			foreach (uint nASN in account.mlFriendRequests)
			{
				Account requester = FindByASN(nASN);
				if (requester != null)
				{
					requests.dataList.Add(AccountRecordData(requester));
				}
			}
			ack.EncodeAccountRecords(Records(account));
			ack.EncodeFriendDataPack(friends);
			ack.EncodeAccountRecordAckData(requests);
			session.Send(ack);
		}

		// The new and the read mails with their attachments; invite rewards due come in as mail first.
		[Req(Protocol_MigrationProxy.Protocol_SocialMailReq)]
		private void SocialMailReq(Session session, CSInPacket packet)
		{
			Account account = session.mAccount;
			CSOutPacket ack = Ack(Protocol_MigrationStub.Protocol_SocialMailAck,
				account != null ? ENetAckResult.ENetAck_Successed : ENetAckResult.ENetAck_AccountNotFound);
			MailPack pack = new MailPack();
			if (account != null)
			{
				CheckInviteRewards(account);
				foreach (Mail mail in account.mlMails)
				{
					(mail.mbRead ? pack.lReadMailData : pack.lNewMailData).Add(mail.mData);
					pack.CardList.AddRange(mail.mlCards);
					pack.ItemList.AddRange(mail.mlItems);
				}
			}
			ack.EncodeMailPack(pack);
			session.Send(ack);
		}

		// The friend-point shop's list (Server.Social.cs).
		[Req(Protocol_MigrationProxy.Protocol_FriendShopReq)]
		private void FriendShopReq(Session session, CSInPacket packet)
		{
			Account account = session.mAccount;
			CSOutPacket ack = Ack(Protocol_MigrationStub.Protocol_FriendShopAck,
				account != null ? ENetAckResult.ENetAck_Successed : ENetAckResult.ENetAck_AccountNotFound);
			FriendPtItemList list = new FriendPtItemList();
			for (int i = 0; i < msFriendShop.GetLength(0); i++)
			{
				FriendPtItem item = new FriendPtItem();
				item.ItemData = new ItemBase();
				item.ItemData.nItemID = msFriendShop[i, 0];
				item.ItemData.nItemCount = msFriendShop[i, 1];
				item.nFriendPoint = msFriendShop[i, 2];
				list.Item.Add(item);
			}
			ack.EncodeFriendPtItemList(list);
			session.Send(ack);
		}

		// No ack: the step is kept in the account's tutorial state.
		[Req(Protocol_MigrationProxy.Protocol_CheckTutorial)]
		private void CheckTutorial(Session session, CSInPacket packet)
		{
			uint nFlag = packet.DecodeULONG();
			if (session.mAccount != null)
			{
				session.mAccount.mInfo.nTutorialState |= nFlag;
			}
		}

		// No ack: the whole option word is kept.
		[Req(Protocol_MigrationProxy.Protocol_CheckAutoOption)]
		private void CheckAutoOption(Session session, CSInPacket packet)
		{
			uint nOption = packet.DecodeULONG();
			if (session.mAccount != null)
			{
				session.mAccount.mInfo.nAutoOption = nOption;
			}
		}

		// A live random boss the account owns or was called to, with the chapter it was met in.
		[Req(Protocol_MigrationProxy.Protocol_TakeRandomBossNodeReq)]
		private void TakeRandomBossNodeReq(Session session, CSInPacket packet)
		{
			RandomBoss boss = FindBoss(packet.DecodeINT64());
			Account account = session.mAccount;
			DateTime tNow = DateTime.UtcNow;
			ENetAckResult eResult = ENetAckResult.ENetAckOk;
			if (account == null || boss == null || (boss.mnOwnerASN != account.ASN && !boss.mlInvited.Contains(account.ASN)))
			{
				eResult = ENetAckResult.ENetAck_QuestRefused;
			}
			else if (boss.mbBeaten)
			{
				eResult = ENetAckResult.ENetAckRandomBossWin;
			}
			else if (!boss.IsAlive(tNow))
			{
				eResult = ENetAckResult.ENetAck_QuestRefused;
			}
			CSOutPacket ack = Ack(Protocol_MigrationStub.Protocol_TakeRandomBossNodeAck, eResult);
			GameNodeInfo node = new GameNodeInfo();
			if (eResult == ENetAckResult.ENetAckOk)
			{
				node.nNodeType = (uint)ENetGameNodeType.ENetGameNode_RndBoss;
				node.lBattleData.Add(BossNodeInfo(boss, tNow));
				node.lBattleData[0].bInvite = 0;
			}
			CardChapterInfo chapter = new CardChapterInfo();
			chapter.reward = new GameNodeReward();
			ack.EncodeCardChapterInfo(eResult == ENetAckResult.ENetAckOk ? ChapterInfo(account, boss.mChapter) : chapter);
			ack.EncodeGameNodeInfo(node);
			session.Send(ack);
		}

		// A fight against a random boss from the main scene; after a lost one the next costs the revive gold.
		[Req(Protocol_MigrationProxy.Protocol_TakeRandomBossBattleReq)]
		private void TakeRandomBossBattleReq(Session session, CSInPacket packet)
		{
			RandomBoss boss = FindBoss(packet.DecodeINT64());
			Account account = session.mAccount;
			GameNodeDetail detail = new GameNodeDetail();
			ENetAckResult eResult = ENetAckResult.ENetAckOk;
			if (account == null || boss == null || (boss.mnOwnerASN != account.ASN && !boss.mlInvited.Contains(account.ASN)) ||
				!boss.IsAlive(DateTime.UtcNow))
			{
				eResult = boss != null && boss.mbBeaten ? ENetAckResult.ENetAckRandomBossWin : ENetAckResult.ENetAck_QuestRefused;
			}
			else
			{
				eResult = PayFight(session, account, RandomBossEnergy, ref account.mQuest.mnBossReviveMoney);
			}
			if (eResult == ENetAckResult.ENetAckOk)
			{
				detail.nChapterId = boss.mChapter.mnId;
				detail.nRandomBossNodeSrl = boss.mnSrl;
				detail.BattleLog = BossFight(session, account, boss);
				detail.nodeReward = BossReward(boss);
				if (detail.BattleLog.bWon > 0)
				{
					GrantReward(account, detail.nodeReward);
				}
				else
				{
					account.mQuest.mnBossReviveMoney = 50 * boss.mNode.mnEnemyLv;
					detail.BattleLog.ReviveMoney = account.mQuest.mnBossReviveMoney;
					detail.BattleLog.UseEnergy = RandomBossEnergy;
				}
			}
			CSOutPacket ack = Ack(Protocol_MigrationStub.Protocol_TakeRandomBossBattleAck, eResult);
			ack.EncodeGameNodeDetail(detail);
			session.Send(ack);
		}
	}
}
