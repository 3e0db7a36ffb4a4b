// Stand-in for the game server, Auth module (1000): the login connection. Every login is answered with LoginAck,
// which points back at this server.
using CSNetBase;
using CSNetLogic;

namespace GameServer
{
	public partial class Server
	{
		// A device seen for the first time gets a new account without a character.
		[Req(Protocol_AuthProxy.Protocol_LoginByDeviceIdReq)]
		private void LoginByDeviceIdReq(Session session, CSInPacket packet)
		{
			string sDeviceId = packet.DecodeSTRING();
			Account account = FindByDevice(sDeviceId);
			if (account == null)
			{
				account = AddAccount(sDeviceId, string.Empty, string.Empty, string.Empty);
			}
			LoginAck(session, ENetAckResult.ENetAck_Successed, account);
		}

		[Req(Protocol_AuthProxy.Protocol_LoginByAccountReq)]
		private void LoginByAccountReq(Session session, CSInPacket packet)
		{
			packet.DecodeSTRING();
			string sAccount = packet.DecodeSTRING();
			string sPWord = packet.DecodeSTRING();
			Account account = FindByName(sAccount);
			if (account == null)
			{
				LoginAck(session, ENetAckResult.ENetAck_AccountNotFound, null);
			}
			else if (account.msPWord != sPWord)
			{
				LoginAck(session, ENetAckResult.ENetAck_WrongPassword, null);
			}
			else
			{
				LoginAck(session, ENetAckResult.ENetAck_Successed, account);
			}
		}

		// A new sequence key per login; GameInitReq must bring it back.
		private void LoginAck(Session session, ENetAckResult eResult, Account account)
		{
			AuthInfo authInfo = new AuthInfo();
			uint nGameIP = 0;
			uint nPort = 0;
			if (account != null)
			{
				account.mnSequenceKey = (uint)mRandom.Next();
				authInfo.nASN = account.ASN;
				authInfo.nSequenceKey = account.mnSequenceKey;
				authInfo.sAccount = account.msAccount;
				authInfo.sMyInviteCode = account.mInfo.sMyInviteCode;
				nGameIP = session.LocalIP;
				nPort = (uint)Port;
			}
			CSOutPacket ack = Ack(Protocol_AuthStub.Protocol_LoginAck, eResult);
			ack.EncodeULONG(nGameIP);
			ack.EncodeULONG(nPort);
			ack.EncodeAuthInfo(authInfo);
			session.Send(ack);
		}
	}
}
