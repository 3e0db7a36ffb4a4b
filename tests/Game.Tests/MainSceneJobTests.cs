extern alias server;
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using CSNetBase;
using UnityEngine;
using UnityPlayer;
using Xunit;
using Account = server::GameServer.Account;
using GameServer = server::GameServer.Server;

namespace Game.Tests
{
	// The main scene's jobs: an account with a character and the tutorial done logs in by device id from scene 0,
	// then the player taps through the main screen.
	public class MainSceneJobTests
	{
		const int MainScene = (int)MGameDefines.MSceneIDs.CardMainScene;

		static GameRun LogIn(string sDevice, Action<GameServer, Account> seed = null)
		{
			GameRun run = new GameRun(sDevice);
			Account account = run.Server.AddAccount(sDevice, string.Empty, string.Empty, "Hero");
			account.mInfo.nTutorialState = 0xFFFFFFFF;
			if (seed != null)
			{
				seed(run.Server, account);
			}
			run.Tap("Start");
			run.WaitForScene(MainScene);
			run.WaitForText("btn_daily_event");
			return run;
		}

		static Account Me(GameRun run)
		{
			return run.Server.FindByDevice(run.Settings.DeviceId);
		}

		static ScreenItem Item(GameRun run, Func<ScreenItem, bool> which)
		{
			return run.Screen.LastOrDefault(which);
		}

		static bool ShowsText(GameRun run, string sText)
		{
			return run.Screen.Any(i => i.Kind == "text" && i.Name == sText);
		}

		static void TapItem(GameRun run, ScreenItem item)
		{
			Assert.NotNull(item);
			run.Tap(item.CenterX, item.CenterY);
		}

		[Fact]
		public void MainScreenShowsTitleBarFormationAndOpensACard()
		{
			using (GameRun run = LogIn("main-screen", (s, a) =>
			{
				a.mInfo.nExpAll = 160;
				a.mInfo.nHealth = 5;
				a.mInfo.nGMoney = 1234;
			}))
			{
				Assert.NotNull(Item(run, i => i.Name == "3" && i.Rect.y < 60 && i.Rect.x < 40));
				Assert.True(ShowsText(run, "5/24"));
				Assert.True(ShowsText(run, "1234"));
				Assert.True(run.Screen.Any(i => Regex.IsMatch(i.Name, @"^\d+:\d\d$")), "health countdown");
				Assert.True(run.Shows("Card_Hero01/h10001") && run.Shows("Card_Hero01/h10002"));
				Assert.True(run.Shows("GUI_MainMenu02/banner_"));

				run.Tap("Card_Hero01/h10001");
				run.WaitForText("Swordsman");
				Assert.False(run.Shows("btn_daily_event"));
				run.Tap("Swordsman");
				run.WaitFor(() => !run.Shows("Swordsman") && run.Shows("btn_daily_event"), "the detail closed");
				run.NoErrors();
			}
		}

		[Fact]
		public void FirstLoginOfADayShowsTheDailyRewardPanel()
		{
			using (GameRun run = LogIn("daily-reward", (s, a) =>
			{
				a.mtDailyReward = DateTime.Today.AddDays(-1);
				a.mnDailyRewardDay = 2;
			}))
			{
				run.WaitForText("daily_reward_item_bg");
				Assert.True(ShowsText(run, "500"));
				Assert.True(ShowsText(run, "1500"));
				Assert.Equal(1500, Me(run).mInfo.nGMoney);
				Assert.Equal(3u, Me(run).mnDailyRewardDay);

				run.Tap(480, 320);
				run.WaitForText("daliy_reward_icon_get");
				run.Frames(60);
				run.Tap(480, 320);
				run.WaitFor(() => !run.Shows("daily_reward_item_bg"), "the panel closed");
				run.NoErrors();
			}
		}

