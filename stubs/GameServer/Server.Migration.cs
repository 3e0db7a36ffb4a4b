// Stand-in for the game server, Migration module (1100): the game connection's start and the scene changes.
using System;
using CSNetBase;
using CSNetLogic;

namespace GameServer
{
	public partial class Server
	{
		// Binds the connection to the account that the login's AuthInfo names; 1004 while it has no character.
		[Req(Protocol_MigrationProxy.Protocol_GameInitReq)]
		private void GameInitReq(Session session, CSInPacket packet)
		{
			AuthInfo authInfo = packet.DecodeAuthInfo();
			Account account = FindByASN(authInfo.nASN);
			ENetAckResult eResult = ENetAckResult.ENetAck_Successed;
			if (account == null || account.mnSequenceKey != authInfo.nSequenceKey)
			{
				eResult = ENetAckResult.ENetAck_AccountNotFound;
			}
			else
			{
				session.mAccount = account;
				if (!account.HasCharacter)
				{
					eResult = ENetAckResult.ENetAck_NoCharacter;
				}
			}
			Account data = eResult == ENetAckResult.ENetAck_Successed ? account : new Account();
			data.UpdateHealth(DateTime.UtcNow);
			AccountRecords records = Records(data);
			data.mInfo.nRank = records.nRank;
			CSOutPacket ack = Ack(Protocol_MigrationStub.Protocol_GameInitAck, eResult);
			ack.EncodeAccountInfo(data.mInfo);
			ack.EncodeCardInventory(Cards(data));
			ack.EncodeItemInventory(Items(data));
			ack.EncodeTimeBaseItemInventory(TimeItems(data));
			ack.EncodeDaliyRewardList(new DaliyRewardList());
			ack.EncodeAccountBrief(Brief(data));
			ack.EncodeAccountRecords(records);
			ack.EncodeGameStartNoti(new GameStartNoti());
			session.Send(ack);
		}

		[Req(Protocol_MigrationProxy.Protocol_UsermapDataReq)]
		private void UsermapDataReq(Session session, CSInPacket packet)
		{
			Account account = session.mAccount;
			bool bOk = account != null && account.HasCharacter;
			CSOutPacket ack = Ack(Protocol_MigrationStub.Protocol_UsermapDataAck,
				bOk ? ENetAckResult.ENetAck_Successed : ENetAckResult.ENetAck_AccountNotFound);
			ack.EncodeUserMapInfo(bOk ? UserMap(account) : new UserMapInfo());
			session.Send(ack);
		}

		[Req(Protocol_MigrationProxy.Protocol_BackMainReq)]
		private void BackMainReq(Session session, CSInPacket packet)
		{
			Account account = session.mAccount;
			CSOutPacket ack = Ack(Protocol_MigrationStub.Protocol_BackMainAck,
				account != null ? ENetAckResult.ENetAck_Successed : ENetAckResult.ENetAck_AccountNotFound);
			ack.EncodeAccountBrief(Brief(account ?? new Account()));
			session.Send(ack);
		}
	}
}
