/// <summary>
/// Lists the account and shop replies a game object can receive, such as health, experience, money,
/// items, cards, mail, friends, cash shop, recharge and rewards. GameBaseInfoStub connects them to
/// the network layer by overriding the matching CSNetLogic.BaseInfoStub callbacks. Each override
/// makes exactly one call on the IBaseInfoStub owner passed to the constructor, with the same
/// arguments in the same order. All handling, including checks of nResult, therefore happens in the
/// owner, and the stub holds no state besides that owner.
/// </summary>
public interface IBaseInfoStub
{
	void UpdateHealthAck(int nResult, uint nCurHealth, float fNextUpdate);
	void UpdateOnlyHealthAck(int nResult, uint nCurHealth);
	void UpdateExpAck(int nResult, uint nCurExp);
	void UpdateGMoneyAck(int nResult, long nGMoney);
	void UpdateCashAck(int nResult, long nCash, int nPrice, int nCouponId, string sLogType);
	void UpdateRankAck(int nResult, CSNetBase.AccountRecords myRecords);
	void UpdateFriendPtAck(int nResult, int nDelatPt);
	void AddItemAck(CSNetBase.ItemInventory addedItems);
	void AddCardAck(CSNetBase.CardInventory addedCards);
	void AddTimeBaseItemAck(CSNetBase.TimeBaseItemInventory addedTimeItems);
	void UseItemAck(CSNetBase.ItemInfo usedItem);
	void RemoveCardAck(long nCardSrl);
	void RemoveTimeItemAck(long nTimeItemSrl);
	void UseHealthRecoverAck(int nResult);
	void KickAck(int nResult);
	void SellCardAck(int nResult, long nGMoney, CSNetBase.SRLList lSaleCards);
	void MailNewCameAck(CSNetBase.MailNewCame mailNewPack);
	void FriendNewFriendAck(CSNetBase.AccountRecordServerData requestData);
	void FriendNewRequestAck(CSNetBase.AccountRecordServerData requestData);
	void FriendDelFriendAck(uint nFriendASN);
	void CashShopAck(int nResult, CSNetBase.CashItemList cashShop, CSNetBase.VIPContent vipContent);
	void CashCouponAck(int nResult, CSNetBase.CashCouponList couponList);
	void CashRechargeAck(int nResult, CSNetBase.CashCouponList couponList, CSNetBase.VIPContent vipContent);
	void BuyCashItemAck(int nResult, long nCash);
	void BuyVipPackAck(int nResult, long nCash);
	void InviteStatusAck(int nResult, uint nInviteeCnt, uint nLv10InviteeCnt);
	void PersonalShortResumeAck(int nResult, string sShortResume);
	void GetAccessInfo360Ack(int nResult, long nOrderId, string sQihooUserId, string sAccessToken, string sNotiUri);
	void InformAntiAddictStatus(int nResult);
	void InformRandomBossRewarded(long nNodeSrl, string sBossName);
	void StartRechargeAck(int nResult, uint nAmount, long nOrderId, string sNotiUrl);
	void TakeGiftPackAck(int nResult, uint nMinLv);
	void OpenCardPackAck(int nResult, CSNetBase.ItemInfo usedItem, CSNetBase.CardInventory gainCards);
	void UseShieldItemAck(int nResult);
	void TakeDailyQuestRewardAck(int nResult, uint nQuestType);
	void TakeRechargeBonusAck(int nResult, uint nID);
	void TakeAccomplishmentAck(int nResult, CSNetBase.AccomplishmentInfo updatedItem);
}

/// <summary>
/// Adding a method to IBaseInfoStub makes every owner class implement it. The owner only receives
/// that reply once this class also overrides the matching base callback and forwards it.
/// </summary>
public class GameBaseInfoStub : CSNetLogic.BaseInfoStub
{
	/// <summary>
	/// Assigned only in the constructor and never replaced, so one stub forwards to one owner for
	/// its whole life.
	/// </summary>
	private IBaseInfoStub mOwner;

