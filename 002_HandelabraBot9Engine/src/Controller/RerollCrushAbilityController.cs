/*
 * Lets the Batter reroll the Swing Die once per pitch during a crush roll. BeforeAction diverts
 * play into the RerollCrushRoll custom state just before EvaluateCrushRoll. There
 * UseAbilityDuringCustomState rerolls the Swing Die. The state controller then returns play to
 * EvaluateCrushRoll.
 */
using Handelabra.Bot9.Engine.Model;
using System.Collections.Generic;

namespace Handelabra.Bot9.Engine.Controller
{
    /// <summary>
    /// An Ability that lets a Batter reroll a Crush Roll.
    /// </summary>
    public class RerollCrushAbilityController : CustomStateAbilityController
    {
        /// <summary>
        /// Creates a new reroll crush ability controller.
        /// </summary>
        /// <param name="gameController">The game controller.</param>
        /// <param name="ability">The ability model.</param>
        /// <param name="definitionIndex">The ability definition index.</param>
        public RerollCrushAbilityController(GameController gameController, Ability ability, int definitionIndex)
            : base(gameController, ability, definitionIndex, true, StateType.RerollCrushRoll)
        {
        }

        /// <summary>
        /// Caps use at one per pitch, so a crush roll can be rerolled at most once per pitch.
        /// </summary>
        public override int? NumberOfUsesPerPitch
        {
            get
            {
                return 1;
            }
        }

        public override void BeforeAction(GameAction action)
        {
            // The detour into RerollCrushRoll happens when play is heading to EvaluateCrushRoll
            // and the ability is waiting for its custom state.
            ChangeNextStateIfInWaitingForCustomState(action, StateType.EvaluateCrushRoll, StateType.RerollCrushRoll, false);
        }

        public override void UseAbilityDuringCustomState(bool fromSavedGame)
        {
            // The reroll uses the game's Swing Die directly, with the RerollCrush reason.
            GameController.RollDie(GameController.Game.SwingDie, RollDiceReason.RerollCrush);
        }

        public override IEnumerable<AbilityOutcome> GetAbilityOutcomePossibilities(
            PitchType? initialPitchTypeValue,
            int? initialControlValue,
            int? initialSwingValue,
            int numberOfTimesUsed = 1,
            PitchResult? pitchResult = null)
        {
            List<AbilityOutcome> outcomes = new List<AbilityOutcome>();

            // One outcome with a probability of 1 is returned whatever dice values are passed in,
            // since the reroll is always available as a choice.
            AbilityOutcome crushOutcome = new AbilityOutcome(this, 1f);
            crushOutcome.RerollCrush = true;
            outcomes.Add(crushOutcome);

            return outcomes;
        }
    }
}
