/*
 * Two directions to choose from: inside or away.
 */
namespace Handelabra.Bot9.Engine.Model
{
    public enum Direction
	{
        Inside,
        Away,
    }
}
