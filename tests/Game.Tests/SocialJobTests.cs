/*
 * Drives the whole client through GameRun against a server loaded from another assembly under the
 * server alias, and checks the social screens: rank, friends, requests, mail, greetings, the
 * friend-point shop and the invite view. ToMainScene adds the player's account and lets a test
 * seed more accounts and data under the server's lock. It then logs in and waits for the main
 * scene. The screen helpers find drawn items by name, wait for sliding panels to stop, and tap the
 * centres of items or rows. Each test then checks what is shown, the server's account state and,
 * where the client keeps a copy, MSceneData.
 */
extern alias server;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityPlayer;
using Xunit;
using Account = server::GameServer.Account;
using CardInfo = server::CSNetBase.CardInfo;
using ItemInfo = server::CSNetBase.ItemInfo;
using Mail = server::GameServer.Mail;
using Server = server::GameServer.Server;

namespace Game.Tests
{
	// The social jobs: rank, friends, mail, the friend-point shop and the invite view. A
	// character with the tutorials done logs in from scene 0; the other characters are accounts of the server.
	public class SocialJobTests
	{
		/// <summary>
		/// The account is added under the run's own device id before Start is tapped, so login
		/// finds it and Me can look it up later; seed receives the server and this account.
		/// </summary>
		private static GameRun ToMainScene(string sDevice, Action<Server, Account> seed)
		{
			GameRun run = new GameRun(sDevice);
			Account me = run.Server.AddAccount(sDevice, "", "", "Hero");
			// Sets every bit of the tutorial state.
			me.mInfo.nTutorialState = uint.MaxValue;
			// Seeding runs under the server's lock, so the server side never sees accounts or
			// lists half filled.
			lock (run.Server.mLock)
			{
				seed(run.Server, me);
			}
			// Start is tapped only after seeding, so the login already sees the seeded data.
			run.Tap("Start");
			run.WaitForScene((int)MGameDefines.MSceneIDs.CardMainScene);
			return run;
		}

		private static Account Other(Server server, string sName)
		{
			// Device ids are "dev-" plus the name, which lets a test fetch the account again with
			// FindByDevice, as the twice-a-day greeting test does.
			Account account = server.AddAccount("dev-" + sName, "", "", sName);
			account.mInfo.nTutorialState = uint.MaxValue;
			return account;
		}

		private static Account Me(GameRun run)
		{
			// Looked up afresh on every call through the run's device id, not cached.
			return run.Server.FindByDevice(run.Settings.DeviceId);
		}

		// The text or atlas element of that exact name, on screen.
		private static ScreenItem Item(GameRun run, string sName)
		{
			// A name matches whole or as the last segment after a slash, so "btn_del" finds
			// "GUI_MainMenu04/btn_del" while "Bob" never matches "Bobby". Items whose x lies
			// outside 0 to 960 are ignored, and among the rest the last one in Screen order wins.
			return run.Screen.LastOrDefault(i => i.Name != null && (i.Name == sName || i.Name.EndsWith("/" + sName)) &&
				i.Rect.x >= 0 && i.Rect.x < 960);
		}

		// Waits until it shows and has stopped moving (the panels slide in).
		private static ScreenItem Still(GameRun run, string sName)
		{
			// NaN never equals anything, so the first poll can never report rest. An item counts
			// as still only when two polls in a row see the same x and y, for example 300 and then
			// 300.
			float x = float.NaN;
			float y = float.NaN;
			ScreenItem found = null;
			run.WaitFor(() =>
			{
				found = Item(run, sName);
				bool bStill = found != null && found.Rect.x == x && found.Rect.y == y;
				// Remembers this poll's position, or NaN when the item is absent, for the next
				// comparison.
				x = found != null ? found.Rect.x : float.NaN;
				y = found != null ? found.Rect.y : float.NaN;
				return bStill;
			}, "'" + sName + "' at rest");
			// The item from the poll that found it at rest.
			return found;
		}

		private static void TapStill(GameRun run, string sName)
		{
			// Waits for rest first, so the tap lands where the item will stay.
			ScreenItem item = Still(run, sName);
			run.Tap(item.CenterX, item.CenterY);
		}

