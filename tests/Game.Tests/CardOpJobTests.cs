/*
 * Drives the card operation scene by tapping the running game and checks both what is drawn and
 * the account that `run.Server` holds. Each test seeds an account with `Seed` and enters the scene
 * with `EnterCardOp` (or its own route). It then steps through the scene with the tap helpers,
 * which wait until their target is drawn inside the 0–960 horizontal range, give it some frames to
 * settle and tap its centre. Assertions read the live `Account` objects after the taps, and each
 * test ends with `run.NoErrors`.
 */
extern alias server;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityPlayer;
using Xunit;
using Account = server::GameServer.Account;
using CardTable = server::GameServer.CardTable;

namespace Game.Tests
{
	// The card operation scene's jobs (team, enhance, upgrade, strengthen, skill update, sell) from the main menu's
	// team button, against the server stand-in's account.
	public class CardOpJobTests
	{
		// A character past every tutorial step, with the given cards besides the initial two (10001, 10002 in the team).
		static Account Seed(GameRun run, params uint[] cardIds)
		{
			Account account = run.Server.AddAccount(run.Settings.DeviceId, "", "", "Hero");
			// All bits set marks every tutorial step as passed; the strengthen test clears one bit
			// again to replay that step.
			account.mInfo.nTutorialState = 0xFFFFFFFF;
			// Appends the second starting card's serial to the quest team list, so 10002 counts as
			// a team card; the sell test relies on that when it is refused.
			account.mInfo.FormationCardSrls.Add(account.mlCards[1].nCardSrl);
			// 5000 gold is the base for the money checks: 4960 after the enhance, 4800 after the
			// upgrade, 5210 after the sale.
			account.mInfo.nGMoney = 5000;
			foreach (uint id in cardIds)
			{
				// Each id gets its own new card and serial, so passing 10003 twice yields two
				// separate copies.
				account.mlCards.Add(run.Server.NewCard(id));
			}
			return account;
		}

		static void EnterCardOp(GameRun run)
		{
			run.Tap("Start");
			run.WaitForScene((int)MGameDefines.MSceneIDs.CardMainScene);
			run.Tap("btn_formation");
			run.WaitForScene((int)MGameDefines.MSceneIDs.CardOperation);
		}

		static ScreenItem OnScreen(GameRun run, string sKind, string sPart)
		{
			// Only items whose centre lies within x 0..960 count, so entries scrolled off either
			// side of the screen are ignored.
			return run.Screen.FirstOrDefault(i => i.Kind == sKind && i.Name.Contains(sPart) && i.CenterX > 0 && i.CenterX < 960);
		}

		// Taps a card sprite of the scene by its image name: in a card list, a small one rather than the focused one.
		internal static void TapSprite(GameRun run, string sPart)
		{
			run.WaitFor(() => OnScreen(run, "sprite", sPart) != null, "sprite " + sPart);
			// Thirty frames let the list finish moving before positions are read; the narrowest
			// match is then the small list sprite, not the enlarged focused one.
			run.Frames(30);
			ScreenItem item = run.Screen.Where(i => i.Kind == "sprite" && i.Name.Contains(sPart) && i.CenterX > 0 && i.CenterX < 960)
				.OrderBy(i => i.Rect.width).First();
			run.Tap(item.CenterX, item.CenterY);
			run.Frames(5);
		}

		internal static void TapText(GameRun run, string sText)
		{
			run.WaitFor(() => run.Screen.Any(i => i.Kind == "text" && i.Name == sText && i.CenterX > 0 && i.CenterX < 960), "text " + sText);
			run.Frames(5);
			// With several equal labels on screen, the last one listed is tapped.
			ScreenItem item = run.Screen.Last(i => i.Kind == "text" && i.Name == sText && i.CenterX > 0 && i.CenterX < 960);
			run.Tap(item.CenterX, item.CenterY);
			run.Frames(5);
		}

		// An effect ends on a tap once it has played.
		static bool TapUntil(GameRun run, System.Func<bool> done)
		{
			// Written for `run.WaitFor`: each poll either reports done or taps the screen middle
			// once to move the playing effect on.
			if (done())
			{
				return true;
			}
			run.Tap(480, 300);
			return false;
		}

