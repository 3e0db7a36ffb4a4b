/// <summary>
/// Declares the action-map and card-collection replies as IActionBattleStub and connects them to
/// the network layer. GameActionBattleStub overrides each CSNetLogic.ActionBattleStub callback and
/// passes every argument unchanged, in the same order, to the owner given to its constructor. The
/// stub keeps no state besides that owner and reads no result code, so the owner receives successes
/// and failures alike.
/// </summary>
public interface IActionBattleStub
{
	void ActionMapEnterAck(int nResult, CSNetBase.WinCardContext wincardContext);
	void ActionMapConfirmCardAck(int nResult, uint nCardId, uint nTimePast);
	void ActionMapWinCardsAck(int nResult, CSNetBase.CardInventory gainCards, CSNetBase.ActionMapList mapInfo);
	void ActionCardCollectAck(int nResult, CSNetBase.CardCollection collection);
}

public class GameActionBattleStub : CSNetLogic.ActionBattleStub
{
	private IActionBattleStub mOwner;

	public GameActionBattleStub(IActionBattleStub owner)
	{
		mOwner = owner;
	}

	public override void ActionMapEnterAck(int nResult, CSNetBase.WinCardContext wincardContext)
	{
		mOwner.ActionMapEnterAck(nResult, wincardContext);
	}

	public override void ActionMapConfirmCardAck(int nResult, uint nCardId, uint nTimePast)
	{
		mOwner.ActionMapConfirmCardAck(nResult, nCardId, nTimePast);
	}

	public override void ActionMapWinCardsAck(int nResult, CSNetBase.CardInventory gainCards, CSNetBase.ActionMapList mapInfo)
	{
		mOwner.ActionMapWinCardsAck(nResult, gainCards, mapInfo);
	}

	public override void ActionCardCollectAck(int nResult, CSNetBase.CardCollection collection)
	{
		mOwner.ActionCardCollectAck(nResult, collection);
	}
}