		[Fact]
		public void StartOfGameNoticesTellTheSeasonAndTheBaseAttack()
		{
			using (GameRun run = LogIn("start-notices", (s, a) =>
			{
				a.msBAAttacker = "Raider";
				a.msSeasonName = "Spring";
				a.mnSeasonRank = 3;
			}))
			{
				run.WaitForText("Raider attacked your base.");
				run.WaitForText("Spring: your rank rose by 3.", 400);
				Assert.Equal(string.Empty, Me(run).msBAAttacker);
				Assert.Equal(3u, Me(run).mnSeasonRankTold);
				run.NoErrors();
			}
		}

		[Fact]
		public void DailyQuestRewardIsTakenAndLevelsUp()
		{
			using (GameRun run = LogIn("daily-quest"))
			{
				run.Tap("btn_daily_event");
				run.WaitForText("Log in today");
				ScreenItem take = run.Screen.Where(i => i.Name == "GUI_MainMenu/btn_take").OrderBy(i => i.Rect.y).ThenBy(i => i.Rect.x).First();
				ScreenItem bonus = run.Screen.Where(i => i.Name == "GUI_MainMenu/btn_take").OrderByDescending(i => i.Rect.x).First();
				Assert.True(run.Shows("Each recharge"));

				TapItem(run, bonus);
				run.Frames(10);
				Assert.Equal(0u, Me(run).mnRechargeBonusTaken);
				Assert.Equal(1000, Me(run).mInfo.nGMoney);

				TapItem(run, take);
				run.WaitForText("level_up_bg");
				run.WaitFor(() => ShowsText(run, "1100") && ShowsText(run, "22/22"), "the gold and the health of level 2");
				Assert.Contains(GameServer.DailyQuestLogin, Me(run).mlDailyTaken);
				Assert.Equal(50u, Me(run).mInfo.nExpAll);
				run.NoErrors();
			}
		}

		[Fact]
		public void AccomplishmentRewardIsTakenAndTheNextTierShows()
		{
			using (GameRun run = LogIn("accomplish", (s, a) => a.mlCards.Add(s.NewCard(10003))))
			{
				run.Tap("btn_accomplish");
				run.WaitForText("Own 3 cards: 300 gold");
				ScreenItem row = Item(run, i => i.Name == "Own 3 cards: 300 gold");
				TapItem(run, Item(run, i => i.Name == "GUI_MainMenu_New/btn_get" && Math.Abs(i.Rect.y - row.Rect.y) < 40));
				run.WaitForText("Own 5 cards: 500 gold");
				Assert.True(ShowsText(run, "1300"));
				Assert.Equal(1u, Me(run).mdAccomplishTaken[1]);
				run.Tap("Back");
				run.WaitFor(() => !run.Shows("Own 5 cards"), "the panel closed");
				run.NoErrors();
			}
		}

		[Fact]
		public void CardSkillRelearnModalSendsTheChosenSkill()
		{
			long nSrl = 0;
			using (GameRun run = LogIn("skill-relearn", (s, a) =>
			{
				var card = s.NewCard(10008);
				card.nExpAll = 2520;
				card.LearnSkillList.Clear();
				card.LearnSkillList.AddRange(new uint[] { 2, 3, 1 });
				card.nSkillNeedUpdate = 1;
				a.mlCards.Add(card);
				nSrl = card.nCardSrl;
			}))
			{
				run.Tap("Card_Hero01/h10001");
				run.WaitForText("Dragon Rider can learn Ice Lance.");
				run.Tap("War Cry");
				run.WaitForText("Skill learned.");
				var learned = Me(run).GetCard(nSrl);
				Assert.Equal(new uint[] { 2, 4, 1 }, learned.LearnSkillList.ToArray());
				Assert.Equal(0, learned.nSkillNeedUpdate);
				Assert.False(run.Shows("Dragon Rider can learn"));
				run.NoErrors();
			}
		}

