/*
 * Drives the season battle screens end to end through GameRun, with server accounts seeded before
 * the login tap. Character and Season build the player, and rivals where needed, then walk from
 * scene 0 to the season scene. The screen helpers find values by position: to the right of a
 * label, under it, or inside an image. Fight plays one fight through to its result panel. Each
 * test checks both what is drawn and the server's state afterwards: the SeasonPlayer record,
 * ticket count, gold and tutorial bits.
 */
extern alias server;
using System;
using System.Globalization;
using System.Linq;
using UnityPlayer;
using Xunit;
using Account = server::GameServer.Account;
using ItemInfo = server::CSNetBase.ItemInfo;
using SeasonPlayer = server::GameServer.SeasonPlayer;

namespace Game.Tests
{
	// The season battle: a character with a PK team and PK tickets (item 10001), logged in from
	// scene 0, then the main menu's PK button; rivals are other characters with a PK team, the server's own players
	// (Aldric, Mirela and Kestin in the Rookie League) when the player is alone.
	public class SeasonJobTests
	{
		/// <summary>
		/// All tutorial bits set; a test clears single bits, as in AllDone &amp; ~FirstEnterPK =
		/// 0xFFFFBFFF, to leave just those steps pending.
		/// </summary>
		private const uint AllDone = uint.MaxValue;
		private const uint FirstEnterPK = 0x4000;
		private const uint FirstEnterBA = 0x8000;
		private const uint FirstPKFormationStart = 0x800;
		private const uint FirstPKFormationEnd = 0x1000;

		/// <summary>
		/// Creates a server account with every tutorial bit set. With no card ids, the PK team is a
		/// copy of the normal formation. Ids of 0 are filtered out, so new uint[] { 0 } skips the
		/// copy, because the array is not empty, and adds no card, which leaves the PK team empty.
		/// </summary>
		private static Account Character(GameRun run, string sDevice, string sName, params uint[] nPKCards)
		{
			Account account = run.Server.AddAccount(sDevice, "", "", sName);
			account.mInfo.nTutorialState = AllDone;
			if (nPKCards.Length == 0)
			{
				account.mInfo.PKFormationCardSrls.AddRange(account.mInfo.FormationCardSrls);
			}
			foreach (uint nCardId in nPKCards.Where(n => n > 0))
			{
				server::CSNetBase.CardInfo card = run.Server.NewCard(nCardId);
				account.mlCards.Add(card);
				account.mInfo.PKFormationCardSrls.Add(card.nCardSrl);
			}
			return account;
		}

		// The player (tutorial state, tickets, PK team of the given cards; none: his first two), alone on the server.
		private static GameRun Season(string sDevice, uint nTutorial, uint nTickets, uint[] nPKCards, out Account account)
		{
			GameRun run = new GameRun(sDevice);
			account = Character(run, sDevice, "Hero", nPKCards);
			// Overwrites the AllDone that Character set, which is why the tutorial value passed in
			// takes effect.
			account.mInfo.nTutorialState = nTutorial;
			// With zero tickets no item 10001 is added at all, so Tickets later reads 0 from a
			// missing item, not from a count of 0.
			if (nTickets > 0)
			{
				account.mlItems.Add(new ItemInfo { nItemSrl = 9001, nItemID = 10001, nItemCount = nTickets });
			}
			run.Tap("Start");
			run.WaitForScene((int)MGameDefines.MSceneIDs.CardMainScene);
			run.Tap("btn_pk");
			run.WaitForScene((int)MGameDefines.MSceneIDs.BattleSeason);
			return run;
		}

