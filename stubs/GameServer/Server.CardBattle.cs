// Stand-in for the game server, CardBattle module (2000): the quest map's dungeons and chapters, a chapter's run node
// by node (talk, walk, items, battles worked out from the two formations, friend recommendation, random bosses) and
// calling friends to a random boss. The world and the progress are in Server.QuestMap.cs.
using System;
using System.Collections.Generic;
using CSNetBase;
using CSNetLogic;

namespace GameServer
{
	public partial class Server
	{
		// A request that does not fit the account's state (no name in the client's strings: "Error Code: 100").

		[Req(Protocol_CardBattleProxy.Protocol_CardDungeonChapterInfoReq)]
		private void CardDungeonChapterInfoReq(Session session, CSInPacket packet)
		{
			QuestDungeon dungeon = FindDungeon(packet.DecodeULONG());
			Account account = session.mAccount;
			bool bOpen = account != null && dungeon != null && IsChapterOpen(account, dungeon.mChapters[0]);
			CSOutPacket ack = Ack(Protocol_CardBattleStub.Protocol_CardDungeonChapterInfoAck, bOpen ? ENetAckResult.ENetAckOk : ENetAckResult.ENetAck_QuestRefused);
			ack.EncodeCardDungeonChapterInfo(bOpen ? DungeonChapters(account, dungeon) : new CardDungeonChapterInfo());
			session.Send(ack);
		}

		// Starts a run of the chapter, or goes on with the run the account left in it. The quest map's tutorial ends here
		// (the client marks it done on this ack without a CheckTutorial).
		[Req(Protocol_CardBattleProxy.Protocol_ChapterGameNodeListReq)]
		private void ChapterGameNodeListReq(Session session, CSInPacket packet)
		{
			QuestChapter chapter = FindChapter(packet.DecodeULONG());
			Account account = session.mAccount;
			bool bOpen = account != null && chapter != null && IsChapterOpen(account, chapter);
			if (bOpen && account.mQuest.mnChapter != chapter.mnId)
			{
				StartRun(account, chapter);
			}
			if (bOpen)
			{
				account.mInfo.nTutorialState |= (uint)ENetTutorialStep.ENetTutorial_QuestMap;
			}
			CSOutPacket ack = Ack(Protocol_CardBattleStub.Protocol_ChapterGameNodeListAck, bOpen ? ENetAckResult.ENetAckOk : ENetAckResult.ENetAck_QuestRefused);
			ack.EncodeGameNodeList(bOpen ? NodeList(account, chapter) : new GameNodeList());
			session.Send(ack);
		}

		// After a cleared chapter: the next chapter of its dungeon, or ENetAckNextDungeon with the dungeon that follows.
		[Req(Protocol_CardBattleProxy.Protocol_NextChapterReq)]
		private void NextChapterReq(Session session, CSInPacket packet)
		{
			QuestChapter chapter = FindChapter(packet.DecodeULONG());
			Account account = session.mAccount;
			if (account == null || chapter == null || !account.mQuest.IsCleared(chapter.mnId))
			{
				CSOutPacket refused = Ack(Protocol_CardBattleStub.Protocol_NextChapterAck, ENetAckResult.ENetAck_QuestRefused);
				refused.EncodeCardDungeonChapterInfo(new CardDungeonChapterInfo());
				refused.EncodeGameNodeList(new GameNodeList());
				session.Send(refused);
				return;
			}
			QuestChapter next = NextChapter(chapter);
			CSOutPacket ack;
			if (next != null && next.mDungeon == chapter.mDungeon)
			{
				StartRun(account, next);
				ack = Ack(Protocol_CardBattleStub.Protocol_NextChapterAck, ENetAckResult.ENetAckOk);
				ack.EncodeCardDungeonChapterInfo(DungeonChapters(account, next.mDungeon));
				ack.EncodeGameNodeList(NodeList(account, next));
			}
			else
			{
				ack = Ack(Protocol_CardBattleStub.Protocol_NextChapterAck, ENetAckResult.ENetAckNextDungeon);
				ack.EncodeCardDungeonChapterInfo(DungeonChapters(account, (next ?? chapter).mDungeon));
				ack.EncodeGameNodeList(new GameNodeList());
			}
			session.Send(ack);
		}

