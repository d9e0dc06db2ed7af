/*
 * Kinds of card: pitcher, batter or support.
 */
namespace Handelabra.Bot9.Engine.Model
{
    public enum CardType
	{
        Pitcher,
        Batter,
        Support,
    }
}
