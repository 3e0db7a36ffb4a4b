// Stand-in for the game server's quest world (CardBattle module data): the maps, dungeons, chapters and their nodes,
// each account's progress in them (QuestState), and the random bosses met on the way. The client gets the world only
// as the server hands it out (UserMapInfo, CardDungeonChapterInfo, GameNodeList); ids of talk and item nodes, cards
// and images are those of the client's data (talknodes.xml, itemnodes.xml, cardbases.xml, UIRes).
using System;
using System.Collections.Generic;
using CSNetBase;

namespace GameServer
{
	public class QuestNode
	{
		public ENetGameNodeType meType;
		public uint mnNodeId;
		public uint[] mnEnemies;
		public uint mnEnemyLv;
		public byte mbSkip;
		public byte mbBossType;

		public QuestNode(ENetGameNodeType eType, uint nNodeId)
		{
			meType = eType;
			mnNodeId = nNodeId;
		}

		public QuestNode(uint nLv, params uint[] nEnemies)
		{
			meType = ENetGameNodeType.ENetGameNode_Battle;
			mnEnemies = nEnemies;
			mnEnemyLv = nLv;
		}

		// A random boss met on the way: bSkip 1 lets the player pass it by.
		public QuestNode(uint nBossId, uint nLv, byte bSkip, byte bBossType)
		{
			meType = ENetGameNodeType.ENetGameNode_RndBoss;
			mnEnemies = new uint[] { nBossId };
			mnEnemyLv = nLv;
			mbSkip = bSkip;
			mbBossType = bBossType;
		}
	}

	public class QuestChapter
	{
		public uint mnId;
		public string msName;
		public string msBGGroup;
		public string msBGElement;
		public uint mnEnergy;
		public uint mnGMoney;
		public uint mnExp;
		public uint[] mnCards;
		public uint[] mnItems;
		public QuestNode[] mNodes;
		public QuestDungeon mDungeon;

		public QuestChapter(uint nId, string sName, string sBGGroup, string sBGElement, uint nEnergy, uint nGMoney, uint nExp,
			uint[] nCards, uint[] nItems, params QuestNode[] nodes)
		{
			mnId = nId;
			msName = sName;
			msBGGroup = sBGGroup;
			msBGElement = sBGElement;
			mnEnergy = nEnergy;
			mnGMoney = nGMoney;
			mnExp = nExp;
			mnCards = nCards;
			mnItems = nItems;
			mNodes = nodes;
		}
	}

	public class QuestDungeon
	{
		public uint mnId;
		public string msName;
		public QuestChapter[] mChapters;
		public QuestMap mMap;

		public QuestDungeon(uint nId, string sName, params QuestChapter[] chapters)
		{
			mnId = nId;
			msName = sName;
			mChapters = chapters;
			foreach (QuestChapter chapter in chapters)
			{
				chapter.mDungeon = this;
			}
		}
	}

	public class QuestMap
	{
		public uint mnId;
		public string msName;
		public float mfPosX;
		public float mfPosY;
		public string msIconGroup;
		public string msIconElement;
		public uint mnEnterLv;
		public QuestDungeon[] mDungeons;

		public QuestMap(uint nId, string sName, float fPosX, float fPosY, string sIconGroup, string sIconElement, uint nEnterLv,
			params QuestDungeon[] dungeons)
		{
			mnId = nId;
			msName = sName;
			mfPosX = fPosX;
			mfPosY = fPosY;
			msIconGroup = sIconGroup;
			msIconElement = sIconElement;
			mnEnterLv = nEnterLv;
			mDungeons = dungeons;
			foreach (QuestDungeon dungeon in dungeons)
			{
				dungeon.mMap = this;
			}
		}
	}

	// An account's progress: the chapters cleared (and how often) and the chapter run in progress.
	public class QuestState
	{
		public Dictionary<uint, uint> mClears = new Dictionary<uint, uint>();
		public uint mnChapter;
		public uint mnNodeIdx;
		public bool mbNodeDone;
		public bool mbSkipped;
		public uint mnReviveMoney;
		public GameNodeReward mPending;
		public uint mnBossReviveMoney;
		public Dictionary<uint, long> mBossSrls = new Dictionary<uint, long>();

		public bool IsCleared(uint nChapterId)
		{
			return mClears.ContainsKey(nChapterId);
		}
	}

