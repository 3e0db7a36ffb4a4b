// Stand-in for the game server, SocialModule (7000): rank pages, friends and their requests, mails, the friend-point
// shop and friend fights, with the BaseInfo pushes that tell another account's session (3016-3019) and the invite
// status (3009). Friends, requests and mails are kept in Account; a request or a mail appears on the other account.
using System;
using System.Collections.Generic;
using CSNetBase;
using CSNetLogic;

namespace GameServer
{
	// One side of a friendship: the friend, whether the friendship is still new to this side, and the days of the
	// last fight against and the last greeting to the friend.
	public class FriendLink
	{
		public uint mnASN;
		public bool mbNew;
		public DateTime mtFought;
		public DateTime mtGreeted;
	}

	// A mail in an account's box: the client's MailData, its attachments (by the serials MailData lists) and
	// whether it was accepted (read).
	public class Mail
	{
		public MailData mData = new MailData();
		public List<CardInfo> mlCards = new List<CardInfo>();
		public List<ItemInfo> mlItems = new List<ItemInfo>();
		public bool mbRead;
	}

	public partial class Server
	{
		public const int RankPageSize = 20;
		public const int FriendRecommendCount = 5;
		public const int FriendSearchMax = 20;
		public const uint FriendFightWinPt = 10;
		public const uint FriendFightLosePt = 3;
		public const uint FriendGreetPt = 2;

		// The friend-point shop: item id, count, price in friend points (itemdatas.xml ids). The cheapest is in reach on
		// the first day of a friendship: one greeting and one fight, even a lost one.
		private static readonly uint[,] msFriendShop =
		{
			{ 1, 1, FriendGreetPt + FriendFightLosePt },
			{ 11, 1, 30 },
			{ 20001, 1, 100 },
		};

		// inviterewards.xml: RewardFlag, InviteeMinLv, InviteeCnt, InviterRewardCard.
		private static readonly uint[,] msInviteRewards =
		{
			{ 1, 1, 1, 10005 },
			{ 2, 10, 3, 10007 },
		};

		private Dictionary<uint, int> mRankPages = new Dictionary<uint, int>();

		// The characters by rank (honour points, then age), a page of RankPageSize.
		private AccountRecordAckData RankPage(int nPage)
		{
			List<AccountRecordServerData> all = new List<AccountRecordServerData>();
			foreach (Account a in mlAccounts)
			{
				if (a.HasCharacter)
				{
					all.Add(AccountRecordData(a));
				}
			}
			all.Sort((x, y) => x.records.nRank.CompareTo(y.records.nRank));
			AccountRecordAckData page = new AccountRecordAckData();
			for (int i = nPage * RankPageSize; i < all.Count && i < (nPage + 1) * RankPageSize; i++)
			{
				page.dataList.Add(all[i]);
			}
			return page;
		}

		public AccountRecordServerData AccountRecordData(Account account)
		{
			AccountRecordServerData data = new AccountRecordServerData();
			data.nASN = account.ASN;
			data.records = Records(account);
			return data;
		}

		public FriendLink FindFriend(Account account, uint nASN)
		{
			return account.mlFriends.Find(f => f.mnASN == nASN);
		}

		// teamProps.xml Friend = 10 + (Lv-1).
		public static int MaxFriends(Account account)
		{
			return 10 + (int)account.Level - 1;
		}

		// New friends can be fought from the day they become friends.
		public void Befriend(Account a, Account b)
		{
			a.mlFriendRequests.Remove(b.ASN);
			b.mlFriendRequests.Remove(a.ASN);
			if (FindFriend(a, b.ASN) == null)
			{
				a.mlFriends.Add(new FriendLink { mnASN = b.ASN, mbNew = true });
			}
			if (FindFriend(b, a.ASN) == null)
			{
				b.mlFriends.Add(new FriendLink { mnASN = a.ASN, mbNew = true });
			}
		}