		// Taps the button in the list row that shows the text.
		private static void TapInRow(GameRun run, string sRow, string sButton)
		{
			ScreenItem text = Still(run, sRow);
			Vector2 at = new Vector2(text.CenterX, text.CenterY);
			// Of the item_bg images around the text's centre, the shortest is taken as the row,
			// which skips an outer background that also holds the point; First throws when no
			// image holds it.
			ScreenItem row = run.Screen.Where(i => i.Kind == "image" && i.Name.Contains("item_bg") && i.Rect.Contains(at))
				.OrderBy(i => i.Rect.height).First();
			// The button must end in "/" plus its name and have its centre inside that row, which
			// keeps same-named buttons on other rows out.
			ScreenItem button = run.Screen.Last(i => i.Name.EndsWith("/" + sButton) && row.Rect.Contains(new Vector2(i.CenterX, i.CenterY)));
			run.Tap(button.CenterX, button.CenterY);
		}

		// Types into the text field, the largest on screen when bBody (a mail's content) or the first one otherwise.
		private static void TypeIn(GameRun run, bool bBody, string sText)
		{
			// Sorted by height ascending, so Last is the tallest field and First the shortest;
			// OrderBy is stable, so fields of equal height keep their Screen order.
			List<ScreenItem> fields = run.Screen.Where(i => i.Kind == "field").OrderBy(i => i.Rect.height).ToList();
			ScreenItem field = bBody ? fields.Last() : fields.First();
			// The tap focuses the field that Type then writes into.
			run.Tap(field.CenterX, field.CenterY);
			run.Type(sText);
		}

		private static uint Count(Account account, uint nItemId)
		{
			// An item the account doesn't hold counts as 0.
			ItemInfo item = account.mlItems.Find(i => i.nItemID == nItemId);
			return item == null ? 0 : item.nItemCount;
		}

		private static void Friends(GameRun run)
		{
			run.Tap("btn_friend");
			run.WaitForScene((int)MGameDefines.MSceneIDs.SocialOperation);
			// The greet button at rest marks the friend panel as settled.
			Still(run, "btn_say_hi");
		}

		[Fact]
		public void RankListShowsADetailThatSendsAFriendRequestAndAMail()
		{
			Account carl = null;
			using (GameRun run = ToMainScene("soc-rank", (s, me) =>
			{
				Other(s, "Bob");
				// Only this account gets honor points, so the rank list must put its row above the
				// other one (smaller y).
				carl = Other(s, "Carl");
				carl.mnHonorPoint = 150;
			}))
			{
				run.Tap("btn_famous");
				run.WaitForScene((int)MGameDefines.MSceneIDs.SocialOperation);
				Still(run, "Bob");
				Assert.True(Item(run, "Carl").Rect.y < Item(run, "Bob").Rect.y);
				TapInRow(run, "Carl", "btn_detail");
				run.WaitForText("Soldier");
				TapStill(run, "btn_add_frd");
				run.WaitForText("Friend request sent.");
				run.WaitForText("You asked this player already.");
				// The request is stored on the receiver, as the sender's ASN in its request list.
				Assert.Contains(Me(run).ASN, carl.mlFriendRequests);

				TapStill(run, "btn_mail_send");
				TapStill(run, "btn_send");
				// Sending with nothing typed is refused, and no mail reaches the server.
				run.WaitForText("The mail is empty.");
				Assert.Empty(carl.mlMails);
				TypeIn(run, true, "Hello Carl");
				TapStill(run, "btn_send");
				run.WaitForText("Mail sent.");
				Mail mail = Assert.Single(carl.mlMails);
				Assert.Equal("Hello Carl", mail.mData.sMailContent);
				Assert.Equal("Hero", mail.mData.sSenderName);
				// A delivered mail starts unread.
				Assert.False(mail.mbRead);
				run.NoErrors();
			}
		}