	// A random boss: met by its owner in a chapter; the owner may call friends, who fight it from their main scene.
	// Its HP carries over from fight to fight until it falls or its time runs out.
	public class RandomBoss
	{
		public long mnSrl;
		public uint mnOwnerASN;
		public QuestChapter mChapter;
		public QuestNode mNode;
		public uint mnHP;
		public uint mnMaxHP;
		public uint mnMP;
		public uint mnMaxMP;
		public DateTime mtEnd;
		public bool mbBeaten;
		public List<uint> mlInvited = new List<uint>();
		public List<uint> mlFighters = new List<uint>();

		public bool IsAlive(DateTime tNow)
		{
			return !mbBeaten && tNow < mtEnd;
		}

		public uint TimeLeft(DateTime tNow)
		{
			return tNow < mtEnd ? (uint)(mtEnd - tNow).TotalSeconds : 0;
		}
	}

	public partial class Server
	{
		// QuestMapIcon's branch for a map whose dungeons are all cleared (the pass tag); ENetMapStatus names only 0..2.
		public const uint MapPassed = 3;
		public const int RandomBossMinutes = 120;
		public const uint RandomBossEnergy = 2;

		public static readonly QuestMap[] QuestWorld =
		{
			new QuestMap(101, "Green Vale", 120, 200, "GUI_QuestMap", "map_icon1", 1,
				new QuestDungeon(1011, "Wolf Forest",
					new QuestChapter(10111, "Forest Road", "DungeonBG01", "d1", 1, 200, 40, new uint[] { 10003 }, new uint[0],
						new QuestNode(ENetGameNodeType.ENetGameNode_Talk, 1001),
						new QuestNode(ENetGameNodeType.ENetGameNode_Walk, 0),
						new QuestNode(ENetGameNodeType.ENetGameNode_ItemObtain, 1),
						new QuestNode(1, 10101, 10101),
						new QuestNode(ENetGameNodeType.ENetGameNode_FriendRcmd, 0),
						new QuestNode(ENetGameNodeType.ENetGameNode_Talk, 20002)),
					new QuestChapter(10112, "Wolf Den", "DungeonBG01", "d1", 1, 300, 60, new uint[] { 10005 }, new uint[] { 10001 },
						new QuestNode(ENetGameNodeType.ENetGameNode_Walk, 0),
						new QuestNode(2, 10101, 10102),
						new QuestNode(ENetGameNodeType.ENetGameNode_Walk, 0),
						new QuestNode(10150, 2, 1, 1),
						new QuestNode(ENetGameNodeType.ENetGameNode_ItemObtain, 2),
						new QuestNode(ENetGameNodeType.ENetGameNode_UI, 0),
						new QuestNode(2, 10102, 10101),
						new QuestNode(ENetGameNodeType.ENetGameNode_Walk, 0))),
				new QuestDungeon(1012, "Bandit Camp",
					new QuestChapter(10121, "Camp Gate", "DungeonBG02", "d2", 2, 500, 100, new uint[] { 10004 }, new uint[0],
						new QuestNode(ENetGameNodeType.ENetGameNode_Talk, 1002),
						new QuestNode(3, 10102, 10140)))),
			new QuestMap(102, "Stone Pass", 360, 150, "GUI_QuestMap", "map_icon2", 5,
				new QuestDungeon(1021, "Ogre Road",
					new QuestChapter(10211, "Ogre Lair", "DungeonBG02", "d2", 2, 800, 150, new uint[] { 10007 }, new uint[0],
						new QuestNode(ENetGameNodeType.ENetGameNode_Walk, 0),
						new QuestNode(10150, 5, 0, 2),
						new QuestNode(ENetGameNodeType.ENetGameNode_Walk, 0),
						new QuestNode(5, 10140, 10102)))),
		};

		public List<RandomBoss> mlRandomBosses = new List<RandomBoss>();

		public static IEnumerable<QuestChapter> AllChapters()
		{
			foreach (QuestMap map in QuestWorld)
			{
				foreach (QuestDungeon dungeon in map.mDungeons)
				{
					foreach (QuestChapter chapter in dungeon.mChapters)
					{
						yield return chapter;
					}
				}
			}
		}

		public static QuestChapter FindChapter(uint nChapterId)
		{
			foreach (QuestChapter chapter in AllChapters())
			{
				if (chapter.mnId == nChapterId)
				{
					return chapter;
				}
			}
			return null;
		}