		// Puts a mail in the account's box and tells its session (MailNewCameAck).
		public Mail PostMail(Account to, uint nSenderASN, string sSenderName, string sTitle, string sContent, long nGMoney,
			List<CardInfo> lCards, List<ItemInfo> lItems)
		{
			DateTime tNow = DateTime.Now;
			Mail mail = new Mail();
			mail.mData.nMailSrl = mnNextSrl++;
			mail.mData.nSenderASN = nSenderASN;
			mail.mData.sSenderName = sSenderName;
			mail.mData.sMailTitle = sTitle;
			mail.mData.sMailContent = sContent;
			mail.mData.nCreateYear = (short)tNow.Year;
			mail.mData.nCreateMonth = (short)tNow.Month;
			mail.mData.nCreateDay = (short)tNow.Day;
			mail.mData.nAttachGMoney = nGMoney;
			if (lCards != null)
			{
				mail.mlCards.AddRange(lCards);
				mail.mlCards.ForEach(c => mail.mData.lAttachCards.Add(c.nCardSrl));
			}
			if (lItems != null)
			{
				mail.mlItems.AddRange(lItems);
				mail.mlItems.ForEach(i => mail.mData.lAttachItems.Add(i.nItemSrl));
			}
			to.mlMails.Add(mail);

			MailNewCame came = new MailNewCame();
			came.mailData = mail.mData;
			came.CardList.AddRange(mail.mlCards);
			came.ItemList.AddRange(mail.mlItems);
			CSOutPacket push = new CSOutPacket((uint)Protocol_BaseInfoStub.Protocol_MailNewCameAck);
			push.EncodeMailNewCame(came);
			Push(to, push);
			return mail;
		}

		public ItemInfo NewItemInfo(uint nItemId, uint nCount)
		{
			ItemInfo item = new ItemInfo();
			item.nItemSrl = mnNextSrl++;
			item.nItemID = nItemId;
			item.nItemCount = nCount;
			return item;
		}

		private static void FriendPtPush(Session session, ENetAckResult eResult, int nDelta)
		{
			CSOutPacket push = Ack(Protocol_BaseInfoStub.Protocol_UpdateFriendPtAck, eResult);
			push.EncodeLONG(nDelta);
			session.Send(push);
		}

		// The invite tiers reached (enough invitees at the level) and not yet rewarded: the inviter's card by mail.
		private void CheckInviteRewards(Account account)
		{
			for (int i = 0; i < msInviteRewards.GetLength(0); i++)
			{
				uint nFlag = msInviteRewards[i, 0];
				if ((account.mnInviteRewardFlags & nFlag) != 0)
				{
					continue;
				}
				int nCnt = mlAccounts.FindAll(a => a.HasCharacter && a.mnInvitedBy == account.ASN && a.Level >= msInviteRewards[i, 1]).Count;
				if (nCnt >= msInviteRewards[i, 2])
				{
					account.mnInviteRewardFlags |= nFlag;
					PostMail(account, 0, "GM", "Invite reward", "Your invited friends reached a goal.", 0,
						new List<CardInfo> { NewCard(msInviteRewards[i, 3]) }, null);
				}
			}
		}

		// ---- SocialModule (7000-7018) ----

		// bNext 1 turns to the next page, 0 to the previous one.
		[Req(Protocol_SocialModuleProxy.Protocol_GetRankPageReq)]
		private void GetRankPageReq(Session session, CSInPacket packet)
		{
			byte bNext = packet.DecodeBYTE();
			Account account = session.mAccount;
			CSOutPacket ack = Ack(Protocol_SocialModuleStub.Protocol_GetRankPageAck,
				account != null ? ENetAckResult.ENetAck_Successed : ENetAckResult.ENetAck_AccountNotFound);
			AccountRecordAckData page = new AccountRecordAckData();
			if (account != null)
			{
				int nPage;
				mRankPages.TryGetValue(account.ASN, out nPage);
				nPage = Math.Max(0, nPage + (bNext > 0 ? 1 : -1));
				page = RankPage(nPage);
				if (page.dataList.Count == 0 && nPage > 0)
				{
					nPage--;
					page = RankPage(nPage);
				}
				mRankPages[account.ASN] = nPage;
			}
			ack.EncodeAccountRecordAckData(page);
			session.Send(ack);
		}

