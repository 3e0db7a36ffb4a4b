// Stand-in for the game server, Tutorial module (10000): the first story's fight, a random character name and the
// character's creation (name rules, invite code).
using System;
using System.Collections.Generic;
using CSNetBase;
using CSNetLogic;

namespace GameServer
{
	public partial class Server
	{
		// Tutorial0's fight: the help NPC leads the player's first card (the client's own tutorial card, srl 1) against
		// the Bandit Chief, strong enough that the story's next words ("You beat the chief!") hold whatever the dice.
		public const long TutorialHeroSrl = 1;
		public const long TutorialHelperSrl = 2;
		public const uint TutorialHelperId = 10007;
		public const uint TutorialHelperLv = 10;
		public const uint TutorialHelperExp = 720;	// cardGrowths.xml, type 2: 8*(Lv-1)*Lv
		public static readonly uint[] TutorialEnemyIds = { 10140 };
		public const uint TutorialEnemyLv = 1;

		private static readonly string[] msNameHeads = { "Ka", "Lo", "Mi", "Ra", "Ten", "Vo", "Zu", "Shi", "Bel", "Du" };
		private static readonly string[] msNameTails = { "ran", "mo", "ki", "dor", "la", "nu", "rik", "sa", "ven", "to" };

		// inviterewards.xml, RewardFlag 1: the first invitee at Lv 1 brings the inviter card 10005 and the invitee 10002.
		public const uint InviteeRewardCard = 10002;

		[Req(Protocol_TutorialModuleProxy.Protocol_TutorialBattleLogReq)]
		private void TutorialBattleLogReq(Session session, CSInPacket packet)
		{
			uint nNodeId = packet.DecodeUINT();
			ENetAckResult eResult = ENetAckResult.ENetAck_Successed;
			CardInfo helper = new CardInfo();
			CardBattleLog log = new CardBattleLog();
			if (session.mAccount == null)
			{
				eResult = ENetAckResult.ENetAck_AccountNotFound;
			}
			else if (nNodeId != 1)
			{
				eResult = ENetAckResult.ENetAck_InvalidTutorialNode;
			}
			else
			{
				log = TutorialFight(out helper, mRandom);
			}
			CSOutPacket ack = Ack(Protocol_TutorialModuleStub.Protocol_TutorialBattleLogAck, eResult);
			ack.EncodeCardInfo(helper);
			ack.EncodeCardBattleLog(log);
			session.Send(ack);
		}

		public static CardBattleLog TutorialFight(out CardInfo helper, Random random)
		{
			helper = Battle.NpcCard(TutorialHelperId, TutorialHelperLv);
			helper.nCardSrl = TutorialHelperSrl;
			helper.nExpAll = TutorialHelperExp;
			Account team = new Account();
			team.mlCards.Add(helper);
			team.mlCards.Add(TutorialHero());
			return Battle.Log(team, new List<long> { TutorialHelperSrl, TutorialHeroSrl }, TutorialEnemyIds, TutorialEnemyLv, random);
		}

		// The card MSceneData.InitForTutorial makes: InitCardId1 at its base values.
		private static CardInfo TutorialHero()
		{
			CardBase cardBase = CardTable.Get(CardTable.InitCardIds[0]);
			CardInfo card = new CardInfo();
			card.nCardSrl = TutorialHeroSrl;
			card.nCardID = cardBase.mnId;
			card.nPersonality = 1;
			card.nHP = cardBase.mnHP;
			card.nMP = cardBase.mnMP;
			card.nAtk = cardBase.mnAtk;
			card.nDef = cardBase.mnDef;
			card.nAgi = cardBase.mnAgi;
			card.nWis = cardBase.mnWis;
			card.LearnSkillList.Add(cardBase.mnSkills[0]);
			return card;
		}

		// The account is on a step: the step before it done and this one not, as MSceneData.IsOnTutorial asks.
		public static bool IsOnTutorial(Account account, ENetTutorialStep eStep)
		{
			return (account.mInfo.nTutorialState & (uint)eStep / 2) != 0 && (account.mInfo.nTutorialState & (uint)eStep) == 0;
		}

