/*
 * Plays quest, battle and random boss flows from the login scene, seeding each account directly on
 * the run's server before the Start tap. The helpers chain the navigation: EnterChapter taps
 * through map, dungeon and chapter with Settled, which waits for each target to stop moving, and
 * Forward keeps tapping a process button until a text shows. Tests then assert both the screen and
 * the account's quest state, gold, health and items. The two friend tests share one started server
 * between two GameRuns, so the second player meets the first one's boss, and stop it in finally.
 */
extern alias server;
using System;
using System.Linq;
using UnityPlayer;
using Xunit;
using Account = server::GameServer.Account;
using GameServer = server::GameServer.Server;

namespace Game.Tests
{
	// The quest map, the card battle of a chapter's nodes and the random bosses, played from the login scene against
	// the server stand-in's quest world (Server.QuestMap.cs: map 101 Green Vale with dungeons 1011 Wolf Forest
	// (chapters 10111 Forest Road, 10112 Wolf Den) and 1012 Bandit Camp (10121 Camp Gate); map 102 Stone Pass, Lv 5).
	public class QuestJobTests
	{
		private const int QuestMap = (int)MGameDefines.MSceneIDs.CardQuestMap;
		private const int Battle = (int)MGameDefines.MSceneIDs.CardBattleScene;
		private const int Main = (int)MGameDefines.MSceneIDs.CardMainScene;
		private const int BossScene = (int)MGameDefines.MSceneIDs.RandomBossScene;

		// A character that has done the tutorials, logged in to the main scene.
		private static Account LogIn(GameRun run, uint nTutorial = 0xFFFFFFFF, params uint[] nCleared)
		{
			// Uses the run's device id so Start logs in as this account. The second starting card
			// joins the formation, and each listed chapter is marked cleared once.
			Account account = run.Server.AddAccount(run.Settings.DeviceId, string.Empty, string.Empty, "Hero");
			account.mInfo.nTutorialState = nTutorial;
			account.mInfo.FormationCardSrls.Add(account.mlCards[1].nCardSrl);
			foreach (uint nChapter in nCleared)
			{
				// mClears counts a chapter's clears; a replayed clear raises it to 2.
				account.mQuest.mClears[nChapter] = 1;
			}
			return account;
		}

		private static void Start(GameRun run, int nScene = Main)
		{
			run.Tap("Start");
			run.WaitForScene(nScene);
		}

		private static Account Friend(GameRun run, Account account, string sName)
		{
			// The device id is "device-" plus the name, so a later GameRun with that id logs in as
			// the friend, as the Bob test does.
			Account friend = run.Server.AddAccount("device-" + sName, string.Empty, string.Empty, sName);
			run.Server.Befriend(account, friend);
			return friend;
		}

		// Goes on with a chapter run at a node, as a player who left it there.
		private static void AtNode(Account account, uint nChapter, uint nIdx)
		{
			account.mQuest.mnChapter = nChapter;
			account.mQuest.mnNodeIdx = nIdx;
		}

		// Quest map → the map's icon → the dungeon → the chapter, into the battle scene.
		internal static void EnterChapter(GameRun run, string sMapIcon, string sDungeon, string sChapter)
		{
			run.Tap("btn_quest");
			run.WaitForScene(QuestMap);
			Settled(run, sMapIcon);
			Settled(run, sDungeon);
			Settled(run, sChapter);
			run.WaitForScene(Battle);
		}

		// Taps what shows the name once it has stopped moving in.
		internal static void Settled(GameRun run, string sName)
		{
			run.WaitForText(sName);
			// NaN never equals itself, so the first poll cannot count as at rest; the item must
			// keep the same x over two polls and lie fully inside 0..960.
			float x = float.NaN;
			run.WaitFor(() =>
			{
				ScreenItem item = run.Find(sName);
				bool bStill = item != null && item.Rect.x == x && item.Rect.x >= 0 && item.Rect.x + item.Rect.width <= 960;
				x = item != null ? item.Rect.x : float.NaN;
				return bStill;
			}, sName + " at rest");
			// A level-up shown over the target gets 100 frames before the tap.
			if (run.Shows("level_up_bg"))
			{
				run.Frames(100);
			}
			run.Tap(sName);
		}

