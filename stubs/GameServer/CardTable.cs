// The game server stand-in's own copy of the card data it computes with (src/Assets/Resources/LDB: cardbases.xml,
// cardbaserules.xml, personalities.xml, cardGrowths.xml), and the card rules that the client's MSceneData shows.
using System;
using System.Collections.Generic;
using CSNetBase;

namespace GameServer
{
	public class CardBase
	{
		public uint mnId;
		public uint mnRank;
		public uint mnGrow;
		public uint mnLead;
		public uint mnHP;
		public uint mnAtk;
		public uint mnDef;
		public uint mnAgi;
		public uint mnMP;
		public uint mnWis;
		public uint mnSale;
		public uint[] mnSkills;

		public CardBase(uint nId, uint nRank, uint nGrow, uint nLead, uint nHP, uint nAtk, uint nDef, uint nAgi, uint nMP, uint nWis, uint nSale, params uint[] nSkills)
		{
			mnId = nId;
			mnRank = nRank;
			mnGrow = nGrow;
			mnLead = nLead;
			mnHP = nHP;
			mnAtk = nAtk;
			mnDef = nDef;
			mnAgi = nAgi;
			mnMP = nMP;
			mnWis = nWis;
			mnSale = nSale;
			mnSkills = nSkills;
		}
	}

	public static class CardTable
	{
		public static readonly uint[] InitCardIds = { 10001, 10002 };

		private static readonly CardBase[] msCards =
		{
			new CardBase(10001, 2, 1, 5, 320, 90, 60, 50, 40, 30, 200, 1, 3, 2, 4),
			new CardBase(10002, 1, 1, 3, 220, 80, 40, 60, 30, 30, 100, 1),
			new CardBase(10003, 1, 1, 3, 260, 60, 70, 30, 20, 20, 100, 1),
			new CardBase(10004, 2, 1, 5, 380, 75, 100, 35, 30, 30, 300, 1),
			new CardBase(10005, 1, 1, 3, 240, 55, 50, 40, 60, 60, 100, 1),
			new CardBase(10006, 2, 1, 5, 260, 70, 40, 45, 90, 90, 300, 2),
			new CardBase(10007, 3, 2, 8, 520, 130, 110, 60, 70, 60, 800, 3, 1, 2, 4),
			new CardBase(10008, 4, 3, 12, 800, 200, 150, 90, 100, 80, 2000, 2, 3),
			new CardBase(10101, 1, 1, 3, 200, 60, 40, 60, 20, 10, 50, 1),
			new CardBase(10102, 1, 1, 3, 240, 65, 50, 40, 20, 20, 50, 1),
			new CardBase(10140, 3, 2, 8, 600, 120, 90, 50, 60, 40, 500, 1, 3),
			new CardBase(10150, 4, 3, 12, 1500, 180, 140, 40, 80, 40, 1000, 1, 3),
		};

		// Personality 1..4 (Brave, Calm, Swift, Wise) drawn 40/20/20/20; factors on HP, MP, Atk, Def, Agi, Wis.
		private static readonly int[] msPersonalityRates = { 40, 20, 20, 20 };
		private static readonly float[,] msPersonalityFactors =
		{
			{ 1f, 1f, 1.1f, 0.95f, 1f, 1f },
			{ 1f, 1f, 1f, 1.1f, 0.95f, 1f },
			{ 0.95f, 1f, 1f, 1f, 1.1f, 1f },
			{ 1f, 1.1f, 0.95f, 1f, 1f, 1.1f },
		};

		public static CardBase Get(uint nCardId)
		{
			return Array.Find(msCards, c => c.mnId == nCardId);
		}

		public static uint RollPersonality(Random random)
		{
			int nRoll = random.Next(100);
			for (int i = 0; i < msPersonalityRates.Length; i++)
			{
				if (nRoll < msPersonalityRates[i])
				{
					return (uint)i + 1;
				}
				nRoll -= msPersonalityRates[i];
			}
			return 1;
		}

		// stat = base * Modifier(Lv) * personality factor, Modifier(Lv) = 1 + 0.05*(Lv-1).
		public static void SetStats(CardInfo card, CardBase cardBase, uint nLv)
		{
			float fModifier = 1f + 0.05f * (nLv - 1);
			int nType = (int)card.nPersonality - 1;
			card.nHP = (uint)Math.Round(cardBase.mnHP * fModifier * msPersonalityFactors[nType, 0]);
			card.nMP = (uint)Math.Round(cardBase.mnMP * fModifier * msPersonalityFactors[nType, 1]);
			card.nAtk = (uint)Math.Round(cardBase.mnAtk * fModifier * msPersonalityFactors[nType, 2]);
			card.nDef = (uint)Math.Round(cardBase.mnDef * fModifier * msPersonalityFactors[nType, 3]);
			card.nAgi = (uint)Math.Round(cardBase.mnAgi * fModifier * msPersonalityFactors[nType, 4]);
			card.nWis = (uint)Math.Round(cardBase.mnWis * fModifier * msPersonalityFactors[nType, 5]);
		}