		// Waits until what shows the part has stopped moving (the panels slide in).
		private static ScreenItem WaitStill(GameRun run, string sPart)
		{
			// NaN never equals itself, so the first poll, or any poll right after the item goes
			// missing, can never count as still. Two polls in a row must find the same x.
			float x = float.NaN;
			run.WaitFor(() =>
			{
				ScreenItem item = run.Screen.FirstOrDefault(i => i.Name != null && i.Name.Contains(sPart));
				bool bStill = item != null && item.Rect.x == x;
				x = item != null ? item.Rect.x : float.NaN;
				return bStill;
			}, "'" + sPart + "' at rest");
			// The item is looked up again after the wait, because the one from the lambda is local
			// to it.
			return run.Screen.First(i => i.Name != null && i.Name.Contains(sPart));
		}

		private static void TapStill(GameRun run, string sPart)
		{
			ScreenItem item = WaitStill(run, sPart);
			run.Tap(item.CenterX, item.CenterY);
		}

		// The text drawn to the right of a label on the same line (the result panels' values).
		private static string ValueOf(GameRun run, string sLabel)
		{
			ScreenItem label = run.Screen.Last(i => i.Name == sLabel);
			// Only text whose left edge is past the label's right edge and whose centre is within
			// 8 px vertically counts, and the nearest by x wins. Null means no such text.
			ScreenItem value = run.Screen.Where(i => i.Kind == "text" && i.Rect.x > label.Rect.x + label.Rect.width &&
				Math.Abs(i.CenterY - label.CenterY) < 8).OrderBy(i => i.Rect.x).FirstOrDefault();
			return value != null ? value.Name : null;
		}

		// The text drawn under a label (the season top's score and rank).
		private static string ValueUnder(GameRun run, string sLabel)
		{
			ScreenItem label = run.Screen.Last(i => i.Name == sLabel);
			// Picks text whose top is below the label's top and whose centre is within 20 px
			// horizontally, nearest first.
			ScreenItem value = run.Screen.Where(i => i.Kind == "text" && i.Rect.y > label.Rect.y &&
				Math.Abs(i.CenterX - label.CenterX) < 20).OrderBy(i => i.Rect.y).FirstOrDefault();
			return value != null ? value.Name : null;
		}

		private static bool Inside(ScreenItem item, ScreenItem area)
		{
			return area.Rect.Contains(new UnityEngine.Vector2(item.CenterX, item.CenterY));
		}

		// The text drawn on an image (the reward icons' counts).
		private static string ValueOn(GameRun run, string sImage)
		{
			ScreenItem image = run.Screen.Last(i => i.Name == sImage);
			// The last text drawn whose centre falls inside the image counts; Last on the image
			// fails if the image is not shown.
			ScreenItem value = run.Screen.LastOrDefault(i => i.Kind == "text" && Inside(i, image));
			return value != null ? value.Name : null;
		}

		// The tutorial's pointer stands over the target.
		private static bool PointsAt(GameRun run, ScreenItem target)
		{
			ScreenItem pointer = run.Find("GUI_MainMenu/tutorial_click");
			// The pointer's centre must fall within the target's width, and its vertical span must
			// overlap the target's span extended 10 px upward.
			return pointer != null && pointer.CenterX >= target.Rect.x && pointer.CenterX <= target.Rect.x + target.Rect.width &&
				pointer.Rect.y + pointer.Rect.height >= target.Rect.y - 10 && pointer.Rect.y <= target.Rect.y + target.Rect.height;
		}

		private static uint Tickets(Account account)
		{
			ItemInfo item = account.mlItems.Find(i => i.nItemID == 10001);
			return item == null ? 0 : item.nItemCount;
		}

		// Taps the first rival's Fight, then taps through the replay until the fight's result panel shows.
		private static void Fight(GameRun run)
		{
			TapStill(run, "btn_fight");
			run.WaitFor(() => run.Shows("txt_begin"), "the fight to start");
			// Up to 200 taps, 10 frames apart, skip through the replay; the WaitForText that
			// follows fails with a message if the panel never came.
			for (int i = 0; i < 200 && !run.Shows("Tap to continue"); i++)
			{
				run.Tap(480, 300);
				run.Frames(10);
			}
			run.WaitForText("Tap to continue");
			// 405 is the x at which the test expects the sliding result panel to stop, so values
			// are read only once it is in place.
			run.WaitFor(() => run.Find("Tap to continue").Rect.x == 405, "the result panel at rest");
		}

