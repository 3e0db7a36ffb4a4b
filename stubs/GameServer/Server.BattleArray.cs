// Stand-in for the game server, battle array (BattleSeason module, requests 8003-8016, acks 8004-8017) and the
// BaseInfo UseShieldItemReq: each account's bases with their defence formations, the gold they produce and their
// shields; the search for a rival, the attacks on a rival's base worked out as fights (Battle.cs), the defence and
// attack logs with their replays, revenge and visits, and the scores with their rank list.
using System;
using System.Collections.Generic;
using CSNetBase;
using CSNetLogic;

namespace GameServer
{
	// A kind of base: where it stands on the map, the team level that opens it and the gold it makes per cycle.
	public class BABaseProp
	{
		public uint mnType;
		public string msIconGroup;
		public string msIconElement;
		public float mfPosX;
		public float mfPosY;
		public uint mnOpenLv;
		public uint mnProduce;

		public BABaseProp(uint nType, string sIconGroup, string sIconElement, float fPosX, float fPosY, uint nOpenLv, uint nProduce)
		{
			mnType = nType;
			msIconGroup = sIconGroup;
			msIconElement = sIconElement;
			mfPosX = fPosX;
			mfPosY = fPosY;
			mnOpenLv = nOpenLv;
			mnProduce = nProduce;
		}
	}

	// One base of an account: the gold stored and the cycle under way, the shield's end and the five defence slots
	// (card serials, 0 for an empty slot).
	public class BABase
	{
		public long mnSrl;
		public BABaseProp mProp;
		public uint mnReady;
		public DateTime mtCycle;
		public DateTime mtShieldEnd;
		public List<long> mlFormation = new List<long> { 0, 0, 0, 0, 0 };
	}

	// An account's battle array: its bases, the cards that guard them (out of the card inventory while they do), the
	// score, and the rival it has found (or takes revenge on) until it attacks or leaves.
	public class BattleArrayState
	{
		public bool mbEntered;
		public uint mnScore;
		public uint mnTotalWin;
		public uint mnTotalLose;
		public List<BABase> mlBases = new List<BABase>();
		public List<CardInfo> mlCards = new List<CardInfo>();
		public uint mnRivalASN;
		public long mnRevengeLogSrl;
	}

	// One attack on a base: the two sides, the fight as the client replays it, with the attacker's cards as they were.
	public class BALog
	{
		public long mnSrl;
		public uint mnAtkASN;
		public uint mnDefASN;
		public string msAtkName;
		public string msDefName;
		public BABaseProp mBaseProp;
		public uint mnAtkLeadCardId;
		public uint mnDefLeadCardId;
		public List<long> mlAtkFormation = new List<long>();
		public List<CardInfo> mlAtkCards = new List<CardInfo>();
		public BattleArrayBattleLog mLog;
		public DateTime mtTime;
		public bool mbRevenged;
		public bool mbViewed;

		public bool AttackerWon
		{
			get { return mLog.BattleLog.bWon > 0; }
		}
	}

	public partial class Server
	{
		// The client's own search price (BattleArrayCtrller.cons_SearchMoney).
		public const uint BASearchGMoney = 100;
		public const double BACycleSeconds = 3600;
		// A base stores the gold of this many cycles; then it stops producing until it is collected.
		public const uint BAStoreCycles = 5;
		// itemdatas.xml 30001 Shield: 8 hours.
		public const uint BAShieldItemId = 30001;
		public const double BAShieldSeconds = 8 * 3600;
		public const uint BAWinScore = 20;
		public const uint BALoseScore = 10;
		public const uint BARankGap = 100;
		public const int BARankCount = 20;
		// A base, log, rival or item that the request may not use (no string: "Error Code: 20").

		public static readonly BABaseProp[] BABases =
		{
			new BABaseProp(1, "GUI_MainMenu_New", "ba_base_1", 300, 170, 1, 100),
			new BABaseProp(2, "GUI_MainMenu_New", "ba_base_2", 560, 170, 1, 80),
			new BABaseProp(3, "GUI_MainMenu_New", "ba_base_3", 430, 400, 15, 150),
		};

		private List<BALog> mlBALogs = new List<BALog>();

