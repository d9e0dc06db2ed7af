/*
 * Reasons a die is set to a chosen value rather than rolled: pitch set, swing set or take pitch.
 */
namespace Handelabra.Bot9.Engine.Model
{
    public enum SetDieReason
	{
        PitchSet,
        SwingSet,
        TakePitch,
    }

}