	/// <summary>
	/// The owner is stored without a null check; with null, the first forwarded reply throws
	/// NullReferenceException.
	/// </summary>
	public GameBaseInfoStub(IBaseInfoStub owner)
	{
		mOwner = owner;
	}

	/// <summary>
	/// fNextUpdate is passed on as received; any countdown built from it belongs to the owner.
	/// </summary>
	public override void UpdateHealthAck(int nResult, uint nCurHealth, float fNextUpdate)
	{
		mOwner.UpdateHealthAck(nResult, nCurHealth, fNextUpdate);
	}

	public override void UpdateOnlyHealthAck(int nResult, uint nCurHealth)
	{
		mOwner.UpdateOnlyHealthAck(nResult, nCurHealth);
	}

	public override void UpdateExpAck(int nResult, uint nCurExp)
	{
		mOwner.UpdateExpAck(nResult, nCurExp);
	}

	public override void UpdateGMoneyAck(int nResult, long nGMoney)
	{
		mOwner.UpdateGMoneyAck(nResult, nGMoney);
	}

	/// <summary>
	/// All five values, including sLogType, reach the owner as received; a null string stays null.
	/// </summary>
	public override void UpdateCashAck(int nResult, long nCash, int nPrice, int nCouponId, string sLogType)
	{
		mOwner.UpdateCashAck(nResult, nCash, nPrice, nCouponId, sLogType);
	}

	public override void UpdateRankAck(int nResult, CSNetBase.AccountRecords myRecords)
	{
		mOwner.UpdateRankAck(nResult, myRecords);
	}

	public override void UpdateFriendPtAck(int nResult, int nDelatPt)
	{
		mOwner.UpdateFriendPtAck(nResult, nDelatPt);
	}

	/// <summary>
	/// From here through RemoveTimeItemAck the replies carry no result code, so the owner gets only
	/// the payload.
	/// </summary>
	public override void AddItemAck(CSNetBase.ItemInventory addedItems)
	{
		mOwner.AddItemAck(addedItems);
	}

	public override void AddCardAck(CSNetBase.CardInventory addedCards)
	{
		mOwner.AddCardAck(addedCards);
	}

	public override void AddTimeBaseItemAck(CSNetBase.TimeBaseItemInventory addedTimeItems)
	{
		mOwner.AddTimeBaseItemAck(addedTimeItems);
	}

	public override void UseItemAck(CSNetBase.ItemInfo usedItem)
	{
		mOwner.UseItemAck(usedItem);
	}

	public override void RemoveCardAck(long nCardSrl)
	{
		mOwner.RemoveCardAck(nCardSrl);
	}

	public override void RemoveTimeItemAck(long nTimeItemSrl)
	{
		mOwner.RemoveTimeItemAck(nTimeItemSrl);
	}

	public override void UseHealthRecoverAck(int nResult)
	{
		mOwner.UseHealthRecoverAck(nResult);
	}

	/// <summary>
	/// KickAck is forwarded like the other replies; this class takes no action of its own on it.
	/// </summary>
	public override void KickAck(int nResult)
	{
		mOwner.KickAck(nResult);
	}

	/// <summary>
	/// nGMoney and lSaleCards go to the owner unread, with no null check on the list.
	/// </summary>
	public override void SellCardAck(int nResult, long nGMoney, CSNetBase.SRLList lSaleCards)
	{
		mOwner.SellCardAck(nResult, nGMoney, lSaleCards);
	}

	/// <summary>
	/// The mail and friend notices through FriendDelFriendAck carry no result code either.
	/// </summary>
	public override void MailNewCameAck(CSNetBase.MailNewCame mailNewPack)
	{
		mOwner.MailNewCameAck(mailNewPack);
	}

	public override void FriendNewFriendAck(CSNetBase.AccountRecordServerData requestData)
	{
		mOwner.FriendNewFriendAck(requestData);
	}

	public override void FriendNewRequestAck(CSNetBase.AccountRecordServerData requestData)
	{
		mOwner.FriendNewRequestAck(requestData);
	}

