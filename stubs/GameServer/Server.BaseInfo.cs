// Stand-in for the game server, BaseInfo module (3000): the account's own state and the pushes that change it.
using System;
using CSNetBase;
using CSNetLogic;

namespace GameServer
{
	public partial class Server
	{
		[Req(Protocol_BaseInfoProxy.Protocol_UpdateHealthReq)]
		private void UpdateHealthReq(Session session, CSInPacket packet)
		{
			Account account = session.mAccount;
			if (account == null)
			{
				CSOutPacket refused = Ack(Protocol_BaseInfoStub.Protocol_UpdateHealthAck, ENetAckResult.ENetAck_AccountNotFound);
				refused.EncodeULONG(0);
				refused.EncodeFLOAT(Account.HealthRecoverSeconds);
				session.Send(refused);
				return;
			}
			account.UpdateHealth(DateTime.UtcNow);
			CSOutPacket ack = Ack(Protocol_BaseInfoStub.Protocol_UpdateHealthAck, ENetAckResult.ENetAck_Successed);
			ack.EncodeULONG(account.mInfo.nHealth);
			ack.EncodeFLOAT(account.mInfo.fNextUpdate);
			session.Send(ack);
		}

		// Cards outside the teams go for their price (CardTable.SellPrice); the ack carries the new gold.
		[Req(Protocol_BaseInfoProxy.Protocol_SellCardReq)]
		private void SellCardReq(Session session, CSInPacket packet)
		{
			SRLList cards = packet.DecodeSRLList();
			Account account = session.mAccount;
			ENetAckResult eResult = account == null || cards.Srl.Count == 0 ? ENetAckResult.ENetAck_CardOp_InvalidCard : ENetAckResult.ENetAck_Successed;
			for (int i = 0; i < cards.Srl.Count && eResult == ENetAckResult.ENetAck_Successed; i++)
			{
				if (account.GetCard(cards.Srl[i]) == null || IsInFormation(account, cards.Srl[i]) || cards.Srl.IndexOf(cards.Srl[i]) != i)
				{
					eResult = ENetAckResult.ENetAck_CardOp_InvalidCard;
				}
			}
			if (eResult == ENetAckResult.ENetAck_Successed)
			{
				foreach (long nSrl in cards.Srl)
				{
					CardInfo card = account.GetCard(nSrl);
					account.mInfo.nGMoney += CardTable.SellPrice(card);
					account.mlCards.Remove(card);
				}
			}
			CSOutPacket ack = Ack(Protocol_BaseInfoStub.Protocol_SellCardAck, eResult);
			ack.EncodeINT64(account != null ? account.mInfo.nGMoney : 0);
			ack.EncodeSRLList(cards);
			session.Send(ack);
		}
	}
}
