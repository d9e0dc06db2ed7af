/*
 * The two team roles: pitching or batting.
 */
namespace Handelabra.Bot9.Engine.Model
{
    public enum TeamRole
	{
        Pitching,
        Batting,
    }
}
