/// <summary>
/// Lists the tutorial battle, random-name and character-creation replies. GameTutorialModuleStub
/// forwards each overridden CSNetLogic.TutorialModuleStub callback, arguments unchanged and in
/// order, to the owner from its constructor.
/// </summary>
public interface ITutorialModuleStub
{
	void TutorialBattleLogAck(int nResult, CSNetBase.CardInfo helpNpcInfo, CSNetBase.CardBattleLog battleLog);
	/// <summary>
	/// sCurCharName is forwarded as received, null included.
	/// </summary>
	void GetARandomCharacterNameAck(int nResult, string sCurCharName);
	/// <summary>
	/// CreateCharacterAck hands over the new account and its three inventories in one call; the
	/// stub checks none of them, nor nResult.
	/// </summary>
	void CreateCharacterAck(int nResult, CSNetBase.AccountInfo accountInfo, CSNetBase.CardInventory cardInven, CSNetBase.ItemInventory itemInven, CSNetBase.TimeBaseItemInventory timeBaseItemInven);
}

public class GameTutorialModuleStub : CSNetLogic.TutorialModuleStub
{
	private ITutorialModuleStub mOwner;

	public GameTutorialModuleStub(ITutorialModuleStub owner)
	{
		mOwner = owner;
	}

	public override void TutorialBattleLogAck(int nResult, CSNetBase.CardInfo helpNpcInfo, CSNetBase.CardBattleLog battleLog)
	{
		mOwner.TutorialBattleLogAck(nResult, helpNpcInfo, battleLog);
	}

	public override void GetARandomCharacterNameAck(int nResult, string sCurCharName)
	{
		mOwner.GetARandomCharacterNameAck(nResult, sCurCharName);
	}

	public override void CreateCharacterAck(int nResult, CSNetBase.AccountInfo accountInfo, CSNetBase.CardInventory cardInven, CSNetBase.ItemInventory itemInven, CSNetBase.TimeBaseItemInventory timeBaseItemInven)
	{
		mOwner.CreateCharacterAck(nResult, accountInfo, cardInven, itemInven, timeBaseItemInven);
	}
}
