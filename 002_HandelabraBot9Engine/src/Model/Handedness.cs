/*
 * Left, right or switch handedness, with Switch as the third value.
 */
namespace Handelabra.Bot9.Engine.Model
{
    public enum Handedness
	{
        Left,
        Right,
        Switch,
    }
}
