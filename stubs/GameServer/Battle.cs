// The game server stand-in's fights: a formation of the player's cards against an enemy side (NPC cards or another
// player's formation), worked out round by round into the client's wire rounds (BattleRound), which the client
// replays (BattleSceneNode, BattleUIControl). One attack a round; the faster card strikes first, then the two take
// turns; a card at 0 HP gives way to the next of its side; the fight ends when a side has no card left.
using System;
using System.Collections.Generic;
using CSNetBase;

namespace GameServer
{
	public class Fighter
	{
		public long mnSrl;
		public uint mnCardId;
		public uint mnIdx;
		public uint mnMaxHP;
		public uint mnHP;
		public uint mnMaxMP;
		public uint mnMP;
		public uint mnAtk;
		public uint mnDef;
		public uint mnAgi;
		public uint mnWis;
		public uint mnSkill;
	}

	public static class Battle
	{
		public const int MaxRounds = 100;

		// cardskills.xml: the attack skills a card casts when its MP allows (NeedMP, attack rate).
		private static readonly Dictionary<uint, float[]> msAttackSkills = new Dictionary<uint, float[]>
		{
			{ 1, new float[] { 10, 1.5f } },
			{ 2, new float[] { 30, 1.8f } },
		};

		public static Fighter FromCard(CardInfo card, uint nIdx)
		{
			Fighter f = new Fighter();
			f.mnSrl = card.nCardSrl;
			f.mnCardId = card.nCardID;
			f.mnIdx = nIdx;
			f.mnMaxHP = f.mnHP = card.nHP;
			f.mnMaxMP = f.mnMP = card.nMP;
			f.mnAtk = card.nAtk;
			f.mnDef = card.nDef;
			f.mnAgi = card.nAgi;
			f.mnWis = card.nWis;
			f.mnSkill = card.LearnSkillList.Count > 0 ? card.LearnSkillList[0] : 0;
			return f;
		}

		// An NPC card of the data at a level, as the client's enemy list carries it.
		public static NpcCardInfo Npc(uint nCardId, uint nLv)
		{
			return Npc(NpcCard(nCardId, nLv), nLv);
		}

		// A player's card as the other side of a fight.
		public static NpcCardInfo Npc(CardInfo card, uint nLv)
		{
			NpcCardInfo npc = new NpcCardInfo();
			npc.CardId = card.nCardID;
			npc.CardLv = nLv;
			npc.Atk = card.nAtk;
			npc.Def = card.nDef;
			npc.Agi = card.nAgi;
			npc.Wis = card.nWis;
			return npc;
		}

		public static CardInfo NpcCard(uint nCardId, uint nLv)
		{
			CardInfo card = new CardInfo();
			card.nCardID = nCardId;
			card.nPersonality = 1;
			CardBase cardBase = CardTable.Get(nCardId);
			CardTable.SetStats(card, cardBase, nLv);
			card.LearnSkillList.Add(cardBase.mnSkills[0]);
			return card;
		}

		public static EnemyInfo Enemy(List<NpcCardInfo> lCards, List<CardInfo> lStats)
		{
			EnemyInfo enemy = new EnemyInfo();
			enemy.EnemyCards.AddRange(lCards);
			foreach (CardInfo card in lStats)
			{
				enemy.HP += card.nHP;
				enemy.Atk += card.nAtk;
				enemy.Def += card.nDef;
				enemy.Overall += card.nHP + card.nMP + card.nAtk + card.nDef + card.nAgi + card.nWis;
			}
			return enemy;
		}

