namespace Handelabra.Bot9.View
{
    public class IgnoreAbilityActionView : GameActionView
    {
    }
}