		// Characters who are not the player, a friend, or a request either way, drawn at random.
		[Req(Protocol_SocialModuleProxy.Protocol_GetFriendRecommendReq)]
		private void GetFriendRecommendReq(Session session, CSInPacket packet)
		{
			Account account = session.mAccount;
			CSOutPacket ack = Ack(Protocol_SocialModuleStub.Protocol_GetFriendRecommendAck,
				account != null ? ENetAckResult.ENetAck_Successed : ENetAckResult.ENetAck_AccountNotFound);
			AccountRecordAckData found = new AccountRecordAckData();
			if (account != null)
			{
				List<Account> candidates = mlAccounts.FindAll(a => a.HasCharacter && a != account && FindFriend(account, a.ASN) == null &&
					!account.mlFriendRequests.Contains(a.ASN) && !a.mlFriendRequests.Contains(account.ASN));
				while (candidates.Count > 0 && found.dataList.Count < FriendRecommendCount)
				{
					int i = mRandom.Next(candidates.Count);
					found.dataList.Add(AccountRecordData(candidates[i]));
					candidates.RemoveAt(i);
				}
			}
			ack.EncodeAccountRecordAckData(found);
			session.Send(ack);
		}

		// Characters other than the player and the friends whose name holds the key (any case).
		[Req(Protocol_SocialModuleProxy.Protocol_FriendSearchWildcardReq)]
		private void FriendSearchWildcardReq(Session session, CSInPacket packet)
		{
			string sKey = packet.DecodeSTRING();
			Account account = session.mAccount;
			bool bOk = account != null && sKey.Length >= 2;
			CSOutPacket ack = Ack(Protocol_SocialModuleStub.Protocol_FriendSearchWildcardAck,
				bOk ? ENetAckResult.ENetAck_Successed : ENetAckResult.ENetAck_AccountNotFound);
			AccountRecordAckData found = new AccountRecordAckData();
			if (bOk)
			{
				foreach (Account a in mlAccounts)
				{
					if (found.dataList.Count < FriendSearchMax && a.HasCharacter && a != account && FindFriend(account, a.ASN) == null &&
						a.mInfo.sCharName.IndexOf(sKey, StringComparison.OrdinalIgnoreCase) >= 0)
					{
						found.dataList.Add(AccountRecordData(a));
					}
				}
			}
			ack.EncodeAccountRecordAckData(found);
			session.Send(ack);
		}

		// A request to a character who is not the player, not yet a friend and not yet asked, while the player's
		// friend list has room; it appears on the other account (FriendNewRequestAck).
		public ENetAckResult FriendRequest(Account account, uint nASN)
		{
			Account other = FindByASN(nASN);
			if (account != null && other != null && other.mlFriendRequests.Contains(account.ASN))
			{
				return ENetAckResult.ENetAck_FriendRequested;
			}
			if (account == null || other == null || other == account || !other.HasCharacter || FindFriend(account, nASN) != null ||
				account.mlFriends.Count >= MaxFriends(account))
			{
				return ENetAckResult.ENetAck_AccountNotFound;
			}
			other.mlFriendRequests.Add(account.ASN);
			CSOutPacket push = new CSOutPacket((uint)Protocol_BaseInfoStub.Protocol_FriendNewRequestAck);
			push.EncodeAccountRecordServerData(AccountRecordData(account));
			Push(other, push);
			return ENetAckResult.ENetAck_Successed;
		}

		[Req(Protocol_SocialModuleProxy.Protocol_FriendRequestReq)]
		private void FriendRequestReq(Session session, CSInPacket packet)
		{
			uint nASN = packet.DecodeULONG();
			CSOutPacket ack = Ack(Protocol_SocialModuleStub.Protocol_FriendRequestAck, FriendRequest(session.mAccount, nASN));
			ack.EncodeULONG(nASN);
			session.Send(ack);
		}

		private delegate ENetAckResult FriendOp(Account account, uint nASN);

		private void FriendBatch(Session session, object eAckId, List<uint> lASNs, FriendOp op)
		{
			FriendBatRetList rets = new FriendBatRetList();
			foreach (uint nASN in lASNs)
			{
				FriendBatRet ret = new FriendBatRet();
				ret.nASN = nASN;
				ret.nResult = (int)op(session.mAccount, nASN);
				rets.lRet.Add(ret);
			}
			CSOutPacket ack = Ack(eAckId, session.mAccount != null ? ENetAckResult.ENetAck_Successed : ENetAckResult.ENetAck_AccountNotFound);
			ack.EncodeFriendBatRetList(rets);
			session.Send(ack);
		}

