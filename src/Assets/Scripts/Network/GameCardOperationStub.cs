/// <summary>
/// Lists the formation, enhance, upgrade and skill replies for cards. GameCardOperationStub
/// overrides the CSNetLogic.CardOperationStub callbacks and forwards each one, arguments unchanged
/// and in order, to the owner given to its constructor. No result code is checked here.
/// </summary>
public interface ICardOperationStub
{
	void QuestFormationUpdateAck(int nResult, CSNetBase.CardFormation formation);
	void PKFormationUpdateAck(int nResult, CSNetBase.CardFormation pkformation);
	/// <summary>
	/// IsQuest arrives as a byte and is passed through without conversion to bool.
	/// </summary>
	void AutoFormationAck(int nResult, byte IsQuest, CSNetBase.CardFormation formation);
	void CardEnhanceAck(int nResult, CSNetBase.CardInfo cardEnhanced, CSNetBase.CardEnhanceProcess enhanceProcess);
	void CardUpgradeAck(int nResult, CSNetBase.CardUpgradeResult upgradeRet);
	/// <summary>
	/// nForgetSkill and nReplaceSkill are both uint and are forwarded in that order; swapping them
	/// would still compile.
	/// </summary>
	void CardSkillUpdateAck(int nResult, long nCardSrl, uint nForgetSkill, uint nReplaceSkill);
}

public class GameCardOperationStub : CSNetLogic.CardOperationStub
{
	/// <summary>
	/// Set only in the constructor; a null owner makes the first reply throw
	/// NullReferenceException.
	/// </summary>
	private ICardOperationStub mOwner;

	public GameCardOperationStub(ICardOperationStub owner)
	{
		mOwner = owner;
	}

	public override void QuestFormationUpdateAck(int nResult, CSNetBase.CardFormation formation)
	{
		mOwner.QuestFormationUpdateAck(nResult, formation);
	}

	public override void PKFormationUpdateAck(int nResult, CSNetBase.CardFormation pkformation)
	{
		mOwner.PKFormationUpdateAck(nResult, pkformation);
	}

	public override void AutoFormationAck(int nResult, byte IsQuest, CSNetBase.CardFormation formation)
	{
		mOwner.AutoFormationAck(nResult, IsQuest, formation);
	}

	public override void CardEnhanceAck(int nResult, CSNetBase.CardInfo cardEnhanced, CSNetBase.CardEnhanceProcess enhanceProcess)
	{
		mOwner.CardEnhanceAck(nResult, cardEnhanced, enhanceProcess);
	}

	public override void CardUpgradeAck(int nResult, CSNetBase.CardUpgradeResult upgradeRet)
	{
		mOwner.CardUpgradeAck(nResult, upgradeRet);
	}

	public override void CardSkillUpdateAck(int nResult, long nCardSrl, uint nForgetSkill, uint nReplaceSkill)
	{
		mOwner.CardSkillUpdateAck(nResult, nCardSrl, nForgetSkill, nReplaceSkill);
	}
}
