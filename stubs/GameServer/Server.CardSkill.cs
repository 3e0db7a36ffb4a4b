// Stand-in for the game server, CardOperation module (5005): a card that a new level offers a skill to (nSkillNeedUpdate)
// forgets one of its skills for it.
using System;
using CSNetBase;
using CSNetLogic;

namespace GameServer
{
	public partial class Server
	{
		[Req(Protocol_CardOperationProxy.Protocol_CardSkillUpdateReq)]
		private void CardSkillUpdateReq(Session session, CSInPacket packet)
		{
			long nCardSrl = packet.DecodeINT64();
			uint nForgetSkill = packet.DecodeULONG();
			uint nReplaceSkill = packet.DecodeULONG();
			CardInfo card = session.mAccount != null ? session.mAccount.GetCard(nCardSrl) : null;
			ENetAckResult eResult = ENetAckResult.ENetAck_CardOp_InvalidCard;
			if (card != null && card.nSkillNeedUpdate > 0 && nReplaceSkill != 0 && nReplaceSkill == CardTable.NewestSkill(card)
				&& card.LearnSkillList.Contains(nForgetSkill) && !card.LearnSkillList.Contains(nReplaceSkill))
			{
				card.LearnSkillList[card.LearnSkillList.IndexOf(nForgetSkill)] = nReplaceSkill;
				card.nSkillNeedUpdate = 0;
				eResult = ENetAckResult.ENetAck_Successed;
			}
			CSOutPacket ack = Ack(Protocol_CardOperationStub.Protocol_CardSkillUpdateAck, eResult);
			ack.EncodeINT64(nCardSrl);
			ack.EncodeULONG(nForgetSkill);
			ack.EncodeULONG(nReplaceSkill);
			session.Send(ack);
		}
	}
}