		// Taps the process button (forward, next, ok, fast; or another) until the part shows.
		internal static void Forward(GameRun run, string sPart, string sButton = "process_txt")
		{
			// Up to 40 tries, 20 frames apart, with no tap while the button is missing; the final
			// wait still fails if the text never shows.
			for (int i = 0; i < 40 && !run.Shows(sPart); i++)
			{
				ScreenItem item = run.Find(sButton);
				if (item != null)
				{
					run.Tap(item.CenterX, item.CenterY);
				}
				run.Frames(20);
			}
			run.WaitForText(sPart, 60);
		}

		// The fight replayed, the fast button held: until the result shows.
		internal static void Replay(GameRun run, string sResult)
		{
			Settled(run, "btn_start_fight");
			run.WaitForText("txt_begin");
			run.Tap("process_txt_fast");
			// The fast button is tapped once, and the result gets a long wait limit of 1500.
			run.WaitForText(sResult, 1500);
		}

		[Fact]
		public void QuestMapShowsDungeonsAndChaptersWithTheirChecks()
		{
			using (GameRun run = new GameRun("device-quest-map"))
			{
				Account account = LogIn(run, 0xFFFFFFFF, 10111, 10112, 10121);
				// With the formation emptied, the chapter tap is refused with a message and no
				// chapter run starts.
				account.mInfo.FormationCardSrls.Clear();
				Start(run);
				run.Tap("btn_quest");
				run.WaitForScene(QuestMap);
				Settled(run, "map_icon2");
				// Map 2 needs level 5: its message shows and its dungeons are not listed.
				run.WaitForText("You need level 5 to enter.");
				Assert.False(run.Shows("Ogre Road"));
				Settled(run, "map_icon1");
				run.WaitForText("Bandit Camp");
				Settled(run, "Wolf Forest");
				run.WaitForText("Wolf Den");
				Assert.True(run.Shows("Forest Road"));
				Settled(run, "Wolf Den");
				run.WaitForText("Put a card in your team first.");
				Assert.Equal(QuestMap, run.Scene);
				Assert.Equal(0u, account.mQuest.mnChapter);
				run.NoErrors();
			}
		}

		[Fact]
		public void ChapterPlaysItsNodesToTheEndAndGoesOnToTheNextChapter()
		{
			using (GameRun run = new GameRun("device-chapter"))
			{
				Account account = LogIn(run);
				Start(run);
				EnterChapter(run, "map_icon1", "Wolf Forest", "Forest Road");
				run.WaitForText("quest_start_bg");
				Forward(run, "Wolves block the forest road.");
				Forward(run, "You meet Forest Wolf!");
				// Gold traced from 1000: 1100 once the fight is met, 1140 after the won node, and
				// 1340 with the chapter reward and card 10003 on completion.
				Assert.Equal(1100, account.mInfo.nGMoney);
				Replay(run, "txt_win");
				run.WaitForText("Rewards");
				Forward(run, "The road is clear.");
				Assert.Equal(1140, account.mInfo.nGMoney);
				Forward(run, "txt_quest_complete");
				Assert.True(account.mQuest.IsCleared(10111));
				Assert.Contains(account.mlCards, c => c.nCardID == 10003);
				Assert.Equal(1340, account.mInfo.nGMoney);
				// process_txt_nextquest leads to the dungeon's next chapter, which becomes the
				// current one.
				Forward(run, "Wolf Den", "process_txt_nextquest");
				Assert.Equal(10112u, account.mQuest.mnChapter);
				run.NoErrors();
			}
		}

