/*
 * Lets the Batter commit to taking a pitch before the Pitcher rolls. BeforeAction inserts the
 * TakePitch state ahead of PitcherRolls. Using the ability there marks it as in effect. When play
 * later heads to BatterRolls, it jumps to ThrowPitch and resets the Swing Die, so the batter never
 * swings. Outcome prediction either estimates ball or strike odds or reads a known Pitch Die
 * value.
 */
using System;
using System.Collections.Generic;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    /// <summary>
    /// An Ability that lets the Batter take a pitch before the Pitcher rolls.
    /// </summary>
    public class TakePitchAbilityController : CustomStateAbilityController
    {
        public TakePitchAbilityController(GameController gameController, Ability ability, int definitionIndex)
            : base(gameController, ability, definitionIndex, true, StateType.TakePitch)
        {
        }

        public override void BeforeAction(GameAction action)
        {
            // Play is diverted into TakePitch only when it is about to reach PitcherRolls and the
            // ability is waiting for its custom state.
            ChangeNextStateIfInWaitingForCustomState(action, StateType.PitcherRolls, StateType.TakePitch, false);
            // The in-effect check keeps a batter who declined the take on the normal BatterRolls
            // path.
            if (IsGoingToState(action, StateType.BatterRolls) && IsInEffectByController)
            {
                TakeEffect(false);
                SetNextState(StateType.ThrowPitch);
                GameController.ResetSwingDie();
            }
        }

        public override void UseAbilityDuringCustomState(bool fromSavedGame)
        {
            // The ability only becomes in effect once the batter chooses it in the custom state;
            // that flag is what BeforeAction checks.
            SetToInEffect();
        }

        public override IEnumerable<AbilityOutcome> GetAbilityOutcomePossibilities(
            PitchType? initialPitchTypeValue,
            int? initialControlValue,
            int? initialSwingValue,
            int numberOfTimesUsed = 1,
            PitchResult? pitchResult = null)
        {
            List<AbilityOutcome> outcomes = new List<AbilityOutcome>();
            // When all four inputs are unknown, the odds come from the pitcher's reroll count.
            if (initialPitchTypeValue == null && initialControlValue == null && initialSwingValue == null && pitchResult == null)
            {
                // we know nothing about what it does, but it may be used
                int odds = GameController.GetMaximumDieRerollsPossibleForPlayer(ActivePitcherCardController, PitchDie) + 1;
                // Example: with 0 rerolls, odds is 1, giving 2 and 1/2 strikes. With 1 reroll,
                // odds is 2, giving 4 and 3/4 strikes and 1/4 balls.
                double baseNum = Math.Pow(2, odds);
                double percentPossibleStrikes = ((baseNum) - 1) / (baseNum);
                double percentPossibleBalls = 1 - percentPossibleStrikes;
                outcomes.Add(new AbilityOutcome(this, PitchResult.Ball, (float)percentPossibleBalls));
                outcomes.Add(new AbilityOutcome(this, PitchResult.Strike, (float)percentPossibleStrikes));
            }
            else if (initialPitchTypeValue != null && IsInEffectByController)
            {
                // A Corner counts as a Strike here. Any other pitch type adds no outcome, so the
                // returned list is empty.
                if (initialPitchTypeValue.Value == PitchType.Ball)
                {
                    outcomes.Add(new AbilityOutcome(this, PitchResult.Ball, 1f));
                }
                else if (initialPitchTypeValue.Value == PitchType.Strike || initialPitchTypeValue.Value == PitchType.Corner)
                {
                    outcomes.Add(new AbilityOutcome(this, PitchResult.Strike, 1f));
                }
            }

            return outcomes;
        }
    }
}
