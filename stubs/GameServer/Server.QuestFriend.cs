// Stand-in for the game server, SocialModule's friend request (7003) as the quest's friend-recommendation node sends
// it: the request appears on the other account (and is pushed to it when it is online).
using CSNetBase;
using CSNetLogic;

namespace GameServer
{
	public partial class Server
	{
		[Req(Protocol_SocialModuleProxy.Protocol_FriendRequestReq)]
		private void FriendRequestReq(Session session, CSInPacket packet)
		{
			uint nASN = packet.DecodeULONG();
			Account account = session.mAccount;
			Account other = FindByASN(nASN);
			ENetAckResult eResult = ENetAckResult.ENetAckOk;
			if (account == null || other == null || other == account || !other.HasCharacter || account.mlFriends.Contains(nASN))
			{
				eResult = QuestRefused;
			}
			else if (!other.mlFriendRequests.Contains(account.ASN))
			{
				other.mlFriendRequests.Add(account.ASN);
				Session otherSession = SessionOfAccount(other);
				if (otherSession != null)
				{
					AccountRecordServerData data = new AccountRecordServerData();
					data.nASN = account.ASN;
					data.records = Records(account);
					CSOutPacket push = new CSOutPacket((uint)Protocol_BaseInfoStub.Protocol_FriendNewRequestAck);
					push.EncodeAccountRecordServerData(data);
					otherSession.Send(push);
				}
			}
			CSOutPacket ack = Ack(Protocol_SocialModuleStub.Protocol_FriendRequestAck, eResult);
			ack.EncodeULONG(nASN);
			session.Send(ack);
		}
	}
}