		// A new run meets again only the bosses that still live.
		private void StartRun(Account account, QuestChapter chapter)
		{
			QuestState quest = account.mQuest;
			quest.mnChapter = chapter.mnId;
			quest.mnNodeIdx = 0;
			quest.mbNodeDone = false;
			quest.mbSkipped = false;
			quest.mnReviveMoney = 0;
			quest.mPending = null;
			DateTime tNow = DateTime.UtcNow;
			foreach (uint nKey in new List<uint>(quest.mBossSrls.Keys))
			{
				RandomBoss boss = FindBoss(quest.mBossSrls[nKey]);
				if (boss == null || !boss.IsAlive(tNow))
				{
					quest.mBossSrls.Remove(nKey);
				}
			}
		}

		// Plays the run's current node: a fight is worked out here (a re-fight of a lost one costs its revive gold). A boss
		// passed by (skipped, or beaten by another) is a node passed without a fight: a won log with no rounds.
		[Req(Protocol_CardBattleProxy.Protocol_GameNodeStartReq)]
		private void GameNodeStartReq(Session session, CSInPacket packet)
		{
			uint nChapterId = packet.DecodeULONG();
			uint nNodeIdx = packet.DecodeULONG();
			bool bSkip = packet.DecodeBYTE() > 0;
			Account account = session.mAccount;
			QuestChapter chapter = FindChapter(nChapterId);
			GameNodeDetail detail = new GameNodeDetail();
			detail.nChapterId = nChapterId;
			detail.nCurNodeIdx = nNodeIdx;
			ENetAckResult eResult = ENetAckResult.ENetAckOk;
			if (account == null || chapter == null || account.mQuest.mnChapter != nChapterId || nNodeIdx >= chapter.mNodes.Length ||
				account.mQuest.mnNodeIdx != nNodeIdx)
			{
				eResult = ENetAckResult.ENetAck_QuestRefused;
			}
			else
			{
				eResult = PlayNode(session, account, chapter, chapter.mNodes[nNodeIdx], (int)nNodeIdx, bSkip, detail);
			}
			CSOutPacket ack = Ack(Protocol_CardBattleStub.Protocol_GameNodeStartAck, eResult);
			ack.EncodeGameNodeDetail(detail);
			session.Send(ack);
		}

