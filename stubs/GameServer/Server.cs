// Stand-in for the game's server (login and game server in one): a TCP port on 127.0.0.1 that speaks the client's
// own packet code (linked from src/), keeps the accounts in memory and answers each request from the request and the
// account's state. Each protocol module is one partial file (Server.<Module>.cs); a handler is a method marked
// [Req(<request id>)] taking (Session, CSInPacket), called under mLock.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using CSNetBase;

namespace GameServer
{
	[AttributeUsage(AttributeTargets.Method)]
	public class ReqAttribute : Attribute
	{
		public uint mnId;

		public ReqAttribute(object eId)
		{
			mnId = Convert.ToUInt32(eId);
		}
	}

	public partial class Server
	{
		private delegate void Handler(Session session, CSInPacket packet);

		public readonly object mLock = new object();

		private Dictionary<uint, Handler> mHandlers = new Dictionary<uint, Handler>();
		private List<Session> mlSessions = new List<Session>();
		private List<Account> mlAccounts = new List<Account>();
		private Random mRandom = new Random(1007);
		private uint mnNextASN = 1;
		private long mnNextSrl = 1;
		private TcpListener mListener;

		public Server()
		{
			foreach (MethodInfo method in typeof(Server).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic))
			{
				ReqAttribute req = method.GetCustomAttribute<ReqAttribute>();
				if (req != null)
				{
					mHandlers.Add(req.mnId, (Handler)method.CreateDelegate(typeof(Handler), this));
				}
			}
			AddOwnPlayers();
		}

		public int Port { get; private set; }

		// nPort 0 takes a free port; Port tells which.
		public void Start(int nPort)
		{
			mListener = new TcpListener(IPAddress.Loopback, nPort);
			mListener.Start();
			Port = ((IPEndPoint)mListener.LocalEndpoint).Port;
			Thread thread = new Thread(AcceptLoop);
			thread.IsBackground = true;
			thread.Start();
		}

		public void Stop()
		{
			mListener.Stop();
			lock (mLock)
			{
				foreach (Session session in mlSessions.ToArray())
				{
					session.Close();
				}
			}
		}

		private void AcceptLoop()
		{
			while (true)
			{
				Socket socket;
				try
				{
					socket = mListener.AcceptSocket();
				}
				catch (Exception)
				{
					return;
				}
				Session session;
				lock (mLock)
				{
					session = new Session(this, socket, (uint)mRandom.Next(), (uint)mRandom.Next(), (uint)mlSessions.Count + 1);
					mlSessions.Add(session);
				}
				session.Start();
			}
		}

		public void Dispatch(Session session, CSInPacket packet)
		{
			uint nId = packet.DecodeUINT();
			lock (mLock)
			{
				Handler handler;
				if (mHandlers.TryGetValue(nId, out handler))
				{
					handler(session, packet);
					PushRecords();
				}
				else
				{
					Console.WriteLine("GameServer: no answer for request " + nId);
				}
			}
		}

		public void Remove(Session session)
		{
			lock (mLock)
			{
				mlSessions.Remove(session);
			}
		}

		public Account AddAccount(string sDeviceId, string sAccount, string sPWord, string sCharName)
		{
			lock (mLock)
			{
				Account account = new Account();
				account.mInfo.nASN = mnNextASN++;
				account.mInfo.sMyInviteCode = "I" + (100000 + account.mInfo.nASN);
				account.msDeviceId = sDeviceId;
				account.msAccount = sAccount;
				account.msPWord = sPWord;
				mlAccounts.Add(account);
				if (!string.IsNullOrEmpty(sCharName))
				{
					CreateCharacter(account, sCharName);
				}
				return account;
			}
		}

		public Account FindByDevice(string sDeviceId)
		{
			return mlAccounts.Find(a => a.msDeviceId == sDeviceId);
		}

		public Account FindByName(string sAccount)
		{
			return mlAccounts.Find(a => !string.IsNullOrEmpty(a.msAccount) && a.msAccount == sAccount);
		}

		public Account FindByASN(uint nASN)
		{
			return mlAccounts.Find(a => a.ASN == nASN);
		}

		// The character a new player starts with: the initial cards (cardbaserules.xml), InitCardId1 in the formation and
		// InitCardId2 in the inventory for the formation tutorial, and the ticket that the action map's tutorial spends.
		public void CreateCharacter(Account account, string sCharName)
		{
			account.mInfo.sCharName = sCharName;
			account.mInfo.nGMoney = 1000;
			foreach (uint nCardId in CardTable.InitCardIds)
			{
				account.mlCards.Add(NewCard(nCardId));
			}
			account.mInfo.FormationCardSrls.Add(account.mlCards[0].nCardSrl);
			GiveItem(account, ActionMaps[0].mnItemId, 1, false);
			account.mInfo.nHealth = account.MaxHealth;
			account.mtHealth = DateTime.UtcNow;
		}

		public CardInfo NewCard(uint nCardId)
		{
			CardBase cardBase = CardTable.Get(nCardId);
			CardInfo card = new CardInfo();
			card.nCardSrl = mnNextSrl++;
			card.nCardID = nCardId;
			card.nPersonality = CardTable.RollPersonality(mRandom);
			CardTable.SetStats(card, cardBase, 1);
			card.LearnSkillList.Add(cardBase.mnSkills[0]);
			return card;
		}
	}
}
