/// <summary>
/// GameCardStrengthenStub overrides the one strengthen reply of CSNetLogic.CardStrengthenStub and
/// passes its three arguments unchanged to the ICardStrengthenStub owner from its constructor.
/// </summary>
public interface ICardStrengthenStub
{
	void CardStrengthenAck(int nResult, uint nItemId, CSNetBase.CardInfo cardStrengthened);
}

public class GameCardStrengthenStub : CSNetLogic.CardStrengthenStub
{
	private ICardStrengthenStub mOwner;

	public GameCardStrengthenStub(ICardStrengthenStub owner)
	{
		mOwner = owner;
	}

	public override void CardStrengthenAck(int nResult, uint nItemId, CSNetBase.CardInfo cardStrengthened)
	{
		mOwner.CardStrengthenAck(nResult, nItemId, cardStrengthened);
	}
}