		// The account's battle array, with the bases its level has opened and their gold brought up to now.
		public BattleArrayState BattleArray(Account account)
		{
			if (account.mBattleArray == null)
			{
				account.mBattleArray = new BattleArrayState();
			}
			BattleArrayState state = account.mBattleArray;
			DateTime tNow = DateTime.UtcNow;
			foreach (BABaseProp prop in BABases)
			{
				if (account.Level >= prop.mnOpenLv && !state.mlBases.Exists(b => b.mProp == prop))
				{
					BABase newBase = new BABase();
					newBase.mnSrl = mnNextSrl++;
					newBase.mProp = prop;
					newBase.mtCycle = tNow;
					newBase.mtShieldEnd = tNow;
					state.mlBases.Add(newBase);
				}
			}
			foreach (BABase b in state.mlBases)
			{
				Produce(b, tNow);
			}
			return state;
		}

		// Each finished cycle adds the base's gold to its store, up to the store's size; a full store makes nothing.
		public static void Produce(BABase b, DateTime tNow)
		{
			uint nMax = b.mProp.mnProduce * BAStoreCycles;
			while (b.mnReady < nMax && (tNow - b.mtCycle).TotalSeconds >= BACycleSeconds)
			{
				b.mnReady = Math.Min(nMax, b.mnReady + b.mProp.mnProduce);
				b.mtCycle = b.mtCycle.AddSeconds(BACycleSeconds);
			}
			if (b.mnReady >= nMax)
			{
				b.mtCycle = tNow;
			}
		}

		private static bool Full(BABase b)
		{
			return b.mnReady >= b.mProp.mnProduce * BAStoreCycles;
		}

		private static uint Producing(BABase b)
		{
			return Full(b) ? 0 : b.mProp.mnProduce;
		}

		private static uint NextReadyTime(BABase b, DateTime tNow)
		{
			return Full(b) ? 0 : (uint)Math.Ceiling(Math.Max(0, BACycleSeconds - (tNow - b.mtCycle).TotalSeconds));
		}

		public static uint ShieldTimeLeft(BABase b, DateTime tNow)
		{
			return (uint)Math.Ceiling(Math.Max(0, (b.mtShieldEnd - tNow).TotalSeconds));
		}

		private BattleArrayBaseInfo BaseInfo(BABase b)
		{
			DateTime tNow = DateTime.UtcNow;
			BattleArrayBaseInfo info = new BattleArrayBaseInfo();
			info.nSrl = b.mnSrl;
			info.BaseType = b.mProp.mnType;
			info.IconGroup = b.mProp.msIconGroup;
			info.IconElement = b.mProp.msIconElement;
			info.PosX = b.mProp.mfPosX;
			info.PosY = b.mProp.mfPosY;
			info.nOpenLv = b.mProp.mnOpenLv;
			info.nReadyProperty = b.mnReady;
			info.nProducing = Producing(b);
			info.nNextReadyTime = NextReadyTime(b, tNow);
			info.nShieldTimeLeft = ShieldTimeLeft(b, tNow);
			info.lDefFormation.AddRange(b.mlFormation);
			foreach (BALog log in mlBALogs.FindAll(l => l.mLog.nBaseSrl == b.mnSrl))
			{
				BattleArrayDefenseLog defLog = new BattleArrayDefenseLog();
				defLog.nSrl = log.mnSrl;
				defLog.bViewed = (byte)(log.mbViewed ? 1 : 0);
				info.lDefenseLog.Add(defLog);
			}
			return info;
		}

		public BattleArrayUserInfo BattleArrayUser(Account account)
		{
			BattleArrayState state = BattleArray(account);
			BattleArrayUserInfo info = new BattleArrayUserInfo();
			info.nASN = account.ASN;
			info.UserName = account.mInfo.sCharName;
			info.nScore = state.mnScore;
			info.nTotalWin = state.mnTotalWin;
			info.nTotalLose = state.mnTotalLose;
			foreach (BABase b in state.mlBases)
			{
				info.lBaseInfo.Add(BaseInfo(b));
			}
			return info;
		}

		public CardInventory BattleArrayCards(Account account)
		{
			CardInventory inven = new CardInventory();
			inven.nASN = account.ASN;
			inven.CardList.AddRange(BattleArray(account).mlCards);
			return inven;
		}

		// The attacks the account made or met, oldest first.
		public List<BALog> BattleArrayLogs(Account account)
		{
			return mlBALogs.FindAll(l => l.mnAtkASN == account.ASN || l.mnDefASN == account.ASN);
		}

