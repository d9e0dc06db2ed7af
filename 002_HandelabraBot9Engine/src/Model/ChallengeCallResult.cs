/*
 * The two outcomes of a challenged call: it stands or it is reversed.
 */
namespace Handelabra.Bot9.Engine.Model
{
    public enum ChallengeCallResult
	{
        CallStands,
        CallReversed,
    }
}