	public override void FriendDelFriendAck(uint nFriendASN)
	{
		mOwner.FriendDelFriendAck(nFriendASN);
	}

	/// <summary>
	/// The shop list and VIP content arrive in one call, so the owner receives both together.
	/// </summary>
	public override void CashShopAck(int nResult, CSNetBase.CashItemList cashShop, CSNetBase.VIPContent vipContent)
	{
		mOwner.CashShopAck(nResult, cashShop, vipContent);
	}

	public override void CashCouponAck(int nResult, CSNetBase.CashCouponList couponList)
	{
		mOwner.CashCouponAck(nResult, couponList);
	}

	public override void CashRechargeAck(int nResult, CSNetBase.CashCouponList couponList, CSNetBase.VIPContent vipContent)
	{
		mOwner.CashRechargeAck(nResult, couponList, vipContent);
	}

	public override void BuyCashItemAck(int nResult, long nCash)
	{
		mOwner.BuyCashItemAck(nResult, nCash);
	}

	public override void BuyVipPackAck(int nResult, long nCash)
	{
		mOwner.BuyVipPackAck(nResult, nCash);
	}

	public override void InviteStatusAck(int nResult, uint nInviteeCnt, uint nLv10InviteeCnt)
	{
		mOwner.InviteStatusAck(nResult, nInviteeCnt, nLv10InviteeCnt);
	}

	public override void PersonalShortResumeAck(int nResult, string sShortResume)
	{
		mOwner.PersonalShortResumeAck(nResult, sShortResume);
	}

	/// <summary>
	/// The order id, user id, token and notification address are handed on as received; nothing
	/// here stores or logs them.
	/// </summary>
	public override void GetAccessInfo360Ack(int nResult, long nOrderId, string sQihooUserId, string sAccessToken, string sNotiUri)
	{
		mOwner.GetAccessInfo360Ack(nResult, nOrderId, sQihooUserId, sAccessToken, sNotiUri);
	}

	/// <summary>
	/// InformAntiAddictStatus and InformRandomBossRewarded are named without the Ack suffix but are
	/// still plain forwards; the latter has no result code.
	/// </summary>
	public override void InformAntiAddictStatus(int nResult)
	{
		mOwner.InformAntiAddictStatus(nResult);
	}

	public override void InformRandomBossRewarded(long nNodeSrl, string sBossName)
	{
		mOwner.InformRandomBossRewarded(nNodeSrl, sBossName);
	}

	/// <summary>
	/// nAmount stays uint and nOrderId stays long; the stub converts no types.
	/// </summary>
	public override void StartRechargeAck(int nResult, uint nAmount, long nOrderId, string sNotiUrl)
	{
		mOwner.StartRechargeAck(nResult, nAmount, nOrderId, sNotiUrl);
	}

	public override void TakeGiftPackAck(int nResult, uint nMinLv)
	{
		mOwner.TakeGiftPackAck(nResult, nMinLv);
	}

	/// <summary>
	/// usedItem and gainCards go to the owner together in one call.
	/// </summary>
	public override void OpenCardPackAck(int nResult, CSNetBase.ItemInfo usedItem, CSNetBase.CardInventory gainCards)
	{
		mOwner.OpenCardPackAck(nResult, usedItem, gainCards);
	}

	public override void UseShieldItemAck(int nResult)
	{
		mOwner.UseShieldItemAck(nResult);
	}

	public override void TakeDailyQuestRewardAck(int nResult, uint nQuestType)
	{
		mOwner.TakeDailyQuestRewardAck(nResult, nQuestType);
	}

	public override void TakeRechargeBonusAck(int nResult, uint nID)
	{
		mOwner.TakeRechargeBonusAck(nResult, nID);
	}

	/// <summary>
	/// Like every override above, this one ignores nResult and leaves failure handling to the
	/// owner.
	/// </summary>
	public override void TakeAccomplishmentAck(int nResult, CSNetBase.AccomplishmentInfo updatedItem)
	{
		mOwner.TakeAccomplishmentAck(nResult, updatedItem);
	}
}
