/*
 * Which side wins: the home side or the away side.
 */
namespace Handelabra.Bot9.Engine.Model
{
    public enum EndingResult
	{
        HomeWins,
        AwayWins,
    }
}
