/*
 * Kinds of player: local, remote, or one of four AI kinds.
 */
namespace Handelabra.Bot9.Engine.Model
{
    public enum PlayerType
	{
        Local,
        Remote,
        SimpleAI,
        ManagersChallengeAI,
        UpperDeckAI,
        TutorialAI
    }
}
