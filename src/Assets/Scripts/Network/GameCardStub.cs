/// <summary>
/// Lists the card-dungeon chapter and node replies as ICardStub. GameCardStub forwards each
/// overridden callback, arguments unchanged and in order, to the owner from its constructor, with
/// no checks or state of its own.
/// </summary>
public interface ICardStub
{
	void CardDungeonChapterInfoAck(int nResult, CSNetBase.CardDungeonChapterInfo dungeonChapterInfo);
	void ChapterGameNodeListAck(int nResult, CSNetBase.GameNodeList gameNodeList);
	void NextChapterAck(int nResult, CSNetBase.CardDungeonChapterInfo dungeonChapterInfo, CSNetBase.GameNodeList gameNodeList);
	/// <summary>
	/// nCurChapterId and nCurNodeIdx are both uint and travel in that order, so keep the interface
	/// and the override aligned.
	/// </summary>
	void GameNodeCompleteAck(int nResult, uint nCurChapterId, uint nCurNodeIdx);
	void GameNodeStartAck(int nResult, CSNetBase.GameNodeDetail curNodeDetail);
	void RandomBossInviteAck(int nResult, CSNetBase.IDList lInvitee);
}

/// <summary>
/// The base class is CSNetLogic.CardBattleStub, not a class named after ICardStub, so these
/// overrides must match that base's signatures.
/// </summary>
public class GameCardStub : CSNetLogic.CardBattleStub
{
	private ICardStub mOwner;

	public GameCardStub(ICardStub owner)
	{
		mOwner = owner;
	}

	public override void CardDungeonChapterInfoAck(int nResult, CSNetBase.CardDungeonChapterInfo dungeonChapterInfo)
	{
		mOwner.CardDungeonChapterInfoAck(nResult, dungeonChapterInfo);
	}

	public override void ChapterGameNodeListAck(int nResult, CSNetBase.GameNodeList gameNodeList)
	{
		mOwner.ChapterGameNodeListAck(nResult, gameNodeList);
	}

	/// <summary>
	/// Chapter info and the node list come together here, unlike in the two separate replies above.
	/// </summary>
	public override void NextChapterAck(int nResult, CSNetBase.CardDungeonChapterInfo dungeonChapterInfo, CSNetBase.GameNodeList gameNodeList)
	{
		mOwner.NextChapterAck(nResult, dungeonChapterInfo, gameNodeList);
	}

	public override void GameNodeCompleteAck(int nResult, uint nCurChapterId, uint nCurNodeIdx)
	{
		mOwner.GameNodeCompleteAck(nResult, nCurChapterId, nCurNodeIdx);
	}

	public override void GameNodeStartAck(int nResult, CSNetBase.GameNodeDetail curNodeDetail)
	{
		mOwner.GameNodeStartAck(nResult, curNodeDetail);
	}

	public override void RandomBossInviteAck(int nResult, CSNetBase.IDList lInvitee)
	{
		mOwner.RandomBossInviteAck(nResult, lInvitee);
	}
}