		[Fact]
		public void FirstMatchOfThreeFightsIsReplayedScoredAndRewarded()
		{
			Account account;
			// Three cards, two tickets, and only the first-visit PK hint pending.
			using (GameRun run = Season("pk-match", AllDone & ~FirstEnterPK, 2, new uint[] { 10008, 10008, 10008 },
				out account))
			{
				ScreenItem btn1v1 = run.Find("btn_season_1v1");
				Assert.True(run.Shows("Conquest"));
				ScreenItem alarm = run.Screen.First(i => i.Name == "GUI_MainMenu/func_alarm" && Inside(i, btn1v1));
				// The badge on the 1v1 button shows the ticket count, 2.
				Assert.Contains(run.Screen, i => i.Name == "2" && Inside(i, alarm));

				run.Tap("btn_season_1v1");
				run.WaitForText("Pick a group to join the season battle.");
				DateTime tNow = DateTime.UtcNow;
				Assert.True(run.Shows(tNow.ToString("MMMM", CultureInfo.InvariantCulture) + " Season"));
				// The season range spans the whole current month, e.g. "4/1 - 4/30" in April, with
				// the end day taken from DaysInMonth.
				Assert.True(run.Shows(tNow.Month + "/1 - " + tNow.Month + "/" + DateTime.DaysInMonth(tNow.Year, tNow.Month)));
				Assert.Equal("2", ValueOf(run, "GUI_ItemIcon/item_pkticket"));
				run.Tap(480, 560);
				run.WaitForText("GUI_MainMenu/tutorial_click");
				Assert.True(PointsAt(run, run.Screen.First(i => i.Name == "GUI_MainMenu/btn_enter")));
				TapStill(run, "btn_enter");
				run.WaitForText("Choose a rival and fight!");
				Assert.True(run.Shows("Aldric") && run.Shows("Mirela") && run.Shows("Kestin"));
				// Entering takes one ticket (2 → 1) and puts the player in a match before any
				// fight.
				Assert.Equal(1u, Tickets(account));
				Assert.True(run.Server.SeasonOf(account).InMatch);
				run.Tap(480, 560);
				run.WaitFor(() => !run.Shows("Choose a rival"), "the hint to end");
				run.Frames(30);

				Fight(run);
				Assert.True(run.Shows("GUI_CardBattle/txt_win"));
				Assert.Equal("1", ValueOf(run, "Win"));
				Assert.Equal("2", ValueOf(run, "Fights left"));
				run.Tap(480, 300);
				run.WaitForText("Rivals");
				// Each fight uses up one rival, so two Fight buttons are left after the first.
				Assert.Equal(2, run.Screen.Count(i => i.Name == "GUI_MainMenu/btn_fight"));
				Fight(run);
				Assert.Equal("1", ValueOf(run, "Fights left"));
				run.Tap(480, 300);
				Fight(run);
				Assert.Equal("3", ValueOf(run, "Win"));
				// After three wins: 3 wins, chain x1.1, streak bonus 3 and 30 score earned; the
				// season score asserted next is 33.
				Assert.Equal("x1.1", ValueOf(run, "Chain"));
				Assert.Equal("3", ValueOf(run, "Win streak bonus"));
				Assert.Equal("30", ValueOf(run, "Score earned"));
				run.Tap(480, 300);
				run.WaitForText("Season Result");
				run.WaitFor(() => run.Find("Season Result").Rect.x == 415, "the season result at rest");
				Assert.True(run.Shows("33"));
				Assert.True(run.Shows("GUI_MainMenu/rating_s"));
				Assert.Equal("1", ValueOn(run, "GUI_ItemIcon/item_pkticket"));
				Assert.Equal("200", ValueOn(run, "GUI_ItemIcon/item_gmoney"));
				run.Tap(480, 300);
				run.WaitFor(() => run.Shows("Choose a group") && !run.Shows("Season Result"), "the groups again");
				Assert.Equal("33", ValueUnder(run, "Score"));
				Assert.True(run.Shows("GUI_MainMenu/rating_s"));
				// The asserted totals, 1200 after 200 here and 1050 after 50 in the lost match,
				// both put the starting gold at 1000.
				Assert.True(run.Shows("1200"));
				Assert.Equal("2", ValueOf(run, "GUI_ItemIcon/item_pkticket"));

				SeasonPlayer season = run.Server.SeasonOf(account);
				Assert.Equal(33u, season.mnScore);
				Assert.Equal(1u, season.mnMatchCount);
				Assert.Equal(3u, season.mnWinCount);
				Assert.False(season.InMatch);
				Assert.Equal(1200, account.mInfo.nGMoney);
				// The reward ticket brings the count back to 2, the same as before the match.
				Assert.Equal(2u, Tickets(account));
				run.NoErrors();
			}
		}