		[Fact]
		public void FriendListClearsTheNewFlagAndDeletesAfterTheYesNoBox()
		{
			Account dana = null;
			using (GameRun run = ToMainScene("soc-list", (s, me) =>
			{
				s.Befriend(me, Other(s, "Bob"));
				dana = Other(s, "Dana");
				s.Befriend(me, dana);
			}))
			{
				Friends(run);
				// The "N" item marks new friends; opening the list must then clear every mbNew
				// flag on the server.
				Assert.True(run.Shows("Bob") && run.Shows("Dana") && Item(run, "N") != null);
				run.WaitFor(() => Me(run).mlFriends.All(f => !f.mbNew), "the new flags cleared on the server");

				ScreenItem name = Still(run, "Dana");
				run.Tap(name.CenterX, name.CenterY);
				TapStill(run, "btn_delete");
				run.WaitForText("Remove this friend?");
				// Answering no keeps both friends. The count is checked after a few frames because
				// nothing visible changes.
				TapStill(run, "btn_no");
				run.Frames(5);
				Assert.Equal(2, Me(run).mlFriends.Count);
				TapStill(run, "btn_delete");
				TapStill(run, "btn_yes");
				run.WaitFor(() => !run.Shows("Dana"), "Dana gone from the list");
				// Deletion removes the friendship on both accounts.
				Assert.Null(run.Server.FindFriend(Me(run), dana.ASN));
				Assert.Empty(dana.mlFriends);
				Assert.True(run.Shows("Bob"));

				// The same box from a friend's detail.
				TapInRow(run, "Bob", "btn_detail");
				TapStill(run, "btn_delfrd");
				run.WaitForText("Remove this friend?");
				TapStill(run, "btn_yes");
				run.WaitFor(() => !run.Shows("Bob"), "Bob gone from the list");
				Assert.Empty(Me(run).mlFriends);
				run.NoErrors();
			}
		}

		[Fact]
		public void SearchAndRandomRecommendationsSendRequests()
		{
			Account bobby = null;
			using (GameRun run = ToMainScene("soc-search", (s, me) =>
			{
				s.Befriend(me, Other(s, "Bob"));
				bobby = Other(s, "Bobby");
				Other(s, "Carl");
				Other(s, "Dana");
			}))
			{
				Friends(run);
				TapStill(run, "Search");
				Still(run, "btn_search");
				TypeIn(run, false, "B");
				TapStill(run, "btn_search");
				run.WaitForText("Type at least 2 characters.");
				// Typing appends, so the query becomes "Bo". It lists the account not yet a
				// friend, while the one already a friend stays out of the results.
				TypeIn(run, false, "o");
				TapStill(run, "btn_search");
				Still(run, "Bobby");
				Assert.Null(Item(run, "Bob"));
				TapStill(run, "btn_add_frd");
				run.WaitForText("Friend request sent.");
				// The found account's request list holds the player's ASN and nothing else.
				Assert.Equal(new List<uint> { Me(run).ASN }, bobby.mlFriendRequests);

				// Five drawn from the other characters not yet asked (Carl, Dana and the server's own players).
				TapStill(run, "btn_random");
				List<Account> shown = null;
				run.WaitFor(() =>
				{
					// Every drawn name is mapped to an account through FindByCharName, leaving out
					// the player; the wait ends when exactly five accounts are shown.
					shown = run.Screen.Select(i => run.Server.FindByCharName(i.Name)).Where(a => a != null && a != Me(run)).ToList();
					return shown.Count == 5;
				}, "five recommendations");
				// An account already asked is not drawn again.
				Assert.DoesNotContain(bobby, shown);
				TapStill(run, "btn_add_all");
				run.WaitFor(() => shown.All(a => a.mlFriendRequests.Contains(Me(run).ASN)), "requests to the five");
				run.NoErrors();
			}
		}

