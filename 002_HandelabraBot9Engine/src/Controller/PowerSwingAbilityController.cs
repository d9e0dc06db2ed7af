/*
 * A trait that adds one to the swing die. It activates itself after a swing roll or swing reroll
 * during the modify swing roll state, or after any crush roll. It is used automatically unless
 * another current activation on the same card also modifies the swing die. It reports that it
 * modifies only swing dice, and its threat analysis gives one outcome with the swing raised by
 * one.
 */
using System.Collections.Generic;
using System.Linq;
using Handelabra.Bot9.Engine.Model;
using Handelabra.Bot9.Engine.Controller;

namespace Handelabra.Bot9.Engine.Controller
{
    public class PowerSwingAbilityController : AbilityController
    {
        public PowerSwingAbilityController(GameController gameController, Ability ability, int definitionIndex)
            : base(gameController, ability, definitionIndex, false)
        {
        }

        public override bool ActivateTraitEvenWhenNotOptional
        {
            get 
            {
                return true;
            }
        }

        public override bool AutoUseWhenActivated
        {
            get
            {
                // Its own activation is excluded from the search, so this ability never blocks its
                // own automatic use.
                return !GameController.CurrentAbilityActivations.Any(a => a.AbilityController != this 
                    && a.AbilityController.CardController == this.CardController && a.AbilityController.DoesModifyDie(SwingDie, false));
            }
        }
 
        public override bool DoesModifyDie(IDie die, bool requirePredictableValue)
        {
            if (die.DieType == DieType.Swing)
            {
                return true;
            }

            return false;
        }

        public override void AfterAction(GameAction action)
        {
            if (action is RollDiceAction)
            {
                RollDiceAction rollDiceAction = action as RollDiceAction;
                // The state check covers only swing rolls and rerolls; a crush roll activates the
                // trait in any state, because the || sits outside the parentheses.
                if ((GameController.CurrentStateController is ModifySwingRollStateController && 
                    (rollDiceAction.RollDiceReason == RollDiceReason.SwingRoll || rollDiceAction.RollDiceReason == RollDiceReason.RerollSwing)) 
                    || rollDiceAction.RollDiceReason == RollDiceReason.CrushRoll)
                {
                    GameController.ActivateAbility(this, false, this);
                }
            }
        }

        public override void UseAbility()
        {
            GameController.AdjustDieValue(GameController.Game.SwingDie, 1, this);
        }

        public override IEnumerable<AbilityOutcome> GetAbilityOutcomePossibilities(PitchType? initialPitchTypeValue, int? initialControlValue, int? initialSwingValue, int numberOfTimesUsed = 1, PitchResult? pitchResult = null)
        {
            if (initialSwingValue.HasValue)
            {
                // For example, an initial swing of 4 produces an outcome built with 5 as the new
                // value and 4 as the initial one.
                AbilityOutcome outcome = new AbilityOutcome(this, initialSwingValue.Value + 1, initialSwingValue.Value, 1);

                return new AbilityOutcome[] { outcome };
            }

            return null;
        }
    }
}