		[Req(Protocol_SocialModuleProxy.Protocol_FriendReqAllReq)]
		private void FriendReqAllReq(Session session, CSInPacket packet)
		{
			FriendBatch(session, Protocol_SocialModuleStub.Protocol_FriendReqAllAck, packet.DecodeIDList().IDs, FriendRequest);
		}

		// Accepting a request received makes both friends while both lists have room; the requester is told
		// (FriendNewFriendAck).
		private ENetAckResult FriendConfirm(Account account, uint nASN)
		{
			Account other = FindByASN(nASN);
			if (account == null || other == null || !account.mlFriendRequests.Contains(nASN) ||
				account.mlFriends.Count >= MaxFriends(account) || other.mlFriends.Count >= MaxFriends(other))
			{
				return ENetAckResult.ENetAck_AccountNotFound;
			}
			Befriend(account, other);
			CSOutPacket push = new CSOutPacket((uint)Protocol_BaseInfoStub.Protocol_FriendNewFriendAck);
			push.EncodeAccountRecordServerData(AccountRecordData(account));
			Push(other, push);
			return ENetAckResult.ENetAck_Successed;
		}

		[Req(Protocol_SocialModuleProxy.Protocol_FriendConfirmReq)]
		private void FriendConfirmReq(Session session, CSInPacket packet)
		{
			uint nASN = packet.DecodeULONG();
			CSOutPacket ack = Ack(Protocol_SocialModuleStub.Protocol_FriendConfirmAck, FriendConfirm(session.mAccount, nASN));
			ack.EncodeULONG(nASN);
			session.Send(ack);
		}

		[Req(Protocol_SocialModuleProxy.Protocol_FriendConfirmAllReq)]
		private void FriendConfirmAllReq(Session session, CSInPacket packet)
		{
			FriendBatch(session, Protocol_SocialModuleStub.Protocol_FriendConfirmAllAck, packet.DecodeIDList().IDs, FriendConfirm);
		}

		// Ends the friendship on both sides; the other is told (FriendDelFriendAck).
		private ENetAckResult FriendDelete(Account account, uint nASN)
		{
			Account other = FindByASN(nASN);
			if (account == null || other == null || FindFriend(account, nASN) == null)
			{
				return ENetAckResult.ENetAck_AccountNotFound;
			}
			account.mlFriends.RemoveAll(f => f.mnASN == nASN);
			other.mlFriends.RemoveAll(f => f.mnASN == account.ASN);
			CSOutPacket push = new CSOutPacket((uint)Protocol_BaseInfoStub.Protocol_FriendDelFriendAck);
			push.EncodeULONG(account.ASN);
			Push(other, push);
			return ENetAckResult.ENetAck_Successed;
		}

		[Req(Protocol_SocialModuleProxy.Protocol_FriendDeleteReq)]
		private void FriendDeleteReq(Session session, CSInPacket packet)
		{
			uint nASN = packet.DecodeULONG();
			CSOutPacket ack = Ack(Protocol_SocialModuleStub.Protocol_FriendDeleteAck, FriendDelete(session.mAccount, nASN));
			ack.EncodeULONG(nASN);
			session.Send(ack);
		}

		[Req(Protocol_SocialModuleProxy.Protocol_FriendDelAllReq)]
		private void FriendDelAllReq(Session session, CSInPacket packet)
		{
			FriendBatch(session, Protocol_SocialModuleStub.Protocol_FriendDelAllAck, packet.DecodeIDList().IDs, FriendDelete);
		}

		private ENetAckResult FriendReqDel(Account account, uint nASN)
		{
			return account != null && account.mlFriendRequests.Remove(nASN) ? ENetAckResult.ENetAck_Successed : ENetAckResult.ENetAck_AccountNotFound;
		}