		[Fact]
		public void RequestsAreAcceptedAndDeclinedOneByOneAndAll()
		{
			Account bob = null;
			Account carl = null;
			Account dana = null;
			Account eve = null;
			Account finn = null;
			using (GameRun run = ToMainScene("soc-req", (s, me) =>
			{
				bob = Other(s, "Bob");
				carl = Other(s, "Carl");
				dana = Other(s, "Dana");
				eve = Other(s, "Eve");
				finn = Other(s, "Finn");
				// Three pending requests, seeded straight into the player's list.
				me.mlFriendRequests.AddRange(new[] { bob.ASN, carl.ASN, dana.ASN });
			}))
			{
				Friends(run);
				TapStill(run, "Requests");
				Still(run, "btn_accept_all");
				TapStill(run, "btn_accept");
				run.WaitFor(() => !run.Shows("Bob"), "Bob's request gone");
				Assert.NotNull(run.Server.FindFriend(bob, Me(run).ASN));
				// Accepting makes the friendship on both sides.
				Assert.NotNull(run.Server.FindFriend(Me(run), bob.ASN));

				TapStill(run, "btn_delete");
				run.WaitFor(() => !run.Shows("Carl"), "Carl's request declined");
				// Declining removes just that request and makes no friendship.
				Assert.Equal(new List<uint> { dana.ASN }, Me(run).mlFriendRequests);
				Assert.Empty(carl.mlFriends);
				TapStill(run, "btn_delete_all");
				run.WaitFor(() => !run.Shows("Dana"), "Dana's request declined");
				Assert.Empty(Me(run).mlFriendRequests);

				// Two more characters ask while the player looks at the list: their requests come in.
				lock (run.Server.mLock)
				{
					// Requests raised from the server side while the list is open, under the same
					// lock as seeding; the open list must show them.
					run.Server.FriendRequest(eve, Me(run).ASN);
					run.Server.FriendRequest(finn, Me(run).ASN);
				}
				Still(run, "Eve");
				Still(run, "Finn");
				TapStill(run, "btn_accept_all");
				run.WaitFor(() => !run.Shows("Finn"), "all requests accepted");
				// Three friends now: the one accepted singly and the two accepted together.
				Assert.Equal(3, Me(run).mlFriends.Count);
				Assert.NotNull(run.Server.FindFriend(eve, Me(run).ASN));
				Assert.NotNull(run.Server.FindFriend(finn, Me(run).ASN));
				// A declined request never turns into a friendship, even after accept-all.
				Assert.Empty(dana.mlFriends);
				run.NoErrors();
			}
		}

		[Fact]
		public void GreetingAllFriendsMailsEachAndGainsFriendPoints()
		{
			Account bob = null;
			Account carl = null;
			using (GameRun run = ToMainScene("soc-hi", (s, me) =>
			{
				bob = Other(s, "Bob");
				carl = Other(s, "Carl");
				s.Befriend(me, bob);
				s.Befriend(me, carl);
			}))
			{
				Friends(run);
				TapStill(run, "btn_say_hi");
				Still(run, "ALL");
				Assert.True(run.Shows("Hi! Good luck in your fights today."));
				TapStill(run, "btn_send");
				run.WaitForText("Mail sent.");
				// Greeting two friends gains 4 points, 2 per friend, the same rate the twice-a-day
				// test shows for one friend.
				run.WaitForText("You greeted a friend. Friend points +4");
				Assert.Equal("Hi! Good luck in your fights today.", Assert.Single(bob.mlMails).mData.sMailContent);
				Assert.Single(carl.mlMails);
				Assert.Equal(4u, Me(run).mInfo.nFriendPt);
				// The client's copy of the points must match the server's.
				Assert.Equal(4u, MSceneData.Instance.mAccountData.nFriendPt);
				run.NoErrors();
			}
		}

