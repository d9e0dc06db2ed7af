/*
 * Lists the ability kinds by name in alphabetical order. Each member gets an implicit value
 * counting up from zero, so inserting a member renumbers every member that follows it.
 */
namespace Handelabra.Bot9.Engine.Model
{
    public enum AbilityClassType
	{
        AcePitchWhenFatigued,
        AdjustControl,
        AdjustDie,
        AdjustSwing,
        ApplySomePressure,
        AtTheBat,
        AutomaticSingle,
        BlindPitchTokensChooseAny,
        ChangeDice,
        ChokeUp,
        ChooseAny,
        ClutchHitting,
        CutFastball,
        DigIn,
        FieldingChooseAny,
        FlipDie,
        ForceReroll,
        FoulContactChooseAny,
        GainAbilityVersusHandedness,
        GoodEye,
        GoodJump,
        Hammered,
        HitByPitch,
        IntentionalBall,
        Intimidation,
        KickSomeDirt,
        LeadOffChooseAny,
        LevelSwing,
        MvpChooseAny,
        /// <summary>
        /// None is not the first member, so its value is not zero: a default or unassigned field of
        /// this type reads as AcePitchWhenFatigued, not None.
        /// </summary>
        None,
        NoEjectionChooseAny,
        NoFatigueChooseAny,
        NotFallingForIt,
        PinchHitter,
        PowerSwing,
        RerollCrush,
        RerollPitch,
        RerollSwing,
        Spitball,
        StretchItOut,
        StrikeOutIntimidation,
        SwingForTheFences,
        TakeBall,
        TakePitch,
        UncrushableChooseAny,
        UnopposedRunRoll,
        WildPitch,
    }
}