		[Req(Protocol_SocialModuleProxy.Protocol_FriendReqDelReq)]
		private void FriendReqDelReq(Session session, CSInPacket packet)
		{
			uint nASN = packet.DecodeULONG();
			CSOutPacket ack = Ack(Protocol_SocialModuleStub.Protocol_FriendReqDelAck, FriendReqDel(session.mAccount, nASN));
			ack.EncodeULONG(nASN);
			session.Send(ack);
		}

		[Req(Protocol_SocialModuleProxy.Protocol_FriendReqDelAllReq)]
		private void FriendReqDelAllReq(Session session, CSInPacket packet)
		{
			List<uint> lASNs = session.mAccount != null ? new List<uint>(session.mAccount.mlFriendRequests) : new List<uint>();
			FriendBatch(session, Protocol_SocialModuleStub.Protocol_FriendReqDelAllAck, lASNs, FriendReqDel);
		}

		// Accepting a new mail adds its attachments to the account (pushes UpdateGMoneyAck, AddCardAck, AddItemAck)
		// and moves it to the read mails.
		private ENetAckResult MailAccept(Session session, Account account, long nSrl)
		{
			Mail mail = account == null ? null : account.mlMails.Find(m => m.mData.nMailSrl == nSrl);
			if (mail == null || mail.mbRead)
			{
				return ENetAckResult.ENetAck_AccountNotFound;
			}
			mail.mbRead = true;
			if (mail.mData.nAttachGMoney > 0)
			{
				GiveGMoney(account, mail.mData.nAttachGMoney);
			}
			if (mail.mlCards.Count > 0)
			{
				account.mlCards.AddRange(mail.mlCards);
				CardInventory cards = new CardInventory();
				cards.nASN = account.ASN;
				cards.CardList.AddRange(mail.mlCards);
				CSOutPacket push = new CSOutPacket((uint)Protocol_BaseInfoStub.Protocol_AddCardAck);
				push.EncodeCardInventory(cards);
				session.Send(push);
			}
			foreach (ItemInfo item in mail.mlItems)
			{
				GiveItem(account, item.nItemID, item.nItemCount);
			}
			return ENetAckResult.ENetAck_Successed;
		}

		[Req(Protocol_SocialModuleProxy.Protocol_MailAcceptReq)]
		private void MailAcceptReq(Session session, CSInPacket packet)
		{
			long nSrl = packet.DecodeINT64();
			ENetAckResult eResult = MailAccept(session, session.mAccount, nSrl);
			CSOutPacket ack = Ack(Protocol_SocialModuleStub.Protocol_MailAcceptAck, eResult);
			ack.EncodeINT64(nSrl);
			session.Send(ack);
		}

		// Each mail is answered in the list; the client moves those answered, so only the accepted ones are listed.
		[Req(Protocol_SocialModuleProxy.Protocol_MailAcceptAllReq)]
		private void MailAcceptAllReq(Session session, CSInPacket packet)
		{
			SRLList srls = packet.DecodeSRLList();
			SRLBatRetList rets = new SRLBatRetList();
			foreach (long nSrl in srls.Srl)
			{
				ENetAckResult eResult = MailAccept(session, session.mAccount, nSrl);
				if (eResult == ENetAckResult.ENetAck_Successed)
				{
					rets.lRet.Add(new SRLBatRet { nResult = (int)eResult, nSrl = nSrl });
				}
			}
			CSOutPacket ack = Ack(Protocol_SocialModuleStub.Protocol_MailAcceptAllAck,
				session.mAccount != null ? ENetAckResult.ENetAck_Successed : ENetAckResult.ENetAck_AccountNotFound);
			ack.EncodeSRLBatRetList(rets);
			session.Send(ack);
		}

		// Only read (accepted) mails can be deleted: a new mail's attachments are not thrown away unseen.
		private ENetAckResult MailDelete(Account account, long nSrl)
		{
			return account != null && account.mlMails.RemoveAll(m => m.mData.nMailSrl == nSrl && m.mbRead) > 0
				? ENetAckResult.ENetAck_Successed : ENetAckResult.ENetAck_AccountNotFound;
		}

		[Req(Protocol_SocialModuleProxy.Protocol_MailDeleteReq)]
		private void MailDeleteReq(Session session, CSInPacket packet)
		{
			long nSrl = packet.DecodeINT64();
			CSOutPacket ack = Ack(Protocol_SocialModuleStub.Protocol_MailDeleteAck, MailDelete(session.mAccount, nSrl));
			ack.EncodeINT64(nSrl);
			session.Send(ack);
		}

