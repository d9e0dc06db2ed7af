/*
 * Names the engine states, from PrepareToBat through the token, pitch, swing, crush and run steps,
 * plus the relief, pinch-hitter, challenge, ejection and wild-pitch states. Values count up from
 * zero in declaration order.
 */
namespace Handelabra.Bot9.Engine.Model
{
    public enum StateType
	{
        PrepareToBat,
        ChoosePitchTokens,
        ComparePitchTokens,
        PitcherRolls,
        ModifyPitchRoll,
        UpdateFatigue,
        BatterRolls,
        ModifySwingRoll,
        ThrowPitch,
        CrushRoll,
        RerollCrushRoll,
        EvaluateCrushRoll,
        HomeRunCheck,
        RunRolls,
        EvaluateRunRolls,
        PitcherRelief,
        BatterSwitch,
        ChallengeCall,
        ChoosePinchHitter,
        ConsiderRunningAgain,
        ForceRerollSwing,
        HitByPitch,
        RollForEjection,
        UnopposedRunRoll,
        TakePitch,
        WildPitchRun,
    }
}