		[Fact]
		public void FriendRecommendationSendsAFriendRequest()
		{
			using (GameRun run = new GameRun("device-friend-rcmd"))
			{
				Account account = LogIn(run);
				// The first character not yet a friend: the server's first own player.
				Account aldric = run.Server.FindByCharName("Aldric");
				// Node 4 of Forest Road is where Aldric is met; adding him puts this account's ASN
				// in his friend requests.
				AtNode(account, 10111, 4);
				Start(run);
				EnterChapter(run, "map_icon1", "Wolf Forest", "Forest Road");
				run.WaitForText("You meet Aldric.");
				Settled(run, "btn_add_frd");
				run.WaitForText("Friend request sent.");
				Assert.Contains(account.ASN, aldric.mlFriendRequests);
				Forward(run, "The road is clear.");
				run.NoErrors();
			}
		}

		[Fact]
		public void LostBattleFightsAgainWithReviveOrBackToFormationOrBackToTheMap()
		{
			using (GameRun run = new GameRun("device-lost-battle"))
			{
				Account account = LogIn(run, 0xFFFFFFFF, 10111, 10112);
				// Node 1 of Camp Gate; the two earlier chapters are cleared so it is open.
				AtNode(account, 10121, 1);
				Start(run);
				EnterChapter(run, "map_icon1", "Bandit Camp", "Camp Gate");
				run.WaitForText("You meet Bandit Chief!");
				Settled(run, "btn_back_formation");
				run.WaitForText("btn_team_auto");
				Settled(run, "Back");
				run.WaitForText("You meet Bandit Chief!");
				Replay(run, "txt_lose");
				Forward(run, "Fight again");
				// Each fight costs 2 health: 20 → 18, then 16 after the revived fight. A revive
				// costs 150 gold: cancel keeps 1000, and ok leaves 850.
				Assert.Equal(18u, account.mInfo.nHealth);
				Settled(run, "keepfight");
				run.WaitForText("Revive and fight on?");
				Assert.True(run.Shows("150"));
				Settled(run, "btn_cancel");
				run.WaitForText("Fight again");
				Assert.Equal(1000, account.mInfo.nGMoney);
				Settled(run, "keepfight");
				Settled(run, "btn_ok");
				run.WaitForText("txt_begin");
				Assert.Equal(850, account.mInfo.nGMoney);
				Assert.Equal(16u, account.mInfo.nHealth);
				run.Tap("process_txt_fast");
				run.WaitForText("txt_lose", 1500);
				Forward(run, "Fight again");
				Settled(run, "btn_back");
				run.WaitForScene(QuestMap);
				// Going back to the map keeps the run at node 1.
				Assert.Equal(1u, account.mQuest.mnNodeIdx);
				run.NoErrors();
			}
		}

		[Fact]
		public void RandomBossOnTheWayIsFoughtAndFriendsAreCalled()
		{
			using (GameRun run = new GameRun("device-quest-boss"))
			{
				Account account = LogIn(run, 0xFFFFFFFF, 10111);
				Account bob = Friend(run, account, "Bob");
				Account carol = Friend(run, account, "Carol");
				AtNode(account, 10112, 3);
				Start(run);
				EnterChapter(run, "map_icon1", "Wolf Forest", "Wolf Den");
				// The boss text is HP, "s", then max HP: a fresh boss shows 1575s1575.
				run.WaitForText("1575s1575");
				Forward(run, "Can skip/ Can call friends");
				Replay(run, "txt_lose");
				server::GameServer.RandomBoss boss = run.Server.BossFor(account);
				Assert.True(boss.mnHP < boss.mnMaxHP);
				Forward(run, "Pick a Friend");
				run.WaitForText(boss.mnHP + "s1575");
				Settled(run, "Carol");
				Settled(run, "btn_call_friend");
				run.WaitForText("Your friends were called.");
				// Invites are kept in order: Carol alone, then calling all adds Bob, who is given
				// the same boss.
				Assert.Equal(new[] { carol.ASN }, boss.mlInvited);
				Settled(run, "btn_call_all");
				run.WaitForText("You sent requests to everyone.");
				Assert.Equal(new[] { carol.ASN, bob.ASN }, boss.mlInvited);
				Assert.Equal(boss.mnSrl, run.Server.BossFor(bob).mnSrl);
				Settled(run, "btn_reattack");
				run.WaitForText("Can skip/ Can call friends");
				Settled(run, "btn_start_fight");
				run.WaitForText("Revive and fight on?");
				Settled(run, "btn_ok");
				run.WaitForText("txt_begin");
				// After the revive the asserts expect 900 gold.
				Assert.Equal(900, account.mInfo.nGMoney);
				run.NoErrors();
			}
		}

