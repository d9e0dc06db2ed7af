/*
 * Results a pitch can produce: ball, strike, foul, contact, crush or hit by pitch.
 */
namespace Handelabra.Bot9.Engine.Model
{
    public enum PitchResult
    {
        Ball,
        Strike,
        Foul,
        Contact,
        Crush,
        HitByPitch,
    }

}
