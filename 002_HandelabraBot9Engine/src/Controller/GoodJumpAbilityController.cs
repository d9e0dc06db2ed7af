/*
 * An ability that gives the batter speed +1 and, once they are on base, lets them try to run on.
 * Using it adjusts speed and puts it in effect, and it stays armed until its card is put out or
 * play leaves the evaluate run rolls state. When play leaves that state with base 2 empty, it
 * takes effect and routes play into the consider running again custom state. Using it inside that
 * state sends play back to run rolls. The threat analysis gives one run roll during that state,
 * or, on contact or crush, speed +1 with two run rolls if base 1 is empty.
 */
using System.Collections.Generic;
using Handelabra.Bot9.Engine.Model;
using Handelabra.Bot9.Engine.Controller;

namespace Handelabra.Bot9.Engine.Controller
{
    public class GoodJumpAbilityController : CustomStateAbilityController
    {
        public GoodJumpAbilityController(GameController gameController, Ability ability, int definitionIndex)
            : base(gameController, ability, definitionIndex, true, StateType.ConsiderRunningAgain)
        {
        }

        #region AbilityController Methods

        public override bool CanBeActivatedNow(StateController currentStateController)
        {
            // This adds an extra window: the ability can be activated during the modify swing roll
            // state even when the base check would refuse.
            if (IsCurrentState(StateType.ModifySwingRoll))
            {
                return true;
            }
            return base.CanBeActivatedNow(currentStateController);
        }

        public override void UseAbility()
        {
            GameController.AdjustSpeed(ActiveBatterCardController, 1, this);
            SetToInEffect();
        }

        public override void UseAbilityDuringCustomState(bool fromSavedGame)
        {
            SetNextState(StateType.RunRolls);
        }

        public override void BeforeAction(GameAction action)
        {
            // An out on this card ends the ability immediately and skips the run check below.
            if (IsOut(action, o => o.OutCard == CardController.Card))
            {
                SetToNotInEffect();
                return;
            }

            // This fires only on the transition out of evaluating run rolls, so the extra run is
            // offered after the batter's first run has been resolved.
            if (IsComingFromState(action, StateType.EvaluateRunRolls) && IsBaseEmpty(2))
            {
                TakeEffect(false);
                SetNextState(StateType.ConsiderRunningAgain);
            }

        }

        public override string ToFriendlyString()
        {
            return "Speed +1. If batter reaches First, they may continue to Run to Second Base, if open.";
        }

        #endregion

        #region Threat Analysis Methods

        public override IEnumerable<AbilityOutcome> GetAbilityOutcomePossibilities(PitchType? initialPitchTypeValue, int? initialControlValue, int? initialSwingValue, int numberOfTimesUsed = 1, PitchResult? pitchResult = null)
        {
            List<AbilityOutcome> outcomes = new List<AbilityOutcome>();

            if (IsCurrentState(StateType.ConsiderRunningAgain))
            {
                AbilityOutcome advanceExtraBase = new AbilityOutcome(this, 1);
                advanceExtraBase.RunRolls = 1;
                outcomes.Add(advanceExtraBase);
            }
            else
            {
                // The method uses the pitch result the caller passes, if there is one, and
                // otherwise asks the controller to compute the current result.
                pitchResult = pitchResult ?? GameController.DeterminePitchResult();
                if (IsContactOrCrush(pitchResult))
                {
                    AbilityOutcome advance = new AbilityOutcome(this, 1);
                    if (IsBaseEmpty(1))
                    {
                        // With base 1 empty the outcome counts two run rolls; otherwise RunRolls
                        // is left as the outcome was created.
                        advance.RunRolls = 2;
                    }
                    advance.AdjustSpeed = 1;
                    outcomes.Add(advance);
                }
            }

            return outcomes;
        }

        #endregion
    }
}
