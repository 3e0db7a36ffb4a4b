// Stand-in for the game server, ActionBattle module (4000): the action maps' win-card battle, from the entry with a
// ticket to the cards won, and each map's card collection.
using System;
using System.Collections.Generic;
using CSNetBase;
using CSNetLogic;

namespace GameServer
{
	// One entry into an action map: the NPCs met in turn with the card each drops, and the cards confirmed so far.
	public class ActionRun
	{
		public uint mnMapId;
		public bool mbSenior;
		public List<WinCardNpcInfo> mlNpcs = new List<WinCardNpcInfo>();
		public int mnNextNpc;
		public List<CardInfo> mlGained = new List<CardInfo>();
		public DateTime mtStart;
	}

	// The server's copy of an action map (actionmaps.xml, wincard_fight_prop.xml, the drop pools of ids.md).
	public class ActionMapProp
	{
		public uint mnId;
		public uint mnMinLv;
		public uint mnItemId;
		public uint mnSeniorItemId;
		public uint mnNpcId;
		public uint mnTimeLimit;
		public uint[] mnDrops;
		public uint[] mnSeniorDrops;

		public ActionMapProp(uint nId, uint nMinLv, uint nNpcId, uint nTimeLimit, uint[] nDrops, uint[] nSeniorDrops)
		{
			mnId = nId;
			mnMinLv = nMinLv;
			mnItemId = 1;
			mnSeniorItemId = 2;
			mnNpcId = nNpcId;
			mnTimeLimit = nTimeLimit;
			mnDrops = nDrops;
			mnSeniorDrops = nSeniorDrops;
		}

		// The cards of the map's collection: both drop pools, each card once.
		public List<uint> Cards
		{
			get
			{
				List<uint> lCards = new List<uint>(mnDrops);
				foreach (uint nCardId in mnSeniorDrops)
				{
					if (!lCards.Contains(nCardId))
					{
						lCards.Add(nCardId);
					}
				}
				return lCards;
			}
		}
	}

	public partial class Server
	{
		// NPCs met per entry, for each second of the fight's time limit: an NPC's dying alone takes half a second of the
		// fight's clock (spriteanimations.xml carddead), so the time limit ends the run before its NPCs run out.
		public const uint ActionRunNpcsPerSecond = 2;
		// The client stops its clock while a card turns over and while the player looks at it.
		public const uint ActionRunGraceSeconds = 60;
		// A map that is locked or unknown, or a card that no NPC of the run drops (no string: "Error Code: 19").

		public static readonly ActionMapProp[] ActionMaps =
		{
			new ActionMapProp(1, 1, 101, 60, new uint[] { 10006 }, new uint[] { 10006, 10008 }),
			new ActionMapProp(2, 3, 102, 60, new uint[] { 10003 }, new uint[] { 10003, 10004 }),
		};

		public ActionMapList ActionMapInfos(Account account)
		{
			ActionMapList list = new ActionMapList();
			foreach (ActionMapProp map in ActionMaps)
			{
				ActionMapInfo info = new ActionMapInfo();
				info.nMapId = map.mnId;
				info.nCollectRate = (uint)(ActionCollected(account, map.mnId).Count * 100 / map.Cards.Count);
				list.lInfos.Add(info);
			}
			return list;
		}

		private List<uint> ActionCollected(Account account, uint nMapId)
		{
			List<uint> lCards;
			if (!account.mdActionCollects.TryGetValue(nMapId, out lCards))
			{
				lCards = account.mdActionCollects[nMapId] = new List<uint>();
			}
			return lCards;
		}

		// One ticket of the map (senior or junior) is taken at the entry; the client learns the count by UseItemAck. A run
		// left unfinished (the game closed before its end) was paid for: an entry of its map and kind goes on with it.
		[Req(Protocol_ActionBattleProxy.Protocol_ActionMapEnterReq)]
		private void ActionMapEnterReq(Session session, CSInPacket packet)
		{
			uint nMapId = packet.DecodeULONG();
			bool bSenior = packet.DecodeBYTE() != 0;
			Account account = session.mAccount;
			ActionMapProp map = Array.Find(ActionMaps, m => m.mnId == nMapId);
			WinCardContext context = new WinCardContext();
			ENetAckResult eResult = ENetAckResult.ENetAck_Successed;
			ItemInfo ticket = null;
			ActionRun run = null;
			if (account == null)
			{
				eResult = ENetAckResult.ENetAck_AccountNotFound;
			}
			else if (map == null || account.Level < map.mnMinLv)
			{
				eResult = ENetAckResult.ENetAck_ActionMapRefused;
			}
			else if (account.mActionRun != null && account.mActionRun.mnMapId == map.mnId && account.mActionRun.mbSenior == bSenior)
			{
				run = account.mActionRun;
			}
			else
			{
				uint nTicketId = bSenior ? map.mnSeniorItemId : map.mnItemId;
				ticket = account.mlItems.Find(i => i.nItemID == nTicketId && i.nItemCount > 0);
				if (ticket == null)
				{
					eResult = bSenior ? ENetAckResult.ENetAck_ActionMapNoSeniorItem : ENetAckResult.ENetAck_ActionMapNoItem;
				}
			}
			if (eResult == ENetAckResult.ENetAck_Successed && run == null)
			{
				TakeItem(account, ticket.nItemID, 1);

				uint[] nPool = bSenior ? map.mnSeniorDrops : map.mnDrops;
				run = new ActionRun();
				run.mnMapId = map.mnId;
				run.mbSenior = bSenior;
				run.mtStart = DateTime.UtcNow;
				for (int i = 0; i < map.mnTimeLimit * ActionRunNpcsPerSecond; i++)
				{
					WinCardNpcInfo npc = new WinCardNpcInfo();
					npc.nNpcId = map.mnNpcId;
					npc.nDropCardId = nPool[mRandom.Next(nPool.Length)];
					run.mlNpcs.Add(npc);
				}
				account.mActionRun = run;
			}
			if (eResult == ENetAckResult.ENetAck_Successed)
			{
				context.nMapId = run.mnMapId;
				context.npcInfoList.AddRange(run.mlNpcs.GetRange(run.mnNextNpc, run.mlNpcs.Count - run.mnNextNpc));
			}
			CSOutPacket ack = Ack(Protocol_ActionBattleStub.Protocol_ActionMapEnterAck, eResult);
			ack.EncodeWinCardContext(context);
			session.Send(ack);
		}