		// A friend made today is fought today; with a greeting, the day's points buy the shop's cheapest item.
		[Fact]
		public void FightingANewFriendReplaysTheBattleAndWithAGreetingBuysTheCheapestItem()
		{
			Account bob = null;
			using (GameRun run = ToMainScene("soc-fight", (s, me) =>
			{
				bob = Other(s, "Bob");
				s.Befriend(me, bob);
			}))
			{
				Friends(run);
				TapInRow(run, "Bob", "btn_fight");
				// The battle starts from a tap on the middle of the 960-wide screen.
				run.WaitForText("GUI_CardBattle/txt_begin");
				run.Tap(480, 300);
				run.WaitFor(() => run.Shows("GUI_CardBattle/txt_win") || run.Shows("GUI_CardBattle/txt_lose"), "the battle's end", 3000);
				bool bWon = run.Shows("GUI_CardBattle/txt_win");
				// Exactly one lose label is drawn: on the right half when the player won, on the
				// left when the player lost.
				Assert.Equal(1, run.Screen.Count(i => i.Name == "GUI_CardBattle/card_txt_lose" && (i.CenterX > 480) == bWon));
				// Each poll that doesn't yet show the points message taps again and waits 20
				// frames, stepping through the result screens.
				run.WaitFor(() =>
				{
					if (run.Shows("Friend points +"))
					{
						return true;
					}
					run.Tap(480, 300);
					run.Frames(20);
					return false;
				}, "the fight's result", 50);
				Assert.True(run.Shows(bWon ? "You won! Friend points +10" : "You lost. Friend points +3"));
				// A win gives 10 points and a loss 3; the fight counter and the friend's fought
				// date record today's fight.
				Assert.Equal(bWon ? 10u : 3u, Me(run).mInfo.nFriendPt);
				Assert.Equal(1u, Me(run).mInfo.nFriendFight);
				Assert.Equal(DateTime.Now.Date, Me(run).mlFriends[0].mtFought.Date);
				run.Tap(480, 300);
				Still(run, "btn_fight");
				Assert.Equal(Me(run).mInfo.nFriendPt, MSceneData.Instance.mAccountData.nFriendPt);
				// The client's friend row records the fight too.
				Assert.Equal(1, MSceneData.Instance.mSocialFriend.dataList[0].bFighted);

				TapStill(run, "btn_say_hi");
				TapStill(run, "btn_send");
				run.WaitForText("Mail sent.");
				TapStill(run, "btn_shop");
				TapInRow(run, "Action Ticket", "btn_buy");
				run.WaitForText("Bought with friend points.");
				// Fight points plus 2 for the greeting, less 5 for the ticket: 10 + 2 - 5 = 7
				// after a win, 3 + 2 - 5 = 0 after a loss.
				Assert.Equal(bWon ? 7u : 0u, Me(run).mInfo.nFriendPt);
				Assert.Equal(2u, Count(Me(run), 1));
				run.NoErrors();
			}
		}

		[Fact]
		public void NewMailIsOpenedAndAcceptedWithItsAttachments()
		{
			using (GameRun run = ToMainScene("soc-mail", (s, me) =>
			{
				Account dana = Other(s, "Dana");
				// The first mail carries 500 gold, a card and two of item 11; the other two hold 0
				// and 100 gold and nothing else.
				s.PostMail(me, dana.ASN, "Dana", "Hello", "Take this gold", 500, new List<CardInfo> { s.NewCard(10005) },
					new List<ItemInfo> { s.NewItemInfo(11, 2) });
				s.PostMail(me, dana.ASN, "Dana", "Hi", "Just text", 0, null, null);
				s.PostMail(me, dana.ASN, "Dana", "Gift", "More gold", 100, null, null);
			}))
			{
				run.Tap("btn_mail");
				run.WaitForScene((int)MGameDefines.MSceneIDs.SocialOperation);
				TapInRow(run, "Hello", "btn_open");
				run.WaitForText("Take this gold");
				Assert.True(run.Shows("Water Monk") && run.Shows("Health Potion"));
				TapStill(run, "btn_get");
				run.WaitForText("Mail items taken.");
				// The balance reads 1500 after taking this mail's 500.
				Still(run, "1500");
				Account me = Me(run);
				Assert.Equal(1500, me.mInfo.nGMoney);
				Assert.Contains(me.mlCards, c => c.nCardID == 10005);
				Assert.Equal(2u, Count(me, 11));
				Assert.Equal(2u, MSceneData.Instance.GetInvenItemCount(11));

				// The taken mail leaves the new-mail list.
				Assert.Null(Item(run, "Hello"));
				TapStill(run, "btn_get_all");
				// Taking all adds the last mail's 100 gold, for 1600, and marks every mail read.
				Still(run, "1600");
				Assert.True(me.mlMails.All(m => m.mbRead));
				TapStill(run, "History");
				Still(run, "Gift");
				// History lists all three mails.
				Assert.True(run.Shows("Hello") && run.Shows("Hi"));
				run.NoErrors();
			}
		}