		// A step that the client marks done by itself, with no CheckTutorial, kept where it happens while the account is on it.
		public static void TutorialStepDone(Account account, ENetTutorialStep eStep)
		{
			if (IsOnTutorial(account, eStep))
			{
				account.mInfo.nTutorialState |= (uint)eStep;
			}
		}

		[Req(Protocol_TutorialModuleProxy.Protocol_GetARandomCharacterNameReq)]
		private void GetARandomCharacterNameReq(Session session, CSInPacket packet)
		{
			string sName = RandomCharName();
			CSOutPacket ack = Ack(Protocol_TutorialModuleStub.Protocol_GetARandomCharacterNameAck,
				sName != null ? ENetAckResult.ENetAck_Successed : ENetAckResult.ENetAck_CharNameUsed);
			ack.EncodeSTRING(sName ?? string.Empty);
			session.Send(ack);
		}

		// A head and a tail syllable that no character bears yet; null when every pair is taken.
		public string RandomCharName()
		{
			int nCount = msNameHeads.Length * msNameTails.Length;
			int nStart = mRandom.Next(nCount);
			for (int i = 0; i < nCount; i++)
			{
				int n = (nStart + i) % nCount;
				string sName = msNameHeads[n / msNameTails.Length] + msNameTails[n % msNameTails.Length];
				if (FindByCharName(sName) == null)
				{
					return sName;
				}
			}
			return null;
		}

		public Account FindByCharName(string sCharName)
		{
			return mlAccounts.Find(a => a.HasCharacter && string.Equals(a.mInfo.sCharName, sCharName, StringComparison.OrdinalIgnoreCase));
		}

		public Account FindByInviteCode(string sCode)
		{
			return mlAccounts.Find(a => a.HasCharacter && string.Equals(a.mInfo.sMyInviteCode, sCode, StringComparison.OrdinalIgnoreCase));
		}

		// The name rules of MSceneData.IsValidCharacterName: 3 to 6 characters, no space and no '_'.
		public static bool IsValidCharName(string sName)
		{
			return sName.Length >= 3 && sName.Length <= 6 && sName.IndexOf(' ') < 0 && sName.IndexOf('_') < 0;
		}

		[Req(Protocol_TutorialModuleProxy.Protocol_CreateCharacterReq)]
		private void CreateCharacterReq(Session session, CSInPacket packet)
		{
			string sName = packet.DecodeSTRING();
			string sInviteCode = packet.DecodeSTRING();
			Account account = session.mAccount;
			Account inviter = sInviteCode.Length > 0 ? FindByInviteCode(sInviteCode) : null;
			ENetAckResult eResult = ENetAckResult.ENetAck_Successed;
			if (account == null)
			{
				eResult = ENetAckResult.ENetAck_AccountNotFound;
			}
			else if (account.HasCharacter)
			{
				eResult = ENetAckResult.ENetAck_CharacterExists;
			}
			else if (!IsValidCharName(sName))
			{
				eResult = ENetAckResult.ENetAck_InvalidCharName;
			}
			else if (FindByCharName(sName) != null)
			{
				eResult = ENetAckResult.ENetAck_CharNameUsed;
			}
			else if (sInviteCode.Length > 0 && (inviter == null || inviter == account))
			{
				eResult = ENetAckResult.ENetAck_InvalidInviteCode;
			}
			else
			{
				CreateCharacter(account, sName);
				CountDaily(account, DailyQuestLogin); // the day's login, as GameInitReq found no character to count it
				if (inviter != null)
				{
					account.mnInvitedBy = inviter.ASN;
					account.mlCards.Add(NewCard(InviteeRewardCard));
					CheckInviteRewards(inviter);
				}
				account.UpdateHealth(DateTime.UtcNow);
			}
			Account data = eResult == ENetAckResult.ENetAck_Successed ? account : new Account();
			CSOutPacket ack = Ack(Protocol_TutorialModuleStub.Protocol_CreateCharacterAck, eResult);
			ack.EncodeAccountInfo(data.mInfo);
			ack.EncodeCardInventory(Cards(data));
			ack.EncodeItemInventory(Items(data));
			ack.EncodeTimeBaseItemInventory(TimeItems(data));
			session.Send(ack);
		}
	}
}