		[Fact]
		public void GivingUpTheBossWithTheYesNoBoxFailsTheChapter()
		{
			using (GameRun run = new GameRun("device-give-up"))
			{
				Account account = LogIn(run, 0xFFFFFFFF, 10111);
				AtNode(account, 10112, 3);
				Start(run);
				EnterChapter(run, "map_icon1", "Wolf Forest", "Wolf Den");
				Forward(run, "Can skip/ Can call friends");
				// btn_no returns to the boss. btn_yes skips it and marks the run skipped, so the
				// chapter fails even though the next fight is won, leaving it uncleared with no
				// current chapter.
				Forward(run, "Skip this boss?");
				Settled(run, "btn_no");
				run.WaitForText("Can skip/ Can call friends");
				Forward(run, "Skip this boss?");
				Settled(run, "btn_yes");
				Forward(run, "You meet Forest Wolf!");
				Assert.True(account.mQuest.mbSkipped);
				Replay(run, "txt_win");
				Forward(run, "txt_quest_failed");
				Assert.False(account.mQuest.IsCleared(10112));
				Assert.Equal(0u, account.mQuest.mnChapter);
				Forward(run, "map_icon1");
				Assert.Equal(QuestMap, run.Scene);
				run.NoErrors();
			}
		}

		[Fact]
		public void LastChapterOfADungeonCompletedOpensTheNextDungeon()
		{
			using (GameRun run = new GameRun("device-next-dungeon"))
			{
				// A player who has had no PK ticket yet: the chapter's ticket brings the hint that leads to the season.
				Account account = LogIn(run, 0xFFFFFFFF & ~0x600u, 10111);
				// Node 6 is the chapter's last fight; winning clears Wolf Den, gives item 10001
				// and opens Camp Gate.
				AtNode(account, 10112, 6);
				Start(run);
				EnterChapter(run, "map_icon1", "Wolf Forest", "Wolf Den");
				Replay(run, "txt_win");
				Forward(run, "txt_quest_complete");
				Assert.True(account.mQuest.IsCleared(10112));
				Assert.Contains(account.mlItems, i => i.nItemID == 10001);
				run.WaitForText("You got a PK Ticket!");
				Assert.Equal(1u, MSceneData.Instance.GetInvenItemCount(10001));
				Forward(run, "tutorial_click", "You got a PK Ticket!");
				Settled(run, "btn_back");
				run.WaitForScene(QuestMap);
				run.WaitForText("tutorial_click");
				Assert.True(GameServer.IsChapterOpen(account, GameServer.FindChapter(10121)));
				Assert.Equal(0x200u, account.mInfo.nTutorialState & 0x200u);
				run.WaitFor(() => (account.mInfo.nTutorialState & 0x400u) != 0, "the quest map's PK pointer kept on the server");
				run.NoErrors();
			}
		}

		[Fact]
		public void AutoButtonWalksAReplayedChapterOnItsOwn()
		{
			using (GameRun run = new GameRun("device-auto"))
			{
				Account account = LogIn(run, 0xFFFFFFFF, 10111);
				Start(run);
				EnterChapter(run, "map_icon1", "Wolf Forest", "Forest Road");
				Settled(run, "process_txt_autowalk");
				run.WaitForText("process_txt_stopauto");
				// The auto option on the server becomes exactly TalkWalk, and the chapter walks by
				// itself to the fight at node 3.
				run.WaitFor(() => account.mInfo.nAutoOption == (uint)ENetAutoOption.ENetAuto_TalkWalk, "the auto option on the server");
				run.WaitForText("You meet Forest Wolf!", 3000);
				Assert.Equal(3u, account.mQuest.mnNodeIdx);
				run.NoErrors();
			}
		}

