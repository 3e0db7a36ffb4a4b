extern alias server;
using System.Linq;
using UnityEngine;
using UnityPlayer;
using Xunit;
using Account = server::GameServer.Account;

namespace Game.Tests
{
	// The cash shop, VIP, recharge and the SDK sign-in jobs. The server never grants premium cash: where a test needs
	// some, it seeds it itself.
	public class CashSdkJobTests
	{
		private const int MainScene = (int)MGameDefines.MSceneIDs.CardMainScene;

		// A character whose tutorials are done, so that the login leads to the main scene.
		private static Account Seed(GameRun run, string sDeviceId, string sAccount)
		{
			Account account = run.Server.AddAccount(sDeviceId, sAccount, string.Empty, "Hero");
			account.mInfo.nTutorialState = 0x7FFFF;
			return account;
		}

		private static void LogIn(GameRun run)
		{
			run.Tap("Start");
			run.WaitForScene(MainScene);
		}

		// Taps the text that reads exactly so, left of the main menu's column (the shop's own tabs), once the shop
		// has slid in and stays put.
		private static void TapTab(GameRun run, string sText)
		{
			ScreenItem last = null;
			run.WaitFor(() =>
			{
				// The shop's tabs lie left of x 800; the main menu's column lies beyond it.
				ScreenItem item = run.Screen.FirstOrDefault(i => i.Name == sText && i.Rect.x < 800);
				// The tab counts as settled only when two checks in a row find it at the same x.
				bool bSettled = item != null && last != null && item.Rect.x == last.Rect.x;
				last = item;
				return bSettled;
			}, sText);
			run.Tap(last.CenterX, last.CenterY);
		}

		[Fact]
		public void CashShopSellsForCashAndSendsTheShortToRecharge()
		{
			using (GameRun run = new GameRun("device-shop"))
			{
				Account account = Seed(run, "device-shop", string.Empty);
				// The Gold Pouch costs 10 of this cash: 25 - 10 = 15.
				account.mInfo.nCash = 25;
				LogIn(run);
				run.Tap("vip_tag_bg");
				run.WaitForText("Recharge 10 for VIP 1");
				TapTab(run, "Packs");
				run.WaitForText("VIP 2 Pack");
				TapTab(run, "Shop");
				run.WaitForText("Gold Pouch");
				ScreenItem buyGold = run.Screen.First(i => i.Name == "Buy");
				run.Tap(buyGold.CenterX, buyGold.CenterY);
				run.WaitForText("Bought.");
				Assert.Equal(15, account.mInfo.nCash);
				Assert.Equal(2000, account.mInfo.nGMoney);
				run.WaitForText("2000");
				// The second Buy button, the one after the Gold Pouch.
				ScreenItem buyPotion = run.Screen.Where(i => i.Name == "Buy").ElementAt(1);
				run.Tap(buyPotion.CenterX, buyPotion.CenterY);
				run.WaitForText("Not enough diamonds.");
				run.WaitForText("Price: 6");
				Assert.Equal(15, account.mInfo.nCash);
				Assert.DoesNotContain(account.mlItems, i => i.nItemID == 11);
				run.NoErrors();
			}
		}

		[Fact]
		public void VipPackNeedsTheRankAndTheCash()
		{
			using (GameRun run = new GameRun("device-vip"))
			{
				Account account = Seed(run, "device-vip", string.Empty);
				account.mInfo.nCash = 300;
				// A recharge total of 10 is VIP 1, one rank short of the VIP 2 pack.
				account.mnRechargeTotal = 10;
				LogIn(run);
				run.Tap("btn_cash_shop");
				TapTab(run, "Packs");
				run.WaitForText("VIP 2 Pack");
				ScreenItem buyRank2 = run.Screen.Where(i => i.Name == "Buy").ElementAt(1);
				run.Tap(buyRank2.CenterX, buyRank2.CenterY);
				run.WaitForText("Your VIP rank is too low for this pack.");
				Assert.Equal(300, account.mInfo.nCash);
				ScreenItem buyRank1 = run.Screen.First(i => i.Name == "Buy");
				run.Tap(buyRank1.CenterX, buyRank1.CenterY);
				run.WaitForText("Bought.");
				// The VIP 1 pack costs 50: 300 - 50 = 250.
				Assert.Equal(250, account.mInfo.nCash);
				Assert.Equal(3000, account.mInfo.nGMoney);
				Assert.Equal(5u, account.mlItems.Single(i => i.nItemID == 11).nItemCount);
				// The client's own inventory is updated as well as the server's.
				Assert.Equal(5u, MSceneData.Instance.mDictItemInventory[11].nItemCount);
				run.NoErrors();
			}
		}