		[Req(Protocol_SocialModuleProxy.Protocol_MailDelAllReq)]
		private void MailDelAllReq(Session session, CSInPacket packet)
		{
			SRLList srls = packet.DecodeSRLList();
			SRLBatRetList rets = new SRLBatRetList();
			foreach (long nSrl in srls.Srl)
			{
				ENetAckResult eResult = MailDelete(session.mAccount, nSrl);
				if (eResult == ENetAckResult.ENetAck_Successed)
				{
					rets.lRet.Add(new SRLBatRet { nResult = (int)eResult, nSrl = nSrl });
				}
			}
			CSOutPacket ack = Ack(Protocol_SocialModuleStub.Protocol_MailDelAllAck,
				session.mAccount != null ? ENetAckResult.ENetAck_Successed : ENetAckResult.ENetAck_AccountNotFound);
			ack.EncodeSRLBatRetList(rets);
			session.Send(ack);
		}

		// A player's mail carries text only (the client attaches nothing); an empty one is refused. A mail to a friend
		// not yet greeted today greets them: FriendGreetPt friend points each (UpdateFriendPtAck).
		[Req(Protocol_SocialModuleProxy.Protocol_MailSendReq)]
		private void MailSendReq(Session session, CSInPacket packet)
		{
			IDList receivers = packet.DecodeIDList();
			SendMailData data = packet.DecodeSendMailData();
			Account account = session.mAccount;
			List<Account> to = new List<Account>();
			foreach (uint nASN in receivers.IDs)
			{
				Account other = FindByASN(nASN);
				if (other != null && other != account && other.HasCharacter && !to.Contains(other))
				{
					to.Add(other);
				}
			}
			if (account == null || string.IsNullOrEmpty(data.sMailContent) || to.Count == 0)
			{
				session.Send(Ack(Protocol_SocialModuleStub.Protocol_MailSendAck, ENetAckResult.ENetAck_AccountNotFound));
				return;
			}
			DateTime tNow = DateTime.Now;
			uint nGreetPt = 0;
			foreach (Account other in to)
			{
				PostMail(other, account.ASN, account.mInfo.sCharName, data.sMailTitle ?? string.Empty, data.sMailContent, 0, null, null);
				FriendLink link = FindFriend(account, other.ASN);
				if (link != null && link.mtGreeted.Date != tNow.Date)
				{
					link.mtGreeted = tNow;
					nGreetPt += FriendGreetPt;
				}
			}
			session.Send(Ack(Protocol_SocialModuleStub.Protocol_MailSendAck, ENetAckResult.ENetAck_Successed));
			if (nGreetPt > 0)
			{
				account.mInfo.nFriendPt += nGreetPt;
				FriendPtPush(session, ENetAckResult.ENetAck_AccountAddingFriendPt, (int)nGreetPt);
			}
		}

		// Spends the shop price in friend points on the item (AddItemAck); acks the points left.
		[Req(Protocol_SocialModuleProxy.Protocol_BuyFriendPtItemReq)]
		private void BuyFriendPtItemReq(Session session, CSInPacket packet)
		{
			uint nItemId = packet.DecodeULONG();
			Account account = session.mAccount;
			int nRow = -1;
			for (int i = 0; i < msFriendShop.GetLength(0); i++)
			{
				if (msFriendShop[i, 0] == nItemId)
				{
					nRow = i;
				}
			}
			ENetAckResult eResult = ENetAckResult.ENetAck_Successed;
			if (account == null || nRow < 0)
			{
				eResult = ENetAckResult.ENetAck_AccountNotFound;
			}
			else if (account.mInfo.nFriendPt < msFriendShop[nRow, 2])
			{
				eResult = ENetAckResult.ENetAck_InSufficientFriendPt;
			}
			else
			{
				account.mInfo.nFriendPt -= msFriendShop[nRow, 2];
				GiveItem(account, nItemId, msFriendShop[nRow, 1]);
			}
			CSOutPacket ack = Ack(Protocol_SocialModuleStub.Protocol_BuyFriendPtItemAck, eResult);
			ack.EncodeULONG(account != null ? account.mInfo.nFriendPt : 0);
			session.Send(ack);
		}

