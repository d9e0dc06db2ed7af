/*
 * Adds no overrides, so the base view finishes the action at once without any display.
 */
namespace Handelabra.Bot9.View
{
    public class MakeUncrushableActionView : GameActionView
    {
    }
}
