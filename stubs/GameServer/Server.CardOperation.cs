// Stand-in for the game server, CardOperation module (5000): the card operations.
using CSNetBase;
using CSNetLogic;

namespace GameServer
{
	public partial class Server
	{
		// A card whose level opened a skill while it knew three forgets one of them for the new one (a skill of its
		// card base that it does not know yet).
		[Req(Protocol_CardOperationProxy.Protocol_CardSkillUpdateReq)]
		private void CardSkillUpdateReq(Session session, CSInPacket packet)
		{
			long nCardSrl = packet.DecodeINT64();
			uint nForgetSkill = packet.DecodeULONG();
			uint nReplaceSkill = packet.DecodeULONG();
			Account account = session.mAccount;
			CardInfo card = account != null ? account.GetCard(nCardSrl) : null;
			ENetAckResult eResult = ENetAckResult.ENetAck_Successed;
			if (account == null)
			{
				eResult = ENetAckResult.ENetAck_AccountNotFound;
			}
			else if (card == null || card.nSkillNeedUpdate == 0 || !card.LearnSkillList.Contains(nForgetSkill) ||
				card.LearnSkillList.Contains(nReplaceSkill) || System.Array.IndexOf(CardTable.Get(card.nCardID).mnSkills, nReplaceSkill) < 0)
			{
				eResult = ENetAckResult.ENetAck_InvalidRequest;
			}
			else
			{
				card.LearnSkillList[card.LearnSkillList.IndexOf(nForgetSkill)] = nReplaceSkill;
				card.nSkillNeedUpdate = 0;
			}
			CSOutPacket ack = Ack(Protocol_CardOperationStub.Protocol_CardSkillUpdateAck, eResult);
			ack.EncodeINT64(nCardSrl);
			ack.EncodeULONG(nForgetSkill);
			ack.EncodeULONG(nReplaceSkill);
			session.Send(ack);
		}
	}
}