		private static BABase FindBase(BattleArrayState state, long nBaseSrl)
		{
			return state.mlBases.Find(b => b.mnSrl == nBaseSrl);
		}

		// Tells the owner of a base, if it is connected, how the base stands now.
		private void SendBaseUpdate(Account account, BABase b)
		{
			Session session = SessionOf(account);
			if (session != null)
			{
				CSOutPacket update = Ack(Protocol_BattleSeasonStub.Protocol_BABaseUpdateAck, ENetAckResult.ENetAck_Successed);
				update.EncodeBattleArrayBaseInfo(BaseInfo(b));
				session.Send(update);
			}
		}

		private void SendRival(Session session, byte bVisit, long nRevengeLogSrl, Account rival)
		{
			CSOutPacket ack = Ack(Protocol_BattleSeasonStub.Protocol_BAFindRivalAck,
				rival != null ? ENetAckResult.ENetAck_Successed : ENetAckResult.ENetAck_BattleArrayRefused);
			ack.EncodeBYTE(bVisit);
			ack.EncodeINT64(nRevengeLogSrl);
			ack.EncodeBattleArrayUserInfo(rival != null ? BattleArrayUser(rival) : new BattleArrayUserInfo());
			ack.EncodeCardInventory(rival != null ? BattleArrayCards(rival) : new CardInventory());
			session.Send(ack);
		}

		private static CardInfo CopyCard(CardInfo card)
		{
			CardInfo copy = new CardInfo();
			copy.nCardSrl = card.nCardSrl;
			copy.nCardID = card.nCardID;
			copy.nPersonality = card.nPersonality;
			copy.nExpAll = card.nExpAll;
			copy.nHP = card.nHP;
			copy.nAtk = card.nAtk;
			copy.nAgi = card.nAgi;
			copy.nMP = card.nMP;
			copy.nDef = card.nDef;
			copy.nWis = card.nWis;
			copy.LearnSkillList.AddRange(card.LearnSkillList);
			return copy;
		}

		[Req(Protocol_BattleSeasonProxy.Protocol_EnterBattleArrayMainReq)]
		private void EnterBattleArrayMainReq(Session session, CSInPacket packet)
		{
			Account account = session.mAccount;
			byte bIsFirst = 0;
			if (account != null)
			{
				BattleArrayState state = BattleArray(account);
				bIsFirst = (byte)(state.mbEntered ? 0 : 1);
				state.mbEntered = true;
			}
			CSOutPacket ack = Ack(Protocol_BattleSeasonStub.Protocol_EnterBattleArrayMainAck,
				account != null ? ENetAckResult.ENetAck_Successed : ENetAckResult.ENetAck_AccountNotFound);
			ack.EncodeBYTE(bIsFirst);
			ack.EncodeBattleArrayUserInfo(account != null ? BattleArrayUser(account) : new BattleArrayUserInfo());
			ack.EncodeCardInventory(account != null ? BattleArrayCards(account) : new CardInventory());
			session.Send(ack);
		}

		[Req(Protocol_BattleSeasonProxy.Protocol_LeaveBattleArrayMainReq)]
		private void LeaveBattleArrayMainReq(Session session, CSInPacket packet)
		{
			Account account = session.mAccount;
			if (account != null)
			{
				BattleArray(account).mnRivalASN = 0;
			}
			session.Send(Ack(Protocol_BattleSeasonStub.Protocol_LeaveBattleArrayMainAck,
				account != null ? ENetAckResult.ENetAck_Successed : ENetAckResult.ENetAck_AccountNotFound));
		}