		// On UC a coupon's recharge asks the server for an order before the SDK's pay; the server refuses it.
		[Fact]
		public void RechargeIsRefusedAndCreditsNothing()
		{
			using (GameRun run = new GameRun("device-pay", "UCSDK"))
			{
				// An empty device ID with a uc: account name, so only the SDK sign-in finds this
				// account.
				Account account = Seed(run, string.Empty, "uc:device-pay");
				run.WaitForScene(MainScene);
				run.Tap("title_dollar_bg");
				run.WaitForText("Price: 30");
				run.WaitForText("+10%");
				TapTab(run, "Recharge");
				run.WaitForText("Recharge is not available.");
				// Waits for the first message to go, so the second one found after the purchase is
				// new.
				run.WaitFor(() => !run.Shows("Recharge is not available."), "the message to go");
				run.Tap("item_cash");
				run.WaitForText("Pay 30 for 330 diamonds?");
				run.Tap("Yes");
				run.WaitForText("Recharge is not available.");
				Assert.Equal(0, account.mInfo.nCash);
				// Neither the cash nor the recharge total changes.
				Assert.Equal(0u, account.mnRechargeTotal);
				run.NoErrors();
			}
		}

		// The UC SDK signs in without a tap; its logout (from its own menu, which is not drawn here) leads back through
		// the login, where it signs in again; the back key leaves through the SDK's exit.
		[Fact]
		public void UcSdkSignsInAndLogsOut()
		{
			using (GameRun run = new GameRun("device-uc", "UCSDK"))
			{
				Seed(run, string.Empty, "uc:device-uc");
				run.WaitForScene(MainScene);
				run.WaitForText("Hero");
				Assert.Equal("device-uc", MSceneData.Instance.mUserInfoUC.ucid);
				UCGameSdk.logout();
				run.WaitForScene((int)MGameDefines.MSceneIDs.LoginScene);
				run.WaitForScene(MainScene);
				run.WaitForText("Hero");
				Player.Key(KeyCode.Escape);
				// The back key leads through the SDK's exit to quitting the player.
				Assert.True(PlayerLoop.IsQuit);
				run.NoErrors();
			}
		}

		[Fact]
		public void MySdkSignsInAndTheSettingsLogOut()
		{
			using (GameRun run = new GameRun("device-my", "MYSDK"))
			{
				Seed(run, string.Empty, "my:my-device-my");
				run.WaitForScene(MainScene);
				// Drags the menu up from y 500 to y 300 so that Settings comes into reach.
				Player.Drag(900, 500, 900, 300);
				run.Tap("Settings");
				run.Tap("Log Out");
				run.WaitForScene((int)MGameDefines.MSceneIDs.LoginScene);
				run.WaitForScene(MainScene);
				run.WaitForText("Hero");
				Assert.Equal("my-device-my", MSceneData.Instance.msAccountId);
				run.NoErrors();
			}
		}

		// A new SDK user gets an account without a character and goes on to the story, as a new device does.
		[Fact]
		public void NewUcUserStartsTheStory()
		{
			using (GameRun run = new GameRun("device-uc-new", "UCSDK"))
			{
				run.WaitForScene((int)MGameDefines.MSceneIDs.StoryOn);
				// The SDK sign-in creates an account without a character.
				Assert.False(run.Server.FindByName("uc:device-uc-new").HasCharacter);
				// No account is bound to the device.
				Assert.Null(run.Server.FindByDevice("device-uc-new"));
			}
		}
	}
}