		static bool ShowsText(GameRun run, string sText)
		{
			return run.Screen.Any(i => i.Kind == "text" && i.Name == sText && i.CenterX > 0 && i.CenterX < 960);
		}

		// Opens the edit buttons of the team's nth place, once the team screen has settled.
		internal static void TapEdit(GameRun run, int nPlace)
		{
			run.WaitForText("Edit");
			run.Frames(30);
			// Sorting by x makes `nPlace` count places from the left starting at 0; `ElementAt`
			// throws if fewer Edit buttons are drawn.
			ScreenItem edit = run.Screen.Where(i => i.Name == "Edit").OrderBy(i => i.Rect.x).ElementAt(nPlace);
			run.Tap(edit.CenterX, edit.CenterY);
		}

		static long Srl(Account account, uint nCardId)
		{
			// With duplicate ids, the first card in the list is used.
			return account.mlCards.First(c => c.nCardID == nCardId).nCardSrl;
		}

		[Fact]
		public void EditTeamAddsACardThenTheArenaTeamIsMadeAutomaticallyAndLeavingSavesBoth()
		{
			using (GameRun run = new GameRun("cardop-team"))
			{
				Account account = Seed(run, 10005, 10006, 10007);
				EnterCardOp(run);
				run.Tap("card_op_team");
				TapEdit(run, 2);
				TapText(run, "Add");
				run.WaitForText("Leadership");
				// Switching the star filter to 1-2 stars must hide 10007, so that card has more
				// stars.
				TapText(run, "All stars");
				TapText(run, "1-2 stars");
				run.WaitForText("1-2 stars");
				Assert.Null(OnScreen(run, "sprite", "h10007"));
				// Sorting is switched from Level to Leadership; the wait below holds until the
				// Level label is gone.
				TapText(run, "Level");
				TapText(run, "Leadership");
				run.WaitFor(() => !ShowsText(run, "Level"), "the list by leadership");
				TapSprite(run, "h10005");
				run.WaitFor(() => OnScreen(run, "image", "h10005") != null, "the new card in the team");
				// Once in the team, the card shows as an image and its list sprite is gone.
				Assert.Null(OnScreen(run, "sprite", "h10005"));

				// Leaving the quest tab must save the quest team to the account before the arena
				// tab is used.
				TapText(run, "Arena");
				run.WaitFor(() => account.mInfo.FormationCardSrls.Contains(Srl(account, 10005)), "the quest team saved");
				// Auto fills the arena team by itself; 10007 is expected among the picks.
				TapText(run, "Auto");
				run.WaitFor(() => OnScreen(run, "image", "h10007") != null, "the automatic arena team");
				TapText(run, "Quest");
				run.WaitFor(() => account.mInfo.PKFormationCardSrls.Contains(Srl(account, 10007)), "the arena team saved");
				run.WaitFor(() => OnScreen(run, "image", "h10002") != null, "the quest team");
				TapEdit(run, 1);
				TapText(run, "Remove");
				run.WaitFor(() => OnScreen(run, "image", "h10002") == null, "the card out of the team");
				// The expected overall and leadership come from `MSceneData` for the two cards
				// left, 10001 and 10005; leadership is drawn as used, "s", then max.
				MGameDefines.CardFormationOverall overall = MSceneData.Instance.CalcFormationOverall(new List<long> { Srl(account, 10001), Srl(account, 10005) });
				Assert.True(ShowsText(run, overall.Overall.ToString()) && ShowsText(run, overall.Leadership + "s" + overall.MaxLeadership), "the team status of the two cards left");
				ScreenItem leader = OnScreen(run, "image", "h10001");
				run.Tap(leader.CenterX, leader.CenterY);
				run.WaitForText("A young swordsman");
				// A tap low on the screen closes the card detail.
				run.Tap(480, 600);
				run.WaitFor(() => !run.Shows("A young swordsman"), "the card detail closed");
				TapText(run, "Back");
				run.WaitForText("card_op_composite");

				// The quest team keeps five fixed slots: removing 10002 leaves a 0 at place 1, and
				// 10005 stays at place 2.
				Assert.Equal(new[] { Srl(account, 10001), 0L, Srl(account, 10005), 0L, 0L }, account.mInfo.FormationCardSrls);
				// The arena team as Auto built it: 10007, 10006, then 10001.
				Assert.Equal(new[] { Srl(account, 10007), Srl(account, 10006), Srl(account, 10001), 0L, 0L }, account.mInfo.PKFormationCardSrls);
				run.NoErrors();
			}
		}

