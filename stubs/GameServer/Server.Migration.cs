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

		// The action maps with the share of each map's cards that the account has collected.
		[Req(Protocol_MigrationProxy.Protocol_ActionmapDataReq)]
		private void ActionmapDataReq(Session session, CSInPacket packet)
		{
			Account account = session.mAccount;
			CSOutPacket ack = Ack(Protocol_MigrationStub.Protocol_ActionmapDataAck,
				account != null ? ENetAckResult.ENetAck_Successed : ENetAckResult.ENetAck_AccountNotFound);
			ack.EncodeActionMapList(account != null ? ActionMapInfos(account) : new ActionMapList());
			session.Send(ack);
		}

		// The first rank page, with the player's own records.
		[Req(Protocol_MigrationProxy.Protocol_SocialRankReq)]
		private void SocialRankReq(Session session, CSInPacket packet)
		{
			Account account = session.mAccount;
			CSOutPacket ack = Ack(Protocol_MigrationStub.Protocol_SocialRankAck,
				account != null ? ENetAckResult.ENetAck_Successed : ENetAckResult.ENetAck_AccountNotFound);
			account = account ?? new Account();
			mRankPages[account.ASN] = 0;
			ack.EncodeAccountRecords(Records(account));
			ack.EncodeAccountRecordAckData(account.HasCharacter ? RankPage(0) : new AccountRecordAckData());
			session.Send(ack);
		}

		// The friends (fought today, still new) and the friend requests received.
		[Req(Protocol_MigrationProxy.Protocol_SocialFriendReq)]
		private void SocialFriendReq(Session session, CSInPacket packet)
		{
			Account account = session.mAccount;
			CSOutPacket ack = Ack(Protocol_MigrationStub.Protocol_SocialFriendAck,
				account != null ? ENetAckResult.ENetAck_Successed : ENetAckResult.ENetAck_AccountNotFound);
			account = account ?? new Account();
			FriendDataPack friends = new FriendDataPack();
			foreach (FriendLink link in account.mlFriends)
			{
				Account friend = FindByASN(link.mnASN);
				if (friend == null)
				{
					continue;
				}
				FriendData data = new FriendData();
				data.nASN = link.mnASN;
				data.bFighted = (byte)(link.mtFought.Date == DateTime.Now.Date ? 1 : 0);
				data.bNew = (byte)(link.mbNew ? 1 : 0);
				data.records = Records(friend);
				friends.dataList.Add(data);
			}
			AccountRecordAckData requests = new AccountRecordAckData();
			foreach (uint nASN in account.mlFriendRequests)
			{
				Account requester = FindByASN(nASN);
				if (requester != null)
				{
					requests.dataList.Add(AccountRecordData(requester));
				}
			}
			ack.EncodeAccountRecords(Records(account));
			ack.EncodeFriendDataPack(friends);
			ack.EncodeAccountRecordAckData(requests);
			session.Send(ack);
		}

		// The new and the read mails with their attachments; invite rewards due come in as mail first.
		[Req(Protocol_MigrationProxy.Protocol_SocialMailReq)]
		private void SocialMailReq(Session session, CSInPacket packet)
		{
			Account account = session.mAccount;
			CSOutPacket ack = Ack(Protocol_MigrationStub.Protocol_SocialMailAck,
				account != null ? ENetAckResult.ENetAck_Successed : ENetAckResult.ENetAck_AccountNotFound);
			MailPack pack = new MailPack();
			if (account != null)
			{
				CheckInviteRewards(account);
				foreach (Mail mail in account.mlMails)
				{
					(mail.mbRead ? pack.lReadMailData : pack.lNewMailData).Add(mail.mData);
					pack.CardList.AddRange(mail.mlCards);
					pack.ItemList.AddRange(mail.mlItems);
				}
			}
			ack.EncodeMailPack(pack);
			session.Send(ack);
		}

		// The friend-point shop's list (Server.Social.cs).
		[Req(Protocol_MigrationProxy.Protocol_FriendShopReq)]
		private void FriendShopReq(Session session, CSInPacket packet)
		{
			Account account = session.mAccount;
			CSOutPacket ack = Ack(Protocol_MigrationStub.Protocol_FriendShopAck,
				account != null ? ENetAckResult.ENetAck_Successed : ENetAckResult.ENetAck_AccountNotFound);
			FriendPtItemList list = new FriendPtItemList();
			for (int i = 0; i < msFriendShop.GetLength(0); i++)
			{
				FriendPtItem item = new FriendPtItem();
				item.ItemData = new ItemBase();
				item.ItemData.nItemID = msFriendShop[i, 0];
				item.ItemData.nItemCount = msFriendShop[i, 1];
				item.nFriendPoint = msFriendShop[i, 2];
				list.Item.Add(item);
			}
			ack.EncodeFriendPtItemList(list);
			session.Send(ack);
		}

		// No ack: the step is kept in the account's tutorial state.
		[Req(Protocol_MigrationProxy.Protocol_CheckTutorial)]
		private void CheckTutorial(Session session, CSInPacket packet)
		{
			uint nFlag = packet.DecodeULONG();
			if (session.mAccount != null)
			{
				session.mAccount.mInfo.nTutorialState |= nFlag;
			}
		}

		// No ack: the whole option word is kept.
		[Req(Protocol_MigrationProxy.Protocol_CheckAutoOption)]
		private void CheckAutoOption(Session session, CSInPacket packet)
		{
			uint nOption = packet.DecodeULONG();
			if (session.mAccount != null)
			{
				session.mAccount.mInfo.nAutoOption = nOption;
			}
		}

		// A live random boss the account owns or was called to, with the chapter it was met in.
		[Req(Protocol_MigrationProxy.Protocol_TakeRandomBossNodeReq)]
		private void TakeRandomBossNodeReq(Session session, CSInPacket packet)
		{
			RandomBoss boss = FindBoss(packet.DecodeINT64());
			Account account = session.mAccount;
			DateTime tNow = DateTime.UtcNow;
			ENetAckResult eResult = ENetAckResult.ENetAckOk;
			if (account == null || boss == null || (boss.mnOwnerASN != account.ASN && !boss.mlInvited.Contains(account.ASN)))
			{
				eResult = QuestRefused;
			}
			else if (boss.mbBeaten)
			{
				eResult = ENetAckResult.ENetAckRandomBossWin;
			}
			else if (!boss.IsAlive(tNow))
			{
				eResult = QuestRefused;
			}
			CSOutPacket ack = Ack(Protocol_MigrationStub.Protocol_TakeRandomBossNodeAck, eResult);
			GameNodeInfo node = new GameNodeInfo();
			if (eResult == ENetAckResult.ENetAckOk)
			{
				node.nNodeType = (uint)ENetGameNodeType.ENetGameNode_RndBoss;
				node.lBattleData.Add(BossNodeInfo(boss, tNow));
				node.lBattleData[0].bInvite = 0;
			}
			CardChapterInfo chapter = new CardChapterInfo();
			chapter.reward = new GameNodeReward();
			ack.EncodeCardChapterInfo(eResult == ENetAckResult.ENetAckOk ? ChapterInfo(account, boss.mChapter) : chapter);
			ack.EncodeGameNodeInfo(node);
			session.Send(ack);
		}

		// A fight against a random boss from the main scene; after a lost one the next costs the revive gold.
		[Req(Protocol_MigrationProxy.Protocol_TakeRandomBossBattleReq)]
		private void TakeRandomBossBattleReq(Session session, CSInPacket packet)
		{
			RandomBoss boss = FindBoss(packet.DecodeINT64());
			Account account = session.mAccount;
			GameNodeDetail detail = new GameNodeDetail();
			ENetAckResult eResult = ENetAckResult.ENetAckOk;
			if (account == null || boss == null || (boss.mnOwnerASN != account.ASN && !boss.mlInvited.Contains(account.ASN)) ||
				!boss.IsAlive(DateTime.UtcNow))
			{
				eResult = boss != null && boss.mbBeaten ? ENetAckResult.ENetAckRandomBossWin : QuestRefused;
			}
			else
			{
				eResult = PayFight(session, account, RandomBossEnergy, ref account.mQuest.mnBossReviveMoney);
			}
			if (eResult == ENetAckResult.ENetAckOk)
			{
				detail.nChapterId = boss.mChapter.mnId;
				detail.nRandomBossNodeSrl = boss.mnSrl;
				detail.BattleLog = BossFight(session, account, boss);
				detail.nodeReward = BossReward(boss);
				if (detail.BattleLog.bWon > 0)
				{
					GrantReward(session, account, detail.nodeReward);
				}
				else
				{
					account.mQuest.mnBossReviveMoney = 50 * boss.mNode.mnEnemyLv;
					detail.BattleLog.ReviveMoney = account.mQuest.mnBossReviveMoney;
					detail.BattleLog.UseEnergy = RandomBossEnergy;
				}
			}
			CSOutPacket ack = Ack(Protocol_MigrationStub.Protocol_TakeRandomBossBattleAck, eResult);
			ack.EncodeGameNodeDetail(detail);
			session.Send(ack);
		}
	}
}
