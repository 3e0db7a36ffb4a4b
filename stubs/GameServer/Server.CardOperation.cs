// Stand-in for the game server, CardOperation module (5000): the quest and PK formations, card enhance and upgrade.
using System;
using System.Collections.Generic;
using CSNetBase;
using CSNetLogic;

namespace GameServer
{
	public partial class Server
	{
		public const int FormationSize = 5;
		public const int MaxEnhanceMaterials = 12;

		[Req(Protocol_CardOperationProxy.Protocol_QuestFormationUpdateReq)]
		private void QuestFormationUpdateReq(Session session, CSInPacket packet)
		{
			CardFormation formation = packet.DecodeCardFormation();
			ENetAckResult eResult = CheckFormation(session.mAccount, formation, true);
			if (eResult == ENetAckResult.ENetAck_Successed)
			{
				session.mAccount.mInfo.FormationCardSrls = new List<long>(formation.CardSrls);
				TutorialStepDone(session.mAccount, ENetTutorialStep.ENetTutorial_FirstFormation);
			}
			CSOutPacket ack = Ack(Protocol_CardOperationStub.Protocol_QuestFormationUpdateAck, eResult);
			ack.EncodeCardFormation(formation);
			session.Send(ack);
		}

		[Req(Protocol_CardOperationProxy.Protocol_PKFormationUpdateReq)]
		private void PKFormationUpdateReq(Session session, CSInPacket packet)
		{
			CardFormation formation = packet.DecodeCardFormation();
			ENetAckResult eResult = CheckFormation(session.mAccount, formation, false);
			if (eResult == ENetAckResult.ENetAck_Successed)
			{
				session.mAccount.mInfo.PKFormationCardSrls = new List<long>(formation.CardSrls);
			}
			CSOutPacket ack = Ack(Protocol_CardOperationStub.Protocol_PKFormationUpdateAck, eResult);
			ack.EncodeCardFormation(formation);
			session.Send(ack);
		}

		// The strongest cards (sum of stats) that the team's leadership allows, strongest first.
		[Req(Protocol_CardOperationProxy.Protocol_AutoFormationReq)]
		private void AutoFormationReq(Session session, CSInPacket packet)
		{
			byte bIsQuest = packet.DecodeBYTE();
			Account account = session.mAccount;
			CardFormation formation = new CardFormation();
			ENetAckResult eResult = account == null ? ENetAckResult.ENetAck_AccountNotFound : ENetAckResult.ENetAck_Successed;
			if (account != null)
			{
				List<CardInfo> cards = new List<CardInfo>(account.mlCards);
				cards.Sort((a, b) => Overall(b).CompareTo(Overall(a)));
				uint nLead = 0;
				foreach (CardInfo card in cards)
				{
					uint nCardLead = CardTable.Get(card.nCardID).mnLead;
					if (formation.CardSrls.Count < FormationSize && nLead + nCardLead <= TeamLeadership(account))
					{
						formation.CardSrls.Add(card.nCardSrl);
						nLead += nCardLead;
					}
				}
				while (formation.CardSrls.Count < FormationSize)
				{
					formation.CardSrls.Add(0);
				}
				if (bIsQuest > 0)
				{
					account.mInfo.FormationCardSrls = new List<long>(formation.CardSrls);
				}
				else
				{
					account.mInfo.PKFormationCardSrls = new List<long>(formation.CardSrls);
					// The PK team's tutorial step ends with a full team made here (TeamOperation.AutoFormationAck).
					if (!formation.CardSrls.Contains(0))
					{
						TutorialStepDone(account, ENetTutorialStep.ENetTutorial_FirstPKFormationEnd);
					}
				}
			}
			CSOutPacket ack = Ack(Protocol_CardOperationStub.Protocol_AutoFormationAck, eResult);
			ack.EncodeBYTE(bIsQuest);
			ack.EncodeCardFormation(formation);
			session.Send(ack);
		}

