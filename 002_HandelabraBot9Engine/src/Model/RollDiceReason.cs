/*
 * Reasons a die is rolled, listed alphabetically: pitch, swing, crush, run, ejection and fielding
 * rolls, challenge calls, and the several kinds of reroll.
 */
namespace Handelabra.Bot9.Engine.Model
{
    public enum RollDiceReason
	{
        ChallengeCall,
        CrushRoll,
        EjectionRoll,
        FieldingCheck,
        PitchRoll,
        Reroll,
        RerollControl,
        RerollCrush,
        RerollPitch,
        RerollSwing,
        RunRoll,
        SwingRoll,
        UnopposedRunRoll,
    }
}