		[Fact]
		public void LostMatchBreaksTheChainAndGivesNoTicketBack()
		{
			Account account;
			using (GameRun run = Season("pk-lose", AllDone, 1, new uint[] { 10002 }, out account))
			{
				// A streak of two and a recent last match are set before entering, so the test can
				// show that three losses reset the streak to 0.
				run.Server.SeasonOf(account).mnConsecutiveWon = 2;
				run.Server.SeasonOf(account).mtLastMatch = DateTime.UtcNow.AddHours(-1);
				run.Tap("btn_season_1v1");
				TapStill(run, "btn_enter");
				run.WaitForText("Rivals");
				for (int i = 0; i < 3; i++)
				{
					Fight(run);
					Assert.True(run.Shows("GUI_CardBattle/txt_lose"));
					if (i < 2)
					{
						run.Tap(480, 300);
					}
				}
				Assert.Equal("3", ValueOf(run, "Lose"));
				Assert.Equal("x1.0", ValueOf(run, "Chain"));
				Assert.Equal("0", ValueOf(run, "Score earned"));
				run.Tap(480, 300);
				run.WaitForText("Season Result");
				Assert.True(run.Shows("GUI_MainMenu/rating_c"));
				Assert.Equal("50", ValueOn(run, "GUI_ItemIcon/item_gmoney"));
				// A lost match shows no ticket among its rewards, and the count stays at the 0
				// left after entering.
				Assert.False(run.Shows("GUI_ItemIcon/item_pkticket"));

				SeasonPlayer season = run.Server.SeasonOf(account);
				Assert.Equal(0u, season.mnConsecutiveWon);
				Assert.Equal(0u, season.mnScore);
				Assert.Equal(3u, season.mnLoseCount);
				Assert.Equal(1050, account.mInfo.nGMoney);
				Assert.Equal(0u, Tickets(account));
				run.NoErrors();
			}
		}

		[Fact]
		public void GroupRewardsShowAndLeavingTheRivalsKeepsTheMatch()
		{
			Account account;
			// An empty card list gives a PK team copied from the formation.
			using (GameRun run = Season("pk-leave", AllDone, 2, new uint[0], out account))
			{
				run.Tap("btn_season_1v1");
				TapStill(run, "btn_reward");
				run.WaitForText("Tap to close");
				Assert.True(run.Shows("1 - 1") && run.Shows("2 - 10") && run.Shows("11 - 100"));
				Assert.True(run.Shows("Card_Icon01/i10007"));
				run.Tap(480, 300);
				run.WaitFor(() => !run.Shows("Tap to close"), "the reward panel to close");

				TapStill(run, "btn_enter");
				run.WaitForText("Rivals");
				run.Tap("Back");
				run.WaitForText("Leave the season battle?");
				// Answering No keeps the rival list, checked by Aldric still being shown.
				run.Tap("btn_no");
				run.WaitFor(() => !run.Shows("Leave the season"), "the box to close");
				Assert.True(run.Shows("Aldric"));
				run.Tap("Back");
				run.Tap("btn_yes");
				run.WaitFor(() => !run.Shows("Rivals"), "the season to close");
				TapStill(run, "btn_season_1v1");
				// Leaving does not refund the ticket, and the server still holds the match open.
				Assert.Equal(1u, Tickets(account));
				Assert.True(run.Server.SeasonOf(account).InMatch);

				TapStill(run, "btn_enter");
				run.WaitForText("Rivals");
				Assert.True(run.Shows("Aldric") && run.Shows("Kestin"));
				// Entering again resumes the open match without taking a second ticket.
				Assert.Equal(1u, Tickets(account));
				run.NoErrors();
			}
		}