		// The materials give their exp to the base card and are gone; each costs gold by the base card's level.
		[Req(Protocol_CardOperationProxy.Protocol_CardEnhanceReq)]
		private void CardEnhanceReq(Session session, CSInPacket packet)
		{
			CardEnhanceProcess process = packet.DecodeCardEnhanceProcess();
			Account account = session.mAccount;
			CardInfo baseCard = account != null ? account.GetCard(process.BaseCardSrl) : null;
			ENetAckResult eResult = ENetAckResult.ENetAck_Successed;
			List<CardInfo> materials = new List<CardInfo>();
			if (baseCard == null || process.MaterialCardSrls.Count == 0 || process.MaterialCardSrls.Count > MaxEnhanceMaterials)
			{
				eResult = ENetAckResult.ENetAck_CardOp_InvalidCard;
			}
			else
			{
				foreach (long nSrl in process.MaterialCardSrls)
				{
					CardInfo mat = account.GetCard(nSrl);
					if (mat == null || mat == baseCard || materials.Contains(mat) || IsInFormation(account, nSrl))
					{
						eResult = ENetAckResult.ENetAck_CardOp_InvalidCard;
						break;
					}
					materials.Add(mat);
				}
			}
			if (eResult == ENetAckResult.ENetAck_Successed)
			{
				uint nLv = CardTable.Level(baseCard);
				long nCost = CardTable.EnhanceCost(nLv) * materials.Count;
				if (nLv >= CardTable.MaxLv(CardTable.Get(baseCard.nCardID).mnRank))
				{
					eResult = ENetAckResult.ENetAck_CardOp_LvFull;
				}
				else if (account.mInfo.nGMoney < nCost)
				{
					eResult = ENetAckResult.ENetErrorInventory_Card_NotEnoughGMoney;
				}
				else
				{
					account.mInfo.nGMoney -= nCost;
					foreach (CardInfo mat in materials)
					{
						CardTable.AddExp(baseCard, CardTable.MaterialExp(mat));
						account.mlCards.Remove(mat);
					}
				}
			}
			CSOutPacket ack = Ack(Protocol_CardOperationStub.Protocol_CardEnhanceAck, eResult);
			ack.EncodeCardInfo(eResult == ENetAckResult.ENetAck_Successed ? baseCard : new CardInfo());
			ack.EncodeCardEnhanceProcess(process);
			session.Send(ack);
			if (eResult == ENetAckResult.ENetAck_Successed)
			{
				PushGMoney(account);
			}
		}

