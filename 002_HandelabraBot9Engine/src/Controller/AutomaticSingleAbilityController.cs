/*
 * Turns a contact result into an automatic single. UseAbility only marks the ability as in effect.
 * The work happens in BeforeAction when the ThrowPitch state ends in contact: it advances the
 * runners one base and sends play to PitcherRelief, which skips the normal run phase.
 */
using Handelabra.Bot9.Engine.Model;
using System;
using System.Collections.Generic;

namespace Handelabra.Bot9.Engine.Controller
{
    /// <summary>
    /// An Ability that allows the Batter to receive an Automatic Single
    /// </summary>
    public class AutomaticSingleAbilityController : AbilityController
    {
        public AutomaticSingleAbilityController(GameController gameController, Ability ability, int definitionIndex)
            : base(gameController, ability, definitionIndex, false)
        {
        }

        public override void UseAbility()
        {
            SetToInEffect();
        }

        public override void BeforeAction(GameAction action)
        {
            // Every ThrowPitchAction is flagged to skip the run phase on contact, even when this
            // ability is not in effect.
            if (action is ThrowPitchAction)
            {
                (action as ThrowPitchAction).SkipRunPhaseOnContact = true;
            }

            // All three conditions are needed: the ability must be in effect, play must be leaving
            // ThrowPitch, and the pitch result must be Contact.
            if (IsInEffectByController && IsComingFromState(action, StateType.ThrowPitch) && IsPitchResult(PitchResult.Contact))
            {
                GameController.AbilityTakesEffect(this, false);
                GameController.AdvanceRunners(AdvanceRunnersReason.AutomaticSingle, 1, true);
                SetNextState(StateType.PitcherRelief);
            }
        }

        public override IEnumerable<AbilityOutcome> GetAbilityOutcomePossibilities(
            PitchType? initialPitchTypeValue,
            int? initialControlValue,
            int? initialSwingValue,
            int numberOfTimesUsed = 1,
            PitchResult? pitchResult = null)
        {
            if (IsContact())
            {
                AbilityOutcome outcome = new AbilityOutcome(this, 1f);
                // For planning, the single is reported as one automatic run.
                outcome.AutomaticRuns = 1;
                return new AbilityOutcome[] { outcome };
            }
            return null;
        }
    }
}
