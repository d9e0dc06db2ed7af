/*
 * Game action that sets a die to a stored value, optionally setting its natural value too. It
 * carries both a numerical and a pitch-type value and uses whichever matches the die kind.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class SetDieValueAction : GameAction
    {
        public IDie DieToSet { get; private set; }
        public int? NumericalValueToSet { get; private set; }
        public PitchType? PitchTypeValueToSet { get; private set; }
        public bool AlsoSetNatural { get; private set; }
        public bool AlsoPreventsAbilities { get; private set; }
        public SetDieReason SetDieReason { get; private set; }

        public SetDieValueAction(GameController gameController, IDie dieToSet, int? numberValue, PitchType? pitchTypeValue, bool alsoSetNatural, SetDieReason reason, bool alsoPreventsAbilities, AbilityController abilitySource = null)
            : base(gameController, abilitySource)
        {
            DieToSet = dieToSet;
            NumericalValueToSet = numberValue;
            PitchTypeValueToSet = pitchTypeValue;
            AlsoSetNatural = alsoSetNatural;
            SetDieReason = reason;
            AlsoPreventsAbilities = alsoPreventsAbilities;
        }

        public override void DoAction()
        {
            // A numerical die with a number is set and the method returns. Without a number it
            // falls through to the pitch branch, which acts only if the die is also a pitch die.
            // With no matching value the action changes nothing.
            if (DieToSet.IsNumerical)
            {
                if (NumericalValueToSet.HasValue)
                {
                    ((NumericalDie)DieToSet).SetValue(NumericalValueToSet.Value, AlsoSetNatural);
                    return;
                }
            }
            if (DieToSet.IsPitchDie)
            {
                if (PitchTypeValueToSet.HasValue)
                {
                    ((Die<PitchType?>)DieToSet).SetValue(PitchTypeValueToSet.Value, AlsoSetNatural);
                }
            }
        }
    }
}