		[Fact]
		public void ReadMailIsRepliedToAndDeleted()
		{
			Account dana = null;
			using (GameRun run = ToMainScene("soc-hist", (s, me) =>
			{
				dana = Other(s, "Dana");
				Account bob = Other(s, "Bob");
				// Three mails are seeded as read and one is left unread.
				s.PostMail(me, dana.ASN, "Dana", "Hello", "How are you", 0, null, null).mbRead = true;
				s.PostMail(me, bob.ASN, "Bob", "Old news", "Nothing new", 0, null, null).mbRead = true;
				s.PostMail(me, bob.ASN, "Bob", "Older", "Even older", 0, null, null).mbRead = true;
				s.PostMail(me, bob.ASN, "Bob", "Unread", "Keep me", 0, null, null);
			}))
			{
				run.Tap("btn_mail");
				run.WaitForScene((int)MGameDefines.MSceneIDs.SocialOperation);
				TapStill(run, "History");
				TapInRow(run, "Hello", "btn_open");
				run.WaitForText("How are you");
				TapStill(run, "btn_reply");
				TapStill(run, "btn_send");
				run.WaitForText("The mail is empty.");
				TypeIn(run, true, "Fine thanks");
				TapStill(run, "btn_send");
				run.WaitForText("Mail sent.");
				// The reply goes to the opened mail's sender.
				Assert.Equal("Fine thanks", Assert.Single(dana.mlMails).mData.sMailContent);

				TapStill(run, "GUI_MainMenu04/btn_del");
				Still(run, "Old news");
				// The first delete removed the opened mail and left the list showing the next one.
				Assert.Null(Item(run, "Hello"));
				TapStill(run, "GUI_MainMenu04/btn_del");
				run.WaitFor(() => !run.Shows("Old news"), "the selected mail deleted");
				TapStill(run, "btn_delete_all");
				run.WaitFor(() => !run.Shows("Older"), "the read mails deleted");
				// Deleting all removes only the read mails and keeps the unread one.
				Assert.Equal("Unread", Assert.Single(Me(run).mlMails).mData.sMailTitle);
				run.NoErrors();
			}
		}

		[Fact]
		public void FriendPointShopSellsForPointsAndRefusesWhatTheyDoNotCover()
		{
			using (GameRun run = ToMainScene("soc-shop", (s, me) => { me.mInfo.nFriendPt = 50; }))
			{
				Friends(run);
				TapStill(run, "btn_shop");
				Still(run, "Bronze Card Pack");
				// The pack's price and the player's 50 points are both shown.
				Assert.True(run.Shows("100 friend points") && run.Shows("50"));
				TapInRow(run, "Action Ticket", "btn_buy");
				run.WaitForText("Bought with friend points.");
				Still(run, "45");
				// The ticket costs 5: 50 - 5 = 45.
				Assert.Equal(45u, Me(run).mInfo.nFriendPt);
				Assert.Equal(2u, Count(Me(run), 1));
				Assert.Equal(2u, MSceneData.Instance.GetInvenItemCount(1));

				TapInRow(run, "Bronze Card Pack", "btn_buy");
				// The pack's 100 points exceed the 45 left, so the purchase is refused and nothing
				// changes.
				run.WaitForText("Not enough friend points.");
				Assert.Equal(45u, Me(run).mInfo.nFriendPt);
				Assert.Equal(0u, Count(Me(run), 20001));
				run.NoErrors();
			}
		}

