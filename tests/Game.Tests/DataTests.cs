// The game data (src/Assets/Resources/LDB) loaded through the engine stand-in the way LoginController loads it,
// and the rules the jobs rest on. Not run yet: the lead creates the test project after merging.
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class DataTests
	{
		/// <summary>
		/// Guards the shared MLDB.Instance, so that two callers never set the resources path and
		/// step the loader at the same time.
		/// </summary>
		static readonly object sLock = new object();

		static MLDB Load()
		{
			lock (sLock)
			{
				// Points the loader at the Resources folder beside the test binaries.
				PlayerLoop.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
				MLDB db = MLDB.Instance;
				db.RegisterRes();
				// The loop has no limit: it returns only once the loader reports IsLoaded.
				while (!db.IsLoaded)
				{
					db.LoadOnce();
				}
				return db;
			}
		}

		[Fact]
		public void TablesHoldTheRowsTheJobsName()
		{
			MLDB db = Load();
			// A complete load reports 1.0.
			Assert.Equal(1.0f, db.LoadPercent);
			Assert.NotNull(db.GetCardBase(db.mCardBaseRule.InitCardId1));
			Assert.NotNull(db.GetCardBase(db.mCardBaseRule.InitCardId2));
			Assert.Equal("Bandit Chief", db.GetCardBase(10140).Name);
			MGameDefines.ItemData item = new MGameDefines.ItemData();
			// The same ItemData is filled on each call, so after the loop it holds row 30001,
			// whose type is checked next.
			foreach (uint id in new uint[] { 1, 2, 11, 21, 10001, 30001 })
			{
				Assert.True(db.GetItemData(id, ref item), "item " + id);
			}
			Assert.Equal(8u, item.ItemType);
			Assert.True(db.HasTalkNode(1) && db.HasTalkNode(4));
			Assert.True(db.mDictMWinCardMapProp.ContainsKey(1) && db.mDictWinCardGestureGroup.ContainsKey(1));
		}

		[Fact]
		public void CardLevelComesFromExperienceThroughTheGrowthRows()
		{
			MLDB db = Load();
			uint grow = (uint)db.GetCardBase(10001).GrownType;
			// At 9 experience a card is still level 1, and 10 reaches level 2.
			Assert.Equal(1u, db.GetCardLv(grow, 0));
			Assert.Equal(1u, db.GetCardLv(grow, 9));
			Assert.Equal(2u, db.GetCardLv(grow, 10));
			Assert.Equal(10u, db.GetCardLv(grow, 450));
			// Experience far past the table stops at the rank-2 maximum, which the rank test puts
			// at 15.
			Assert.Equal(db.GetCardMaxLv(2), db.GetCardLv(grow, 1000000));
			uint start = 0, end = 0;
			// 35 experience falls in the band from 30 to 60, and the two refs receive the band's
			// bounds.
			db.GetCardExpGap(grow, 35, ref start, ref end);
			Assert.Equal(30u, start);
			Assert.Equal(60u, end);
		}

		[Fact]
		public void TeamLevelGivesMaxHealthAndLeadership()
		{
			MLDB db = Load();
			// The team level rises at 50 and at 150 experience.
			Assert.Equal(1u, db.GetAccountLevel(0));
			Assert.Equal(2u, db.GetAccountLevel(50));
			Assert.Equal(3u, db.GetAccountLevel(150));
			Assert.Equal(20u, db.GetMaxHealth(0));
			Assert.Equal(22u, db.GetMaxHealth(149));
			MGameDefines.TeamProperty prop = new MGameDefines.TeamProperty();
			Assert.True(db.GetTeamProperty(3, ref prop));
			Assert.Equal(24u, prop.Leadership);
		}

		[Fact]
		public void RankSetsMaxLevelAndUpgradeCost()
		{
			MLDB db = Load();
			// From rank 1 to rank 5, the maximum level goes up by 5 a rank.
			Assert.Equal(new uint[] { 10, 15, 20, 25, 30 }, new uint[] { db.GetCardMaxLv(1), db.GetCardMaxLv(2), db.GetCardMaxLv(3), db.GetCardMaxLv(4), db.GetCardMaxLv(5) });
			Assert.Equal(10u, db.mDictMaxLvLimit[1]);
			MGameDefines.CardBase footman = db.GetCardBase(10003);
			Assert.Equal(10004u, footman.UpgradeTargetID);
			Assert.Equal(50001u, footman.UpgradeMats[0].nItemID);
			Assert.Equal(500u, db.mDictUpgradeCost[footman.Rank]);
			Assert.Equal(2000u, db.mDictUpgradeCost[2]);
		}

		[Fact]
		public void StringLookupFormatsItsArgument()
		{
			MLDB db = Load();
			// GetString returns a format string with a {0} slot.
			Assert.Equal("Sold. Gold +120", string.Format(db.GetString("SellCardAck_Successed"), 120));
			Assert.Equal("You need level 5 to enter.", string.Format(db.GetString("QuestMap_InvalidEnterLv"), 5));
			Assert.Equal("Fire", db.GetElementName(MGameDefines.MECardElement.ECardElement_Fire));
			// An unknown key gives an empty string.
			Assert.Equal(string.Empty, db.GetString("NoSuchKey"));
		}
	}
}