		// The player's cards (in formation order) against the enemy's; returns whether every enemy card fell.
		public static bool Fight(List<CardInfo> lMine, List<CardInfo> lTheirs, Random random, List<BattleRound> lRounds)
		{
			List<Fighter> mine = new List<Fighter>();
			List<Fighter> theirs = new List<Fighter>();
			for (int i = 0; i < lMine.Count; i++)
			{
				mine.Add(FromCard(lMine[i], (uint)i));
			}
			for (int i = 0; i < lTheirs.Count; i++)
			{
				theirs.Add(FromCard(lTheirs[i], (uint)i));
			}
			int nMine = 0;
			int nTheirs = 0;
			bool bMyTurn = mine.Count > 0 && theirs.Count > 0 && mine[0].mnAgi >= theirs[0].mnAgi;
			while (nMine < mine.Count && nTheirs < theirs.Count && lRounds.Count < MaxRounds)
			{
				Fighter me = mine[nMine];
				Fighter enemy = theirs[nTheirs];
				Fighter attacker = bMyTurn ? me : enemy;
				Fighter defender = bMyTurn ? enemy : me;
				uint nSkill = 0;
				uint nMPUsed = 0;
				float fRate = 1f;
				float[] skill;
				if (msAttackSkills.TryGetValue(attacker.mnSkill, out skill) && attacker.mnMP >= skill[0])
				{
					nSkill = attacker.mnSkill;
					nMPUsed = (uint)skill[0];
					fRate = skill[1];
					attacker.mnMP -= nMPUsed;
				}
				float fDamage = attacker.mnAtk * fRate - defender.mnDef / 2f;
				uint nDamage = (uint)Math.Max(1, Math.Round(fDamage * (0.9 + 0.2 * random.NextDouble())));
				nDamage = Math.Min(nDamage, defender.mnHP);
				defender.mnHP -= nDamage;

				BattleRound round = new BattleRound();
				Fill(round.MyCard, me, bMyTurn ? nSkill : 0, bMyTurn ? nMPUsed : 0, bMyTurn ? 0 : nDamage);
				round.MyCard.CardSrl = me.mnSrl;
				FillEnemy(round.EnemyCard, enemy, bMyTurn ? 0 : nSkill, bMyTurn ? 0 : nMPUsed, bMyTurn ? nDamage : 0);
				lRounds.Add(round);

				if (me.mnHP == 0)
				{
					nMine++;
				}
				if (enemy.mnHP == 0)
				{
					nTheirs++;
				}
				bMyTurn = !bMyTurn;
			}
			return nTheirs >= theirs.Count && theirs.Count > 0;
		}

		private static void Fill(MyCardAction a, Fighter f, uint nSkill, uint nMPUsed, uint nDamage)
		{
			a.UseSkill = nSkill;
			a.MPUsed = nMPUsed;
			a.HPDamage = nDamage;
			a.DamageType = nDamage > 0 ? (uint)ENetDamageType.ENetDamage_HP : 0;
			a.MaxHP = f.mnMaxHP;
			a.HP = f.mnHP;
			a.MaxMP = f.mnMaxMP;
			a.MP = f.mnMP;
			a.CurAtk = f.mnAtk;
			a.CurDef = f.mnDef;
			a.CurAgi = f.mnAgi;
			a.CurWis = f.mnWis;
		}

		private static void FillEnemy(EnemyCardAction a, Fighter f, uint nSkill, uint nMPUsed, uint nDamage)
		{
			a.ID = f.mnCardId;
			a.Idx = f.mnIdx;
			a.UseSkill = nSkill;
			a.MPUsed = nMPUsed;
			a.HPDamage = nDamage;
			a.DamageType = nDamage > 0 ? (uint)ENetDamageType.ENetDamage_HP : 0;
			a.MaxHP = f.mnMaxHP;
			a.HP = f.mnHP;
			a.MaxMP = f.mnMaxMP;
			a.MP = f.mnMP;
			a.CurAtk = f.mnAtk;
			a.CurDef = f.mnDef;
			a.CurAgi = f.mnAgi;
			a.CurWis = f.mnWis;
		}

		// A fight of the account's formation against NPC cards of the data: the battle log the client replays.
		public static CardBattleLog Log(Account account, List<long> lFormation, uint[] nEnemyIds, uint nEnemyLv, Random random)
		{
			List<CardInfo> mine = new List<CardInfo>();
			foreach (long nSrl in lFormation)
			{
				CardInfo card = account.GetCard(nSrl);
				if (card != null)
				{
					mine.Add(card);
				}
			}
			List<NpcCardInfo> npcs = new List<NpcCardInfo>();
			List<CardInfo> theirs = new List<CardInfo>();
			foreach (uint nId in nEnemyIds)
			{
				npcs.Add(Npc(nId, nEnemyLv));
				theirs.Add(NpcCard(nId, nEnemyLv));
			}
			CardBattleLog log = new CardBattleLog();
			log.enemyInfo = Enemy(npcs, theirs);
			log.bWon = (byte)(Fight(mine, theirs, random, log.BattleRounds) ? 1 : 0);
			return log;
		}
	}
}