		private ENetAckResult PlayNode(Session session, Account account, QuestChapter chapter, QuestNode node, int nIdx, bool bSkip,
			GameNodeDetail detail)
		{
			QuestState quest = account.mQuest;
			switch (node.meType)
			{
			case ENetGameNodeType.ENetGameNode_Battle:
				if (bSkip)
				{
					return ENetAckResult.ENetAck_QuestRefused;
				}
				ENetAckResult eCost = PayFight(session, account, chapter.mnEnergy, ref quest.mnReviveMoney);
				if (eCost != ENetAckResult.ENetAckOk)
				{
					return eCost;
				}
				detail.BattleLog = Battle.Log(account, account.mInfo.FormationCardSrls, node.mnEnemies, node.mnEnemyLv, mRandom);
				if (detail.BattleLog.bWon > 0)
				{
					CountDaily(account, DailyQuestQuestWin);
					detail.nodeReward = BattleReward(node);
					quest.mPending = detail.nodeReward;
					quest.mbNodeDone = true;
				}
				else
				{
					Lost(account, detail.BattleLog, node.mnEnemyLv, chapter.mnEnergy);
				}
				return ENetAckResult.ENetAckOk;
			case ENetGameNodeType.ENetGameNode_RndBoss:
				RandomBoss met = MetBoss(account, chapter, nIdx);
				bool bBeaten = met != null && met.mbBeaten;
				if (bBeaten || bSkip)
				{
					if (!bBeaten && node.mbSkip == 0)
					{
						return ENetAckResult.ENetAck_QuestRefused;
					}
					detail.BattleLog.bWon = 1;
					quest.mbNodeDone = true;
					quest.mbSkipped |= !bBeaten;
					return bBeaten ? ENetAckResult.ENetAckRandomBossWin : ENetAckResult.ENetAckOk;
				}
				ENetAckResult eBossCost = PayFight(session, account, chapter.mnEnergy, ref quest.mnReviveMoney);
				if (eBossCost != ENetAckResult.ENetAckOk)
				{
					return eBossCost;
				}
				RandomBoss boss = MeetBoss(account, chapter, nIdx, DateTime.UtcNow);
				detail.nRandomBossNodeSrl = boss.mnSrl;
				detail.bInviteFriend = 1;
				detail.RecommendFriend = CallList(account, boss);
				detail.BattleLog = BossFight(session, account, boss);
				if (detail.BattleLog.bWon > 0)
				{
					detail.nodeReward = BossReward(boss);
					quest.mPending = detail.nodeReward;
					quest.mbNodeDone = true;
				}
				else
				{
					Lost(account, detail.BattleLog, node.mnEnemyLv, chapter.mnEnergy);
				}
				return ENetAckResult.ENetAckOk;
			case ENetGameNodeType.ENetGameNode_ItemObtain:
				detail.nodeReward = ItemNodeReward(node.mnNodeId);
				quest.mPending = detail.nodeReward;
				quest.mbNodeDone = true;
				return ENetAckResult.ENetAckOk;
			case ENetGameNodeType.ENetGameNode_FriendRcmd:
				Account other = mlAccounts.Find(a => a != account && a.HasCharacter && FindFriend(account, a.ASN) == null &&
					!a.mlFriendRequests.Contains(account.ASN));
				if (other != null)
				{
					AccountRecordServerData data = new AccountRecordServerData();
					data.nASN = other.ASN;
					data.records = Records(other);
					detail.RecommendFriend.dataList.Add(data);
				}
				quest.mbNodeDone = true;
				return ENetAckResult.ENetAckOk;
			default:
				quest.mbNodeDone = true;
				return ENetAckResult.ENetAckOk;
			}
		}

		// itemnodes.xml: 1 = 100 gold, 20 exp; 2 = item 40001 x1, 50 gold, 20 exp.
		public static GameNodeReward ItemNodeReward(uint nNodeId)
		{
			GameNodeReward reward = new GameNodeReward();
			reward.GMoney = nNodeId == 1 ? 100u : 50u;
			reward.Exp = 20;
			if (nNodeId == 2)
			{
				ItemBase item = new ItemBase();
				item.nItemID = 40001;
				item.nItemCount = 1;
				reward.DropList.Add(item);
			}
			return reward;
		}

		// A fight costs the chapter's energy, and after a lost one the revive gold too.
		private ENetAckResult PayFight(Session session, Account account, uint nEnergy, ref uint nRevive)
		{
			account.UpdateHealth(DateTime.UtcNow);
			if (account.mInfo.nHealth < nEnergy)
			{
				return ENetAckResult.ENetAckEnergyShort;
			}
			if (account.mInfo.nGMoney < nRevive)
			{
				return ENetAckResult.ENetAckGMoneyShort;
			}
			account.mInfo.nHealth -= nEnergy;
			CSOutPacket health = Ack(Protocol_BaseInfoStub.Protocol_UpdateOnlyHealthAck, ENetAckResult.ENetAck_Successed);
			health.EncodeULONG(account.mInfo.nHealth);
			session.Send(health);
			if (nRevive > 0)
			{
				GiveGMoney(account, -nRevive);
				nRevive = 0;
			}
			return ENetAckResult.ENetAckOk;
		}

		// After a lost fight the next one of the same node revives the team for gold.
		private static void Lost(Account account, CardBattleLog log, uint nEnemyLv, uint nEnergy)
		{
			account.mQuest.mnReviveMoney = 50 * nEnemyLv;
			log.ReviveMoney = account.mQuest.mnReviveMoney;
			log.UseEnergy = nEnergy;
		}