		// The new five slots of a base: each card either guarded it already or comes from the card inventory, out of the
		// quest and PK formations; the cards that leave go back to the inventory.
		[Req(Protocol_BattleSeasonProxy.Protocol_BABaseFormationUpdateReq)]
		private void BABaseFormationUpdateReq(Session session, CSInPacket packet)
		{
			long nBaseSrl = packet.DecodeINT64();
			CardFormation formation = packet.DecodeCardFormation();
			Account account = session.mAccount;
			ENetAckResult eResult = ENetAckResult.ENetAck_Successed;
			BABase b = null;
			CardFormation old = new CardFormation();
			if (account == null)
			{
				eResult = ENetAckResult.ENetAck_AccountNotFound;
			}
			else
			{
				BattleArrayState state = BattleArray(account);
				b = FindBase(state, nBaseSrl);
				List<long> lCards = formation.CardSrls.FindAll(n => n != 0);
				if (b == null || formation.CardSrls.Count != b.mlFormation.Count || lCards.Count != new HashSet<long>(lCards).Count ||
					!lCards.TrueForAll(n => b.mlFormation.Contains(n) || (account.GetCard(n) != null &&
						!account.mInfo.FormationCardSrls.Contains(n) && !account.mInfo.PKFormationCardSrls.Contains(n))))
				{
					eResult = ENetAckResult.ENetAck_BattleArrayRefused;
				}
				else
				{
					old.CardSrls.AddRange(b.mlFormation.FindAll(n => n != 0));
					foreach (long nSrl in old.CardSrls)
					{
						CardInfo card = state.mlCards.Find(c => c.nCardSrl == nSrl);
						state.mlCards.Remove(card);
						account.mlCards.Add(card);
					}
					foreach (long nSrl in lCards)
					{
						CardInfo card = account.GetCard(nSrl);
						account.mlCards.Remove(card);
						state.mlCards.Add(card);
					}
					b.mlFormation = new List<long>(formation.CardSrls);
				}
			}
			CSOutPacket ack = Ack(Protocol_BattleSeasonStub.Protocol_BABaseFormationUpdateAck, eResult);
			ack.EncodeINT64(nBaseSrl);
			CardFormation now = new CardFormation();
			if (eResult == ENetAckResult.ENetAck_Successed)
			{
				now.CardSrls.AddRange(b.mlFormation);
			}
			ack.EncodeCardFormation(now);
			ack.EncodeCardFormation(old);
			session.Send(ack);
		}

		// Collects the gold the base has stored.
		[Req(Protocol_BattleSeasonProxy.Protocol_BAGetBasePropertyReq)]
		private void BAGetBasePropertyReq(Session session, CSInPacket packet)
		{
			long nBaseSrl = packet.DecodeINT64();
			Account account = session.mAccount;
			BABase b = account != null ? FindBase(BattleArray(account), nBaseSrl) : null;
			uint nTake = 0;
			if (b != null)
			{
				nTake = b.mnReady;
				b.mnReady = 0;
				account.mInfo.nGMoney += nTake;
				PushGMoney(account);
			}
			CSOutPacket ack = Ack(Protocol_BattleSeasonStub.Protocol_BAGetBasePropertyAck,
				account == null ? ENetAckResult.ENetAck_AccountNotFound : b == null ? ENetAckResult.ENetAck_BattleArrayRefused : ENetAckResult.ENetAck_Successed);
			ack.EncodeINT64(nBaseSrl);
			ack.EncodeULONG(nTake);
			ack.EncodeULONG(b != null ? b.mnReady : 0);
			ack.EncodeULONG(b != null ? Producing(b) : 0);
			ack.EncodeULONG(b != null ? NextReadyTime(b, DateTime.UtcNow) : 0);
			session.Send(ack);
		}

		// A rival for the search's price: another character, another one than the last if there is one.
		[Req(Protocol_BattleSeasonProxy.Protocol_BAFindRivalReq)]
		private void BAFindRivalReq(Session session, CSInPacket packet)
		{
			Account account = session.mAccount;
			if (account == null || account.mInfo.nGMoney < BASearchGMoney)
			{
				CSOutPacket refused = Ack(Protocol_BattleSeasonStub.Protocol_BAFindRivalAck,
					account == null ? ENetAckResult.ENetAck_AccountNotFound : ENetAckResult.ENetAck_BattleArray_NoMoneyFind);
				refused.EncodeBYTE(0);
				refused.EncodeINT64(0);
				refused.EncodeBattleArrayUserInfo(new BattleArrayUserInfo());
				refused.EncodeCardInventory(new CardInventory());
				session.Send(refused);
				return;
			}
			BattleArrayState state = BattleArray(account);
			List<Account> lRivals = mlAccounts.FindAll(a => a != account && a.HasCharacter);
			if (lRivals.Count > 1)
			{
				lRivals.RemoveAll(a => a.ASN == state.mnRivalASN);
			}
			Account rival = lRivals.Count > 0 ? lRivals[mRandom.Next(lRivals.Count)] : null;
			if (rival != null)
			{
				account.mInfo.nGMoney -= BASearchGMoney;
				PushGMoney(account);
				state.mnRivalASN = rival.ASN;
				state.mnRevengeLogSrl = 0;
			}
			SendRival(session, 0, 0, rival);
		}

