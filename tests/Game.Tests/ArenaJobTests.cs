/*
 * Drives the battle array screens through the player. Each test seeds a rival whose first base is
 * guarded by card 10003 and a hero account with its tutorials done. It logs in and goes through PK
 * and Conquest, then taps by name or at offsets from a base row. Server state is read through
 * State under the server's lock. The checks compare what the screen lists with the server's
 * BattleArrayState, gold, items and logs. Helpers wait for sliding panels to stop, tap through
 * hint talks and fights, and wait for a rival's map after a search, revenge or visit.
 */
extern alias server;
using System;
using System.Linq;
using UnityPlayer;
using Xunit;
using Account = server::GameServer.Account;
using BABase = server::GameServer.BABase;
using BattleArrayState = server::GameServer.BattleArrayState;
using CardInfo = server::CSNetBase.CardInfo;
using ItemInfo = server::CSNetBase.ItemInfo;
using Server = server::GameServer.Server;

namespace Game.Tests
{
	// The battle array: a character with the tutorials done (and a rival, "Rival", whose first
	// base a Footman guards, as the server's own players' are), logged in from scene 0, then the main menu's PK button
	// and the season screen's Conquest. The search finds one of the other characters.
	public class ArenaJobTests
	{
		private static GameRun Arena(string sDevice, Action<Server, Account, Account> seed = null)
		{
			GameRun run = new GameRun(sDevice);
			// The rival is created before the hero, so it has a lower ASN; the search test shields
			// base 2 of every account below the hero's ASN.
			Account rival = run.Server.AddAccount(sDevice + "-rival", "", "", "Rival");
			BattleArrayState rivalState = run.Server.BattleArray(rival);
			CardInfo guard = run.Server.NewCard(10003);
			rivalState.mlCards.Add(guard);
			// A formation slot holds the card's serial, not its id; the guard put here is what
			// later shows as Card_Icon01/i10003 and as Footman in a replay.
			rivalState.mlBases[0].mlFormation[0] = guard.nCardSrl;
			Account account = run.Server.AddAccount(sDevice, "", "", "Hero");
			account.mInfo.nTutorialState = uint.MaxValue;
			if (seed != null)
			{
				// The seed gets the server and both accounts after they exist and before login, so
				// the first map the client loads already holds the seeded state.
				seed(run.Server, account, rival);
			}
			run.Tap("Start");
			run.WaitForScene((int)MGameDefines.MSceneIDs.CardMainScene);
			run.Tap("btn_pk");
			run.WaitForScene((int)MGameDefines.MSceneIDs.BattleSeason);
			run.Tap("Conquest");
			run.WaitForScene((int)MGameDefines.MSceneIDs.BattleArrayScene);
			run.WaitForText("ba_base_1");
			return run;
		}

		private static BattleArrayState State(GameRun run, Account account)
		{
			// Reads under run.Server.mLock, the same lock the action-map tests take to write
			// server state, so a read never runs at the same time as such a change.
			lock (run.Server.mLock)
			{
				return run.Server.BattleArray(account);
			}
		}

		// What shows the part once it has stopped moving (the panels slide in).
		private static ScreenItem Still(GameRun run, string sPart)
		{
			// x starts at -1 and the part is at rest once two polls find it at the same x. The
			// item is then looked up again rather than kept from the last poll.
			float x = -1;
			run.WaitFor(() =>
			{
				ScreenItem item = run.Find(sPart);
				bool bStill = item != null && item.Rect.x == x;
				x = item != null ? item.Rect.x : -1;
				return bStill;
			}, "'" + sPart + "' at rest");
			return run.Find(sPart);
		}

		private static void TapStill(GameRun run, string sPart)
		{
			ScreenItem item = Still(run, sPart);
			// Taps the centre of the item found at rest, not the part's name, so the point tapped
			// is where the part stopped.
			run.Tap(item.CenterX, item.CenterY);
		}

		// The account's own map with its panel of buttons in place.
		private static void WaitForMyMap(GameRun run)
		{
			// The map counts as back only when the Search button's x is below 960, the rival
			// banner has gone and base 1 shows; the wait limit is raised to 600.
			run.WaitFor(() => run.Screen.Any(i => i.Name == "Search" && i.Rect.x < 960) && !run.Shows("ba_rival_name_bg") &&
				run.Shows("ba_base_1"), "my own map", 600);
		}

