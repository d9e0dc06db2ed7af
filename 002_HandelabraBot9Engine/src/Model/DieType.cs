/*
 * Names the three die kinds: pitch, control and swing.
 */
namespace Handelabra.Bot9.Engine.Model
{
    public enum DieType
	{
        Pitch,
        Control,
        Swing,
    }
}