		public static QuestDungeon FindDungeon(uint nDungeonId)
		{
			foreach (QuestMap map in QuestWorld)
			{
				QuestDungeon dungeon = Array.Find(map.mDungeons, d => d.mnId == nDungeonId);
				if (dungeon != null)
				{
					return dungeon;
				}
			}
			return null;
		}

		// The chapter after this one in the world's order (null after the last).
		public static QuestChapter NextChapter(QuestChapter chapter)
		{
			bool bFound = false;
			foreach (QuestChapter next in AllChapters())
			{
				if (bFound)
				{
					return next;
				}
				bFound = next == chapter;
			}
			return null;
		}

		// A chapter is open once it is cleared or every chapter before it is.
		public static bool IsChapterOpen(Account account, QuestChapter chapter)
		{
			foreach (QuestChapter each in AllChapters())
			{
				if (each == chapter)
				{
					return true;
				}
				if (!account.mQuest.IsCleared(each.mnId))
				{
					return account.mQuest.IsCleared(chapter.mnId);
				}
			}
			return false;
		}

		// Cleared: 1 plus the progress of a replay; else the progress of the run in it.
		public static float ChapterProgress(Account account, QuestChapter chapter)
		{
			float fRun = account.mQuest.mnChapter == chapter.mnId ? (float)account.mQuest.mnNodeIdx / chapter.mNodes.Length : 0f;
			return account.mQuest.IsCleared(chapter.mnId) ? 1f + fRun : fRun;
		}

		public UserMapInfo UserMap(Account account)
		{
			UserMapInfo info = new UserMapInfo();
			bool bOpenSeen = false;
			foreach (QuestMap map in QuestWorld)
			{
				CardMapInfo mapInfo = new CardMapInfo();
				mapInfo.nMapId = map.mnId;
				mapInfo.sMapName = map.msName;
				mapInfo.PosX = map.mfPosX;
				mapInfo.PosY = map.mfPosY;
				mapInfo.MapIconGroup = map.msIconGroup;
				mapInfo.MapIconElement = map.msIconElement;
				mapInfo.EnterLv = map.mnEnterLv;
				int nCleared = 0;
				int nChapters = 0;
				foreach (QuestDungeon dungeon in map.mDungeons)
				{
					nChapters += dungeon.mChapters.Length;
					nCleared += Array.FindAll(dungeon.mChapters, c => account.mQuest.IsCleared(c.mnId)).Length;
					if (IsChapterOpen(account, dungeon.mChapters[0]))
					{
						mapInfo.DungeonList.Add(DungeonInfo(account, dungeon));
					}
				}
				if (nCleared == nChapters)
				{
					mapInfo.nMapStatus = MapPassed;
				}
				else if (!bOpenSeen)
				{
					bOpenSeen = true;
					mapInfo.nMapStatus = (uint)(nCleared > 0 ? ENetMapStatus.ENetMap_Current : ENetMapStatus.ENetMap_Next);
				}
				else
				{
					mapInfo.nMapStatus = (uint)ENetMapStatus.ENetMap_Not_Open;
				}
				info.MapList.Add(mapInfo);
			}
			return info;
		}

		private CardDungeonInfo DungeonInfo(Account account, QuestDungeon dungeon)
		{
			CardDungeonInfo info = new CardDungeonInfo();
			info.nDungeonId = dungeon.mnId;
			info.nDungeonType = 0;
			info.sDungeonName = dungeon.msName;
			info.nDifficulty = 1;
			info.stStart = new MSystemTime();
			info.stEnd = new MSystemTime();
			int nCleared = 0;
			int nCards = 0;
			int nEarned = 0;
			foreach (QuestChapter chapter in dungeon.mChapters)
			{
				bool bCleared = account.mQuest.IsCleared(chapter.mnId);
				nCleared += bCleared ? 1 : 0;
				foreach (uint nCardId in chapter.mnCards)
				{
					ItemEarnStatus status = new ItemEarnStatus();
					status.ItemId = nCardId;
					status.Earned = (byte)(bCleared ? 1 : 0);
					info.CardStatus.Add(status);
					nCards++;
					nEarned += status.Earned;
				}
			}
			info.fProgress = (float)nCleared / dungeon.mChapters.Length;
			info.fItemProgress = nCards > 0 ? (float)nEarned / nCards : 0f;
			return info;
		}