		[Req(Protocol_BattleSeasonProxy.Protocol_BAUnrivalReq)]
		private void BAUnrivalReq(Session session, CSInPacket packet)
		{
			if (session.mAccount != null)
			{
				BattleArray(session.mAccount).mnRivalASN = 0;
			}
		}

		// The attacker's quest formation against the base's guards. A win takes half the gold the base has stored;
		// the score moves between the two; the log goes to both, and the owner learns of it if it is connected.
		public BattleArrayBattleLog BattleArrayAttack(Account account, Account rival, BABase b)
		{
			BattleArrayState state = BattleArray(account);
			BattleArrayState rivalState = BattleArray(rival);
			BattleArrayBattleLog baLog = new BattleArrayBattleLog();
			BALog log = new BALog();
			log.mnSrl = mnNextSrl++;
			log.mnAtkASN = account.ASN;
			log.mnDefASN = rival.ASN;
			log.msAtkName = account.mInfo.sCharName;
			log.msDefName = rival.mInfo.sCharName;
			log.mBaseProp = b.mProp;
			log.mtTime = DateTime.UtcNow;
			List<CardInfo> lMine = new List<CardInfo>();
			foreach (long nSrl in account.mInfo.FormationCardSrls)
			{
				CardInfo card = account.GetCard(nSrl);
				if (card != null)
				{
					lMine.Add(card);
					log.mlAtkFormation.Add(nSrl);
					log.mlAtkCards.Add(CopyCard(card));
				}
			}
			List<CardInfo> lTheirs = new List<CardInfo>();
			List<NpcCardInfo> lNpcs = new List<NpcCardInfo>();
			foreach (long nSrl in b.mlFormation)
			{
				CardInfo card = rivalState.mlCards.Find(c => c.nCardSrl == nSrl);
				if (card != null)
				{
					lTheirs.Add(card);
					lNpcs.Add(Battle.Npc(card, CardTable.Level(card)));
				}
			}
			log.mnAtkLeadCardId = lMine.Count > 0 ? lMine[0].nCardID : 0;
			log.mnDefLeadCardId = lTheirs.Count > 0 ? lTheirs[0].nCardID : 0;
			baLog.nLogSrl = log.mnSrl;
			baLog.nBaseSrl = b.mnSrl;
			baLog.BattleLog.enemyInfo = Battle.Enemy(lNpcs, lTheirs);
			bool bWon = lTheirs.Count == 0 ? lMine.Count > 0 : Battle.Fight(lMine, lTheirs, mRandom, baLog.BattleLog.BattleRounds);
			baLog.BattleLog.bWon = (byte)(bWon ? 1 : 0);
			if (bWon)
			{
				uint nTake = b.mnReady / 2;
				b.mnReady -= nTake;
				account.mInfo.nGMoney += nTake;
				baLog.nAddGMoney = (int)nTake;
				baLog.nDeltaScore = (int)BAWinScore;
				baLog.nRivalDeltaScore = -(int)Math.Min(BAWinScore, rivalState.mnScore);
				state.mnTotalWin++;
				rivalState.mnTotalLose++;
			}
			else
			{
				baLog.nDeltaScore = -(int)Math.Min(BALoseScore, state.mnScore);
				baLog.nRivalDeltaScore = (int)BALoseScore;
				state.mnTotalLose++;
				rivalState.mnTotalWin++;
			}
			rival.msBAAttacker = account.mInfo.sCharName;
			state.mnScore = (uint)(state.mnScore + baLog.nDeltaScore);
			rivalState.mnScore = (uint)(rivalState.mnScore + baLog.nRivalDeltaScore);
			log.mLog = baLog;
			mlBALogs.Add(log);
			BALog revenged = mlBALogs.Find(l => l.mnSrl == state.mnRevengeLogSrl);
			if (revenged != null)
			{
				revenged.mbRevenged = true;
			}
			state.mnRivalASN = 0;
			state.mnRevengeLogSrl = 0;
			SendBaseUpdate(rival, b);
			return baLog;
		}

