/*
 * Outcomes an at-bat can end in, from strikeouts and walks to hits and several kinds of out.
 */
namespace Handelabra.Bot9.Engine.Model
{
    public enum AtBatResult
	{
        StrikeOut,
        Walk,
        HitByPitch,
        Hit,
        FieldingOut,
        Ejected,
        RunnerOut,
        FieldersChoice,
        FlyBallOut,
    }
}
