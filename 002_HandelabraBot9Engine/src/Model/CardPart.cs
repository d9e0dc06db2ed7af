/*
 * Names the red, white, double and special ability parts and the trait part of a card.
 */
namespace Handelabra.Bot9.Engine.Model
{
    public enum CardPart
	{
        RedAbility,
        WhiteAbility,
        DoubleAbility,
        SpecialAbility,
        Trait,
    }
}
