/*
 * Ways an out is recorded, from three strikes to a caught home run or a steal.
 */
namespace Handelabra.Bot9.Engine.Model
{
    public enum OutReason
	{
        ThreeStrikes,
        FieldingOut,
        HomeRunCaught,
        RunnerOut,
        Steal,
    }
}
