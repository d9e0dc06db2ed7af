/*
 * Ability that, before the swing die is rolled, lets the batter set it to one of the allowed
 * values (1 or 4) instead of rolling. The view supplies the choice through GiveInfo, and
 * RequiresInfoFromView stays true until it does. UseAbility clears all activations, moves the game
 * to the ThrowPitch state, and sets the swing die including its natural value. For planning,
 * GenerateAllGiveInfoPossibilities makes one clone per choice with that value given, and
 * GetAbilityOutcomePossibilities reports the fixed swing value, which blocks further swing
 * modification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class GoodEyeAbilityController : DiceModifierAbilityController
    {
        public NumericalDie DieToSet;
        public IEnumerable<int> NumberChoices;
        public int? SelectedDieValue;

        public GoodEyeAbilityController(GameController gameController, Ability ability, int definitionIndex)
            : base(gameController, ability, definitionIndex, true, null)
        {
            this.DieToSet = this.GameController.Game.SwingDie;
            this.DiceThatCanBeModified = new List<IDie>
            {
                DieToSet
            };

            // These are the only values GiveInfo accepts without a warning; the first, 1, is also
            // the fallback used in UseAbility.
            this.NumberChoices = new List<int>() { 1, 4 };
        }

        public override bool RequiresInfoFromView
        {
            get
            {
                return !SelectedDieValue.HasValue;
            }
        }

        public override bool CanBeActivatedNow(StateController currentStateController)
        {
            // Usable only in BatterRolls and only before the swing die has been rolled for this
            // pitch.
            if (currentStateController.StateType == StateType.BatterRolls && !HasSwingDieBeenRolledThisPitch())
            {
                return true;
            }
            return false;
        }

        public void GiveInfo(int selectedValue)
        {
            // The value is stored even when it is not one of the choices; the mismatch only logs a
            // warning.
            this.SelectedDieValue = selectedValue;
            if (!NumberChoices.Contains(SelectedDieValue.Value))
                Log.Warning("GoodEyeAbilityController: View provided selected value " + SelectedDieValue.Value + ", which is not one of the choices: " + NumberChoices.ToCommaList());
        }

        public override void UseAbility()
        {
            // Without a selection the first choice is used. For example, with choices {1, 4} the
            // swing die is set to 1.
            if (!SelectedDieValue.HasValue && NumberChoices.Count() > 0)
            {
                int firstValue = NumberChoices.First();
                Log.Warning("GoodEyeAbility.UseAbility called without a selected value. Using the first choice: " + firstValue);
                GiveInfo(firstValue);
            }

            if (SelectedDieValue.HasValue)
            {
                //deactivate all current activations
                GameController.DeactivateAll(null);
                //and set the next state to be ThrowPitch
                SetNextState(StateType.ThrowPitch);
                //set the swing die to 1 or 4 (whichever was selected)
                GameController.SetDieValue(DieToSet, SelectedDieValue, null, true, SetDieReason.SwingSet, true, this);
            }
            else
            {
                Log.Debug("GoodEyeAbilityController.UseAbility() was used, but the view did not provide a SelectedDieValue (1 or 4).");
            }
        }

        public override void Reset()
        {
            SelectedDieValue = null;
        }

        public override IEnumerable<AbilityController> GenerateAllGiveInfoPossibilities(PitchType? pitchType, int? swingValue)
        {
            List<AbilityController> abilities = new List<AbilityController>();
            foreach (var number in NumberChoices)
            {
                // Clone copies the game controller, ability and definition index but not
                // SelectedDieValue, so each copy starts with no selection before GiveInfo sets
                // one.
                GoodEyeAbilityController goodEyeAbility = (GoodEyeAbilityController)this.Clone();
                goodEyeAbility.GiveInfo(number);
                abilities.Add(goodEyeAbility);
            }
            return abilities;
        }

        public override object Clone()
        {
            return new GoodEyeAbilityController(this.GameController, Ability, DefinitionIndex) { CloneIndex = this.InstanceIndex };
        }

        public override void CopyGivenInfo(AbilityController abilityController)
        {
            // A controller of any other type is ignored, and the current selection is left
            // unchanged.
            if (abilityController is GoodEyeAbilityController)
                this.SelectedDieValue = (abilityController as GoodEyeAbilityController).SelectedDieValue;
        }

        public override IEnumerable<AbilityOutcome> GetAbilityOutcomePossibilities(PitchType? initialPitchTypeValue, int? initialControlValue, int? initialSwingValue, int numberOfTimesUsed = 1, PitchResult? pitchResult = null)
        {
            List<AbilityOutcome> abilityResults = new List<AbilityOutcome>();

            if (DieToSet.DieType == DieType.Swing && SelectedDieValue.HasValue)
            {
                // The selected value is passed for both numbers, and the swing die is marked as no
                // longer modifiable.
                abilityResults.Add(new AbilityOutcome(this, SelectedDieValue.Value, SelectedDieValue.Value)
                {
                    PreventsDiceValueModification = new List<IDie> { SwingDie }
                });
            }
            return abilityResults;
        }
    }
}