		[Fact]
		public void BagTabsOpenACardPackAndTellWhereAShieldIsUsed()
		{
			using (GameRun run = LogIn("bag", (s, a) =>
			{
				foreach (uint nItem in new uint[] { 20001, 30001, 40001, 50001 })
				{
					s.GiveItem(a, nItem, 1);
				}
			}))
			{
				run.Tap("btn_bag");
				run.WaitFor(() => run.Screen.Any(i => i.Name == "GUI_MainMenu/tab_general" && i.Rect.x == 150), "the bag moved in");
				Assert.True(run.Shows("Bronze Card Pack"));
				run.Tap("tab_enhance");
				run.WaitFor(() => run.Shows("Attack Crystal") && !run.Shows("Bronze Card Pack"), "the enhance tab");
				run.Tap("tab_upgrade");
				run.WaitFor(() => run.Shows("Upgrade Stone") && !run.Shows("Attack Crystal"), "the upgrade tab");
				run.Tap("tab_general");
				run.WaitFor(() => run.Shows("Bronze Card Pack") && run.Shows("Shield"), "the items tab");

				run.Tap("GUI_MainMenu/btn_use");
				run.WaitForText("Use shields in the battle array.");
				run.Tap("GUI_MainMenu/btn_open");
				run.WaitFor(() => run.Screen.Any(i => i.Kind == "sprite" && i.Name.StartsWith("Card_Hero01/h")), "the gained card");
				Assert.Equal(3, Me(run).mlCards.Count);
				Assert.Equal(0u, run.Server.ItemCount(Me(run), 20001));
				Assert.True(run.Shows("Card_Hero01/h" + Me(run).mlCards[2].nCardID));

				run.Tap(480, 320);
				run.WaitFor(() => run.Shows("Shield") && !run.Shows("Bronze Card Pack"), "the bag without the pack");
				run.NoErrors();
			}
		}

		[Fact]
		public void HealthPotionFromTheTitleBarRefillsHealth()
		{
			using (GameRun run = LogIn("health-potion", (s, a) =>
			{
				a.mInfo.nHealth = 5;
				s.GiveItem(a, GameServer.HealthPotionId, 1);
			}))
			{
				run.Tap("title_energy_bg");
				run.WaitForText("btn_item_use");
				Assert.True(run.Shows("item_health") && ShowsText(run, "1"));
				run.Tap("btn_item_use");
				run.WaitForText("20/20");
				Assert.Equal(20u, Me(run).mInfo.nHealth);
				Assert.Equal(0u, run.Server.ItemCount(Me(run), GameServer.HealthPotionId));
				run.Tap("title_energy_bg");
				run.WaitForText("btn_item_buy");
				run.Tap("Cancel");
				run.WaitFor(() => !run.Shows("btn_item_buy"), "the box closed");
				run.NoErrors();
			}
		}

		// The box opens with its auto-recover check box where health runs short (CardBattleController.GameNodeStartAck);
		// the test opens it as the battle does.
		[Fact]
		public void AutoRecoverCheckBoxIsKeptAndUsesThePotion()
		{
			using (GameRun run = LogIn("auto-recover", (s, a) =>
			{
				a.mInfo.nHealth = 1;
				s.GiveItem(a, GameServer.HealthPotionId, 2);
			}))
			{
				BaseInfoMgr baseInfo = PlayerLoop.Objects.Select(o => o.GetComponent<BaseInfoMgr>()).First(b => b != null);
				ItemBase potion = new ItemBase();
				potion.nItemID = GameServer.HealthPotionId;
				potion.nItemCount = 1;
				baseInfo.ShowItemUseMsgbox(potion, true);
				run.WaitForText("check_box_unchecked");
				run.Tap("check_box_unchecked");
				run.WaitFor(() => Me(run).mInfo.nHealth == 20, "the potion used by itself");
				Assert.Equal((uint)ENetAutoOption.ENetAuto_Recover, Me(run).mInfo.nAutoOption & (uint)ENetAutoOption.ENetAuto_Recover);
				Assert.Equal(1u, run.Server.ItemCount(Me(run), GameServer.HealthPotionId));
				run.WaitForText("20/20");
				Assert.False(run.Shows("check_box_"));
				run.NoErrors();
			}
		}
	}
}