		private static bool ShowsText(GameRun run, string sText)
		{
			// Compares whole item names, for short texts such as "7", "20" or "1000" that the
			// score and gold checks must match exactly.
			return run.Screen.Any(i => i.Name == sText);
		}

		// Taps the talk of a hint until it has gone, and the half second after which the tutorial takes input again.
		internal static void ReadHint(GameRun run, string sTalk)
		{
			run.WaitForText(sTalk);
			// Each poll taps the talk background while the hint text still shows and reports
			// false, so the wait ends on the first poll that finds it gone.
			run.WaitFor(() =>
			{
				if (run.Shows(sTalk))
				{
					run.Tap("talk_content_bg");
					return false;
				}
				return true;
			}, "the hint read");
			run.Frames(20);
		}

		// Taps on through the fight until its result panel shows.
		private static void Fight(GameRun run, string sTitle)
		{
			// Each poll taps the process_ item while the result title is missing, which steps the
			// fight on; the limit is raised to 3000 for long fights.
			run.WaitFor(() =>
			{
				ScreenItem process = run.Find("process_");
				if (process != null && !run.Shows(sTitle))
				{
					run.Tap(process.CenterX, process.CenterY);
				}
				return run.Shows(sTitle);
			}, "the fight's end", 3000);
		}

		// The search (or revenge, or visit) effect runs for seconds before the rival's map shows.
		private static void WaitForRival(GameRun run, string sName)
		{
			run.WaitFor(() => run.Shows("ba_rival_name_bg") && run.Shows(sName), sName + "'s bases", 600);
		}

		// The rival that the search found, once its map shows.
		private static Account Found(GameRun run, Account account)
		{
			// An mnRivalASN of 0 means no rival yet. Once the server stores one, its account is
			// looked up by that ASN and the test waits for the map that shows its name.
			run.WaitFor(() => State(run, account).mnRivalASN != 0, "a rival found");
			Account rival = run.Server.FindByASN(State(run, account).mnRivalASN);
			WaitForRival(run, rival.mInfo.sCharName);
			return rival;
		}

		[Fact]
		public void FirstEntryHintsLeadFromABaseToItsGoldTheFormationAndARival()
		{
			using (GameRun run = Arena("ba-first", (server, account, rival) =>
			{
				// Clears only the four battle-array tutorial bits, so these hints run while every
				// other tutorial stays done.
				account.mInfo.nTutorialState = uint.MaxValue & ~(uint)(ENetTutorialStep.ENetTutorial_FirstEnterBA |
					ENetTutorialStep.ENetTutorial_FirstBAGetProp | ENetTutorialStep.ENetTutorial_FirstBAFormation |
					ENetTutorialStep.ENetTutorial_FirstBAAttack);
				account.mInfo.nExpAll = 2250;
				// 100 gold waiting on base 1: collecting it takes the hero from 1000 to the 1100
				// asserted below.
				server.BattleArray(account).mlBases[0].mnReady = 100;
			}))
			{
				Account account = run.Server.FindByDevice("ba-first");
				Assert.True(State(run, account).mbEntered);
				ReadHint(run, "Tap your base to collect what it made.");
				run.Tap("ba_base_1");
				run.WaitForText("tutorial_click");
				run.Tap("Collect");
				run.WaitForText("Set up the team that guards your base.");
				run.WaitForText("1100");
				Assert.Equal(1100, account.mInfo.nGMoney);
				Assert.True(MSceneData.Instance.IsTutorialDone(ENetTutorialStep.ENetTutorial_FirstEnterBA));
				Assert.True(MSceneData.Instance.IsTutorialDone(ENetTutorialStep.ENetTutorial_FirstBAGetProp));
				ReadHint(run, "Set up the team that guards your base.");
				run.Tap("Formation");
				ReadHint(run, "Tap a slot to place a card.");
				ScreenItem row = Still(run, "ba_base_1");
				// The first formation slot is tapped at (175, 75) from the base row's top-left,
				// read once the row has stopped sliding; the formation test taps the same offset.
				run.Tap(row.Rect.x + 175, row.Rect.y + 75);
				run.WaitForText("btn_formation_add");
				Assert.True(MSceneData.Instance.IsTutorialDone(ENetTutorialStep.ENetTutorial_FirstBAFormation));
				// A tap at (60, 600), the point the other tests also use to close an open list,
				// followed by Back to return to the map.
				run.Tap(60, 600);
				run.Tap("Back");
				ReadHint(run, "Search for a rival base to attack.");
				run.Tap("Search");
				Found(run, account);
				ReadHint(run, "Attack the rival base!");
				run.WaitFor(() => MSceneData.Instance.IsTutorialDone(ENetTutorialStep.ENetTutorial_FirstBAAttack), "the last hint done");
				run.NoErrors();
			}
		}

