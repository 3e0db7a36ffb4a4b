// Stand-in for the game server, CardOperation module (5005): a card that a new level offers a skill to (nSkillNeedUpdate)
// forgets one of its skills for it.
using CSNetBase;
using CSNetLogic;

namespace GameServer
{
	public partial class Server
	{
		// The new skill is one of the card base's that the card does not know yet.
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
