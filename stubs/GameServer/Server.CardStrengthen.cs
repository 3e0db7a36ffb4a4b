// Stand-in for the game server, CardStrengthen module (6000): a strengthen crystal adds its stats to a card.
using System;
using CSNetBase;
using CSNetLogic;

namespace GameServer
{
	public partial class Server
	{
		// itemdatas.xml, ItemType 2: item id, then AddHP, AddMP, AddAtk, AddDef, AddAgi, AddWis.
		private static readonly uint[,] msCrystals =
		{
			{ 40001, 0, 0, 10, 0, 0, 0 },
			{ 40002, 30, 0, 0, 0, 0, 0 },
		};

		[Req(Protocol_CardStrengthenProxy.Protocol_CardStrengthenReq)]
		private void CardStrengthenReq(Session session, CSInPacket packet)
		{
			long nCardSrl = packet.DecodeINT64();
			uint nItemId = packet.DecodeULONG();
			Account account = session.mAccount;
			CardInfo card = account != null ? account.GetCard(nCardSrl) : null;
			ItemInfo item = account != null ? account.mlItems.Find(i => i.nItemID == nItemId && i.nItemCount > 0) : null;
			int nCrystal = -1;
			for (int i = 0; i < msCrystals.GetLength(0); i++)
			{
				if (msCrystals[i, 0] == nItemId)
				{
					nCrystal = i;
				}
			}
			ENetAckResult eResult = ENetAckResult.ENetAck_Successed;
			if (card == null)
			{
				eResult = ENetAckResult.ENetAck_CardOp_InvalidCard;
			}
			else if (item == null || nCrystal < 0)
			{
				eResult = ENetAckResult.ENetAck_CardOp_NoItem;
			}
			else
			{
				card.nHP += msCrystals[nCrystal, 1];
				card.nMP += msCrystals[nCrystal, 2];
				card.nAtk += msCrystals[nCrystal, 3];
				card.nDef += msCrystals[nCrystal, 4];
				card.nAgi += msCrystals[nCrystal, 5];
				card.nWis += msCrystals[nCrystal, 6];
				item.nItemCount--;
				if (item.nItemCount == 0)
				{
					account.mlItems.Remove(item);
				}
				TutorialStepDone(account, ENetTutorialStep.ENetTutorial_FirstCardStrengthenEnd);
			}
			CSOutPacket ack = Ack(Protocol_CardStrengthenStub.Protocol_CardStrengthenAck, eResult);
			ack.EncodeULONG(nItemId);
			ack.EncodeCardInfo(card ?? new CardInfo());
			session.Send(ack);
		}
	}
}