		[Fact]
		public void MapShowsEachOpenBaseWithItsGoldShieldAndNewDefence()
		{
			using (GameRun run = Arena("ba-map", (server, account, rival) =>
			{
				// With this much experience the map shows three base sprites. The rival's attack
				// on base 1 is logged for the defence icon, and a two-hour shield is set after the
				// attack.
				account.mInfo.nExpAll = 5250;
				BattleArrayState state = server.BattleArray(account);
				state.mlBases[0].mnReady = 300;
				server.BattleArrayAttack(rival, account, state.mlBases[0]);
				state.mlBases[0].mtShieldEnd = DateTime.UtcNow.AddHours(2);
			}))
			{
				Assert.Equal(3, run.Screen.Count(i => i.Name.StartsWith("GUI_MainMenu_New/ba_base_")));
				Assert.True(run.Shows("ba_shield_icon"));
				Assert.True(run.Shows("ba_defense_icon"));
				Assert.True(ShowsText(run, "x 250"));
				Assert.True(ShowsText(run, "x 80"));
				Assert.True(ShowsText(run, "x 150"));
				run.Tap("ba_base_1");
				// Two hours were set a few seconds earlier, so the remaining time shows as 1 h 59
				// min.
				run.WaitForText("Shield: 1 h 59 min");
				Assert.True(run.Shows("Producing 100"));
				run.NoErrors();
			}
		}

		[Fact]
		public void FormationEditPutsACardOnGuardAndTakesItOff()
		{
			// Adds a knight (10004) to the hero's cards; card 10001, which sits in a team, is
			// refused as a guard.
			using (GameRun run = Arena("ba-formation", (server, account, rival) => account.mlCards.Add(server.NewCard(10004))))
			{
				Account account = run.Server.FindByDevice("ba-formation");
				CardInfo knight = account.mlCards.Find(c => c.nCardID == 10004);
				BABase b = State(run, account).mlBases[0];
				run.Tap("Formation");
				ScreenItem row = Still(run, "ba_base_1");
				run.Tap(row.Rect.x + 175, row.Rect.y + 75);
				run.Tap("btn_formation_add");
				Still(run, "status_board_bg");
				TapStill(run, "Card_Hero01/h10001");
				run.WaitForText("A card in a team cannot guard a base.");
				TapStill(run, "Card_Hero01/h10004");
				run.WaitForText("Card_Icon01/i10004");
				// A placed card's serial goes into slot 0. The card leaves the account's own cards
				// for the battle array state's cards; removing it sets the slot back to 0 and
				// gives the card back.
				Assert.Equal(knight.nCardSrl, b.mlFormation[0]);
				Assert.Null(account.GetCard(knight.nCardSrl));
				Assert.Contains(knight, State(run, account).mlCards);
				row = Still(run, "ba_base_1");
				run.Tap(row.Rect.x + 175, row.Rect.y + 75);
				run.Tap("Remove");
				run.WaitFor(() => !run.Shows("Card_Icon01/i10004"), "the slot emptied");
				Assert.Equal(0, b.mlFormation[0]);
				Assert.NotNull(account.GetCard(knight.nCardSrl));

				// The shop opened over the editor and closed again brings the editor back.
				run.Tap("vip_tag_bg");
				run.WaitForText("Recharge");
				TapStill(run, "Back");
				run.WaitFor(() => !run.Shows("Recharge"), "the shop closed");
				// An x of 195 for base 1's row shows the editor came back in its resting place
				// after the shop closed.
				Assert.Equal(195, Still(run, "ba_base_1").Rect.x);
				run.Tap("Back");
				WaitForMyMap(run);
				run.NoErrors();
			}
		}