		// The account's formation against the boss as it stands; the boss keeps what HP and MP it has left.
		public CardBattleLog BossFight(Session session, Account account, RandomBoss boss)
		{
			List<CardInfo> mine = new List<CardInfo>();
			foreach (long nSrl in account.mInfo.FormationCardSrls)
			{
				CardInfo card = account.GetCard(nSrl);
				if (card != null)
				{
					mine.Add(card);
				}
			}
			CardInfo bossCard = Battle.NpcCard(boss.mNode.mnEnemies[0], boss.mNode.mnEnemyLv);
			bossCard.nHP = boss.mnHP;
			bossCard.nMP = boss.mnMP;
			CardBattleLog log = new CardBattleLog();
			log.enemyInfo = EnemyOf(boss.mNode);
			log.bWon = (byte)(Battle.Fight(mine, new List<CardInfo> { bossCard }, mRandom, log.BattleRounds) ? 1 : 0);
			foreach (BattleRound round in log.BattleRounds)
			{
				round.EnemyCard.MaxHP = boss.mnMaxHP;
				round.EnemyCard.MaxMP = boss.mnMaxMP;
			}
			if (log.BattleRounds.Count > 0)
			{
				boss.mnHP = log.BattleRounds[log.BattleRounds.Count - 1].EnemyCard.HP;
				boss.mnMP = log.BattleRounds[log.BattleRounds.Count - 1].EnemyCard.MP;
			}
			if (!boss.mlFighters.Contains(account.ASN))
			{
				boss.mlFighters.Add(account.ASN);
			}
			if (log.bWon > 0)
			{
				BossBeaten(boss, account);
			}
			return log;
		}

		// Everyone who fought the boss, and its owner, gets the boss's reward and is told so (InformRandomBossRewarded);
		// the one who beat it gets the reward from the caller, with the fight.
		private void BossBeaten(RandomBoss boss, Account finisher)
		{
			boss.mbBeaten = true;
			List<uint> lRewarded = new List<uint>(boss.mlFighters);
			if (!lRewarded.Contains(boss.mnOwnerASN))
			{
				lRewarded.Add(boss.mnOwnerASN);
			}
			CardBase bossBase = CardTable.Get(boss.mNode.mnEnemies[0]);
			foreach (uint nASN in lRewarded)
			{
				Account account = FindByASN(nASN);
				if (account == null)
				{
					continue;
				}
				Session session = SessionOf(account);
				if (account != finisher)
				{
					GrantReward(account, BossReward(boss));
				}
				if (session != null)
				{
					CSOutPacket inform = new CSOutPacket((uint)Protocol_BaseInfoStub.Protocol_InformRandomBossRewarded);
					inform.EncodeINT64(boss.mnSrl);
					inform.EncodeSTRING(BossName(bossBase.mnId));
					session.Send(inform);
				}
			}
		}

		// cardbases.xml names of the random bosses.
		public static string BossName(uint nCardId)
		{
			return nCardId == 10150 ? "Ogre King" : "Bandit Chief";
		}

		// The friends the boss's owner can still call.
		private AccountRecordAckData CallList(Account account, RandomBoss boss)
		{
			AccountRecordAckData list = new AccountRecordAckData();
			if (boss.mnOwnerASN != account.ASN)
			{
				return list;
			}
			foreach (FriendLink link in account.mlFriends)
			{
				uint nASN = link.mnASN;
				Account friend = FindByASN(nASN);
				if (friend != null && !boss.mlInvited.Contains(nASN))
				{
					AccountRecordServerData data = new AccountRecordServerData();
					data.nASN = nASN;
					data.records = Records(friend);
					list.dataList.Add(data);
				}
			}
			return list;
		}