		public CardChapterInfo ChapterInfo(Account account, QuestChapter chapter)
		{
			CardChapterInfo info = new CardChapterInfo();
			info.nChapterId = chapter.mnId;
			info.sBGGroup = chapter.msBGGroup;
			info.sBGElement = chapter.msBGElement;
			info.sChapterName = chapter.msName;
			info.nCash = chapter.mnGMoney;
			info.nEnergy = chapter.mnEnergy;
			info.fProgress = ChapterProgress(account, chapter);
			info.reward = ChapterReward(chapter);
			foreach (uint nCardId in chapter.mnCards)
			{
				ItemEarnStatus status = new ItemEarnStatus();
				status.ItemId = nCardId;
				status.Earned = (byte)(account.mQuest.IsCleared(chapter.mnId) ? 1 : 0);
				info.ItemStatus.Add(status);
			}
			return info;
		}

		// What the first clear of a chapter gives.
		public static GameNodeReward ChapterReward(QuestChapter chapter)
		{
			GameNodeReward reward = new GameNodeReward();
			reward.GMoney = chapter.mnGMoney;
			reward.Exp = chapter.mnExp;
			reward.Cards.AddRange(chapter.mnCards);
			foreach (uint nItemId in chapter.mnItems)
			{
				ItemBase item = new ItemBase();
				item.nItemID = nItemId;
				item.nItemCount = 1;
				reward.DropList.Add(item);
			}
			return reward;
		}

		// The open chapters of a dungeon.
		public CardDungeonChapterInfo DungeonChapters(Account account, QuestDungeon dungeon)
		{
			CardDungeonChapterInfo info = new CardDungeonChapterInfo();
			info.nMapId = dungeon.mMap.mnId;
			info.nDungeonId = dungeon.mnId;
			info.sMapName = dungeon.mMap.msName;
			info.sDungeonName = dungeon.msName;
			foreach (QuestChapter chapter in dungeon.mChapters)
			{
				if (IsChapterOpen(account, chapter))
				{
					info.ChapterList.Add(ChapterInfo(account, chapter));
				}
			}
			return info;
		}

		// The nodes of a chapter as the run stands; a random boss node carries the boss the account met there, and once
		// that boss is beaten (by friends it called) the node is a walk, as the client passes it (ENetAckRandomBossWin).
		public GameNodeList NodeList(Account account, QuestChapter chapter)
		{
			GameNodeList list = new GameNodeList();
			list.nMapId = chapter.mDungeon.mMap.mnId;
			list.nDungeonId = chapter.mDungeon.mnId;
			list.nChapterId = chapter.mnId;
			list.nCurNodeIdx = account.mQuest.mnNodeIdx;
			DateTime tNow = DateTime.UtcNow;
			for (int i = 0; i < chapter.mNodes.Length; i++)
			{
				QuestNode node = chapter.mNodes[i];
				GameNodeInfo info = new GameNodeInfo();
				info.nNodeID = node.mnNodeId;
				info.nNodeType = (uint)node.meType;
				if (node.meType == ENetGameNodeType.ENetGameNode_Battle)
				{
					BattleNodeInfo battle = new BattleNodeInfo();
					battle.nEnemyLeaderID = node.mnEnemies[node.mnEnemies.Length - 1];
					battle.enemyInfo = EnemyOf(node);
					battle.Drop = BattleReward(node);
					info.lBattleData.Add(battle);
				}
				else if (node.meType == ENetGameNodeType.ENetGameNode_RndBoss)
				{
					RandomBoss met = MetBoss(account, chapter, i);
					if (met != null && met.mbBeaten)
					{
						info.nNodeType = (uint)ENetGameNodeType.ENetGameNode_Walk;
					}
					else
					{
						info.lBattleData.Add(BossNodeInfo(MeetBoss(account, chapter, i, tNow, false), tNow));
					}
				}
				list.NodeList.Add(info);
			}
			return list;
		}

		private static EnemyInfo EnemyOf(QuestNode node)
		{
			List<NpcCardInfo> npcs = new List<NpcCardInfo>();
			List<CardInfo> cards = new List<CardInfo>();
			foreach (uint nId in node.mnEnemies)
			{
				npcs.Add(Battle.Npc(nId, node.mnEnemyLv));
				cards.Add(Battle.NpcCard(nId, node.mnEnemyLv));
			}
			return Battle.Enemy(npcs, cards);
		}