		[Fact]
		public void CollectTakesTheGoldTheBaseHasStored()
		{
			// 300 gold waiting: collecting gives 1000 + 300 = 1300, and the server's ready count
			// drops to 0 while the base's label changes to x 100.
			using (GameRun run = Arena("ba-collect", (server, account, rival) => server.BattleArray(account).mlBases[0].mnReady = 300))
			{
				Account account = run.Server.FindByDevice("ba-collect");
				run.Tap("ba_base_1");
				run.WaitForText("x 300");
				run.Tap("Collect");
				run.WaitForText("1300");
				run.WaitForText("x 100");
				Assert.Equal(1300, account.mInfo.nGMoney);
				Assert.Equal(0u, State(run, account).mlBases[0].mnReady);
				run.NoErrors();
			}
		}

		[Fact]
		public void ShieldItemFromTheBagShieldsTheBase()
		{
			// Two shield items (id 30001, serial 9001). Using one leaves one and shields base 1
			// for 8 hours; up to a minute may already have passed when the time is read.
			using (GameRun run = Arena("ba-shield", (server, account, rival) =>
				account.mlItems.Add(new ItemInfo { nItemSrl = 9001, nItemID = 30001, nItemCount = 2 })))
			{
				Account account = run.Server.FindByDevice("ba-shield");
				run.Tap("ba_base_1");
				run.Tap("Shield");
				run.WaitForText("Protects a base from attacks for 8 hours.");
				TapStill(run, "btn_use");
				run.WaitForText("ba_shield_icon");
				Assert.Equal(1u, account.mlItems.Find(i => i.nItemID == 30001).nItemCount);
				Assert.InRange(Server.ShieldTimeLeft(State(run, account).mlBases[0], DateTime.UtcNow), 8u * 3600 - 60, 8u * 3600);
				run.Tap("ba_base_1");
				run.WaitForText("Shield: 7 h 59 min");
				run.NoErrors();
			}
		}

		// Without a shield item the game opens the cash shop; nothing is given.
		[Fact]
		public void ShieldWithoutAnItemGoesToTheCashShop()
		{
			// No shield item and no cash: the shield button opens the shop, and the base, cash and
			// items stay unchanged.
			using (GameRun run = Arena("ba-noshield"))
			{
				Account account = run.Server.FindByDevice("ba-noshield");
				run.Tap("ba_base_1");
				run.Tap("Shield");
				run.WaitForText("Recharge");
				Assert.False(run.Shows("Protects a base from attacks for 8 hours."));
				Assert.Equal(0u, Server.ShieldTimeLeft(State(run, account).mlBases[0], DateTime.UtcNow));
				Assert.Equal(0, account.mInfo.nCash);
				Assert.DoesNotContain(account.mlItems, i => i.nItemID == Server.BAShieldItemId);
			}
		}

		[Fact]
		public void SearchPaysForARivalWhoseShieldedBaseCannotBeAttacked()
		{
			using (GameRun run = Arena("ba-search", (server, account, rival) =>
			{
				// Shields base 2 of every account whose ASN is below the hero's, so base 2 is
				// shielded whichever rival the search finds.
				for (uint n = 1; n < account.ASN; n++)
				{
					server.BattleArray(server.FindByASN(n)).mlBases[1].mtShieldEnd = DateTime.UtcNow.AddHours(1);
				}
			}))
			{
				Account account = run.Server.FindByDevice("ba-search");
				run.Tap("Search");
				// A search costs 100 gold: 1000 becomes 900.
				run.WaitForText("900");
				Assert.Equal(900, account.mInfo.nGMoney);
				Found(run, account);
				Assert.True(run.Shows("Next"));
				run.Tap("ba_base_2");
				run.WaitForText("That base has a shield.");
				Assert.False(run.Shows("Fight"));
				run.NoErrors();
			}
		}

		[Fact]
		public void SearchWithoutEnoughGoldIsRefused()
		{
			// 50 gold is below the 100 a search costs; the 60 frames give a rival map time to
			// appear, so its absence means the search was refused.
			using (GameRun run = Arena("ba-poor", (server, account, rival) => account.mInfo.nGMoney = 50))
			{
				Account account = run.Server.FindByDevice("ba-poor");
				run.Tap("Search");
				run.WaitForText("Not enough gold to search.");
				run.Frames(60);
				Assert.False(run.Shows("ba_rival_name_bg"));
				Assert.Equal(50, account.mInfo.nGMoney);
				Assert.Equal(0u, State(run, account).mnRivalASN);
				run.NoErrors();
			}
		}

