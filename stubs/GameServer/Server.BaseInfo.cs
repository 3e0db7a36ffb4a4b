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
	}
}
