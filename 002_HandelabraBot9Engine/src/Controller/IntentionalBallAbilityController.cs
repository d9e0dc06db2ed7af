/*
 * Ability that, before the pitcher rolls, fixes the pitch as a Ball with control 6 instead of
 * rolling, then jumps to the UpdateFatigue state. The ability stays in effect until the next
 * fatigue increase. At that point it grants one relief and clears itself, so the relief follows
 * the fatigue step of that same pitch.
 */
using Handelabra.Bot9.Engine.Model;
using System.Collections.Generic;
using System.Linq;


namespace Handelabra.Bot9.Engine.Controller
{
    public class IntentionalBallAbilityController : DiceModifierAbilityController
    {
        public IntentionalBallAbilityController(GameController gameController, Ability ability, int definitionIndex)
            : base(gameController, ability, definitionIndex, true, null)
        {
            DiceThatCanBeModified = new List<IDie> 
            {
                PitchDie, ControlDie
            };
        }

        public override int? NumberOfUsesPerPitch
        {
            get
            {
                return 1;
            }
        }

        public override void UseAbility()
        {
            GameController.DeactivateAll(null);

            GameController.SetPitcherDiceValues(PitchType.Ball, 6, true, SetDieReason.PitchSet, true, this);
            SetNextState(StateType.UpdateFatigue);
            SetToInEffect();
        }

        public override void AfterAction(GameAction action)
        {
            // Both conditions are required: the in-effect flag set by UseAbility and an
            // IncreaseFatigueAction. A fatigue increase while the ability is not in effect awards
            // no relief.
            if (IsInEffectByController && action is IncreaseFatigueAction)
            {
                GameController.ActivateRelief(1, null, this);
                SetToNotInEffect();
            }
        }

        public override bool CanBeActivatedNow(StateController currentStateController)
        {
            if (currentStateController.StateType == StateType.PitcherRolls && !HavePitchDiceBeenRolledThisPitch())
            {
                return true;
            }
            return false;
        }

        public override IEnumerable<AbilityOutcome> GetAbilityOutcomePossibilities(PitchType? initialPitchTypeValue, int? initialControlValue, int? initialSwingValue, int numberOfTimesUsed = 1, PitchResult? pitchResult = null)
        {
            List<AbilityOutcome> abilityResults = new List<AbilityOutcome>();

            // The constructor fixes the dice list to pitch and control, so this check passes. Two
            // outcomes are listed: the set Ball/6 pitch and a separate gain of one relief.
            if (DiceThatCanBeModified.All(d => d.DieType == DieType.Pitch || d.DieType == DieType.Control)) //if its just modifying the pitch or control die
            {
                abilityResults.Add(new AbilityOutcome(this, PitchType.Ball, 6, true));
                abilityResults.Add(new AbilityOutcome(this) { GainRelief = 1 });
            }
            return abilityResults;
        }
    }
}