		[Fact]
		public void AttackWinsHalfTheBasesGoldAndScoreThenEnds()
		{
			using (GameRun run = Arena("ba-attack"))
			{
				Account account = run.Server.FindByDevice("ba-attack");
				run.Tap("Search");
				Account rival = Found(run, account);
				// The rival's base 1 gets 200 ready after it is found. The win takes half, leaving
				// the rival 100, and brings the hero from 900 after the search back to 1000; the
				// score becomes 20.
				State(run, rival).mlBases[0].mnReady = 200;
				run.Tap("ba_base_1");
				run.WaitForText("Attack " + rival.mInfo.sCharName + " at the Dragon Base!");
				TapStill(run, "Fight");
				Fight(run, "ba_txt_battle_result");
				Assert.True(run.Shows("GUI_CardBattle/txt_win"));
				Assert.True(run.Shows("Card_Icon01/i10003"));
				Assert.Equal(20u, State(run, account).mnScore);
				Assert.Equal(1u, State(run, rival).mnTotalLose);
				Assert.Equal(100u, State(run, rival).mlBases[0].mnReady);
				TapStill(run, "ba_txt_battle_result");
				WaitForMyMap(run);
				run.WaitFor(() => ShowsText(run, "20") && ShowsText(run, "1000"), "the new score and gold");
				Assert.Equal(1000, account.mInfo.nGMoney);
				Assert.Equal(0u, State(run, account).mnRivalASN);
				run.NoErrors();
			}
		}

		[Fact]
		public void LogsListTheAttacksOnABaseAndMyOwnAttacks()
		{
			using (GameRun run = Arena("ba-logs", (server, account, rival) =>
			{
				BattleArrayState state = server.BattleArray(account);
				state.mlBases[0].mnReady = 300;
				// Two logs: the rival's attack on the hero's base 1, which held 300 (shown as -
				// 150), and the hero's own attack on the rival's base 2.
				server.BattleArrayAttack(rival, account, state.mlBases[0]);
				server.BattleArrayAttack(account, rival, server.BattleArray(rival).mlBases[1]);
			}))
			{
				Account account = run.Server.FindByDevice("ba-logs");
				run.Tap("ba_base_1");
				run.Tap("Defense Log");
				run.WaitForText("Defence lost");
				Assert.True(run.Shows("ba_txt_deflog"));
				Assert.True(run.Shows("Rival"));
				Assert.True(run.Shows("- 150"));
				Assert.True(run.Shows("Revenge"));
				// Opening the defence log marks every log in which the hero defended as viewed;
				// Revenge is offered there but not in the attack log.
				Assert.True(run.Server.BattleArrayLogs(account).TrueForAll(l => l.mnDefASN != account.ASN || l.mbViewed));
				run.Tap(60, 600);
				run.WaitFor(() => !run.Shows("Defence lost"), "the defence log closed");
				run.Tap("Attacks");
				run.WaitForText("Attack won");
				Assert.True(run.Shows("ba_txt_atklog"));
				Assert.False(run.Shows("Revenge"));
				run.NoErrors();
			}
		}

		[Fact]
		public void ReplayPlaysALoggedFightAgain()
		{
			// One logged attack by the hero. The replay must leave the score at the 20 from that
			// attack and add no second log.
			using (GameRun run = Arena("ba-replay", (server, account, rival) =>
				server.BattleArrayAttack(account, rival, server.BattleArray(rival).mlBases[0])))
			{
				Account account = run.Server.FindByDevice("ba-replay");
				run.Tap("Attacks");
				TapStill(run, "Replay");
				run.WaitForText("fight_status_bg");
				Assert.True(run.Shows("Footman"));
				Fight(run, "ba_txt_replay");
				Assert.True(run.Shows("GUI_CardBattle/txt_win"));
				TapStill(run, "ba_txt_replay");
				WaitForMyMap(run);
				Assert.Equal(20u, State(run, account).mnScore);
				Assert.Single(run.Server.BattleArrayLogs(account));
				run.NoErrors();
			}
		}