		// Picks the base card in the composite screen and opens one of its sub-operations.
		static void PickBase(GameRun run, string sCard, string sOperation)
		{
			run.Tap("card_op_composite");
			// The black card frame is the empty base slot; tapping it opens the card list from
			// which `sCard` is picked.
			TapSprite(run, "lcard_br_black");
			TapSprite(run, sCard);
			run.WaitForText("Tap to change");
			TapText(run, sOperation);
		}

		[Fact]
		public void EnhanceFeedsTwoMaterialCardsToTheBaseForGold()
		{
			using (GameRun run = new GameRun("cardop-enhance"))
			{
				Account account = Seed(run, 10003, 10003, 10006);
				// Base is the last seeded card, 10006; the two 10003 copies are the materials.
				var baseCard = account.mlCards.Last();
				EnterCardOp(run);
				PickBase(run, "h10006", "Level up");
				TapSprite(run, "h10003");
				run.Frames(10);
				// After the first pick, two h10003 sprites show; the rightmost one is tapped as
				// the second material.
				run.WaitFor(() => run.Screen.Count(i => i.Kind == "sprite" && i.Name.Contains("h10003")) == 2, "both material cards");
				ScreenItem second = run.Screen.Where(i => i.Kind == "sprite" && i.Name.Contains("h10003")).OrderBy(i => i.Rect.x).Last();
				run.Tap(second.CenterX, second.CenterY);
				run.Frames(10);
				TapText(run, "Done");
				run.WaitForText("card_enhance_txt");
				// The confirm shows 40, which equals both the experience gained and the gold spent
				// checked below (5000 − 40 = 4960).
				Assert.True(ShowsText(run, "40"));
				TapText(run, "OK");
				run.WaitForText("enhance_result_bg");

				MGameDefines.CardPersonality personality = new MGameDefines.CardPersonality();
				Assert.True(MLDB.Instance.GetCardPersonality(baseCard.nPersonality, ref personality));
				Assert.Equal(40u, baseCard.nExpAll);
				// 40 experience on level curve 1 gives level 3.
				Assert.Equal(3u, MLDB.Instance.GetCardLv(1, baseCard.nExpAll));
				// Expected HP is 260 × 1.1 × the personality's HP factor, rounded; a factor of 1.0
				// would give 286.
				Assert.Equal((uint)System.Math.Round(260 * 1.1f * personality.HP), baseCard.nHP);
				run.WaitFor(() => ShowsText(run, baseCard.nHP.ToString()), "the new HP");
				Assert.Equal(4960, account.mInfo.nGMoney);
				// Both material cards are gone from the account.
				Assert.DoesNotContain(account.mlCards, c => c.nCardID == 10003);
				run.WaitForText("4960");
				run.WaitFor(() => TapUntil(run, () => ShowsText(run, "Level up")), "the end of the enhance effect");
				run.NoErrors();
			}
		}