		[Fact]
		public void GroupsAreEnteredOnlyAtTheirLevelAndWithATicket()
		{
			Account account;
			// No tickets means no item at all, while the counter still reads "0".
			using (GameRun run = Season("pk-rules", AllDone, 0, new uint[0], out account))
			{
				run.Tap("btn_season_1v1");
				run.WaitForText("Veteran League");
				Assert.Equal("0", ValueOf(run, "GUI_ItemIcon/item_pkticket"));
				ScreenItem veteran = WaitStill(run, "Veteran League");
				// The Enter button within 40 px of the Veteran League's row is that group's own
				// button.
				ScreenItem enter = run.Screen.Last(i => i.Name == "GUI_MainMenu/btn_enter");
				Assert.True(Math.Abs(enter.CenterY - veteran.CenterY) < 40);
				run.Tap(enter.CenterX, enter.CenterY);
				run.WaitForText("This group is for LV10 - LV19.");
				// TapStill takes the first Enter shown, and with no ticket the group list stays
				// and no match starts.
				TapStill(run, "btn_enter");
				run.WaitForText("You need a PK Ticket.");
				Assert.True(run.Shows("Choose a group"));
				Assert.False(run.Server.SeasonOf(account).InMatch);
				run.NoErrors();
			}
		}

		[Fact]
		public void EmptyPkTeamIsTurnedAwayAndBackLeadsToTheMainMenu()
		{
			Account account;
			// Card id 0 leaves the PK team empty; see Character.
			using (GameRun run = Season("pk-noteam", AllDone, 1, new uint[] { 0 }, out account))
			{
				run.Tap("btn_season_1v1");
				run.WaitForText("Your PK team has no cards.");
				Assert.False(run.Shows("Choose a group"));
				run.Tap("btn_back");
				run.WaitForScene((int)MGameDefines.MSceneIDs.CardMainScene);
				run.NoErrors();
			}
		}

		[Fact]
		public void FirstVisitHintsAskForATicket()
		{
			Account account;
			// Clears four bits (mask 0xD800), giving 0xFFFF27FF, so the first-visit PK hints and
			// the PK formation steps are pending.
			uint nTutorial = AllDone & ~(FirstEnterPK | FirstEnterBA | FirstPKFormationStart | FirstPKFormationEnd);
			using (GameRun run = Season("pk-hint", nTutorial, 0, new uint[0], out account))
			{
				run.WaitForText("Welcome to PK mode. Fight other players here.");
				run.Tap(480, 560);
				run.WaitForText("GUI_MainMenu/tutorial_click");
				ScreenItem btn1v1 = run.Find("btn_season_1v1");
				Assert.True(PointsAt(run, btn1v1));
				run.Tap(btn1v1.CenterX, btn1v1.CenterY);
				ArenaJobTests.ReadHint(run, "Season battles need a PK Ticket. Tap Quest to win one.");
				run.WaitForText("GUI_MainMenu/tutorial_click");
				Assert.True(PointsAt(run, run.Find("btn_quest")));
				Assert.False(run.Shows("Choose a group"));
				run.NoErrors();
			}
		}