		// An attack on a base of the rival found last (not under a shield).
		[Req(Protocol_BattleSeasonProxy.Protocol_BAAttackReq)]
		private void BAAttackReq(Session session, CSInPacket packet)
		{
			long nBaseSrl = packet.DecodeINT64();
			Account account = session.mAccount;
			BattleArrayState state = account != null ? BattleArray(account) : null;
			Account rival = state != null && state.mnRivalASN != 0 ? FindByASN(state.mnRivalASN) : null;
			BattleArrayState rivalState = rival != null ? BattleArray(rival) : null;
			BABase b = rivalState != null ? FindBase(rivalState, nBaseSrl) : null;
			ENetAckResult eResult = ENetAckResult.ENetAck_Successed;
			if (account == null)
			{
				eResult = ENetAckResult.ENetAck_AccountNotFound;
			}
			else if (b == null)
			{
				eResult = ENetAckResult.ENetAck_BattleArrayRefused;
			}
			else if (ShieldTimeLeft(b, DateTime.UtcNow) > 0)
			{
				eResult = ENetAckResult.ENetAck_BattleArray_OnShield;
			}
			BattleArrayBattleLog baLog = eResult == ENetAckResult.ENetAck_Successed ? BattleArrayAttack(account, rival, b) : new BattleArrayBattleLog();
			CSOutPacket ack = Ack(Protocol_BattleSeasonStub.Protocol_BAAttackAck, eResult);
			ack.EncodeBattleArrayBattleLog(baLog);
			session.Send(ack);
		}

		// The end of an attack's replay: the attacker's gold as the attack left it.
		[Req(Protocol_BattleSeasonProxy.Protocol_BAAttackEndReq)]
		private void BAAttackEndReq(Session session, CSInPacket packet)
		{
			packet.DecodeINT64();
			Account account = session.mAccount;
			if (account != null)
			{
				PushGMoney(account);
			}
			session.Send(Ack(Protocol_BattleSeasonStub.Protocol_BAAttackEndAck,
				account != null ? ENetAckResult.ENetAck_Successed : ENetAckResult.ENetAck_AccountNotFound));
		}

		private static BattleArrayBattleLogBrief LogBrief(BALog log, bool bDef, Account other)
		{
			BattleArrayBattleLogBrief brief = new BattleArrayBattleLogBrief();
			brief.nLogSrl = log.mnSrl;
			brief.nASN = bDef ? log.mnAtkASN : log.mnDefASN;
			brief.sCharName = other != null ? other.mInfo.sCharName : (bDef ? log.msAtkName : log.msDefName);
			brief.nLeadCardId = bDef ? log.mnAtkLeadCardId : log.mnDefLeadCardId;
			brief.bRevenged = (byte)(log.mbRevenged ? 1 : 0);
			brief.bWon = (byte)(log.AttackerWon != bDef ? 1 : 0);
			brief.nTakenGMoney = (uint)log.mLog.nAddGMoney;
			brief.nTimePast = (uint)(DateTime.UtcNow - log.mtTime).TotalSeconds;
			return brief;
		}

		// The attacks on one of the account's bases, newest first; they count as seen from now on.
		[Req(Protocol_BattleSeasonProxy.Protocol_BAGetDefLogReq)]
		private void BAGetDefLogReq(Session session, CSInPacket packet)
		{
			long nBaseSrl = packet.DecodeINT64();
			Account account = session.mAccount;
			BABase b = account != null ? FindBase(BattleArray(account), nBaseSrl) : null;
			BattleArrayBattleLogBriefList list = new BattleArrayBattleLogBriefList();
			list.nBaseSrl = nBaseSrl;
			if (b != null)
			{
				List<BALog> lLogs = BattleArrayLogs(account).FindAll(l => l.mLog.nBaseSrl == nBaseSrl);
				lLogs.Reverse();
				foreach (BALog log in lLogs)
				{
					list.lBriefs.Add(LogBrief(log, true, FindByASN(log.mnAtkASN)));
					log.mbViewed = true;
				}
			}
			CSOutPacket ack = Ack(Protocol_BattleSeasonStub.Protocol_BAGetDefLogAck,
				account == null ? ENetAckResult.ENetAck_AccountNotFound : b == null ? ENetAckResult.ENetAck_BattleArrayRefused : ENetAckResult.ENetAck_Successed);
			ack.EncodeBattleArrayBattleLogBriefList(list);
			session.Send(ack);
		}