		// The player's formation against a friend's, once a friend a day: FriendFightWinPt friend points for a win,
		// FriendFightLosePt for a loss; nFriendFight counts the day's fights.
		[Req(Protocol_SocialModuleProxy.Protocol_FriendFightReq)]
		private void FriendFightReq(Session session, CSInPacket packet)
		{
			uint nASN = packet.DecodeULONG();
			Account account = session.mAccount;
			FriendLink link = account == null ? null : FindFriend(account, nASN);
			Account friend = FindByASN(nASN);
			DateTime tNow = DateTime.Now;
			CardBattleLog log = new CardBattleLog();
			ENetAckResult eResult = ENetAckResult.ENetAck_Successed;
			if (link == null || friend == null || link.mtFought.Date == tNow.Date)
			{
				eResult = ENetAckResult.ENetAck_AccountNotFound;
			}
			else
			{
				List<CardInfo> mine = new List<CardInfo>();
				foreach (long nSrl in account.mInfo.FormationCardSrls)
				{
					CardInfo card = account.GetCard(nSrl);
					if (card != null)
					{
						mine.Add(card);
					}
				}
				List<CardInfo> theirs = new List<CardInfo>();
				List<NpcCardInfo> npcs = new List<NpcCardInfo>();
				foreach (long nSrl in friend.mInfo.FormationCardSrls)
				{
					CardInfo card = friend.GetCard(nSrl);
					if (card != null)
					{
						theirs.Add(card);
						npcs.Add(Battle.Npc(card, CardTable.Level(card)));
					}
				}
				log.enemyInfo = Battle.Enemy(npcs, theirs);
				log.bWon = (byte)(Battle.Fight(mine, theirs, mRandom, log.BattleRounds) ? 1 : 0);
				link.mtFought = tNow;
				if (account.mtFriendFightDay.Date != tNow.Date)
				{
					account.mtFriendFightDay = tNow;
					account.mInfo.nFriendFight = 0;
				}
				account.mInfo.nFriendFight++;
				account.mInfo.nFriendPt += log.bWon > 0 ? FriendFightWinPt : FriendFightLosePt;
			}
			CSOutPacket ack = Ack(Protocol_SocialModuleStub.Protocol_FriendFightAck, eResult);
			ack.EncodeULONG(nASN);
			ack.EncodeULONG(account != null ? account.mInfo.nFriendPt : 0);
			ack.EncodeULONG(account != null ? account.mInfo.nFriendFight : 0);
			ack.EncodeCardBattleLog(log);
			session.Send(ack);
		}

		// No ack: the friends are no longer new to the player.
		[Req(Protocol_SocialModuleProxy.Protocol_ClearFriendNewStatusReq)]
		private void ClearFriendNewStatusReq(Session session, CSInPacket packet)
		{
			if (session.mAccount != null)
			{
				session.mAccount.mlFriends.ForEach(f => f.mbNew = false);
			}
		}

		// ---- BaseInfo (3009): the characters created with the player's invite code, and those at level 10 ----

		[Req(Protocol_BaseInfoProxy.Protocol_InviteStatusReq)]
		private void InviteStatusReq(Session session, CSInPacket packet)
		{
			Account account = session.mAccount;
			CSOutPacket ack = Ack(Protocol_BaseInfoStub.Protocol_InviteStatusAck,
				account != null ? ENetAckResult.ENetAck_Successed : ENetAckResult.ENetAck_AccountNotFound);
			uint nCnt = 0;
			uint nLv10Cnt = 0;
			if (account != null)
			{
				CheckInviteRewards(account);
				List<Account> invitees = mlAccounts.FindAll(a => a.HasCharacter && a.mnInvitedBy == account.ASN);
				nCnt = (uint)invitees.Count;
				nLv10Cnt = (uint)invitees.FindAll(a => a.Level >= 10).Count;
			}
			ack.EncodeULONG(nCnt);
			ack.EncodeULONG(nLv10Cnt);
			session.Send(ack);
		}
	}
}