		[Fact]
		public void UpgradeTellsWhenACardCannotAndTurnsAFootmanWithItsMaxLevelTwinIntoAShieldKnight()
		{
			using (GameRun run = new GameRun("cardop-upgrade"))
			{
				Account account = Seed(run, 10003, 10003);
				var baseCard = account.mlCards[2];
				var twin = account.mlCards[3];
				// Adding 450 experience to the second copy is what makes it the max-level twin.
				CardTable.AddExp(twin, 450);
				run.Tap("Start");
				run.WaitForScene((int)MGameDefines.MSceneIDs.CardMainScene);
				run.Tap("btn_accomplish");
				run.WaitForText("Own 3 cards: 300 gold, 1 Upgrade Stone");
				ScreenItem row = run.Find("Own 3 cards");
				// The take button is found as the `btn_get` within 40 pixels vertically of the
				// "Own 3 cards" row; its 300 gold and Upgrade Stone fund the upgrade (5000 + 300 −
				// 500 = 4800).
				ScreenItem take = run.Screen.Last(i => i.Name == "GUI_MainMenu_New/btn_get" && System.Math.Abs(i.Rect.y - row.Rect.y) < 40);
				run.Tap(take.CenterX, take.CenterY);
				run.WaitForText("Own 5 cards");
				TapText(run, "Back");
				run.Tap("btn_formation");
				run.WaitForScene((int)MGameDefines.MSceneIDs.CardOperation);
				// 10001 cannot be upgraded, so the scene answers with a message starting "This
				// card".
				PickBase(run, "h10001", "Upgrade");
				run.WaitForText("This card");
				TapText(run, "Back");
				run.WaitForText("Level up");
				TapSprite(run, "lcard_br_black");
				run.Frames(30);
				// The widest h10003 sprite is taken here as the base; with the max-level copy as
				// base, the game asks for another copy at max level.
				ScreenItem maxLevel = run.Screen.Where(i => i.Name == "Card_Hero01/h10003").OrderBy(i => i.Rect.width).Last();
				run.Tap(maxLevel.CenterX, maxLevel.CenterY);
				run.WaitForText("Tap to change");
				TapText(run, "Upgrade");
				run.WaitForText("another c"); // "You need another copy of this card at max level.", wrapped in the card
				TapText(run, "Back");
				run.WaitForText("Level up");
				TapSprite(run, "lcard_br_black");
				// This time the narrowest h10003 sprite is picked, the card that is not at max
				// level, so the max-level copy serves as the twin.
				TapSprite(run, "h10003");
				run.WaitForText("Tap to change");
				TapText(run, "Upgrade");
				run.WaitForText("item_stone");
				Assert.True(ShowsText(run, "500"));
				TapText(run, "OK");
				run.WaitForText("card_upgrade");

				var upgraded = account.mlCards.Single(c => c.nCardID == 10004);
				// The new 10004 card keeps the base card's personality, and both 10003 copies and
				// the stone (50001) are used up.
				Assert.Equal(baseCard.nPersonality, upgraded.nPersonality);
				Assert.DoesNotContain(account.mlCards, c => c.nCardID == 10003);
				Assert.DoesNotContain(account.mlItems, i => i.nItemID == 50001);
				Assert.Equal(4800, account.mInfo.nGMoney);
				run.WaitFor(() => TapUntil(run, () => ShowsText(run, "Level up")), "the end of the upgrade effect");
				Assert.NotNull(OnScreen(run, "sprite", "h10004"));
				run.NoErrors();
			}
		}

		[Fact]
		public void StrengthenUsesAnAttackCrystalOnTheCard()
		{
			using (GameRun run = new GameRun("cardop-strengthen"))
			{
				Account account = Seed(run);
				// Clearing this bit replays the first-strengthen tutorial; the check after the use
				// shows the game sets it again.
				account.mInfo.nTutorialState &= ~(uint)ENetTutorialStep.ENetTutorial_FirstCardStrengthenEnd;
				// Two Attack Crystals are given, so exactly one is left after one use.
				account.mlItems.Add(new server::CSNetBase.ItemInfo { nItemID = 40001, nItemCount = 2 });
				var hero = account.mlCards[0];
				uint nAtk = hero.nAtk;
				EnterCardOp(run);
				PickBase(run, "h10001", "Strengthen");
				TapText(run, "Attack Crystal");
				TapText(run, "Use");
				run.WaitForText("Strengthened");
				Assert.NotEqual(0u, account.mInfo.nTutorialState & (uint)ENetTutorialStep.ENetTutorial_FirstCardStrengthenEnd);

				// One crystal adds 10 attack.
				Assert.Equal(nAtk + 10, hero.nAtk);
				Assert.Equal(1u, account.mlItems.Single(i => i.nItemID == 40001).nItemCount);
				Assert.True(ShowsText(run, (nAtk + 10).ToString()));
				run.NoErrors();
			}
		}

