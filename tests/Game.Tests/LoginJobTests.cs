/*
 * Plays the login jobs end to end through GameRun against the in-process server. The jobs are a
 * new device going through the story, the tutorial fight and naming into the first tutorial steps,
 * a device that already has a character, sign-in with an account name and password, a server that
 * is down or goes away, and the back key. Each test seeds accounts directly on the server object,
 * drives the screens, then checks the server's records. A restart inside a test calls
 * GameRun.NewProcess and then Player.Start. That empties the client singletons but keeps the same
 * server and, through the settings, the same saved data path.
 */
extern alias server;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityPlayer;
using Xunit;
using Account = server::GameServer.Account;
using Server = server::GameServer.Server;

namespace Game.Tests
{
	public class LoginJobTests
	{
		/// <summary>
		/// Lowercase hex of the MD5 of the UTF-8 bytes, which is 32 digits. AddAccount below is
		/// given the password in this form, while the dialog is typed the plain password.
		/// </summary>
		private static string Md5(string s)
		{
			return string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(s)).Select(b => b.ToString("x2")));
		}

		/// <summary>
		/// Returns the n-th item of kind "field" in listing order. ElementAt throws if fewer fields
		/// are shown.
		/// </summary>
		private static ScreenItem Field(GameRun run, int n)
		{
			return run.Screen.Where(i => i.Kind == "field").ElementAt(n);
		}

		private static void TypeInto(GameRun run, int nField, string sText)
		{
			ScreenItem field = Field(run, nField);
			run.Tap(field.CenterX, field.CenterY);
			run.Type(sText);
		}

		// Taps the story's process button (next, forward) until the condition holds.
		private static void TapOnUntil(GameRun run, Func<bool> done, string sWhat)
		{
			// Makes at most 60 tries, each tapping the process button when it shows and then
			// running 15 frames. The WaitFor with one frame only checks the condition once more,
			// so if it still fails, the test fails with the errors and the screen listing.
			for (int i = 0; i < 60 && !done(); i++)
			{
				ScreenItem btn = run.Find("process_txt");
				if (btn != null)
				{
					run.Tap(btn.CenterX, btn.CenterY);
				}
				run.Frames(15);
			}
			run.WaitFor(done, sWhat, 1);
		}

		[Fact]
		public void NewDevicePlaysTheStoryAndCreatesItsCharacter()
		{
			using (GameRun run = new GameRun("device-new"))
			{
				// The inviter takes the name "Rival" and supplies a valid invite code for the
				// naming step.
				Account inviter = run.Server.AddAccount("device-inviter", string.Empty, string.Empty, "Rival");
				run.Tap("Start");
				run.WaitForScene((int)MGameDefines.MSceneIDs.StoryOn);
				// Tapping Start already gives the new device a server account, but not yet a
				// character.
				Assert.False(run.Server.FindByDevice("device-new").HasCharacter);
				run.WaitForText("tutorial_click");
				run.Tap(480, 320);
				run.WaitForScene((int)MGameDefines.MSceneIDs.Tutorial0);

				run.WaitForText("Wake up! Bandits are attacking the village!");
				ScreenItem talk = run.Find("Wake up!");
				ScreenItem box = run.Find("talk_content_bg");
				// The talk line must lie vertically inside its box, top and bottom.
				Assert.True(talk.Rect.y >= box.Rect.y && talk.Rect.y + talk.Rect.height <= box.Rect.y + box.Rect.height, "talk text outside its box");
				TapOnUntil(run, () => run.Shows("You meet the Bandit Chief!"), "the Bandit Chief");
				run.Tap("btn_start_fight");
				run.WaitForText("Gold Paladin     LV 10");
				TapOnUntil(run, () => run.Shows("txt_win"), "the won fight");
				TapOnUntil(run, () => run.Shows("Enter a name"), "the name dialog");

				// Tapping OK with the name still empty trips the length rule first.
				run.Tap("btn_ok");
				run.WaitForText("The name needs 3 to 6 characters.");
				// "rival" differs from the inviter's "Rival" only in case, and it is still refused
				// as taken.
				TypeInto(run, 0, "rival");
				TypeInto(run, 1, inviter.mInfo.sMyInviteCode);
				run.Tap("btn_ok");
				run.WaitForText("This name is taken.");
				run.Tap("btn_random");
				run.WaitFor(() => Field(run, 0).Name.Length > 0, "a random name");
				// This uses a random valid name with an unknown code. The refusal must not create
				// the character, as checked below.
				TypeInto(run, 1, "I999999");
				run.Tap("btn_ok");
				run.WaitForText("This invite code is not valid.");
				Assert.False(run.Server.FindByDevice("device-new").HasCharacter);

				run.Tap("btn_random");
				run.WaitFor(() => Field(run, 0).Name.Length > 0, "a random name");
				// The random name is read back from field 0, so that it can be compared with the
				// account's name below.
				string sName = Field(run, 0).Name;
				TypeInto(run, 1, inviter.mInfo.sMyInviteCode);
				run.Tap("btn_ok");
				run.WaitForText("Well met.");
				TapOnUntil(run, () => run.Shows("btn_back"), "the back button");
				run.Tap("btn_back");
				run.WaitForScene((int)MGameDefines.MSceneIDs.CardQuestMap);
				run.WaitForText("Green Vale");

				Account account = run.Server.FindByDevice("device-new");
				Assert.Equal(sName, account.mInfo.sCharName);
				Assert.Equal(new uint[] { 10001, 10002, 10002 }, account.mlCards.Select(c => c.nCardID));
				// The invitation is kept on both sides: the new account records the inviter's ASN,
				// and the inviter gets a mail holding card 10005.
				Assert.Equal(inviter.ASN, account.mnInvitedBy);
				Assert.Contains(inviter.mlMails, m => m.mlCards.Exists(c => c.nCardID == 10005));

				// The first chapter, the action map's win-card run and the formation step, each where the tutorial points.
				QuestJobTests.Settled(run, "map_icon1");
				QuestJobTests.Settled(run, "Wolf Forest");
				QuestJobTests.Settled(run, "Forest Road");
				QuestJobTests.Forward(run, "You meet Forest Wolf!");
				QuestJobTests.Replay(run, "txt_win");
				QuestJobTests.Forward(run, "Now try the action map");
				ArenaJobTests.ReadHint(run, "Now try the action map");
				run.Tap("btn_back");
				run.Tap("btn_action");
				ArenaJobTests.ReadHint(run, "Tap a map to hunt for cards.");
				run.Tap("actionmap_1");
				run.Tap("btn_enter_junior");
				ArenaJobTests.ReadHint(run, "Tap the screen to start the fight.");
				run.Tap("wincard_start");
				ArenaJobTests.ReadHint(run, "Tap the glowing dot to strike.");
				run.Tap("wincard_touch_dot");
				ArenaJobTests.ReadHint(run, "Now draw a line through the dots in order.");
				ScreenItem[] dots = ActionMapJobTests.Dots(run).ToArray();
				Player.Drag(dots[0].CenterX, dots[0].CenterY, dots[1].CenterX, dots[1].CenterY);
				ActionMapJobTests.KillNpc(run, "wincard_accquire");
				run.Tap("wincard_accquire");
				ArenaJobTests.ReadHint(run, "You won a card! Tap it to take it.");
				for (int i = 0; i < 12 && !run.Shows("wincard_end"); i++)
				{
					if (run.Shows("wincard_start"))
					{
						run.Tap("wincard_start");
						ActionMapJobTests.KillNpc(run, "wincard_accquire");
					}
					run.Tap(480, 320);
					run.Frames(30);
				}
				run.Tap("wincard_end");
				QuestJobTests.Settled(run, "btn_ok");
				ArenaJobTests.ReadHint(run, "A good hunt! Now go back to your quests.");
				QuestJobTests.EnterChapter(run, "map_icon1", "Wolf Forest", "Wolf Den");
				QuestJobTests.Forward(run, "You meet Bandit!");
				ArenaJobTests.ReadHint(run, "Before the fight, check your team. Tap Formation.");
				run.Tap("btn_back_formation");
				ArenaJobTests.ReadHint(run, "Tap Edit under the empty slot.");
				CardOpJobTests.TapEdit(run, 1);
				ArenaJobTests.ReadHint(run, "Tap Add to put a card in the slot.");
				CardOpJobTests.TapText(run, "Add");
				ArenaJobTests.ReadHint(run, "Pick the Archer to join your team.");
				CardOpJobTests.TapSprite(run, "h10001");
				run.WaitForText("Pick the suggested card for your team.");
				CardOpJobTests.TapSprite(run, "h10002");
				ArenaJobTests.ReadHint(run, "Tap Back to save the team.");
				CardOpJobTests.TapText(run, "Back");
				ArenaJobTests.ReadHint(run, "Now tap Fight to start the battle.");
				// The formation step leaves two filled slots, which are the Archer and the
				// suggested card picked above.
				Assert.Equal(2, account.mInfo.FormationCardSrls.Count(n => n > 0));
				Assert.Equal(0xFu, account.mInfo.nTutorialState);
				Assert.DoesNotContain(account.mlItems, i => i.nItemID == 1);
				// The daily login quest counts this login once.
				Assert.Equal(1u, run.Server.DailyCount(account, Server.DailyQuestLogin));

				// Started again, the game goes on in the main scene.
				GameRun.NewProcess();
				// Same settings, so the same device id and data path. The second login leaves the
				// daily count at 1.
				Player.Start(run.Settings);
				run.Tap("Start");
				run.WaitForScene((int)MGameDefines.MSceneIDs.CardMainScene);
				Assert.Equal(1u, run.Server.DailyCount(account, Server.DailyQuestLogin));
				run.NoErrors();
			}
		}

		[Fact]
		public void DeviceWithACharacterLogsInToTheMainScene()
		{
			using (GameRun run = new GameRun("device-old"))
			{
				Account account = run.Server.AddAccount("device-old", string.Empty, string.Empty, "Oldie");
				account.mInfo.nTutorialState = 0xFFFFFFFF;
				run.Tap("Start");
				run.WaitForScene((int)MGameDefines.MSceneIDs.CardMainScene);
				run.WaitForText("Oldie");
				run.NoErrors();
			}
		}

		[Fact]
		public void AccountLogsInAndIsUsedAtTheNextStart()
		{
			using (GameRun run = new GameRun("device-borrowed"))
			{
				// The account belongs to another device and is reachable only by its name and
				// password.
				Account account = run.Server.AddAccount("device-home", "hero7", Md5("secret77"), "Hero7");
				account.mInfo.nTutorialState = 0xFFFFFFFF;
				run.Tap("Account");
				run.WaitForText("Cancel");
				TypeInto(run, 0, "h7");
				TypeInto(run, 1, "secret77");
				run.Tap("OK");
				run.WaitForText("The account name needs 3 to 6 characters.");
				TypeInto(run, 0, "ero7");
				// This attempt gets past the name length rule and is refused for the "_" in the
				// password.
				TypeInto(run, 1, "_");
				run.Tap("OK");
				run.WaitForText("Use only letters and digits in the password.");

				run.Tap("Cancel");
				run.Tap("Account");
				run.WaitForText("Cancel");
				TypeInto(run, 0, "hero7");
				TypeInto(run, 1, "secret78");
				run.Tap("OK");
				run.WaitForText("Wrong password.");
				// A wrong password leaves the player on scene 0, the login.
				Assert.Equal(0, run.Scene);

				run.Tap("Account");
				run.WaitForText("Cancel");
				TypeInto(run, 0, "hero7");
				TypeInto(run, 1, "secret77");
				run.Tap("OK");
				run.WaitForScene((int)MGameDefines.MSceneIDs.CardMainScene);
				run.WaitForText("Hero7");
				// Signing in with an account creates no account for the device in use.
				Assert.Null(run.Server.FindByDevice("device-borrowed"));

				// The next start, on another device id, with only what the phone saved.
				GameRun.NewProcess();
				// Only DataPath is carried over. What the earlier sign-in saved there lets Start
				// log in as hero7, with no account made for the new device id.
				Player.Start(new Settings { Port = run.Server.Port, Platform = "None", DeviceId = "device-next", DataPath = run.Settings.DataPath });
				run.Tap("Start");
				run.WaitForScene((int)MGameDefines.MSceneIDs.CardMainScene);
				run.WaitForText("Hero7");
				Assert.Null(run.Server.FindByDevice("device-next"));
				run.NoErrors();
			}
		}

		[Fact]
		public void NoServerShowsTheNetworkNoteAndALostServerOffersARetry()
		{
			// Starting on port 0 picks a free port and stopping it leaves that port known with
			// nothing listening. The account is added while the server is down.
			Server offline = new Server();
			offline.Start(0);
			offline.Stop();
			offline.AddAccount("device-offline", string.Empty, string.Empty, "Nomad").mInfo.nTutorialState = 0xFFFFFFFF;
			try
			{
				// Passing the server as shared makes GameRun neither start nor stop it, so it is
				// stopped in the finally below.
				using (GameRun run = new GameRun("device-offline", "None", offline))
				{
					// The note is recognised by its name and its exact size. The wait allows 20000
					// frames because the failing connection takes time.
					run.WaitFor(() => run.Screen.Any(i => i.Name == "GameLoading" && i.Rect.width == 271 && i.Rect.height == 46), "the no-network note", 20000);
					Assert.False(run.Shows("Start"));
					Player.Key(KeyCode.Escape);
					Assert.True(PlayerLoop.IsQuit);
					run.NoErrors();

					// Started again with the server up; the server goes away while the player plays.
					offline.Start(offline.Port);
					GameRun.NewProcess();
					Player.Start(run.Settings);
					run.Tap("Start");
					run.WaitForScene((int)MGameDefines.MSceneIDs.CardMainScene);
					run.WaitForText("Nomad");
					// The server stops while the main scene is shown. The next request, from the
					// Quest tap, shows the lost-connection message, and the server is back before
					// OK, so the return to login and Start succeed.
					offline.Stop();
					run.Tap("Quest");
					run.WaitForText("Connection lost. Please log in again.");
					offline.Start(offline.Port);
					run.Tap("OK");
					run.WaitForScene(0);
					run.Tap("Start");
					run.WaitForScene((int)MGameDefines.MSceneIDs.CardMainScene);
					run.NoErrors();
				}
			}
			finally
			{
				// GameRun.Dispose leaves a shared server running, so it is stopped here even when
				// an assertion fails.
				offline.Stop();
			}
		}

		[Fact]
		public void BackKeyOnTheLoginScreenQuits()
		{
			using (GameRun run = new GameRun("device-back"))
			{
				// The wait makes the key land on the login screen. Quitting before Start leaves no
				// account for the device.
				run.WaitForText("Start");
				Player.Key(KeyCode.Escape);
				Assert.True(PlayerLoop.IsQuit);
				Assert.Null(run.Server.FindByDevice("device-back"));
				run.NoErrors();
			}
		}
	}
}