		[Fact]
		public void InviteViewShowsTheInviteesAndTheRewardTiers()
		{
			using (GameRun run = ToMainScene("soc-invite", (s, me) =>
			{
				// Two of the three other accounts name the player as inviter, and only the second
				// has any experience.
				Other(s, "Dana").mnInvitedBy = me.ASN;
				Account eve = Other(s, "Eve");
				eve.mnInvitedBy = me.ASN;
				eve.mInfo.nExpAll = 2250;
				Other(s, "Finn");
			}))
			{
				TapStill(run, "Hero");
				TapStill(run, "btn_invite");
				// The view counts 2 invitees, one of them at level 10.
				run.WaitForText("Invited: 2, at level 10: 1");
				Assert.True(run.Shows("Card_Hero01/h10005") && run.Shows("Card_Hero01/h10007"));
				Assert.True(run.Shows(Me(run).mInfo.sMyInviteCode));
				// Opening the view also mails one reward, holding one card.
				Mail reward = Assert.Single(Me(run).mlMails);
				Assert.Equal(10005u, Assert.Single(reward.mlCards).nCardID);
				TapStill(run, "btn_back");
				run.WaitFor(() => !run.Shows("Invited:"), "the invite view closed");
				run.NoErrors();
			}
		}

		// A friend list at its level's size (teamProps.xml: 10 at Lv 1) takes no more friends.
		[Fact]
		public void AcceptingBeyondTheFriendLimitIsRefused()
		{
			Account zed = null;
			using (GameRun run = ToMainScene("soc-full", (s, me) =>
			{
				// Fills the list with ten friends before adding the one pending request.
				for (int i = 0; i < 10; i++)
				{
					s.Befriend(me, Other(s, "Pal" + i));
				}
				zed = Other(s, "Zed");
				me.mlFriendRequests.Add(zed.ASN);
			}))
			{
				Friends(run);
				TapStill(run, "Requests");
				Still(run, "Zed");
				TapStill(run, "btn_accept");
				// A refusal changes nothing visible, so the test waits a fixed 30 frames before
				// checking.
				run.Frames(30);
				Assert.Equal(10, Me(run).mlFriends.Count);
				Assert.Empty(zed.mlFriends);
				// The refused request stays pending and its row stays shown.
				Assert.Contains(zed.ASN, Me(run).mlFriendRequests);
				Assert.True(run.Shows("Zed"));
			}
		}

		// Greeting gains friend points once a friend a day, however many mails follow.
		[Fact]
		public void GreetingTheSameFriendTwiceADayGainsPointsOnce()
		{
			using (GameRun run = ToMainScene("soc-hi2", (s, me) => { s.Befriend(me, Other(s, "Bob")); }))
			{
				Friends(run);
				for (int i = 0; i < 2; i++)
				{
					TapStill(run, "btn_say_hi");
					TapStill(run, "btn_send");
					run.WaitForText("Mail sent.");
					// Waits for the first message to go, so the second wait sees a fresh one.
					run.WaitFor(() => !run.Shows("Mail sent."), "the message gone", 300);
				}
				Assert.Equal(2, run.Server.FindByDevice("dev-Bob").mlMails.Count);
				// Two mails were sent, but only the first greeting gained its 2 points.
				Assert.Equal(2u, Me(run).mInfo.nFriendPt);
				Assert.Equal(2u, MSceneData.Instance.mAccountData.nFriendPt);
			}
		}

		// Each invite tier rewards once, however often the view is opened.
		[Fact]
		public void AnInviteTierIsRewardedOnce()
		{
			using (GameRun run = ToMainScene("soc-invite2", (s, me) => { Other(s, "Dana").mnInvitedBy = me.ASN; }))
			{
				for (int i = 0; i < 2; i++)
				{
					TapStill(run, "Hero");
					TapStill(run, "btn_invite");
					run.WaitForText("Invited: 1, at level 10: 0");
					TapStill(run, "btn_back");
					run.WaitFor(() => !run.Shows("Invited:"), "the invite view closed");
				}
				Assert.Single(Me(run).mlMails);
				// After two openings the flags hold 1 and only one reward mail has arrived.
				Assert.Equal(1u, Me(run).mnInviteRewardFlags);
			}
		}
	}
}