		// A killed NPC's card: the first NPC from the next in turn that drops it gives it, unless the time is over. The
		// tutorial's run has no time limit: the client stops its clock for it (WinCardSceneCtrl).
		[Req(Protocol_ActionBattleProxy.Protocol_ActionMapConfirmCardReq)]
		private void ActionMapConfirmCardReq(Session session, CSInPacket packet)
		{
			uint nCardId = packet.DecodeULONG();
			Account account = session.mAccount;
			ActionRun run = account != null ? account.mActionRun : null;
			ENetAckResult eResult = ENetAckResult.ENetAck_Successed;
			uint nTimePast = 0;
			int nNpc = -1;
			if (run == null)
			{
				eResult = account == null ? ENetAckResult.ENetAck_AccountNotFound : ENetAckResult.ENetAck_ActionMapRefused;
			}
			else
			{
				ActionMapProp map = Array.Find(ActionMaps, m => m.mnId == run.mnMapId);
				nTimePast = (uint)(DateTime.UtcNow - run.mtStart).TotalSeconds;
				nNpc = run.mlNpcs.FindIndex(run.mnNextNpc, n => n.nDropCardId == nCardId);
				if (nTimePast > map.mnTimeLimit + ActionRunGraceSeconds && !IsOnTutorial(account, ENetTutorialStep.ENetTutorial_FirstActionEnded))
				{
					eResult = ENetAckResult.Result_ActionMap_TimeOver;
				}
				else if (nNpc < 0)
				{
					eResult = ENetAckResult.ENetAck_ActionMapRefused;
				}
			}
			if (eResult == ENetAckResult.ENetAck_Successed)
			{
				run.mnNextNpc = nNpc + 1;
				CardInfo card = NewCard(nCardId);
				account.mlCards.Add(card);
				run.mlGained.Add(card);
				List<uint> lCollected = ActionCollected(account, run.mnMapId);
				if (!lCollected.Contains(nCardId))
				{
					lCollected.Add(nCardId);
				}
			}
			CSOutPacket ack = Ack(Protocol_ActionBattleStub.Protocol_ActionMapConfirmCardAck, eResult);
			ack.EncodeULONG(nCardId);
			ack.EncodeULONG(nTimePast);
			session.Send(ack);
		}

		// The end of the run: the cards it gave, and the maps' collection rates.
		[Req(Protocol_ActionBattleProxy.Protocol_ActionMapWinCardsReq)]
		private void ActionMapWinCardsReq(Session session, CSInPacket packet)
		{
			Account account = session.mAccount;
			ActionRun run = account != null ? account.mActionRun : null;
			CardInventory gained = new CardInventory();
			ENetAckResult eResult = ENetAckResult.ENetAck_Successed;
			if (run == null)
			{
				eResult = account == null ? ENetAckResult.ENetAck_AccountNotFound : ENetAckResult.ENetAck_ActionMapRefused;
			}
			else
			{
				gained.nASN = account.ASN;
				gained.CardList.AddRange(run.mlGained);
				account.mActionRun = null;
				TutorialStepDone(account, ENetTutorialStep.ENetTutorial_FirstActionEnded);
			}
			CSOutPacket ack = Ack(Protocol_ActionBattleStub.Protocol_ActionMapWinCardsAck, eResult);
			ack.EncodeCardInventory(gained);
			ack.EncodeActionMapList(account != null ? ActionMapInfos(account) : new ActionMapList());
			session.Send(ack);
		}

		[Req(Protocol_ActionBattleProxy.Protocol_ActionCardCollectReq)]
		private void ActionCardCollectReq(Session session, CSInPacket packet)
		{
			uint nMapId = packet.DecodeULONG();
			Account account = session.mAccount;
			ActionMapProp map = Array.Find(ActionMaps, m => m.mnId == nMapId);
			CardCollection collection = new CardCollection();
			collection.nMapId = nMapId;
			ENetAckResult eResult = ENetAckResult.ENetAck_Successed;
			if (account == null)
			{
				eResult = ENetAckResult.ENetAck_AccountNotFound;
			}
			else if (map == null)
			{
				eResult = ENetAckResult.ENetAck_ActionMapRefused;
			}
			else
			{
				List<uint> lCollected = ActionCollected(account, nMapId);
				foreach (uint nCardId in map.Cards)
				{
					CardCollectStatus status = new CardCollectStatus();
					status.nCardId = nCardId;
					status.bCollected = (byte)(lCollected.Contains(nCardId) ? 1 : 0);
					collection.CollectStatus.Add(status);
				}
			}
			CSOutPacket ack = Ack(Protocol_ActionBattleStub.Protocol_ActionCardCollectAck, eResult);
			ack.EncodeCardCollection(collection);
			session.Send(ack);
		}
	}
}
