/*
 * Lets the batter settle a Ball pitch without rolling the swing die, in exchange for giving the
 * pitcher relief. It is allowed once per pitch, during BatterRolls, before the swing die is
 * rolled, when the pitch die shows Ball and the count has at most two balls. Using it clears every
 * activation, gives one relief, fixes the swing die at 1 and sends play back to ThrowPitch. The
 * ability stays in effect until a relief action lands, when continue is re-enabled.
 */
using System.Collections.Generic;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class TakeBallAbilityController : AbilityController
    {
        public TakeBallAbilityController(GameController gameController,
                                         Ability ability,
                                         int definitionIndex) : base(
                                             gameController, ability, definitionIndex, true)
        {
        }

        public override int? NumberOfUsesPerPitch
        {
            get { return 1; }
        }

        public override bool CanBeActivatedNow(StateController currentStateController)
        {
            if (currentStateController.StateType == StateType.BatterRolls &&
                !HasSwingDieBeenRolledThisPitch() &&
                GetNumberOfBallsInPitchCount() <= 2 &&
                IsPitchDieSetToValue(PitchType.Ball))
            {
                return true;
            }

            return false;
        }

        public override void UseAbility()
        {
            // Deactivation comes first so no pending choice stays open while the swing die is set
            // and the state changes.
            GameController.DeactivateAll();

            GivePitcherRelief(1);

            GameController.SetDieValue(SwingDie,
                                       1,
                                       null,
                                       true,
                                       SetDieReason.SwingSet,
                                       true,
                                       this);

            SetNextState(StateType.ThrowPitch);

            SetToInEffect();
        }

        public override void AfterAction(GameAction action)
        {
            // Any relief action ends the effect, not only one sourced by this ability.
            if (action is ApplyReliefAction && PlayerCardController != null)
            {
                GameController.ActivateContinueIfApplicable(
                    PlayerCardController.PlayerCard.Team);

                SetToNotInEffect();
            }
        }

        public override IEnumerable<AbilityOutcome> GetAbilityOutcomePossibilities(
            PitchType? initialPitchTypeValue,
            int? initialControlValue,
            int? initialSwingValue,
            int numberOfTimesUsed = 1,
            PitchResult? pitchResult = null)
        {
            var abilityOutcomes = new List<AbilityOutcome>();

            // Uses the same ball-count and Ball checks as CanBeActivatedNow, without the state and
            // swing-die checks.
            if (GetNumberOfBallsInPitchCount() <= 2 &&
                IsBall(initialPitchTypeValue))
            {
                var outcome = new AbilityOutcome(this, 1, 1);
                outcome.GainRelief = 1;

                abilityOutcomes.Add(outcome);
            }

            return abilityOutcomes;
        }
    }
}
