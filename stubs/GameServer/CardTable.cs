// The game server stand-in's own copy of the card data it computes with (src/Assets/Resources/LDB: cardbases.xml,
// cardbaserules.xml, personalities.xml, cardGrowths.xml).
using System;
using System.Collections.Generic;
using CSNetBase;

namespace GameServer
{
	public class CardBase
	{
		public uint mnId;
		public uint mnRank;
		public uint mnHP;
		public uint mnAtk;
		public uint mnDef;
		public uint mnAgi;
		public uint mnMP;
		public uint mnWis;
		public uint mnSale;
		public uint[] mnSkills;

		public CardBase(uint nId, uint nRank, uint nHP, uint nAtk, uint nDef, uint nAgi, uint nMP, uint nWis, uint nSale, params uint[] nSkills)
		{
			mnId = nId;
			mnRank = nRank;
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
			new CardBase(10001, 2, 320, 90, 60, 50, 40, 30, 200, 1),
			new CardBase(10002, 1, 220, 80, 40, 60, 30, 30, 100, 1),
			new CardBase(10003, 1, 260, 60, 70, 30, 20, 20, 100, 1),
			new CardBase(10004, 2, 380, 75, 100, 35, 30, 30, 300, 1),
			new CardBase(10005, 1, 240, 55, 50, 40, 60, 60, 100, 1),
			new CardBase(10006, 2, 260, 70, 40, 45, 90, 90, 300, 2),
			new CardBase(10007, 3, 520, 130, 110, 60, 70, 60, 800, 3, 1, 2, 4),
			new CardBase(10008, 4, 800, 200, 150, 90, 100, 80, 2000, 2, 3),
			new CardBase(10101, 1, 200, 60, 40, 60, 20, 10, 50, 1),
			new CardBase(10102, 1, 240, 65, 50, 40, 20, 20, 50, 1),
			new CardBase(10140, 3, 600, 120, 90, 50, 60, 40, 500, 1, 3),
			new CardBase(10150, 4, 1500, 180, 140, 40, 80, 40, 1000, 1, 3),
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
	}
}
