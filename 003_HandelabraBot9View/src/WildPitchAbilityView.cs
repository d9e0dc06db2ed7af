/*
 * Relies wholly on SimpleAbilityView's single-button behaviour.
 */
namespace Handelabra.Bot9.View
{
    public class WildPitchAbilityView : SimpleAbilityView
    {
    }
}
