/*
 * Drives the action map and its gesture battle through the player as a user would. Each test
 * builds a GameRun and seeds a server account with every tutorial marked done and a number of
 * tickets. It then logs in from scene 0, opens the action map, taps and drags on what the screen
 * lists, and checks both the screen and the server's account. Helpers wait for sliding parts to
 * stop before tapping, count items by id and trace each gesture's dots from the first to the last.
 * Some tests send NetworkManager requests directly, without the UI, to see what the server
 * refuses.
 */
extern alias server;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityPlayer;
using Xunit;
using Account = server::GameServer.Account;
using ItemInfo = server::CSNetBase.ItemInfo;

namespace Game.Tests
{
	// The action map and the win-card gesture battle: a character with the tutorials done,
	// logged in from scene 0, then the main menu's Action button.
	public class ActionMapJobTests
	{
		/// <summary>
		/// The atlas group/element name that Player.Screen gives each gesture dot sprite; Dots
		/// keeps only the sprites with exactly this name.
		/// </summary>
		private const string Dot = "GUI_MainMenu02/wincard_touch_dot";

		private static GameRun ActionMap(string sDevice, uint nTickets, uint nSeniorTickets, Action<Account> seed = null)
		{
			GameRun run = new GameRun(sDevice);
			Account account = run.Server.AddAccount(sDevice, "", "", "Hero");
			// uint.MaxValue sets every tutorial bit, so no tutorial step takes over the flow that
			// the tests tap through.
			account.mInfo.nTutorialState = uint.MaxValue;
			// With zero, the account keeps whatever count of item 1 it was created with; otherwise
			// Find's result is used without a null check, so AddAccount must already have given
			// item 1.
			if (nTickets > 0)
			{
				account.mlItems.Find(i => i.nItemID == 1).nItemCount = nTickets;
			}
			if (nSeniorTickets > 0)
			{
				// Item 2 is added as a new entry with serial 9002, since the new account does not
				// hold it.
				account.mlItems.Add(new ItemInfo { nItemSrl = 9002, nItemID = 2, nItemCount = nSeniorTickets });
			}
			if (seed != null)
			{
				// The seed runs before the first tap, so the client sees the seeded state as soon
				// as it logs in.
				seed(account);
			}
			run.Tap("Start");
			run.WaitForScene((int)MGameDefines.MSceneIDs.CardMainScene);
			run.Tap("btn_action");
			run.WaitForScene((int)MGameDefines.MSceneIDs.ActionQuestMap);
			// Waiting for map 1's sprite, not only for the scene index, makes sure the map has
			// been drawn before the caller taps on it.
			run.WaitForText("actionmap_1");
			return run;
		}

		// Taps what shows the part once it has stopped moving (the panels slide in).
		private static void TapStill(GameRun run, string sPart)
		{
			// x starts at -1, so the first poll never counts as still. The part is at rest once
			// two polls in a row find it at the same x, and a missing part resets x; vertical
			// movement is not checked.
			float x = -1;
			run.WaitFor(() =>
			{
				ScreenItem item = run.Find(sPart);
				bool bStill = item != null && item.Rect.x == x;
				x = item != null ? item.Rect.x : -1;
				return bStill;
			}, "'" + sPart + "' at rest");
			run.Tap(sPart);
		}

		private static uint Count(Account account, uint nItemId)
		{
			ItemInfo item = account.mlItems.Find(i => i.nItemID == nItemId);
			// An item the account has no entry for counts as 0, so the count is safe to read after
			// the last ticket has gone.
			return item == null ? 0 : item.nItemCount;
		}

		internal static List<ScreenItem> Dots(GameRun run)
		{
			return run.Screen.Where(i => i.Kind == "sprite" && i.Name == Dot).ToList();
		}

		private static float EnemyHpWidth(GameRun run)
		{
			// Takes the width of the leftmost fight_bar_hp sprite; KillNpc compares it with the
			// width before the first gesture to see damage land.
			return run.Screen.Where(i => i.Name == "GUI_CardBattle/fight_bar_hp").OrderBy(i => i.Rect.x).First().Rect.width;
		}

		// Enters map 1 with a junior ticket and taps the start of the first fight.
		private static void EnterFight(GameRun run)
		{
			run.Tap("actionmap_1");
			run.Tap("btn_enter_junior");
			run.WaitForScene((int)MGameDefines.MSceneIDs.WinCardScene);
			run.Tap("wincard_start");
		}