		// The base card and a second one of the same id at its max level, the upgrade items and the rank's gold give
		// the target card (a new card of the base's personality); both cards leave their formations.
		[Req(Protocol_CardOperationProxy.Protocol_CardUpgradeReq)]
		private void CardUpgradeReq(Session session, CSInPacket packet)
		{
			long nBaseSrl = packet.DecodeINT64();
			long nMatSrl = packet.DecodeINT64();
			Account account = session.mAccount;
			CardInfo baseCard = account != null ? account.GetCard(nBaseSrl) : null;
			CardInfo mat = account != null ? account.GetCard(nMatSrl) : null;
			CardUpgradeResult result = new CardUpgradeResult();
			result.BaseCard = nBaseSrl;
			result.BaseCardMat = nMatSrl;
			ENetAckResult eResult = ENetAckResult.ENetAck_Successed;
			uint nTargetId = 0, nItemId = 0, nItemCount = 0;
			ItemInfo item = null;
			if (baseCard == null || mat == null || mat == baseCard || mat.nCardID != baseCard.nCardID)
			{
				eResult = ENetAckResult.ENetAck_CardOp_InvalidCard;
			}
			else if (!CardTable.GetUpgrade(baseCard.nCardID, out nTargetId, out nItemId, out nItemCount)
				|| CardTable.Level(mat) < CardTable.MaxLv(CardTable.Get(mat.nCardID).mnRank))
			{
				eResult = ENetAckResult.ENetAck_CardOp_CannotUpgrade;
			}
			else
			{
				item = account.mlItems.Find(i => i.nItemID == nItemId);
				if (item == null || item.nItemCount < nItemCount)
				{
					eResult = ENetAckResult.ENetAck_CardOp_NoItem;
				}
				else if (account.mInfo.nGMoney < CardTable.UpgradeCost(CardTable.Get(baseCard.nCardID).mnRank))
				{
					eResult = ENetAckResult.ENetErrorInventory_Card_NotEnoughGMoney;
				}
			}
			if (eResult == ENetAckResult.ENetAck_Successed)
			{
				account.mInfo.nGMoney -= CardTable.UpgradeCost(CardTable.Get(baseCard.nCardID).mnRank);
				item.nItemCount -= nItemCount;
				if (item.nItemCount == 0)
				{
					account.mlItems.Remove(item);
				}
				result.UsedItems.Add(item);
				CardInfo upgraded = NewCard(nTargetId);
				upgraded.nPersonality = baseCard.nPersonality;
				CardTable.SetStats(upgraded, CardTable.Get(nTargetId), 1);
				RemoveFromAccount(account, baseCard);
				RemoveFromAccount(account, mat);
				account.mlCards.Add(upgraded);
				result.CardUpgraded = upgraded;
			}
			CSOutPacket ack = Ack(Protocol_CardOperationStub.Protocol_CardUpgradeAck, eResult);
			ack.EncodeCardUpgradeResult(result);
			session.Send(ack);
			if (eResult == ENetAckResult.ENetAck_Successed)
			{
				PushGMoney(account);
			}
		}

		// Every card once at most, each one the account's own, within the team's leadership; a quest team is never empty.
		private ENetAckResult CheckFormation(Account account, CardFormation formation, bool bQuest)
		{
			if (account == null)
			{
				return ENetAckResult.ENetAck_AccountNotFound;
			}
			uint nLead = 0;
			List<long> seen = new List<long>();
			foreach (long nSrl in formation.CardSrls)
			{
				if (nSrl == 0)
				{
					continue;
				}
				CardInfo card = account.GetCard(nSrl);
				if (card == null || seen.Contains(nSrl))
				{
					return ENetAckResult.ENetAck_CardOp_InvalidCard;
				}
				seen.Add(nSrl);
				nLead += CardTable.Get(card.nCardID).mnLead;
			}
			if (formation.CardSrls.Count > FormationSize)
			{
				return ENetAckResult.ENetAck_CardOp_InvalidCard;
			}
			if (bQuest && seen.Count == 0)
			{
				return ENetAckResult.ENetAck_CardOp_EmptyFormation;
			}
			if (nLead > TeamLeadership(account))
			{
				return ENetAckResult.ENetAck_CardOp_NoEnoughLeadership;
			}
			return ENetAckResult.ENetAck_Successed;
		}

		// teamProps.xml: Leadership = 20 + 2*(Lv-1).
		public static uint TeamLeadership(Account account)
		{
			return 20 + 2 * (account.Level - 1);
		}

		private static uint Overall(CardInfo card)
		{
			return card.nHP + card.nMP + card.nAtk + card.nDef + card.nAgi + card.nWis;
		}

		public static bool IsInFormation(Account account, long nSrl)
		{
			return account.mInfo.FormationCardSrls.Contains(nSrl) || account.mInfo.PKFormationCardSrls.Contains(nSrl);
		}

		// The card is gone, and its formation places are empty (as MSceneData.RemoveCard leaves them).
		public static void RemoveFromAccount(Account account, CardInfo card)
		{
			account.mlCards.Remove(card);
			List<long>[] formations = { account.mInfo.FormationCardSrls, account.mInfo.PKFormationCardSrls };
			foreach (List<long> formation in formations)
			{
				int nIdx = formation.IndexOf(card.nCardSrl);
				if (nIdx >= 0)
				{
					formation[nIdx] = 0;
				}
			}
		}
	}
}