		[Req(Protocol_BattleSeasonProxy.Protocol_BAGetAtkLogReq)]
		private void BAGetAtkLogReq(Session session, CSInPacket packet)
		{
			Account account = session.mAccount;
			BattleArrayBattleLogBriefList list = new BattleArrayBattleLogBriefList();
			if (account != null)
			{
				List<BALog> lLogs = BattleArrayLogs(account).FindAll(l => l.mnAtkASN == account.ASN);
				lLogs.Reverse();
				foreach (BALog log in lLogs)
				{
					list.lBriefs.Add(LogBrief(log, false, FindByASN(log.mnDefASN)));
				}
			}
			CSOutPacket ack = Ack(Protocol_BattleSeasonStub.Protocol_BAGetAtkLogAck,
				account != null ? ENetAckResult.ENetAck_Successed : ENetAckResult.ENetAck_AccountNotFound);
			ack.EncodeBattleArrayBattleLogBriefList(list);
			session.Send(ack);
		}

		// A fight of one of the account's logs again: its own attack, or an attack on its base (bDef).
		[Req(Protocol_BattleSeasonProxy.Protocol_BAReplayBattleReq)]
		private void BAReplayBattleReq(Session session, CSInPacket packet)
		{
			long nLogSrl = packet.DecodeINT64();
			bool bDef = packet.DecodeBYTE() != 0;
			Account account = session.mAccount;
			BALog log = account != null ? mlBALogs.Find(l => l.mnSrl == nLogSrl && (bDef ? l.mnDefASN : l.mnAtkASN) == account.ASN) : null;
			BattleArrayReplayData replay = new BattleArrayReplayData();
			CardInventory cards = new CardInventory();
			if (log != null)
			{
				replay.sAtkName = log.msAtkName;
				replay.sDefName = log.msDefName;
				replay.BaseType = log.mBaseProp.mnType;
				replay.IconGroup = log.mBaseProp.msIconGroup;
				replay.IconElement = log.mBaseProp.msIconElement;
				replay.atkFormationSrl.AddRange(log.mlAtkFormation);
				cards.nASN = log.mnAtkASN;
				cards.CardList.AddRange(log.mlAtkCards);
			}
			CSOutPacket ack = Ack(Protocol_BattleSeasonStub.Protocol_BAReplayBattleAck,
				account == null ? ENetAckResult.ENetAck_AccountNotFound : log == null ? ENetAckResult.ENetAck_BattleArrayRefused : ENetAckResult.ENetAck_Successed);
			ack.EncodeBattleArrayReplayData(replay);
			ack.EncodeCardInventory(cards);
			ack.EncodeBattleArrayBattleLog(log != null ? log.mLog : new BattleArrayBattleLog());
			session.Send(ack);
		}

		// The attacker of one of the account's bases as its rival, free of charge; the base loses its shield.
		[Req(Protocol_BattleSeasonProxy.Protocol_BARevengeReq)]
		private void BARevengeReq(Session session, CSInPacket packet)
		{
			long nLogSrl = packet.DecodeINT64();
			Account account = session.mAccount;
			BALog log = account != null ? mlBALogs.Find(l => l.mnSrl == nLogSrl && l.mnDefASN == account.ASN && !l.mbRevenged) : null;
			Account rival = log != null ? FindByASN(log.mnAtkASN) : null;
			session.Send(RevengeAck(account == null ? ENetAckResult.ENetAck_AccountNotFound :
				rival == null ? ENetAckResult.ENetAck_BattleArrayRefused : ENetAckResult.ENetAck_Successed, nLogSrl));
			if (rival == null)
			{
				return;
			}
			BattleArrayState state = BattleArray(account);
			BABase b = FindBase(state, log.mLog.nBaseSrl);
			if (b != null && ShieldTimeLeft(b, DateTime.UtcNow) > 0)
			{
				b.mtShieldEnd = DateTime.UtcNow;
				SendBaseUpdate(account, b);
			}
			state.mnRivalASN = rival.ASN;
			state.mnRevengeLogSrl = nLogSrl;
			SendRival(session, 0, nLogSrl, rival);
		}

		private static CSOutPacket RevengeAck(ENetAckResult eResult, long nLogSrl)
		{
			CSOutPacket ack = Ack(Protocol_BattleSeasonStub.Protocol_BARevengeAck, eResult);
			ack.EncodeINT64(nLogSrl);
			return ack;
		}