		// Drags from the first dot the screen shows to the last, gesture after gesture, until the NPC's card turns up.
		internal static void KillNpc(GameRun run, string sEnd)
		{
			// The full width is read before any gesture, for the single damage check below.
			float fFullHp = EnemyHpWidth(run);
			// The loop runs at most 10 gestures and stops early once sEnd shows or no dots come
			// up; the WaitForText at the end fails the test if sEnd never appears.
			for (int i = 0; i < 10 && !run.Shows(sEnd); i++)
			{
				run.WaitFor(() => run.Shows(sEnd) || Dots(run).Count > 0, "gesture dots");
				List<ScreenItem> dots = Dots(run);
				if (dots.Count == 0)
				{
					break;
				}
				// A straight drag from the first dot listed to the last one; Player.Drag splits it
				// into moves of at most 8 pixels.
				Player.Drag(dots[0].CenterX, dots[0].CenterY, dots[dots.Count - 1].CenterX, dots[dots.Count - 1].CenterY);
				run.WaitFor(() => Dots(run).Count == 0, "the gesture cleared");
				if (i == 0)
				{
					// Only the first gesture waits for the hp bar to shrink, which proves that
					// drags reach the battle; later gestures only wait for the dots to clear.
					run.WaitFor(() => EnemyHpWidth(run) < fFullHp, "damage to the NPC");
				}
			}
			run.WaitForText(sEnd);
		}

		[Fact]
		public void ActionMapShowsTheMapsAndGoesBack()
		{
			// Three junior tickets and no senior ones; map 2 shows its lock, and tapping it must
			// not open the Enter Map popup.
			using (GameRun run = ActionMap("am-map", 3, 0))
			{
				Assert.True(run.Shows("GUI_ActionMap/actionmap_2"));
				Assert.True(run.Shows("GUI_ActionMap/lock_icon"));
				run.Tap("actionmap_2");
				run.Frames(5);
				Assert.False(run.Shows("Enter Map"));
				run.Tap("btn_back");
				run.WaitForScene((int)MGameDefines.MSceneIDs.CardMainScene);
				run.NoErrors();
			}
		}

		[Fact]
		public void EnterPopupAsksForTheMissingTicketThenEntersWithOne()
		{
			// 3 junior tickets and 0 senior ones: the senior button is refused without spending
			// anything. The junior button spends one ticket (3 to 2) on the server and in the
			// client's inventory, and it starts a run on map 1.
			using (GameRun run = ActionMap("am-enter", 3, 0))
			{
				Account account = run.Server.FindByDevice("am-enter");
				run.Tap("actionmap_1");
				run.WaitForText("Enter Map");
				Assert.True(run.Shows("1s3"));
				Assert.True(run.Shows("1s0"));
				run.Tap("btn_enter_senior");
				run.WaitForText("You need a Senior Action Ticket.");
				Assert.Equal(3u, Count(account, 1));
				Assert.Null(account.mActionRun);
				run.Tap("Cancel");
				run.Tap("btn_enter_junior");
				run.WaitForScene((int)MGameDefines.MSceneIDs.WinCardScene);
				run.WaitForText("wincard_start");
				Assert.Equal(2u, Count(account, 1));
				Assert.Equal(1u, account.mActionRun.mnMapId);
				Assert.Equal(2u, MSceneData.Instance.GetInvenItemCount(1));
				run.NoErrors();
			}
		}

		[Fact]
		public void CardCollectionShowsTheMapsCardsAndACollectedCardsDetail()
		{
			// Map 1's collection is seeded with card 10006 only. Card 10008 is listed, but tapping
			// it opens no detail, while 10006 opens its Fire Mage detail.
			using (GameRun run = ActionMap("am-collect", 1, 0, a => a.mdActionCollects[1] = new List<uint> { 10006 }))
			{
				Assert.True(run.Shows("50"));
				run.Tap("actionmap_1");
				run.Tap("btn_card_collect");
				run.WaitForText("Card Collection");
				Assert.True(run.Shows("Card_Hero01/h10008"));
				TapStill(run, "Card_Hero01/h10008");
				run.Frames(5);
				Assert.False(run.Shows("Dragon Rider"));
				TapStill(run, "Card_Hero01/h10006");
				run.WaitForText("Fire Mage");
				run.Tap("detail_bg");
				run.WaitFor(() => !run.Shows("Fire Mage"), "the detail closed");
				Assert.True(run.Shows("Card Collection"));
				run.NoErrors();
			}
		}