		[Fact]
		public void TutorialHintsLeadThroughTheQuestMapAndTheBattleScene()
		{
			using (GameRun run = new GameRun("device-tutorial"))
			{
				// Tutorial state 0 makes Start land in the quest map with hints.
				Account account = LogIn(run, 0);
				Start(run, QuestMap);
				run.WaitForText("tutorial_click");
				Settled(run, "map_icon1");
				Settled(run, "Wolf Forest");
				// Set after the dungeon tap and before the chapter tap, so the chapter starts at
				// node 5.
				AtNode(account, 10111, 5);
				Settled(run, "Forest Road");
				run.WaitForScene(Battle);
				Assert.Equal((uint)ENetTutorialStep.ENetTutorial_QuestMap, account.mInfo.nTutorialState);
				Forward(run, "Now try the action map");
				run.WaitFor(() => account.mInfo.nTutorialState == 3u, "CheckTutorial(FirstActionStart) on the server");
				Forward(run, "tutorial_click", "Now try the action map");
				Settled(run, "btn_back");
				run.WaitForScene(QuestMap);
				run.WaitForText("tutorial_click");
				run.NoErrors();
			}
		}

		[Fact]
		public void RandomBossSceneFightsTheBossWithReviveAndFormation()
		{
			using (GameRun run = new GameRun("device-boss-scene"))
			{
				Account account = LogIn(run, 0xFFFFFFFF, 10111);
				// A boss met at node 3 of Wolf Den shows an invite on the main screen; its timer
				// text starts with "1:59:5".
				server::GameServer.RandomBoss boss = run.Server.MeetBoss(account, GameServer.FindChapter(10112), 3, DateTime.UtcNow);
				Start(run);
				Settled(run, "btn_boss_invite");
				run.WaitForScene(BossScene);
				run.WaitForText("1575s1575");
				run.WaitForText("1:59:5");
				Forward(run, "Cannot skip");
				Settled(run, "btn_back_formation");
				run.WaitForText("btn_team_auto");
				Settled(run, "Back");
				run.WaitForText("Cannot skip");
				Replay(run, "txt_lose");
				// The loss records this account as the boss's only fighter.
				Assert.Equal(new[] { account.ASN }, boss.mlFighters);
				Forward(run, "btn_reattack");
				run.WaitForText(boss.mnHP + "s1575");
				Settled(run, "btn_reattack");
				Settled(run, "btn_start_fight");
				run.WaitForText("Revive and fight on?");
				// Cancel leaves the revive box; the second try's ok spends gold (900) and health
				// (16).
				Settled(run, "btn_cancel");
				Settled(run, "btn_reattack");
				Settled(run, "btn_start_fight");
				Settled(run, "btn_ok");
				run.WaitForText("txt_begin");
				Assert.Equal(900, account.mInfo.nGMoney);
				Assert.Equal(16u, account.mInfo.nHealth);
				run.Tap("process_txt_fast");
				Forward(run, "btn_reattack");
				Settled(run, "btn_back");
				run.WaitForScene(Main);
				run.WaitForText("btn_boss_invite");
				run.NoErrors();
			}
		}

