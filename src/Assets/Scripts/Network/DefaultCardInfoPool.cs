/*
 * Answers card lookups by serial from MSceneData's inventory card info and its card levels.
 */
using CSNetBase;

public class DefaultCardInfoPool : ICardInfoPool
{
	public DefaultCardInfoPool()
	{
	}

	public CardInfo GetCardInfo(long cardsrl)
	{
		return MSceneData.Instance.GetInvenCardInfo(cardsrl);
	}

	public uint GetCardLv(long cardsrl)
	{
		return MSceneData.Instance.GetCardLv(cardsrl);
	}
}
