/*
 * Three pitch kinds: ball, strike or corner.
 */
namespace Handelabra.Bot9.Engine.Model
{
	public enum PitchType
	{
		Ball,
		Strike,
		Corner,
	}
}
