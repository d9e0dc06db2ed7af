/*
 * Why a pitcher is changed: because it was benched or because it was ejected.
 */
namespace Handelabra.Bot9.Engine.Model
{
    public enum ChangePitcherReason
	{
        PitcherBenched,
        PitcherEjected,
    }
}