		[Fact]
		public void SmallPkTeamIsSentToTheFormation()
		{
			Account account;
			// Three cards, fewer than the team of five that Auto fills, with only the PK
			// formation's end step pending.
			using (GameRun run = Season("pk-small", AllDone & ~FirstPKFormationEnd, 1, new uint[] { 10003, 10005, 10003 }, out account))
			{
				run.Tap("btn_season_1v1");
				ArenaJobTests.ReadHint(run, "Set up your PK team first. Tap Team.");
				run.WaitForText("GUI_MainMenu/tutorial_click");
				Assert.True(PointsAt(run, run.Find("btn_formation")));
				Assert.False(run.Shows("Choose a group"));

				// The card operation's PK team step: Team, Arena, Auto fill the team of five, which the server keeps.
				run.Tap("btn_formation");
				ArenaJobTests.ReadHint(run, "Tap Team to set up the PK team");
				run.Tap("card_op_team");
				ArenaJobTests.ReadHint(run, "Tap Arena to see your PK team.");
				CardOpJobTests.TapText(run, "Arena");
				ArenaJobTests.ReadHint(run, "Tap Auto to fill the PK team.");
				CardOpJobTests.TapText(run, "Auto");
				// Waits on the server-side bit, set once the team step is kept, before checking
				// the serials.
				run.WaitFor(() => (account.mInfo.nTutorialState & FirstPKFormationEnd) != 0, "the PK team's step kept");
				// Checks that no slot of the kept PK team holds serial 0.
				Assert.DoesNotContain(0L, account.mInfo.PKFormationCardSrls);
				CardOpJobTests.TapText(run, "Back");
				run.WaitFor(() => PointsAt(run, run.Find("btn_pk")), "the pointer at PK");
				run.NoErrors();
			}
		}

		[Fact]
		public void RivalsAreTheNearestInScoreOfTheSameGroup()
		{
			using (GameRun run = new GameRun("pk-near"))
			{
				Account account = Character(run, "pk-near", "Hero");
				account.mlItems.Add(new ItemInfo { nItemSrl = 9001, nItemID = 10001, nItemCount = 1 });
				run.Server.SeasonOf(account).mnScore = 10;
				// The Hero's score is 10. Veteran is moved to another group by its experience, and
				// Idle has an empty PK team.
				string[] names = { "Near1", "Near2", "Near3", "Far", "Veteran", "Idle" };
				uint[] scores = { 5, 12, 18, 300, 10, 10 };
				for (int i = 0; i < names.Length; i++)
				{
					Account other = Character(run, "pk-near-" + i, names[i]);
					run.Server.SeasonOf(other).mnScore = scores[i];
					if (names[i] == "Veteran")
					{
						other.mInfo.nExpAll = 2250;
					}
					if (names[i] == "Idle")
					{
						other.mInfo.PKFormationCardSrls.Clear();
					}
				}
				run.Tap("Start");
				run.WaitForScene((int)MGameDefines.MSceneIDs.CardMainScene);
				run.Tap("btn_pk");
				run.WaitForScene((int)MGameDefines.MSceneIDs.BattleSeason);
				run.Tap("btn_season_1v1");
				run.WaitForText("Choose a group");
				// Three characters score above 10 (Far 300, Near3 18, Near2 12), and the ties at
				// 10 do not count, so the rank is 4.
				Assert.Equal("4", ValueUnder(run, "Rank"));
				TapStill(run, "btn_enter");
				run.WaitForText("Rivals");
				string[] shown = run.Screen.Where(i => names.Contains(i.Name)).Select(i => i.Name).ToArray();
				// Nearest score first: Near2 is 2 away, Near1 5 and Near3 8. Far (290 away) is
				// left out with three rivals shown, and Veteran and Idle are not eligible.
				Assert.Equal(new[] { "Near2", "Near1", "Near3" }, shown);
				run.NoErrors();
			}
		}
	}
}
