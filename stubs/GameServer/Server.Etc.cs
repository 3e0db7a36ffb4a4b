// Stand-in for the game server, Etc module (9000): binding the device's account to an account name and password.
using System.Text.RegularExpressions;
using CSNetBase;
using CSNetLogic;

namespace GameServer
{
	public partial class Server
	{
		// The name follows the client's rules (3-6 letters or digits) and is free; an account is bound once. The
		// password comes as the client's MD5 hex.
		[Req(Protocol_EtcModuleProxy.Protocol_BindAccountReq)]
		private void BindAccountReq(Session session, CSInPacket packet)
		{
			string sDeviceId = packet.DecodeSTRING() ?? string.Empty;
			string sAccount = packet.DecodeSTRING() ?? string.Empty;
			string sPWord = packet.DecodeSTRING() ?? string.Empty;
			Account account = session.mAccount;
			ENetAckResult eResult = ENetAckResult.ENetAck_Successed;
			if (account == null || account.msDeviceId != sDeviceId)
			{
				eResult = ENetAckResult.ENetAck_AccountNotFound;
			}
			else if (!Regex.IsMatch(sAccount, "^[a-zA-Z0-9]{3,6}$") || !Regex.IsMatch(sPWord, "^[0-9a-f]{32}$"))
			{
				eResult = ENetAckResult.ENetAck_InvalidRequest;
			}
			else if (!string.IsNullOrEmpty(account.msAccount))
			{
				eResult = ENetAckResult.ENetAck_AccountBound;
			}
			else if (FindByName(sAccount) != null)
			{
				eResult = ENetAckResult.ENetAck_AccountExists;
			}
			else
			{
				account.msAccount = sAccount;
				account.msPWord = sPWord;
			}
			session.Send(Ack(Protocol_EtcModuleStub.Protocol_BindAccountAck, eResult));
		}
	}
}
