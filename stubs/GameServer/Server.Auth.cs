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

		// The UC service that tells the user of a UC session id is stood in for here: the UC SDK stand-in's session
		// id is "uc-" and the UC user's id.
		[Req(Protocol_AuthProxy.Protocol_LoginByUCSDKReq)]
		private void LoginByUCSDKReq(Session session, CSInPacket packet)
		{
			string sSID = packet.DecodeSTRING();
			if (!sSID.StartsWith("uc-") || sSID.Length == 3)
			{
				LoginAck(session, ENetAckResult.ENetAck_AccountNotFound, null);
				return;
			}
			UserInfoUC userInfo = new UserInfoUC();
			userInfo.ucid = sSID.Substring(3);
			userInfo.nickName = userInfo.ucid;
			CSOutPacket ack = new CSOutPacket((uint)Protocol_AuthStub.Protocol_LoginByUCSDKAck);
			ack.EncodeUserInfoUC(userInfo);
			session.Send(ack);
			LoginAck(session, ENetAckResult.ENetAck_Successed, SdkAccount("uc:" + userInfo.ucid));
		}

		[Req(Protocol_AuthProxy.Protocol_LoginByMYSDKReq)]
		private void LoginByMYSDKReq(Session session, CSInPacket packet)
		{
			string sUserId = packet.DecodeSTRING();
			if (sUserId.Length == 0)
			{
				LoginAck(session, ENetAckResult.ENetAck_AccountNotFound, null);
				return;
			}
			LoginAck(session, ENetAckResult.ENetAck_Successed, SdkAccount("my:" + sUserId));
		}

		// An SDK user's account is named after the SDK and its user; the first login makes it, without a character.
		public Account SdkAccount(string sAccount)
		{
			return FindByName(sAccount) ?? AddAccount(string.Empty, sAccount, string.Empty, string.Empty);
		}
	}
}