		[Fact]
		public void EnhanceToTheLevelOfAFourthSkillLetsThePlayerReplaceOne()
		{
			using (GameRun run = new GameRun("cardop-skill"))
			{
				Account account = Seed(run, 10003, 10006);
				var hero = account.mlCards[0];
				EnterCardOp(run);
				PickBase(run, "h10001", "Level up");
				TapSprite(run, "h10003");
				TapSprite(run, "h10006");
				TapText(run, "Done");
				TapText(run, "OK");
				run.WaitForText("enhance_result_bg");
				// Reaching the level that grants a fourth skill sets `nSkillNeedUpdate` to 1 until
				// the player chooses.
				Assert.Equal(1, hero.nSkillNeedUpdate);
				run.WaitFor(() => TapUntil(run, () => run.Shows("Swordsman can learn Holy Strike")), "the skill choice");
				TapText(run, "Slash");
				run.WaitForText("Skill learned.");

				// Picking Slash drops that skill for Holy Strike, leaving the learned list as 4,
				// 3, 2, and the flag goes back to 0.
				Assert.Equal(new uint[] { 4, 3, 2 }, hero.LearnSkillList);
				Assert.Equal(0, hero.nSkillNeedUpdate);
				Assert.Equal(4u, MLDB.Instance.GetCardLv(1, hero.nExpAll));
				run.NoErrors();
			}
		}

		[Fact]
		public void SellKeepsTeamCardsAndSellsThePickedOnesForTheirPrice()
		{
			using (GameRun run = new GameRun("cardop-sell"))
			{
				Account account = Seed(run, 10003, 10005);
				EnterCardOp(run);
				run.Tap("card_op_sale");
				TapSprite(run, "h10002");
				// 10002 is in the quest team, so picking it only shows the refusal.
				run.WaitForText("Cards in a team cannot be sold.");
				TapSprite(run, "h10003");
				TapSprite(run, "h10005");
				// 10003 and 10005 together sell for 210, so the gold becomes 5000 + 210 = 5210 and
				// only the two starting cards remain.
				run.WaitFor(() => ShowsText(run, "210"), "the price of both cards");
				TapText(run, "Done");
				run.WaitForText("card_sell_txt");
				TapText(run, "OK");
				run.WaitForText("Sold. Gold +210");

				Assert.Equal(5210, account.mInfo.nGMoney);
				Assert.Equal(new uint[] { 10001, 10002 }, account.mlCards.Select(c => c.nCardID));
				run.WaitForText("5210");
				run.NoErrors();
			}
		}

		[Fact]
		public void TheTeamRefusesACardBeyondItsLeadership()
		{
			using (GameRun run = new GameRun("cardop-leadership"))
			{
				Account account = Seed(run, 10007, 10008);
				EnterCardOp(run);
				run.Tap("card_op_team");
				TapEdit(run, 2);
				TapText(run, "Add");
				// 10008 fits at place 2 within the team's leadership.
				TapSprite(run, "h10008");
				run.WaitFor(() => OnScreen(run, "image", "h10008") != null, "the card in the team");
				TapEdit(run, 3);
				TapText(run, "Add");
				// Adding 10007 at place 3 would go over the leadership limit, so it is refused and
				// the team is left unchanged.
				TapSprite(run, "h10007");
				run.WaitForText("Not enough leadership.");
				TapText(run, "Back");
				run.WaitForText("Edit");
				Assert.Null(OnScreen(run, "image", "h10007"));
				TapText(run, "Back");
				run.WaitForText("card_op_composite");

				// Leaving the team screen saves the quest team with 10008 at place 2 and two empty
				// slots.
				Assert.Equal(new[] { Srl(account, 10001), Srl(account, 10002), Srl(account, 10008), 0L, 0L }, account.mInfo.FormationCardSrls);
				run.NoErrors();
			}
		}
	}
}
