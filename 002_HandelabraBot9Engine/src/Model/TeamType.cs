/*
 * Which side a team is: home or away.
 */
namespace Handelabra.Bot9.Engine.Model
{
    public enum TeamType
	{
        Home,
        Away,
    }
}