		// A won fight of a battle node: gold and exp by the enemies' count and level.
		public static GameNodeReward BattleReward(QuestNode node)
		{
			GameNodeReward reward = new GameNodeReward();
			reward.GMoney = 20 * node.mnEnemyLv * (uint)node.mnEnemies.Length;
			reward.Exp = 10 * node.mnEnemyLv * (uint)node.mnEnemies.Length;
			return reward;
		}

		// The boss the account met at this node in this run or before (null if none).
		public RandomBoss MetBoss(Account account, QuestChapter chapter, int nIdx)
		{
			long nSrl;
			return account.mQuest.mBossSrls.TryGetValue(chapter.mnId * 100 + (uint)nIdx, out nSrl) ? FindBoss(nSrl) : null;
		}

		// The boss the account meets at this node: the one met before while it lives, else a new one (kept only when
		// bRegister: a boss is met when it is fought).
		public RandomBoss MeetBoss(Account account, QuestChapter chapter, int nIdx, DateTime tNow, bool bRegister = true)
		{
			RandomBoss boss = MetBoss(account, chapter, nIdx);
			if (boss != null && boss.IsAlive(tNow))
			{
				return boss;
			}
			QuestNode node = chapter.mNodes[nIdx];
			CardInfo card = Battle.NpcCard(node.mnEnemies[0], node.mnEnemyLv);
			boss = new RandomBoss();
			boss.mnOwnerASN = account.ASN;
			boss.mChapter = chapter;
			boss.mNode = node;
			boss.mnHP = boss.mnMaxHP = card.nHP;
			boss.mnMP = boss.mnMaxMP = card.nMP;
			boss.mtEnd = tNow.AddMinutes(RandomBossMinutes);
			if (bRegister)
			{
				boss.mnSrl = mnNextSrl++;
				mlRandomBosses.Add(boss);
				account.mQuest.mBossSrls[chapter.mnId * 100 + (uint)nIdx] = boss.mnSrl;
			}
			return boss;
		}

		public RandomBoss FindBoss(long nSrl)
		{
			return mlRandomBosses.Find(b => b.mnSrl == nSrl);
		}

		public static BattleNodeInfo BossNodeInfo(RandomBoss boss, DateTime tNow)
		{
			BattleNodeInfo info = new BattleNodeInfo();
			info.nEnemyLeaderID = boss.mNode.mnEnemies[0];
			info.nHP = (ushort)boss.mnHP;
			info.nHPMax = (ushort)boss.mnMaxHP;
			info.nMP = (ushort)boss.mnMP;
			info.nMPMax = (ushort)boss.mnMaxMP;
			info.nTimeLeft = boss.TimeLeft(tNow);
			info.bSkip = boss.mNode.mbSkip;
			info.bBossType = boss.mNode.mbBossType;
			info.bInvite = 1;
			info.enemyInfo = EnemyOf(boss.mNode);
			info.Drop = BossReward(boss);
			return info;
		}

		// What beating a random boss gives each who fought it.
		public static GameNodeReward BossReward(RandomBoss boss)
		{
			GameNodeReward reward = new GameNodeReward();
			reward.GMoney = 100 * boss.mNode.mnEnemyLv;
			reward.Exp = 30 * boss.mNode.mnEnemyLv;
			return reward;
		}

		// The live boss the main scene offers: the account's own first, else one a friend called it to.
		public RandomBoss BossFor(Account account)
		{
			DateTime tNow = DateTime.UtcNow;
			RandomBoss boss = mlRandomBosses.Find(b => b.IsAlive(tNow) && b.mnOwnerASN == account.ASN);
			return boss ?? mlRandomBosses.Find(b => b.IsAlive(tNow) && b.mlInvited.Contains(account.ASN));
		}

		// The main scene's "next quest" brief: the chapter the account is on, and the boss it can take.
		public void QuestBrief(Account account, AccountBrief brief)
		{
			RandomBoss boss = BossFor(account);
			brief.nRandomBossNodeSrl = boss != null ? boss.mnSrl : 0;
			foreach (QuestChapter chapter in AllChapters())
			{
				if (!account.mQuest.IsCleared(chapter.mnId))
				{
					CurrentMapBrief map = new CurrentMapBrief();
					map.sMapName = chapter.mDungeon.mMap.msName;
					map.sDungeonName = chapter.mDungeon.msName;
					map.sChapterName = chapter.msName;
					map.fProgress = ChapterProgress(account, chapter);
					brief.MapBrief.Add(map);
					break;
				}
			}
		}
	}
}
