/*
 * Lets a player choose one die from a fixed set and reroll it through the GameController. The
 * choice lives in the base DieToReroll. It is preset when the set holds one die, set by GiveInfo
 * or CopyGivenInfo, or enumerated as one clone per die. Activation can depend on the natural value
 * of a condition die, and outcome prediction reports a free reroll when a swing condition is met.
 */
using Handelabra.Bot9.Engine.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Bot9.Engine.Controller
{
    // This is a generic ability that allows the player to choose a die (from a collection of dice) and reroll it.
    public class RerollDiceAbilityController : DiceRerollerAbilityController
    {
        public RerollDiceAbilityController(GameController gameController, Ability ability, int definitionIndex, 
            IEnumerable<IDie> diceThatCanBeRerolled, IDie ifDie, IEnumerable<int> ifNautralNumberRange, IEnumerable<PitchType> ifPitchTypes)
            : base(gameController, ability, definitionIndex, true, diceThatCanBeRerolled, ifDie, ifNautralNumberRange, ifPitchTypes)
        {
            DiceChoice = diceThatCanBeRerolled;

            // Convenience - if only one die can be chosen, choose it automatically
            if (DiceChoice.Count() == 1)
            {
                DieToReroll = DiceChoice.FirstOrDefault();
            }
        }
        public IEnumerable<IDie> DiceChoice { get; protected set; }
        /// <summary>
        /// SelectedDie is a read-only view of the base DieToReroll, and every read and write in
        /// this class goes through that field.
        /// </summary>
        public IDie SelectedDie { get { return DieToReroll; } }
        public override bool RequiresInfoFromView
        {
            get
            {
                return SelectedDie == null;
            }
        }
        public override string Description
        {
            get
            {
                if (DiceChoice.Count() == 1)
                {
                    return "Reroll the " + DiceChoice.First().DieType + " die";
                }
                else
                {
                    return "Reroll one of these dice [ " + DiceChoice.ToCommaList() + " ]";
                }
            }
        }
        /// <summary>
        /// The gate applies only when a numerical condition die and a range are both given. An
        /// unset condition die does not block activation here, and a set one blocks it only if its
        /// natural value is outside the range.
        /// </summary>
        public override bool CanBeActivatedNow(StateController currentStateController)
        {
            if (IfNaturalNumberRange != null && IfDie != null && IfDie.IsNumerical)
            {
                NumericalDie nd = (NumericalDie)this.IfDie;
                if (nd.IsSet)
                {
                    if (!IfNaturalNumberRange.Contains(nd.NaturalValue.Value))
                    {
                        return false;
                    }
                }
            }
            return base.CanBeActivatedNow(currentStateController);
        }
        public void GiveInfo(IDie die)
        {
            DieToReroll = die;
        }
        /// <summary>
        /// The reason given for the roll depends on which of the game's swing, control or pitch
        /// dice was picked. Any other die gets the plain Reroll reason.
        /// </summary>
        public override void UseAbility()
        {
            // Convenience - use automatically, even without user input.
            if (SelectedDie == null && DiceChoice.Count() > 0)
            {
                IDie defaultDie = DiceChoice.First();
                Log.Warning("RerollDiceAbility.UseAbility called without a SelectedDie. Using the first choice: " + defaultDie);
                GiveInfo(defaultDie);
            }

            if (SelectedDie != null)
            {
                RollDiceReason rollDiceType = RollDiceReason.Reroll;
                if (SelectedDie == GameController.Game.SwingDie)
                {
                    rollDiceType = RollDiceReason.RerollSwing;
                }
                else if (SelectedDie == GameController.Game.ControlDie)
                {
                    rollDiceType = RollDiceReason.RerollControl;
                }
                else if (SelectedDie == GameController.Game.PitchDie)
                {
                    rollDiceType = RollDiceReason.RerollPitch;
                }
                GameController.RollDice(new IDie[] { SelectedDie }, rollDiceType);
            }
            else
            {
                Log.Warning("RerollDiceAbility.UseAbility() was called, but no die was selected to reroll. Assign it with GiveInfo(die) before calling Proceed().");
            }
        }
        public override void Reset()
        {
            this.DieToReroll = null;
        }
        /// <summary>
        /// Returns null rather than false when the pitch die is not offered, so this ability gives
        /// no opinion either way. The requested pitch type is not checked.
        /// </summary>
        public override bool? AskIfPitchDieResultIsAttainable(PitchType pitchType)
        {// Is true if can choose pitchdie
            if (DiceChoice.Contains(PitchDie))
            {
                return true;
            }

            return null;
        }
        /// <summary>
        /// The limits and the natural flag are not checked. Offering the control die is enough to
        /// answer true.
        /// </summary>
        public override bool? AskIfControlDieResultIsAttainable(int min, int max, bool natural)
        {// Is true if can choose controldie
            if (DiceChoice.Contains(ControlDie))
            {
                return true;
            }

            return null;
        }

        /// <summary>
        /// The pitch type and numeric value are ignored. One preset clone is made for each die in
        /// the set, in order.
        /// </summary>
        public override IEnumerable<AbilityController> GenerateAllGiveInfoPossibilities(PitchType? pitchType, int? numericValue)
        {
            List<AbilityController> ret = new List<AbilityController>();
            foreach (IDie die in DiceChoice)
            {
                RerollDiceAbilityController generatedController = (RerollDiceAbilityController)this.Clone();
                generatedController.GiveInfo(die);
                ret.Add(generatedController);
            }
            return ret;
        }
        /// <summary>
        /// The clone is built through the constructor, so it only gets a preset die when the set
        /// holds exactly one. Any other choice is carried over by CopyGivenInfo.
        /// </summary>
        public override object Clone()
        {

            return new RerollDiceAbilityController(GameController, Ability, DefinitionIndex, DiceChoice, IfDie, IfNaturalNumberRange, IfPitchTypes)
            {
                CloneIndex = this.InstanceIndex,
            };
        }
        public override void CopyGivenInfo(AbilityController abilityController)
        {
            if (abilityController is RerollDiceAbilityController)
            {
                RerollDiceAbilityController rdac = abilityController as RerollDiceAbilityController;

                DieToReroll = rdac.SelectedDie;
            }
        }
        public override string ToString()
        {
            return string.Format("[RerollDiceAbilityController: DiceChoice=[{0}], SelectedDie={1} CloneIndex={2}]", DiceChoice.Select(d => d.DieType).ToCommaList(), SelectedDie, CloneIndex);
        }
        public override string ToFriendlyString()
        {
            if (SelectedDie != null)
            {
                return "Reroll " + SelectedDie.DieType;
            }
            else
            {
                return "Reroll Die";
            }
        }
        /// <summary>
        /// If the swing value is inside the range of a swing condition die, a single outcome marked
        /// MayAlwaysRerollDie is returned. Otherwise the base class makes the prediction.
        /// </summary>
        public override IEnumerable<AbilityOutcome> GetAbilityOutcomePossibilities(PitchType? initialPitchTypeValue, int? initialControlValue, int? initialSwingValue, int numberOfTimesUsed = 1, PitchResult? pitchResult = null)
        {
            if (initialSwingValue.HasValue
                && IfDie != null
                && IfDie.DieType == DieType.Swing
                && IfNaturalNumberRange != null
                && IfNaturalNumberRange.Contains(initialSwingValue.Value))
            {
                List<AbilityOutcome> ret = new List<AbilityOutcome>();
                AbilityOutcome ao = new AbilityOutcome(this, 1);
                ao.MayAlwaysRerollDie = true;
                ret.Add(ao);
                return ret;
            }
            return base.GetAbilityOutcomePossibilities(initialPitchTypeValue, initialControlValue, initialSwingValue, numberOfTimesUsed, pitchResult);
        }
    }
}
