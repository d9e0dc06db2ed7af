/*
 * Pitcher styles: power, control or finesse.
 */
namespace Handelabra.Bot9.Engine.Model
{
    public enum PitcherType
	{
        Power,
        Control,
        Finesse,
    }
}
