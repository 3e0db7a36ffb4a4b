/*
 * Runs the client's NetworkManager against a GameServer started on port 0 and checks the login and
 * game init exchange end to end. ConnectLogin resets the shared NetworkManager, connects, and
 * registers an auth stub that passes answers into a Recorder; Pump then drives UpdateNetwork until
 * a Recorder field changes. The login answer's address, port and auth info are used for the second
 * connection, where a migration stub and GameInitReq fetch the account. Each test stops its server
 * in finally.
 */
extern alias server;
using System;
using System.Diagnostics;
using System.Net;
using System.Threading;
using CSNetBase;
using Xunit;

namespace Game.Tests
{
	// The client's own network code (NetworkManager, CSClientSocket, the Game<X>Stub classes) against the server
	// stand-in started in-process on a free loopback port.
	[Collection("Client")]
	public class NetworkTests
	{
		/// <summary>
		/// Implements both stubs' interfaces; only the login and init answers are kept, and every
		/// other answer is dropped.
		/// </summary>
		private class Recorder : IAuthStub, IMigrationStub
		{
			/// <summary>
			/// -1 means no answer yet; Pump waits for a value of 0 or more.
			/// </summary>
			public int mnLoginResult = -1;
			public uint mnGameIP;
			public uint mnGamePort;
			public AuthInfo mAuthInfo;
			public int mnInitResult = -1;
			public AccountInfo mAccountInfo;
			public CardInventory mCardInven;

			public void LoginAck(int nResult, uint nGameIP, uint nPort, AuthInfo authInfo)
			{
				mnLoginResult = nResult;
				mnGameIP = nGameIP;
				mnGamePort = nPort;
				mAuthInfo = authInfo;
			}

			public void GameInitAck(int nResult, AccountInfo accountInfo, CardInventory cardInven, ItemInventory itemInven, TimeBaseItemInventory timeBaseItemInven, DaliyRewardList daliyReward, AccountBrief accountBrief, AccountRecords myRecords, GameStartNoti notis)
			{
				mnInitResult = nResult;
				mAccountInfo = accountInfo;
				mCardInven = cardInven;
			}

			public void LoginBy360sdkAck(UserInfo360 userInfo) { }
			public void LoginByUCSDKAck(UserInfoUC userInfoUc) { }
			public void UsermapDataAck(int nResult, UserMapInfo mapData) { }
			public void ActionmapDataAck(int nResult, ActionMapList mapInfo) { }
			public void SocialRankAck(int nResult, AccountRecords myRecords, AccountRecordAckData rankPage) { }
			public void SocialFriendAck(int nResult, AccountRecords myRecords, FriendDataPack friendList, AccountRecordAckData friendReqList) { }
			public void SocialMailAck(int nResult, MailPack mailPack) { }
			public void BackMainAck(int nResult, AccountBrief accountBrief) { }
			public void FriendShopAck(int nResult, FriendPtItemList friendShop) { }
			public void DailyEventAck(int nResult, DaliyEventInfo eventInfo) { }
			public void AccomplishmentAck(int nResult, AccomplishmentPack dataPack) { }
			public void TakeRandomBossNodeAck(int nResult, CardChapterInfo chapterInfo, GameNodeInfo nodeInfo) { }
			public void TakeRandomBossBattleAck(int nResult, GameNodeDetail curNodeDetail) { }
		}

		private static void Pump(Func<bool> done)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!done())
			{
				// Fails after 5 seconds; each pass handles pending network work and sleeps 2 ms.
				Assert.True(watch.ElapsedMilliseconds < 5000, "no answer from the server");
				NetworkManager.Instance.UpdateNetwork();
				Thread.Sleep(2);
			}
		}

		private static Recorder ConnectLogin(server::GameServer.Server gameServer)
		{
			Recorder recorder = new Recorder();
			NetworkManager.Instance.Init();
			NetworkManager.Instance.Connect(IPAddress.Loopback.ToString(), gameServer.Port);
			NetworkManager.Instance.SetCallback(null);
			NetworkManager.Instance.AddStub(new GameAuthStub(recorder));
			// Waits for a valid connection before any request is sent.
			Pump(() => NetworkManager.Instance.IsValid);
			return recorder;
		}

		[Fact]
		public void LoginByDeviceIdThenGameInit()
		{
			server::GameServer.Server gameServer = new server::GameServer.Server();
			gameServer.Start(0);
			try
			{
				server::GameServer.Account account = gameServer.AddAccount("net-test-device", string.Empty, string.Empty, "Tester");
				Recorder recorder = ConnectLogin(gameServer);
				Assert.True(NetworkManager.Instance.LoginByDeviceIdReq("net-test-device"));
				Pump(() => recorder.mnLoginResult >= 0);
				Assert.Equal(0, recorder.mnLoginResult);
				// The login answer points back at the same server: the loopback address and its
				// port.
				Assert.Equal(IPAddress.Loopback, new IPAddress(recorder.mnGameIP));
				Assert.Equal((uint)gameServer.Port, recorder.mnGamePort);

				NetworkManager.Instance.Connect(recorder.mnGameIP, (int)recorder.mnGamePort);
				NetworkManager.Instance.AddStub(new GameMigrationStub(recorder));
				Pump(() => NetworkManager.Instance.IsValid);
				Assert.True(NetworkManager.Instance.GameInitReq(recorder.mAuthInfo));
				Pump(() => recorder.mnInitResult >= 0);

				Assert.Equal(0, recorder.mnInitResult);
				Assert.Equal(account.ASN, recorder.mAccountInfo.nASN);
				Assert.Equal("Tester", recorder.mAccountInfo.sCharName);
				Assert.True(recorder.mAccountInfo.fNextUpdate > 0);
				// A new account starts with cards 10001 and 10002, the first of them in the
				// formation.
				Assert.Equal(new uint[] { 10001, 10002 }, recorder.mCardInven.CardList.ConvertAll(c => c.nCardID).ToArray());
				Assert.Equal(recorder.mCardInven.CardList[0].nCardSrl, recorder.mAccountInfo.FormationCardSrls[0]);
			}
			finally
			{
				gameServer.Stop();
			}
		}

		[Fact]
		public void WrongPasswordIsRefused()
		{
			server::GameServer.Server gameServer = new server::GameServer.Server();
			gameServer.Start(0);
			try
			{
				gameServer.AddAccount("net-test-device", "tester", "c0ffee", "Tester");
				Recorder recorder = ConnectLogin(gameServer);
				Assert.True(NetworkManager.Instance.LoginByAccountReq("net-test-device", "tester", "bad"));
				Pump(() => recorder.mnLoginResult >= 0);
				Assert.NotEqual(0, recorder.mnLoginResult);

				// Reset before the second request, or the earlier non-zero result would end Pump
				// at once.
				recorder.mnLoginResult = -1;
				NetworkManager.Instance.LoginByAccountReq("net-test-device", "tester", "c0ffee");
				Pump(() => recorder.mnLoginResult >= 0);
				Assert.Equal(0, recorder.mnLoginResult);
			}
			finally
			{
				gameServer.Stop();
			}
		}
	}
}