		// The characters whose score lies in the account's band of BARankGap points, best first.
		[Req(Protocol_BattleSeasonProxy.Protocol_BAGetRankReq)]
		private void BAGetRankReq(Session session, CSInPacket packet)
		{
			Account account = session.mAccount;
			BattleArrayRankList list = new BattleArrayRankList();
			if (account != null)
			{
				list.nScore = BattleArray(account).mnScore;
				uint nLow = list.nScore / BARankGap * BARankGap;
				List<Account> lRanked = mlAccounts.FindAll(a => a.HasCharacter && BattleArray(a).mnScore >= nLow &&
					a.mBattleArray.mnScore < nLow + BARankGap);
				lRanked.Sort((a, c) => a.mBattleArray.mnScore != c.mBattleArray.mnScore ?
					c.mBattleArray.mnScore.CompareTo(a.mBattleArray.mnScore) : a.ASN.CompareTo(c.ASN));
				foreach (Account a in lRanked.GetRange(0, Math.Min(BARankCount, lRanked.Count)))
				{
					BattleArrayUserBrief brief = new BattleArrayUserBrief();
					brief.nASN = a.ASN;
					brief.UserName = a.mInfo.sCharName;
					brief.nScore = a.mBattleArray.mnScore;
					brief.nTotalWin = a.mBattleArray.mnTotalWin;
					brief.nTotalLose = a.mBattleArray.mnTotalLose;
					CardInfo lead = a.mInfo.FormationCardSrls.Count > 0 ? a.GetCard(a.mInfo.FormationCardSrls[0]) : null;
					brief.nLeaderID = lead != null ? lead.nCardID : 0;
					list.lRanks.Add(brief);
				}
			}
			CSOutPacket ack = Ack(Protocol_BattleSeasonStub.Protocol_BAGetRankAck,
				account != null ? ENetAckResult.ENetAck_Successed : ENetAckResult.ENetAck_AccountNotFound);
			ack.EncodeBattleArrayRankList(list);
			session.Send(ack);
		}

		// Another player's bases to look at (not to attack).
		[Req(Protocol_BattleSeasonProxy.Protocol_BAVisitReq)]
		private void BAVisitReq(Session session, CSInPacket packet)
		{
			uint nASN = packet.DecodeULONG();
			Account account = session.mAccount;
			Account visited = FindByASN(nASN);
			if (visited != null && !visited.HasCharacter)
			{
				visited = null;
			}
			session.Send(Ack(Protocol_BattleSeasonStub.Protocol_BAVisitAck,
				account == null ? ENetAckResult.ENetAck_AccountNotFound : visited == null ? ENetAckResult.ENetAck_BattleArrayRefused : ENetAckResult.ENetAck_Successed));
			if (account != null && visited != null)
			{
				SendRival(session, 1, 0, visited);
			}
		}

		// A shield item on one of the account's bases: the shield lasts BAShieldSeconds more.
		[Req(Protocol_BaseInfoProxy.Protocol_UseShieldItemReq)]
		private void UseShieldItemReq(Session session, CSInPacket packet)
		{
			uint nItemId = packet.DecodeULONG();
			long nBaseSrl = packet.DecodeINT64();
			Account account = session.mAccount;
			BABase b = account != null ? FindBase(BattleArray(account), nBaseSrl) : null;
			ItemInfo item = account != null && nItemId == BAShieldItemId ? account.mlItems.Find(i => i.nItemID == nItemId && i.nItemCount > 0) : null;
			ENetAckResult eResult = account == null ? ENetAckResult.ENetAck_AccountNotFound :
				b == null || item == null ? ENetAckResult.ENetAck_BattleArrayRefused : ENetAckResult.ENetAck_Successed;
			if (eResult == ENetAckResult.ENetAck_Successed)
			{
				TakeItem(account, nItemId, 1);
				DateTime tNow = DateTime.UtcNow;
				b.mtShieldEnd = (b.mtShieldEnd > tNow ? b.mtShieldEnd : tNow).AddSeconds(BAShieldSeconds);
				SendBaseUpdate(account, b);
			}
			session.Send(Ack(Protocol_BaseInfoStub.Protocol_UseShieldItemAck, eResult));
		}
	}
}
