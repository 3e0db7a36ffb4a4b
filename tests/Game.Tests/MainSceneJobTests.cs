/*
 * Drives the client through the main scene's screens and checks both what it draws and what the
 * server's account holds afterwards. Each test builds a GameRun for its own device id and seeds a
 * fresh account through LogIn's callback before the Start tap. It then taps, types and waits on
 * run.Screen items found by name, kind and rectangle. Waiting holds back taps while any
 * SceneMigrator still expects a server answer, and WaitForMain, OpenSettings, BackToMain and
 * ShowBanner chain these waits. Asserts read the server side through Me, which finds the account
 * by the run's device id, and the client side through MSceneData.Instance and PlayerPrefs.
 */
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

		// A new install: no account saved by an earlier run in this process.
		static void NoSavedAccount()
		{
			MSceneData.Instance.msAccountId = string.Empty;
			MSceneData.Instance.msAccountPw = string.Empty;
		}

		/// <summary>
		/// Order matters: the account must exist and be seeded before the Start tap, since the
		/// login reads it then; seed gets the server and the account to add gold, cards, items or
		/// dates. Returns only once the main scene is loaded, func_panel_bg has reached x 840 and
		/// no answer is pending, so a test's first tap is not lost.
		/// </summary>
		static GameRun LogIn(string sDevice, Action<GameServer, Account> seed = null)
		{
			NoSavedAccount();
			GameRun run = new GameRun(sDevice);
			Account account = run.Server.AddAccount(sDevice, string.Empty, string.Empty, "Hero");
			// Every bit set, the value these tests use for an account past the tutorial.
			account.mInfo.nTutorialState = 0xFFFFFFFF;
			if (seed != null)
			{
				seed(run.Server, account);
			}
			run.Tap("Start");
			run.WaitForScene(MainScene);
			run.WaitFor(() => run.Screen.Any(i => i.Name == "GUI_MainMenu/func_panel_bg" && i.Rect.x == 840) && !Waiting(), "the main screen");
			return run;
		}

		static Account Me(GameRun run)
		{
			// Looked up again on each call rather than kept, by the device id that LogIn gave the
			// account it created.
			return run.Server.FindByDevice(run.Settings.DeviceId);
		}

		static ScreenItem Item(GameRun run, Func<ScreenItem, bool> which)
		{
			// With several matches the one listed last in Screen wins; null when none matches,
			// which TapItem turns into an assert failure.
			return run.Screen.LastOrDefault(which);
		}

		static bool ShowsText(GameRun run, string sText)
		{
			// Only items of kind "text" count, so a sprite or button with the same name does not
			// satisfy it.
			return run.Screen.Any(i => i.Kind == "text" && i.Name == sText);
		}

		// The scene waits for an answer from the server (a button pressed meanwhile does nothing).
		static bool Waiting()
		{
			// Scans every object in the player loop and is true while any of them has a
			// SceneMigrator with IsSystemWait set.
			return PlayerLoop.Objects.Select(o => o.GetComponent<SceneMigrator>()).Any(m => m != null && m.IsSystemWait);
		}

		static void TapItem(GameRun run, ScreenItem item)
		{
			Assert.NotNull(item);
			// Taps the item's centre, for items picked by position or kind whose names are not
			// unique enough for a tap by name.
			run.Tap(item.CenterX, item.CenterY);
		}

		[Fact]
		public void MainScreenShowsTitleBarFormationAndOpensACard()
		{
			using (GameRun run = LogIn("main-screen", (s, a) =>
			{
				// 150 total exp puts the title bar at level 3, where full health reads 24, so
				// health 5 shows "5/24" and, being below full, a m:ss countdown.
				a.mInfo.nExpAll = 150;
				a.mInfo.nHealth = 5;
				a.mInfo.nGMoney = 1234;
				// Adds the second starting card to the formation next to the first, so both h10001
				// and h10002 are drawn.
				a.mInfo.FormationCardSrls.Add(a.mlCards[1].nCardSrl);
			}))
			{
				// The level is a text named "3" in the top-left corner (x < 40, y < 60).
				Assert.NotNull(Item(run, i => i.Name == "3" && i.Rect.y < 60 && i.Rect.x < 40));
				Assert.True(ShowsText(run, "5/24"));
				Assert.True(ShowsText(run, "1234"));
				Assert.True(run.Screen.Any(i => Regex.IsMatch(i.Name, @"^\d+:\d\d$")), "health countdown");
				Assert.Equal(0, Item(run, i => i.Name == "GUI_MainMenu/bar_center" && i.Rect.y == 62).Rect.width);
				Assert.True(run.Shows("Card_Hero01/h10001") && run.Shows("Card_Hero01/h10002"));
				Assert.True(run.Shows("GUI_MainMenu02/banner_"));

				// Opening a card's detail hides btn_daily_event; tapping its name closes the
				// detail and the button comes back, which the wait checks both ways.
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
				// A last reward yesterday keeps the run going: day 2 becomes day 3, and the shown
				// 500 gold on top of the starting 1000 gives 1500 on the server.
				a.mtDailyReward = DateTime.Today.AddDays(-1);
				a.mnDailyRewardDay = 2;
			}))
			{
				run.WaitForText("daily_reward_item_bg");
				Assert.True(ShowsText(run, "500"));
				Assert.True(ShowsText(run, "1500"));
				Assert.Equal(1500, Me(run).mInfo.nGMoney);
				Assert.Equal(3u, Me(run).mnDailyRewardDay);

				// The first centre tap marks the day's icon as taken; the 60 frames let that show
				// before the second tap closes the panel.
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
				// The notices come one after the other, and the second gets a longer wait limit.
				// Once they are shown, the server has cleared the attacker's name and recorded
				// rank 3 as told.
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
				// Of the btn_take buttons, the top-left one is taken as the login quest's and the
				// rightmost as the recharge bonus's.
				ScreenItem take = run.Screen.Where(i => i.Name == "GUI_MainMenu/btn_take").OrderBy(i => i.Rect.y).ThenBy(i => i.Rect.x).First();
				ScreenItem bonus = run.Screen.Where(i => i.Name == "GUI_MainMenu/btn_take").OrderByDescending(i => i.Rect.x).First();
				Assert.True(run.Shows("Each recharge"));

				// With no recharge done, tapping the bonus takes nothing: after 10 frames the
				// bonus count and the 1000 gold are unchanged.
				TapItem(run, bonus);
				run.Frames(10);
				Assert.Equal(0u, Me(run).mnRechargeBonusTaken);
				Assert.Equal(1000, Me(run).mInfo.nGMoney);

				// The login quest is expected to give 100 gold and 50 exp, enough for level 2:
				// gold 1000 → 1100, and health shown full at 22/22.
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
			// The new account's two cards plus 10003 make three, meeting the first tier; taking
			// its 300 gold gives 1300, and the list moves on to the five-card tier.
			using (GameRun run = LogIn("accomplish", (s, a) => a.mlCards.Add(s.NewCard(10003))))
			{
				run.Tap("btn_accomplish");
				run.WaitForText("Own 3 cards: 300 gold, 1 Upgrade Stone");
				ScreenItem row = Item(run, i => i.Name == "Own 3 cards: 300 gold, 1 Upgrade Stone");
				// The get button is matched to the tier's row by its y lying within 40 pixels of
				// the row's text.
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
				var card = s.NewCard(10007);
				// With this skill list and nSkillNeedUpdate at 1 the relearn modal shows. Tapping
				// "Slash" replaces the second entry: {3, 1, 2} becomes {3, 4, 2} on the server,
				// and nSkillNeedUpdate drops to 0.
				card.nExpAll = 1680;
				card.LearnSkillList.Clear();
				card.LearnSkillList.AddRange(new uint[] { 3, 1, 2 });
				card.nSkillNeedUpdate = 1;
				a.mlCards.Add(card);
				nSrl = card.nCardSrl;
			}))
			{
				run.Tap("Card_Hero01/h10001");
				run.WaitForText("Gold Paladin can learn Holy Strike");
				run.Tap("Slash");
				run.WaitForText("Skill learned.");
				var learned = Me(run).GetCard(nSrl);
				Assert.Equal(new uint[] { 3, 4, 2 }, learned.LearnSkillList.ToArray());
				Assert.Equal(0, learned.nSkillNeedUpdate);
				Assert.False(run.Shows("Gold Paladin can learn"));
				run.NoErrors();
			}
		}

		[Fact]
		public void BagTabsOpenACardPackAndTellWhereAShieldIsUsed()
		{
			using (GameRun run = LogIn("bag", (s, a) =>
			{
				// One each of four items; each tab below must show only its own item.
				foreach (uint nItem in new uint[] { 20001, 30001, 40001, 50001 })
				{
					s.GiveItem(a, nItem, 1);
				}
			}))
			{
				run.Tap("btn_bag");
				// The bag has finished sliding in once tab_general sits at x 150, and only then
				// are the tabs tapped.
				run.WaitFor(() => run.Screen.Any(i => i.Name == "GUI_MainMenu/tab_general" && i.Rect.x == 150), "the bag moved in");
				Assert.True(run.Shows("Bronze Card Pack"));
				run.Tap("tab_enhance");
				run.WaitFor(() => run.Shows("Attack Crystal") && !run.Shows("Bronze Card Pack"), "the enhance tab");
				run.Tap("tab_upgrade");
				run.WaitFor(() => run.Shows("Upgrade Stone") && !run.Shows("Attack Crystal"), "the upgrade tab");
				run.Tap("tab_general");
				run.WaitFor(() => run.Shows("Bronze Card Pack") && run.Shows("Shield"), "the items tab");

				// btn_use on the shield only tells where shields are used. btn_open opens the
				// pack: cards go from 2 to 3, the pack leaves the inventory, and the gained card
				// is drawn by its id.
				run.Tap("GUI_MainMenu/btn_use");
				run.WaitForText("Use shields in the battle array.");
				run.Tap("GUI_MainMenu/btn_open");
				run.WaitFor(() => run.Screen.Any(i => i.Kind == "sprite" && i.Name.StartsWith("Card_Hero01/h")), "the gained card");
				Assert.Equal(3, Me(run).mlCards.Count);
				Assert.Equal(0u, run.Server.InvenCount(Me(run), 20001));
				Assert.True(run.Shows("Card_Hero01/h" + Me(run).mlCards[2].nCardID));

				// The centre tap dismisses the gained card, and the items tab is drawn again
				// without the opened pack.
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
				// With one potion the box offers use and shows the count 1. After use, health is
				// full at level 1 (20/20) and no potion is left, so the next tap opens the buy
				// box, closed with Cancel.
				run.Tap("title_energy_bg");
				run.WaitForText("btn_item_use");
				Assert.True(run.Shows("item_health") && ShowsText(run, "1"));
				run.Tap("btn_item_use");
				run.WaitForText("20/20");
				Assert.Equal(20u, Me(run).mInfo.nHealth);
				Assert.Equal(0u, run.Server.InvenCount(Me(run), GameServer.HealthPotionId));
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
				// Takes the first object in the player loop that has a BaseInfoMgr; passing true
				// opens the box with its check box.
				BaseInfoMgr baseInfo = PlayerLoop.Objects.Select(o => o.GetComponent<BaseInfoMgr>()).First(b => b != null);
				ItemBase potion = new ItemBase();
				potion.nItemID = GameServer.HealthPotionId;
				potion.nItemCount = 1;
				baseInfo.ShowItemUseMsgbox(potion, true);
				run.WaitForText("check_box_unchecked");
				// Ticking the box sets the auto-recover bit on the server and uses one potion on
				// its own: health 1 → 20, potions 2 → 1. The box then closes.
				run.Tap("check_box_unchecked");
				run.WaitFor(() => Me(run).mInfo.nHealth == 20, "the potion used by itself");
				Assert.Equal((uint)ENetAutoOption.ENetAuto_Recover, Me(run).mInfo.nAutoOption & (uint)ENetAutoOption.ENetAuto_Recover);
				Assert.Equal(1u, run.Server.InvenCount(Me(run), GameServer.HealthPotionId));
				run.WaitForText("20/20");
				Assert.False(run.Shows("check_box_"));
				run.NoErrors();
			}
		}

		/// <summary>
		/// Tapping the name in the title bar opens the player's info; invite_code_bg shows once it
		/// is drawn.
		/// </summary>
		static void OpenMyInfo(GameRun run)
		{
			run.Tap("title_name_bg");
			run.WaitForText("invite_code_bg");
		}

		[Fact]
		public void ShortResumeIsEditedAndATooLongOneRefused()
		{
			using (GameRun run = LogIn("resume"))
			{
				// Takes the login quest first so the character is level 2 when the info opens; the
				// 100 frames let the level-up pass before the centre tap and Back.
				run.Tap("btn_daily_event");
				run.WaitForText("Log in today");
				TapItem(run, run.Screen.Where(i => i.Name == "GUI_MainMenu/btn_take").OrderBy(i => i.Rect.y).ThenBy(i => i.Rect.x).First());
				run.WaitForText("level_up_bg");
				run.Frames(100);
				run.Tap(480, 320);
				run.Tap("Back");
				OpenMyInfo(run);
				// "0 / 11" is the empty resume against its 11-character limit.
				run.WaitForText("0 / 11");
				Assert.Equal(2u, MSceneData.Instance.mMyRecords.nLv);
				Assert.True(ShowsText(run, Me(run).mInfo.sMyInviteCode));
				run.Tap("GUI_MainMenu/btn_edit");
				run.WaitFor(() => run.Screen.Any(i => i.Kind == "field"), "the resume field");
				TapItem(run, Item(run, i => i.Kind == "field"));
				// 26 letters exceed the limit, so done is refused and the server keeps the empty
				// resume. The letters stay in the field: 26 backspaces clear them before "Hello
				// there", which is exactly 11 characters.
				run.Type("abcdefghijklmnopqrstuvwxyz");
				run.Tap("edit_btn_done");
				run.WaitForText("The text is too long.");
				Assert.Equal(string.Empty, Me(run).msShortResume);

				TapItem(run, Item(run, i => i.Kind == "field"));
				run.Type(new string('\b', 26) + "Hello there");
				run.Tap("edit_btn_done");
				run.WaitFor(() => ShowsText(run, "Hello there") && !run.Screen.Any(i => i.Kind == "field"), "the resume shown");
				Assert.Equal("Hello there", Me(run).msShortResume);
				run.NoErrors();
			}
		}

		[Fact]
		public void GiftCodeOfWrongLengthIsRefusedAndTheServersAnswerShown()
		{
			using (GameRun run = LogIn("gift-code"))
			{
				OpenMyInfo(run);
				// Each row is a code and the message expected for it. "ABC" is refused for its
				// length and "VETERAN5" for the level it needs; only "WELCOME1" is taken, adding
				// 500 gold (1000 → 1500) and one health potion.
				string[,] codes =
				{
					{ "ABC", "This gift code is not valid." },
					{ "VETERAN5", "You need level 5 for this gift pack." },
					{ "WELCOME1", "Gift pack taken." },
				};
				for (int n = 0; n < codes.GetLength(0); n++)
				{
					run.Tap("GUI_MainMenu_New/giftcode");
					run.WaitFor(() => run.Screen.Any(i => i.Kind == "field"), "the gift code field");
					TapItem(run, Item(run, i => i.Kind == "field"));
					run.Type(codes[n, 0]);
					run.Tap("GUI_MainMenu/btn_ok");
					run.WaitForText(codes[n, 1]);
					// Waits until no answer is pending, so the next gift code tap is not dropped.
					run.WaitFor(() => !Waiting(), "the answer");
				}
				Assert.Equal(new[] { "WELCOME1" }, Me(run).mlGiftCodes.ToArray());
				Assert.Equal(1500, Me(run).mInfo.nGMoney);
				Assert.Equal(1u, run.Server.InvenCount(Me(run), GameServer.HealthPotionId));
				run.NoErrors();
			}
		}

		static void OpenSettings(GameRun run)
		{
			// Drags the function panel up 120 pixels; the wait needs the settings button's bottom
			// edge within the 640-pixel height before the tap.
			Player.Drag(900, 500, 900, 380);
			run.WaitFor(() => run.Screen.Any(i => i.Name == "GUI_MainMenu/btn_setting" && i.Rect.y + i.Rect.height <= 640), "the settings button");
			run.Tap("GUI_MainMenu/btn_setting");
			run.WaitForText("btn_create_account");
		}

		static ScreenItem CheckBox(GameRun run, string sLabel)
		{
			// The label is found by name prefix and the check box by its centre lying within 20
			// pixels of the label's; a missing label throws.
			ScreenItem label = Item(run, i => i.Name.StartsWith(sLabel));
			return Item(run, i => i.Name.StartsWith("GUI_MainMenu/check_box_") && Math.Abs(i.CenterY - label.CenterY) < 20);
		}

		[Fact]
		public void SettingsTogglesAreKeptByTheServer()
		{
			using (GameRun run = LogIn("settings"))
			{
				OpenSettings(run);
				// Music is tapped twice and ends as it began, so only Sound, Vibrate and Boss
				// alerts change.
				foreach (string sLabel in new[] { "Sound", "Vibrate", "Boss alerts", "Music", "Music" })
				{
					TapItem(run, CheckBox(run, sLabel));
				}
				run.WaitFor(() => Me(run).mInfo.nAutoOption == (uint)(ENetAutoOption.ENetAuto_SoundSetting |
					ENetAutoOption.ENetAuto_VibrateSetting | ENetAutoOption.ENetAuto_Push_Boss), "the options on the server");
				// The shown boxes are the inverse of the bits: Sound and Boss alerts, whose bits
				// are set, show unchecked, and Music, with no bit, shows checked. "_checked" keeps
				// its underscore because "unchecked" also ends in "checked".
				Assert.EndsWith("unchecked", CheckBox(run, "Sound").Name);
				Assert.EndsWith("_checked", CheckBox(run, "Music").Name);
				Assert.EndsWith("unchecked", CheckBox(run, "Boss alerts").Name);
				// A tap at (100, 600), outside the settings, closes them.
				run.Tap(100, 600);
				run.WaitFor(() => !run.Shows("btn_create_account"), "the settings closed");
				run.NoErrors();
			}
		}

		[Fact]
		public void BindingTheDeviceToAnAccountFollowsTheRules()
		{
			try
			{
				// Seeds a second account already named "taken", so the name check has a clash to
				// refuse.
				using (GameRun run = LogIn("bind", (s, a) => s.AddAccount("someone", "taken", "0123456789abcdef0123456789abcdef", string.Empty)))
				{
					OpenSettings(run);
					run.Tap("btn_create_account");
					run.WaitFor(() => run.Screen.Count(i => i.Kind == "field") == 3, "the account fields");
					ScreenItem[] fields = run.Screen.Where(i => i.Kind == "field").OrderBy(i => i.Rect.y).ToArray();
					Action<string, string, string> fill = (sName, sPw, sConfirm) =>
					{
						// Twelve backspaces before each entry clear what the last attempt left in
						// the field; no value typed here is longer.
						string sErase = new string('\b', 12);
						TapItem(run, fields[0]);
						run.Type(sErase + sName);
						TapItem(run, fields[1]);
						run.Type(sErase + sPw);
						TapItem(run, fields[2]);
						run.Type(sErase + sConfirm);
						run.Tap("OK");
					};
					// The first four attempts each break one rule on the name or the password. The
					// fifth is refused only because the name is taken, gets a longer wait limit,
					// and leaves the account unbound.
					fill("ab", "secret1", "secret1");
					run.WaitForText("The account name needs 3 to 6 characters.");
					fill("hero_1", "secret1", "secret1");
					run.WaitForText("Use only letters and digits in the account name.");
					fill("hero1", "abc", "abc");
					run.WaitForText("The password needs 6 to 12 characters.");
					fill("hero1", "secret1", "secret2");
					run.WaitForText("The passwords do not match.");
					fill("taken", "secret1", "secret1");
					run.WaitForText("This account name is taken.", 300);
					Assert.Equal(string.Empty, Me(run).msAccount);

					OpenSettings(run);
					run.Tap("btn_create_account");
					run.WaitFor(() => run.Screen.Count(i => i.Kind == "field") == 3, "the account fields");
					fill("hero1", "secret1", "secret1");
					run.WaitForText("Account created.", 300);
					// On success the server holds the name and MD5Pw of the password, and the
					// client has saved the name to PlayerPrefs.
					Assert.Equal("hero1", Me(run).msAccount);
					Assert.Equal(MSceneData.Instance.MD5Pw("secret1"), Me(run).msPWord);
					Assert.Equal("hero1", PlayerPrefs.GetString("Game_Account_Name"));
					run.NoErrors();
				}
			}
			finally
			{
				// Runs even when an assert fails, so later tests in this process log in by device
				// id.
				NoSavedAccount();
			}
		}

		[Fact]
		public void LogOutGoesBackToTheLoginScene()
		{
			NoSavedAccount();
			using (GameRun run = new GameRun("logout"))
			{
				// The device id "elsewhere" is not the run's, so Start would not find this
				// account; the test logs in by name and password through the two fields behind the
				// Account button.
				Account account = run.Server.AddAccount("elsewhere", "hero1", MSceneData.Instance.MD5Pw("secret1"), "Hero");
				account.mInfo.nTutorialState = 0xFFFFFFFF;
				run.Tap("Account");
				run.WaitFor(() => run.Screen.Count(i => i.Kind == "field") == 2, "the account login");
				ScreenItem[] fields = run.Screen.Where(i => i.Kind == "field").OrderBy(i => i.Rect.y).ToArray();
				TapItem(run, fields[0]);
				run.Type("hero1");
				TapItem(run, fields[1]);
				run.Type("secret1");
				run.Tap("OK");
				run.WaitForScene(MainScene);
				run.WaitFor(() => run.Screen.Any(i => i.Name == "GUI_MainMenu/func_panel_bg" && i.Rect.x == 840) && !Waiting(), "the main screen");
				OpenSettings(run);
				// Logout returns to the login scene and clears both the in-memory account id and
				// the saved name.
				run.Tap("btn_logout");
				run.WaitForScene((int)MGameDefines.MSceneIDs.LoginScene);
				run.WaitForText("Start");
				Assert.Equal(string.Empty, MSceneData.Instance.msAccountId);
				Assert.Equal(string.Empty, PlayerPrefs.GetString("Game_Account_Name"));
				run.NoErrors();
			}
		}

		[Fact]
		public void BackToMainBringsTheNewCounts()
		{
			using (GameRun run = LogIn("back-main"))
			{
				// The brief's count starts at 0. A third card added on the server while in the
				// season scene shows up only in the brief that comes with the return to main.
				Assert.Equal(0u, MSceneData.Instance.mAccountBrief.AccomplishmentCnt);
				run.Tap("GUI_MainMenu/btn_pk");
				run.WaitForScene((int)MGameDefines.MSceneIDs.BattleSeason);
				// The account is changed under the server's mLock while the client is connected.
				lock (run.Server.mLock)
				{
					Me(run).mlCards.Add(run.Server.NewCard(10003));
				}
				run.Tap("GUI_MainMenu/btn_back");
				WaitForMain(run);
				Assert.Equal(1u, MSceneData.Instance.mAccountBrief.AccomplishmentCnt);
				run.NoErrors();
			}
		}

		[Fact]
		public void DailyRewardRowStartsOverAfterAMissedDay()
		{
			using (GameRun run = LogIn("daily-missed", (s, a) =>
			{
				// A reward two days back breaks the run: day 5 starts over at day 1, whose 200
				// gold gives 1200, and no earlier day shows as taken.
				a.mtDailyReward = DateTime.Today.AddDays(-2);
				a.mnDailyRewardDay = 5;
			}))
			{
				run.WaitForText("daily_reward_item_bg");
				Assert.Equal(1u, Me(run).mnDailyRewardDay);
				Assert.Equal(1200, Me(run).mInfo.nGMoney);
				Assert.False(run.Shows("daliy_reward_icon_geted"));
				run.NoErrors();
			}
		}

		static void WaitForMain(GameRun run)
		{
			run.WaitForScene(MainScene);
			run.WaitFor(() => run.Screen.Any(i => i.Name == "GUI_MainMenu/func_panel_bg" && i.Rect.x == 840) && !Waiting(), "the main screen");
		}

		static void BackToMain(GameRun run, int nScene)
		{
			// Waits for the other scene first, so the btn_back tapped is that scene's.
			run.WaitForScene(nScene);
			run.Tap("GUI_MainMenu/btn_back");
			WaitForMain(run);
		}

		// The banner shows one status drawn at random among those the account allows; going out and back to the main
		// scene draws again.
		static void ShowBanner(GameRun run, string sBanner)
		{
			// Each miss goes out to card operations and back again; after 60 tries without the
			// banner the assert fails.
			for (int n = 0; !run.Shows("GUI_MainMenu02/" + sBanner); n++)
			{
				Assert.True(n < 60, "no " + sBanner + " drawn");
				run.Tap("GUI_MainMenu/btn_formation");
				BackToMain(run, (int)MGameDefines.MSceneIDs.CardOperation);
			}
		}

		[Fact]
		public void NextQuestBannerLeadsWhereItsStatusSays()
		{
			using (GameRun run = LogIn("next-quest", (s, a) =>
			{
				// Seeded so that each banner checked below can be drawn.
				a.mInfo.nHealth = 1;
				s.GiveItem(a, 1, 1);
				s.GiveItem(a, 10001, 1);
				var card = s.NewCard(10002);
				card.nExpAll = 450;
				a.mlCards.Add(card);
			}))
			{
				ShowBanner(run, "banner_heal");
				run.Tap("banner_heal");
				run.WaitForText("btn_item_buy");
				run.Tap("Cancel");
				run.WaitFor(() => !run.Shows("btn_item_buy"), "the box closed");

				ShowBanner(run, "banner_getcard");
				run.Tap("banner_getcard");
				BackToMain(run, (int)MGameDefines.MSceneIDs.ActionQuestMap);

				ShowBanner(run, "banner_enhance");
				run.Tap("banner_enhance");
				run.WaitForScene((int)MGameDefines.MSceneIDs.CardOperation);
				run.WaitForText("GUI_MainMenu/btn_lvup");
				run.Tap("GUI_MainMenu/btn_back");
				run.WaitFor(() => run.Screen.Any(i => i.Name == "GUI_MainMenu/func_panel_bg" && i.Rect.x == 840), "the card operations");
				BackToMain(run, (int)MGameDefines.MSceneIDs.CardOperation);

				ShowBanner(run, "banner_seasonbattle");
				run.Tap("banner_seasonbattle");
				BackToMain(run, (int)MGameDefines.MSceneIDs.BattleSeason);

				// The friend list is the social module's answer; the request has to reach the server.
				ShowBanner(run, "banner_makefriend");
				// Console output goes to a synchronized StringWriter so the client's request log
				// can be read, whichever thread writes it. Either the social scene opening or a
				// "request" line with Protocol_SocialFriendReq's number ends the wait, and the
				// console is restored even on failure.
				TextWriter console = Console.Out;
				StringWriter log = new StringWriter();
				Console.SetOut(TextWriter.Synchronized(log));
				try
				{
					run.Tap("banner_makefriend");
					run.WaitFor(() => run.Scene == (int)MGameDefines.MSceneIDs.SocialOperation ||
						log.ToString().Contains("request " + (uint)CSNetLogic.Protocol_MigrationProxy.Protocol_SocialFriendReq), "the friend list asked for");
				}
				finally
				{
					Console.SetOut(console);
				}
				run.NoErrors();
			}
		}

		// What the other modules change on the account comes to the main scene as pushes.
		[Fact]
		public void ServerPushesReachTheMainScreen()
		{
			using (GameRun run = LogIn("pushes", (s, a) => a.mInfo.nHealth = 3))
			{
				long nSrl;
				// All four grants are made under the lock. 150 exp takes the account to level 3
				// with health shown full at 24/24 and gold 1000 + 250 = 1250, and the client's own
				// inventory and card list hold the pushed item count and card serial.
				lock (run.Server.mLock)
				{
					run.Server.GiveGMoney(Me(run), 250);
					run.Server.GiveItem(Me(run), 1, 2);
					nSrl = run.Server.GiveCard(Me(run), 10005).nCardSrl;
					run.Server.GiveExp(Me(run), 150);
				}
				run.WaitForText("level_up_bg");
				run.WaitFor(() => ShowsText(run, "1250") && ShowsText(run, "24/24"), "the gold and the health of level 3");
				Assert.NotNull(Item(run, i => i.Name == "3" && i.Rect.y < 60 && i.Rect.x < 40));
				Assert.Equal(3u, MSceneData.Instance.GetInvenItemCount(1));
				Assert.True(MSceneData.Instance.mDictCardInventory.ContainsKey(nSrl));
				run.NoErrors();
			}
		}
	}
}
