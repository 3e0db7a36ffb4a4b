/*
 * Lookup contract that gives a card's info and level by serial to the formation cards.
 */
using CSNetBase;

public interface ICardInfoPool
{
	CardInfo GetCardInfo(long cardsrl);
	uint GetCardLv(long cardsrl);
}
