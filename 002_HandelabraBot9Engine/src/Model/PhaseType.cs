/*
 * Seven phases, AtBat through Cleanup, valued zero to six in declaration order.
 */
namespace Handelabra.Bot9.Engine.Model
{
	public enum PhaseType
	{
		AtBat,
		StareDown,
		ThePitch,
		TheSwing,
		Crush,
		Run,
		Cleanup,
	}
}