		[Fact]
		public void RevengeAsksThenRemovesTheShieldAndFindsTheAttacker()
		{
			using (GameRun run = Arena("ba-revenge", (server, account, rival) =>
			{
				BattleArrayState state = server.BattleArray(account);
				server.BattleArrayAttack(rival, account, state.mlBases[0]);
				state.mlBases[0].mtShieldEnd = DateTime.UtcNow.AddHours(1);
			}))
			{
				Account account = run.Server.FindByDevice("ba-revenge");
				Account rival = run.Server.FindByDevice("ba-revenge-rival");
				BABase b = State(run, account).mlBases[0];
				run.Tap("ba_base_1");
				run.Tap("Defense Log");
				TapStill(run, "Revenge");
				run.WaitForText("Taking revenge removes your shield.");
				// Answering No keeps the shield; answering Yes removes it and sets the attacker as
				// the rival without a search, so no Next shows and the gold stays at 1000.
				run.Tap("No");
				run.WaitFor(() => !run.Shows("Taking revenge"), "the box closed");
				Assert.True(Server.ShieldTimeLeft(b, DateTime.UtcNow) > 0);
				run.Tap("ba_base_1");
				run.Tap("Defense Log");
				TapStill(run, "Revenge");
				run.Tap("Yes");
				WaitForRival(run, "Rival");
				Assert.False(run.Shows("Next"));
				Assert.Equal(0u, Server.ShieldTimeLeft(b, DateTime.UtcNow));
				Assert.Equal(rival.ASN, State(run, account).mnRivalASN);
				Assert.Equal(1000, account.mInfo.nGMoney);
				run.Tap("Back");
				WaitForMyMap(run);
				Assert.False(run.Shows("ba_shield_icon"));
				run.NoErrors();
			}
		}

		[Fact]
		public void RankListsThePlayersOfMyScoreBand()
		{
			using (GameRun run = Arena("ba-rank", (server, account, rival) =>
			{
				// Scores 130, 170 and 250. The list shows the band from 100 to 200, so Champ at
				// 250 is left out and Rival at 170 ranks above the hero.
				server.BattleArray(account).mnScore = 130;
				server.BattleArray(rival).mnScore = 170;
				server.BattleArray(rival).mnTotalWin = 7;
				server.BattleArray(server.AddAccount("ba-rank-top", "", "", "Champ")).mnScore = 250;
			}))
			{
				run.Tap("Rank");
				run.WaitForText("Rival");
				Assert.True(ShowsText(run, "100"));
				Assert.True(ShowsText(run, "200"));
				Assert.True(ShowsText(run, "170"));
				Assert.True(ShowsText(run, "7"));
				Assert.True(ShowsText(run, "130"));
				Assert.False(run.Shows("Champ"));
				// Names with y above 68 leave out the hero's name shown near the top of the
				// screen, so the comparison uses the hero's row in the list.
				Assert.True(run.Find("Rival").Rect.y < run.Screen.Last(i => i.Name == "Hero" && i.Rect.y > 68).Rect.y);
				run.NoErrors();
			}
		}

		[Fact]
		public void VisitFromTheRankListShowsAPlayersBasesAndGuards()
		{
			using (GameRun run = Arena("ba-visit"))
			{
				Account account = run.Server.FindByDevice("ba-visit");
				run.Tap("Rank");
				ScreenItem name = Still(run, "Rival");
				// The Info button of Rival's row is the one within 40 pixels of the name
				// vertically.
				ScreenItem info = run.Screen.First(i => i.Name == "Info" && Math.Abs(i.Rect.y - name.Rect.y) < 40);
				run.Tap(info.CenterX, info.CenterY);
				WaitForRival(run, "Rival");
				Assert.False(run.Shows("Next"));
				TapStill(run, "Formation");
				run.WaitForText("Card_Icon01/i10003");
				run.Tap(60, 600);
				run.WaitFor(() => !run.Shows("Card_Icon01/i10003"), "the guards closed");
				run.Tap("Back");
				WaitForMyMap(run);
				// A visit costs no gold and leaves no rival stored on the server.
				Assert.Equal(1000, account.mInfo.nGMoney);
				Assert.Equal(0u, State(run, account).mnRivalASN);
				run.NoErrors();
			}
		}

		[Fact]
		public void BackLeavesForTheSeasonScreen()
		{
			using (GameRun run = Arena("ba-leave"))
			{
				run.Tap("Back");
				// Back from the hero's own map leaves the battle array for the season screen,
				// which shows the Conquest button again.
				run.WaitForScene((int)MGameDefines.MSceneIDs.BattleSeason);
				run.WaitForText("Conquest");
				run.NoErrors();
			}
		}
	}
}
