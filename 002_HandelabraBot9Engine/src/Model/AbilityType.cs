/*
 * Names the ability kinds: white, red, double, special, trait, and home or away influence.
 */
namespace Handelabra.Bot9.Engine.Model
{
    public enum AbilityType
	{
        White,
        Red,
        Double,
        Special,
        Trait,
        HomeInfluence,
        AwayInfluence,
    }
}