		// cardbases.xml UpgradeTargetID, UpgradeMat1, Mat1Count.
		private static readonly uint[,] msUpgrades = { { 10003, 10004, 50001, 1 } };
		// cardbaserules.xml: Rank<n>MaxLv, UpgradeCost<n>, Skill1Lv..Skill4Lv (the level that opens skill 2..5).
		private static readonly uint[] msMaxLvs = { 10, 15, 20, 25, 30 };
		private static readonly uint[] msUpgradeCosts = { 500, 2000, 5000, 10000 };
		private static readonly uint[] msSkillLvs = { 2, 3, 4, 20 };
		// cardGrowths.xml: ExpAll(Lv) = k*(Lv-1)*Lv for GrownType 1..3, up to the last row.
		private static readonly uint[] msGrowthK = { 5, 8, 12 };
		private static readonly uint[] msGrowthLastLv = { 15, 20, 25 };
		public const int MaxLearnSkills = 3;

		public static uint MaxLv(uint nRank)
		{
			return msMaxLvs[Math.Min(nRank, (uint)msMaxLvs.Length) - 1];
		}

		public static uint UpgradeCost(uint nRank)
		{
			return msUpgradeCosts[Math.Min(nRank, (uint)msUpgradeCosts.Length) - 1];
		}

		public static uint ExpAll(uint nGrow, uint nLv)
		{
			return msGrowthK[nGrow - 1] * (nLv - 1) * nLv;
		}

		public static uint Level(uint nGrow, uint nExpAll)
		{
			uint nLv = 1;
			while (nLv < msGrowthLastLv[nGrow - 1] && ExpAll(nGrow, nLv + 1) <= nExpAll)
			{
				nLv++;
			}
			return nLv;
		}

		public static uint Level(CardInfo card)
		{
			return Level(Get(card.nCardID).mnGrow, card.nExpAll);
		}

		// Gold per material card, by the base card's level (MSceneData.GetCardEnhanceCost).
		public static uint EnhanceCost(uint nLv)
		{
			uint nStep = nLv < 10 ? 10 : Math.Min(nLv / 10 + 1, 6) * 10;
			return (nLv + 1) * nStep;
		}

		// The exp a material card gives: 20 per star and level.
		public static uint MaterialExp(CardInfo card)
		{
			return 20 * Get(card.nCardID).mnRank * Level(card);
		}

		// MSceneData.GetCardSellPrice: SalePrice + 5 per level.
		public static uint SellPrice(CardInfo card)
		{
			return Get(card.nCardID).mnSale + 5 * Level(card);
		}

		public static bool GetUpgrade(uint nCardId, out uint nTargetId, out uint nItemId, out uint nItemCount)
		{
			for (int i = 0; i < msUpgrades.GetLength(0); i++)
			{
				if (msUpgrades[i, 0] == nCardId)
				{
					nTargetId = msUpgrades[i, 1];
					nItemId = msUpgrades[i, 2];
					nItemCount = msUpgrades[i, 3];
					return true;
				}
			}
			nTargetId = nItemId = nItemCount = 0;
			return false;
		}

		// Adds exp up to the rank's max level; the stats grow by the level's share (bonuses stay), and each skill that a
		// new level opens is learned, or, with MaxLearnSkills known, flagged for the player to choose (nSkillNeedUpdate).
		public static void AddExp(CardInfo card, uint nExp)
		{
			CardBase cardBase = Get(card.nCardID);
			uint nOldLv = Level(card);
			uint nMaxLv = Math.Min(MaxLv(cardBase.mnRank), msGrowthLastLv[cardBase.mnGrow - 1]);
			card.nExpAll = Math.Min(card.nExpAll + nExp, ExpAll(cardBase.mnGrow, nMaxLv));
			uint nNewLv = Level(card);
			if (nNewLv == nOldLv)
			{
				return;
			}
			CardInfo oldStats = new CardInfo();
			CardInfo newStats = new CardInfo();
			oldStats.nPersonality = newStats.nPersonality = card.nPersonality;
			SetStats(oldStats, cardBase, nOldLv);
			SetStats(newStats, cardBase, nNewLv);
			card.nHP += newStats.nHP - oldStats.nHP;
			card.nMP += newStats.nMP - oldStats.nMP;
			card.nAtk += newStats.nAtk - oldStats.nAtk;
			card.nDef += newStats.nDef - oldStats.nDef;
			card.nAgi += newStats.nAgi - oldStats.nAgi;
			card.nWis += newStats.nWis - oldStats.nWis;
			for (int i = 0; i < msSkillLvs.Length && i + 1 < cardBase.mnSkills.Length; i++)
			{
				uint nSkill = cardBase.mnSkills[i + 1];
				if (nOldLv < msSkillLvs[i] && nNewLv >= msSkillLvs[i] && nSkill != 0 && !card.LearnSkillList.Contains(nSkill))
				{
					if (card.LearnSkillList.Count < MaxLearnSkills)
					{
						card.LearnSkillList.Add(nSkill);
					}
					else
					{
						card.nSkillNeedUpdate = 1;
					}
				}
			}
		}

		// The skill that the card's level opens last (the one nSkillNeedUpdate offers), 0 if none.
		public static uint NewestSkill(CardInfo card)
		{
			CardBase cardBase = Get(card.nCardID);
			uint nLv = Level(card);
			uint nSkill = 0;
			for (int i = 0; i < msSkillLvs.Length && i + 1 < cardBase.mnSkills.Length; i++)
			{
				if (nLv >= msSkillLvs[i] && cardBase.mnSkills[i + 1] != 0)
				{
					nSkill = cardBase.mnSkills[i + 1];
				}
			}
			return nSkill;
		}
	}
}
