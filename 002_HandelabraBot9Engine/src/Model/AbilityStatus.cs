namespace Handelabra.Bot9.Engine.Model
{
    /// <summary>
    /// The status moves from available, to activated by the player, to in effect.
    /// </summary>
    public enum AbilityStatus
	{
        // Ability not available
        Unavailable,
        // Ability available to be activated
        Available,
        // Ability activated by player this phase
        Activated,
        // Ability in current in effect
        InEffect,
    }
}
