/// <summary>
/// Lists the screen-data replies as IMigrationStub, from the initial account load to rank, friend,
/// mail, shop, event and random-boss data. GameMigrationStub overrides the matching
/// CSNetLogic.MigrationStub callbacks to pass them on. Each override is a single call on the
/// constructor's owner, with the arguments unchanged and in order. The stub reads no result code
/// and holds no state besides the owner.
/// </summary>
public interface IMigrationStub
{
	/// <summary>
	/// GameInitAck delivers the account, the three inventories, the daily rewards, the brief, the
	/// records and the notices in one call, so the owner has them all at once.
	/// </summary>
	void GameInitAck(int nResult, CSNetBase.AccountInfo accountInfo, CSNetBase.CardInventory cardInven, CSNetBase.ItemInventory itemInven, CSNetBase.TimeBaseItemInventory timeBaseItemInven, CSNetBase.DaliyRewardList daliyReward, CSNetBase.AccountBrief accountBrief, CSNetBase.AccountRecords myRecords, CSNetBase.GameStartNoti notis);
	void UsermapDataAck(int nResult, CSNetBase.UserMapInfo mapData);
	void ActionmapDataAck(int nResult, CSNetBase.ActionMapList mapInfo);
	void SocialRankAck(int nResult, CSNetBase.AccountRecords myRecords, CSNetBase.AccountRecordAckData rankPage);
	void SocialFriendAck(int nResult, CSNetBase.AccountRecords myRecords, CSNetBase.FriendDataPack friendList, CSNetBase.AccountRecordAckData friendReqList);
	void SocialMailAck(int nResult, CSNetBase.MailPack mailPack);
	void BackMainAck(int nResult, CSNetBase.AccountBrief accountBrief);
	void FriendShopAck(int nResult, CSNetBase.FriendPtItemList friendShop);
	void DailyEventAck(int nResult, CSNetBase.DaliyEventInfo eventInfo);
	void AccomplishmentAck(int nResult, CSNetBase.AccomplishmentPack dataPack);
	void TakeRandomBossNodeAck(int nResult, CSNetBase.CardChapterInfo chapterInfo, CSNetBase.GameNodeInfo nodeInfo);
	void TakeRandomBossBattleAck(int nResult, CSNetBase.GameNodeDetail curNodeDetail);
}

/// <summary>
/// Only replies overridden here reach the owner; a method added to IMigrationStub alone is never
/// called.
/// </summary>
public class GameMigrationStub : CSNetLogic.MigrationStub
{
	/// <summary>
	/// Assigned once in the constructor; a null owner makes the first reply throw
	/// NullReferenceException.
	/// </summary>
	private IMigrationStub mOwner;

	public GameMigrationStub(IMigrationStub owner)
	{
		mOwner = owner;
	}

	/// <summary>
	/// The nine arguments are forwarded in declaration order; their types all differ, so an order
	/// mismatch fails to compile.
	/// </summary>
	public override void GameInitAck(int nResult, CSNetBase.AccountInfo accountInfo, CSNetBase.CardInventory cardInven, CSNetBase.ItemInventory itemInven, CSNetBase.TimeBaseItemInventory timeBaseItemInven, CSNetBase.DaliyRewardList daliyReward, CSNetBase.AccountBrief accountBrief, CSNetBase.AccountRecords myRecords, CSNetBase.GameStartNoti notis)
	{
		mOwner.GameInitAck(nResult, accountInfo, cardInven, itemInven, timeBaseItemInven, daliyReward, accountBrief, myRecords, notis);
	}

	public override void UsermapDataAck(int nResult, CSNetBase.UserMapInfo mapData)
	{
		mOwner.UsermapDataAck(nResult, mapData);
	}

	public override void ActionmapDataAck(int nResult, CSNetBase.ActionMapList mapInfo)
	{
		mOwner.ActionmapDataAck(nResult, mapInfo);
	}

	public override void SocialRankAck(int nResult, CSNetBase.AccountRecords myRecords, CSNetBase.AccountRecordAckData rankPage)
	{
		mOwner.SocialRankAck(nResult, myRecords, rankPage);
	}

	/// <summary>
	/// The player's own records, the friend list and the friend-request data go to the owner
	/// together, in this order.
	/// </summary>
	public override void SocialFriendAck(int nResult, CSNetBase.AccountRecords myRecords, CSNetBase.FriendDataPack friendList, CSNetBase.AccountRecordAckData friendReqList)
	{
		mOwner.SocialFriendAck(nResult, myRecords, friendList, friendReqList);
	}

	public override void SocialMailAck(int nResult, CSNetBase.MailPack mailPack)
	{
		mOwner.SocialMailAck(nResult, mailPack);
	}

	public override void BackMainAck(int nResult, CSNetBase.AccountBrief accountBrief)
	{
		mOwner.BackMainAck(nResult, accountBrief);
	}

	public override void FriendShopAck(int nResult, CSNetBase.FriendPtItemList friendShop)
	{
		mOwner.FriendShopAck(nResult, friendShop);
	}

	public override void DailyEventAck(int nResult, CSNetBase.DaliyEventInfo eventInfo)
	{
		mOwner.DailyEventAck(nResult, eventInfo);
	}

	public override void AccomplishmentAck(int nResult, CSNetBase.AccomplishmentPack dataPack)
	{
		mOwner.AccomplishmentAck(nResult, dataPack);
	}

	/// <summary>
	/// Chapter info and node info for a random boss arrive together; the battle detail comes
	/// separately in TakeRandomBossBattleAck.
	/// </summary>
	public override void TakeRandomBossNodeAck(int nResult, CSNetBase.CardChapterInfo chapterInfo, CSNetBase.GameNodeInfo nodeInfo)
	{
		mOwner.TakeRandomBossNodeAck(nResult, chapterInfo, nodeInfo);
	}

	public override void TakeRandomBossBattleAck(int nResult, CSNetBase.GameNodeDetail curNodeDetail)
	{
		mOwner.TakeRandomBossBattleAck(nResult, curNodeDetail);
	}
}