		[Fact]
		public void GestureBattleWinsACardUntilTimeOverThenListsTheRewards()
		{
			// One ticket, then six kills that each win card 10006, after which the fight's timer
			// has to run out; the longer wait given to WaitForText leaves room for that.
			using (GameRun run = ActionMap("am-fight", 1, 0))
			{
				Account account = run.Server.FindByDevice("am-fight");
				EnterFight(run);
				for (int i = 0; i < 6; i++)
				{
					KillNpc(run, "wincard_accquire");
					run.Tap("wincard_accquire");
					run.Tap("wincard_start");
				}
				// 6 won cards plus the 2 the account starts with (the late-kill test counts 2 when
				// nothing is won) make the 8 asserted below.
				Assert.Equal(6, account.mlCards.Count(c => c.nCardID == 10006));
				run.WaitForText("wincard_end", 2400);
				run.Tap("wincard_end");
				run.WaitForText("Cards Won");
				Assert.True(run.Shows("Card_Hero01/h10006"));
				Assert.Null(account.mActionRun);
				Assert.Equal(8, account.mlCards.Count);
				// The single ticket was spent on entry, and the finished run is cleared on the
				// server.
				Assert.Equal(0u, Count(account, 1));
				TapStill(run, "btn_ok");
				run.WaitForScene((int)MGameDefines.MSceneIDs.ActionQuestMap);
				run.WaitForText("50");
				run.NoErrors();
			}
		}

		// A kill after the run's time (the fight's limit and the pauses' grace) gives no card and ends the game.
		[Fact]
		public void KillAfterTheServersTimeIsOverGivesNoCard()
		{
			using (GameRun run = ActionMap("am-late", 1, 0))
			{
				Account account = run.Server.FindByDevice("am-late");
				EnterFight(run);
				// The run's start is moved back 200 seconds under the server's lock, so the first
				// kill already comes after the run's time.
				lock (run.Server.mLock)
				{
					account.mActionRun.mtStart = DateTime.UtcNow.AddSeconds(-200);
				}
				KillNpc(run, "wincard_end");
				Assert.Equal(2, account.mlCards.Count);
				run.Tap("wincard_end");
				run.WaitForText("Cards Won");
				Assert.False(run.Shows("Card_Hero01/h10006"));
				run.NoErrors();
			}
		}

		// The server gives only a card that an NPC of the run drops, and only one per NPC.
		[Fact]
		public void OnlyTheDroppedCardIsGiven()
		{
			using (GameRun run = ActionMap("am-cheat", 1, 0))
			{
				Account account = run.Server.FindByDevice("am-cheat");
				EnterFight(run);
				// Asks for card 10008 straight through the network layer; it is not the card this
				// run's NPCs drop, so the server answers with an error and gives no card.
				NetworkManager.Instance.ActionMapConfirmCardReq(10008);
				run.WaitForText("This action map cannot be played now.");
				Assert.Equal(2, account.mlCards.Count);
				int nNpcs = account.mActionRun.mlNpcs.Count;
				// nNpcs + 1 requests: one more than there are NPCs, so the card count must stop at
				// nNpcs + 2 if only one card is given per NPC.
				for (int i = 0; i <= nNpcs; i++)
				{
					NetworkManager.Instance.ActionMapConfirmCardReq(10006);
				}
				run.WaitFor(() => run.Shows("wincard_accquire") && account.mlCards.Count == nNpcs + 2, "a card for each NPC");
				// The extra frames give the surplus request's reply time to arrive before the
				// final count is taken.
				run.Frames(10);
				Assert.Equal(nNpcs + 2, account.mlCards.Count);
				run.NoErrors();
			}
		}

		// Map 2 opens at team level 3: the server refuses a level-1 entry and keeps the ticket.
		[Fact]
		public void LockedMapIsRefused()
		{
			using (GameRun run = ActionMap("am-locked", 1, 0))
			{
				Account account = run.Server.FindByDevice("am-locked");
				// Map 2 is requested directly by a level-1 account; the error shows, the one
				// ticket stays and the scene does not change.
				NetworkManager.Instance.ActionMapEnterReq(2, 0);
				run.WaitForText("This action map cannot be played now.");
				Assert.Equal(1u, Count(account, 1));
				Assert.Equal((int)MGameDefines.MSceneIDs.ActionQuestMap, run.Scene);
				run.NoErrors();
			}
		}
	}
}
