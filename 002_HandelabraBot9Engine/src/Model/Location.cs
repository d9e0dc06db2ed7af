/*
 * Two locations to choose from: low or high.
 */
namespace Handelabra.Bot9.Engine.Model
{
    public enum Location
	{
        Low,
        High,
    }
}
