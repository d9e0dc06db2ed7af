/*
 * Names the events that can move runners, such as walks, hits, hit by pitch and unopposed run
 * rolls.
 */
namespace Handelabra.Bot9.Engine.Model
{
    public enum AdvanceRunnersReason
	{
        FourBalls,
        HitAndRun,
        HitByPitch,
        RunnerOutBatterAdvance,
        Single,
        Double,
        HomeRun,
        UnopposedRunRoll,
        RunnersOnly,
        AutomaticSingle,
    }
}