		// Moves the run on once its node is played through; the last node ends the chapter: cleared (final), or failed
		// (end) when a boss was passed by on the way.
		[Req(Protocol_CardBattleProxy.Protocol_GameNodeCompleteReq)]
		private void GameNodeCompleteReq(Session session, CSInPacket packet)
		{
			uint nChapterId = packet.DecodeULONG();
			uint nNodeIdx = packet.DecodeULONG();
			Account account = session.mAccount;
			QuestChapter chapter = FindChapter(nChapterId);
			ENetAckResult eResult = ENetAckResult.ENetAckOk;
			uint nCurIdx = nNodeIdx;
			if (account == null || chapter == null || account.mQuest.mnChapter != nChapterId || account.mQuest.mnNodeIdx != nNodeIdx)
			{
				eResult = ENetAckResult.ENetAck_QuestRefused;
			}
			else if (account.mQuest.mbNodeDone)
			{
				QuestState quest = account.mQuest;
				if (quest.mPending != null)
				{
					GrantReward(account, quest.mPending, true);
					quest.mPending = null;
				}
				quest.mbNodeDone = false;
				quest.mnReviveMoney = 0;
				nCurIdx = nNodeIdx + 1;
				quest.mnNodeIdx = nCurIdx;
				if (nCurIdx >= chapter.mNodes.Length)
				{
					eResult = quest.mbSkipped ? ENetAckResult.ENetAckGameNodeReachEnd : ENetAckResult.ENetAckGameNodeReachFinal;
					if (!quest.mbSkipped)
					{
						if (!quest.IsCleared(nChapterId))
						{
							quest.mClears[nChapterId] = 0;
							GrantReward(account, ChapterReward(chapter), true);
						}
						quest.mClears[nChapterId]++;
					}
					quest.mnChapter = 0;
					quest.mnNodeIdx = 0;
					nCurIdx = 0;
				}
			}
			CSOutPacket ack = Ack(Protocol_CardBattleStub.Protocol_GameNodeCompleteAck, eResult);
			ack.EncodeULONG(nChapterId);
			ack.EncodeULONG(nCurIdx);
			session.Send(ack);
		}

		// The boss's owner calls friends to it; the ack names those called now.
		[Req(Protocol_CardBattleProxy.Protocol_RandomBossInviteReq)]
		private void RandomBossInviteReq(Session session, CSInPacket packet)
		{
			RandomBoss boss = FindBoss(packet.DecodeINT64());
			IDList lAsked = packet.DecodeIDList();
			Account account = session.mAccount;
			IDList lCalled = new IDList();
			ENetAckResult eResult = ENetAckResult.ENetAckOk;
			if (account == null || boss == null || boss.mnOwnerASN != account.ASN || !boss.IsAlive(DateTime.UtcNow))
			{
				eResult = ENetAckResult.ENetAck_QuestRefused;
			}
			else
			{
				foreach (uint nASN in lAsked.IDs)
				{
					if (FindFriend(account, nASN) != null && !boss.mlInvited.Contains(nASN))
					{
						boss.mlInvited.Add(nASN);
						lCalled.IDs.Add(nASN);
					}
				}
			}
			CSOutPacket ack = Ack(Protocol_CardBattleStub.Protocol_RandomBossInviteAck, eResult);
			ack.EncodeIDList(lCalled);
			session.Send(ack);
		}

		// Adds a reward to the account and tells its client (if it is online).
		// A chapter's items reach the battle scene by UseItemAck, which only sets their counts (bInBattle): there an added
		// item is taken for a bought potion and starts the current node again (BaseInfoMgr.AddItemAck, OnHealthItemUsed).
		public void GrantReward(Account account, GameNodeReward reward, bool bInBattle = false)
		{
			if (reward.GMoney > 0)
			{
				GiveGMoney(account, reward.GMoney);
			}
			if (reward.Exp > 0)
			{
				GiveExp(account, reward.Exp);
			}
			foreach (ItemBase drop in reward.DropList)
			{
				ItemInfo item = GiveItem(account, drop.nItemID, drop.nItemCount, !bInBattle);
				if (bInBattle)
				{
					PushItemCount(account, item);
				}
			}
			foreach (uint nCardId in reward.Cards)
			{
				GiveCard(account, nCardId);
			}
		}
	}
}