		// The owner left the chapter at the boss it called its friend to; the friend beats it, and the owner's run passes
		// the beaten boss's node.
		[Fact]
		public void RandomBossAFriendCalledForIsBeatenAndRewardsEveryone()
		{
			GameServer shared = new GameServer();
			shared.Start(0);
			try
			{
				Account owner;
				using (GameRun run = new GameRun("device-boss-friend", "None", shared))
				{
					Account account = LogIn(run);
					owner = Friend(run, account, "Bob");
					owner.mInfo.nTutorialState = 0xFFFFFFFF;
					owner.mQuest.mClears[10111] = 1;
					AtNode(owner, 10112, 3);
					server::GameServer.RandomBoss boss = run.Server.MeetBoss(owner, GameServer.FindChapter(10112), 3, DateTime.UtcNow);
					boss.mlInvited.Add(account.ASN);
					// HP 30 with this account invited lets a single fight beat the boss, and both
					// accounts get the reward, 1000 → 1200.
					boss.mnHP = 30;
					Start(run);
					Settled(run, "banner_click_to_go");
					run.WaitForScene(BossScene);
					run.WaitForText("30s1575");
					Forward(run, "Cannot skip");
					Settled(run, "btn_start_fight");
					run.WaitForText("Ogre King was beaten. Take your reward!");
					run.Tap("process_txt_fast");
					run.WaitForText("Rewards", 1500);
					Assert.True(boss.mbBeaten);
					Assert.Equal(1200, account.mInfo.nGMoney);
					Assert.Equal(1200, owner.mInfo.nGMoney);
					Forward(run, "btn_back");
					Settled(run, "btn_back");
					run.WaitForScene(Main);
					Assert.False(run.Shows("btn_boss_invite"));
					run.NoErrors();
				}
				using (GameRun run = new GameRun("device-Bob", "None", shared))
				{
					Start(run);
					EnterChapter(run, "map_icon1", "Wolf Forest", "Wolf Den");
					Forward(run, "You meet Forest Wolf!");
					// Bob's run passes the beaten boss's node to the fight at node 6 and is not
					// counted as skipped.
					Assert.Equal(6u, owner.mQuest.mnNodeIdx);
					Assert.False(owner.mQuest.mbSkipped);
					run.NoErrors();
				}
			}
			finally
			{
				shared.Stop();
			}
		}

		[Fact]
		public void ReplayedChapterGivesItsChapterRewardOnlyOnce()
		{
			using (GameRun run = new GameRun("device-replay"))
			{
				Account account = LogIn(run, 0xFFFFFFFF, 10111);
				AtNode(account, 10111, 5);
				Start(run);
				EnterChapter(run, "map_icon1", "Wolf Forest", "Forest Road");
				Forward(run, "txt_quest_complete");
				// A second clear raises the count to 2 but gives no card, no gold and no rewards
				// screen.
				Assert.Equal(2u, account.mQuest.mClears[10111]);
				Assert.Equal(2, account.mlCards.Count);
				Assert.Equal(1000, account.mInfo.nGMoney);
				Assert.False(run.Shows("Rewards"));
				run.NoErrors();
			}
		}

		[Fact]
		public void RandomBossKeepsTheHPItLostToItsOwnerForTheFriendsItCalls()
		{
			GameServer shared = new GameServer();
			shared.Start(0);
			try
			{
				Account owner;
				uint nHP;
				using (GameRun run = new GameRun("device-boss-owner", "None", shared))
				{
					owner = LogIn(run, 0xFFFFFFFF, 10111);
					Account dana = Friend(run, owner, "Dana");
					// Set so that the second GameRun logs in as Dana.
					dana.msDeviceId = "device-boss-friend2";
					dana.mInfo.nTutorialState = 0xFFFFFFFF;
					AtNode(owner, 10112, 3);
					Start(run);
					EnterChapter(run, "map_icon1", "Wolf Forest", "Wolf Den");
					Forward(run, "Can skip/ Can call friends");
					Replay(run, "txt_lose");
					Forward(run, "Pick a Friend");
					Settled(run, "btn_call_all");
					run.WaitForText("Your friends were called.");
					// Read from the shared server after the call; Dana's boss scene must show this
					// lowered HP against the 1575 maximum.
					nHP = shared.BossFor(owner).mnHP;
					Assert.True(nHP < 1575);
				}
				using (GameRun run = new GameRun("device-boss-friend2", "None", shared))
				{
					Start(run);
					Settled(run, "btn_boss_invite");
					run.WaitForScene(BossScene);
					run.WaitForText(nHP + "s1575");
					run.NoErrors();
				}
			}
			finally
			{
				shared.Stop();
			}
		}
	}
}
