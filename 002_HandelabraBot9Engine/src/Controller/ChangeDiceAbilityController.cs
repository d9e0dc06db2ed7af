using Handelabra.Bot9.Engine.Model;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Bot9.Engine.Controller
{
    /// <summary>
    /// An ability that takes a PD Value and sets the dice to the given PD Value.
    /// </summary>
    public class ChangeDiceAbilityController : DiceModifierAbilityController
    {
        /// <summary>
        /// Creates a new dice modifier ability controller for a new dice modifier ability.
        /// </summary>
        /// <param name="gameController">The game controller.</param>
        /// <param name="ability">The ability model.</param>
        /// <param name="definitionIndex">The ability definition index.</param>
        /// <param name="fromPitchDicePairs">A list of pitch dice results that if present will allow this ability to be used.</param>
        /// <param name="toPitchDicePair">The pitch dice results that the dice will be set to.</param>
        public ChangeDiceAbilityController(GameController gameController, Ability ability, int definitionIndex, IEnumerable<PitchDicePair> fromPitchDicePairs, PitchDicePair toPitchDicePair)
            : base(gameController, ability, definitionIndex, true, new IDie[] { gameController.PitchDie, gameController.ControlDie })
        {
            this.FromPitchDicePairs = fromPitchDicePairs;
            this.ToPitchDicePair = toPitchDicePair;
        }

        /// <summary>
        /// The set of PD Values that will let this ability become usable.
        /// </summary>
        public IEnumerable<PitchDicePair> FromPitchDicePairs
        {
            get;
            private set;
        }

        /// <summary>
        /// The PD Value that this ability will set the pitch dice to if used.
        /// </summary>
        public PitchDicePair ToPitchDicePair
        {
            get;
            private set;
        }

        public override bool CanBeUsedNow()
        {
            // Usable only while the pitch and control dice already show one of the from-pairs
            // exactly, including its natural-control requirement.
            return this.FromPitchDicePairs.Any(pd => this.ArePitchDiceSetToValues(pd.PitchType, pd.Control, pd.NaturalControl));
        }

        public override void UseAbility()
        {
            // Usability is checked again here, so a call made when no from-pair matches does
            // nothing.
            if (CanBeUsedNow())
            {
                GameController.SetPitcherDiceValues(ToPitchDicePair.PitchType, ToPitchDicePair.Control, ToPitchDicePair.NaturalControl, SetDieReason.PitchSet, false, this);
            }
        }

        public override string ToFriendlyString()
        {
            return FromPitchDicePairs.ToCommaList(false, false) + " become " + ToPitchDicePair + ".";
        }

        /// <summary>
        /// A pitch counts as possible when the dice match a from-pair now, or when another ability
        /// could still bring them to one.
        /// </summary>
        public override bool IsAbilityPossibleToUseThisPitch()
        {
            bool pitchValid = false;
            bool controlValid = false;

            if (PitchDie.IsSet)
            {
                PitchType pitchResult = PitchDie.CurrentValue.Value;
                pitchValid = DoesPitchDieMatchFromPairs(pitchResult);
            }
            if (ControlDie.IsSet)
            {
                int controlResult = ControlDie.CurrentValue.Value;
                // The control die counts as natural only while its current value equals the rolled
                // natural value, so any adjustment clears this.
                bool isNatural = controlResult == ControlDie.NaturalValue.Value;
                controlValid = DoesControlDieMatchFromPairs(controlResult, isNatural);
            }

            bool possible = pitchValid && controlValid;

            // Only the half that failed the direct match is checked against what other abilities
            // could attain.
            if (!possible)
            {
                // they probably rolled the wrong pitch type, could be controlling the pitcher
                if (!pitchValid)
                {
                    pitchValid = GameController.AskIfPitchDieResultsAreAttainable(FromPitchDicePairs.Select(pd => pd.PitchType), this);
                }
                if (!controlValid)
                {
                    // see if control can be set to the FROM
                    foreach (PitchDicePair pd in FromPitchDicePairs)
                    {
                        // The pair's control value is passed as both bounds, so only that exact
                        // control value is asked about.
                        if (GameController.AskIfControlDieResultIsAttainable(pd.Control, pd.Control, pd.NaturalControl, this))
                        {
                            controlValid = true;
                            break;
                        }
                    }
                }
                possible = pitchValid && controlValid;
            }


            return possible;
        }

        public override IEnumerable<AbilityOutcome> GetAbilityOutcomePossibilities(PitchType? initialPitchTypeValue, int? initialControlValue, int? initialSwingValue, int numberOfTimesUsed = 1, PitchResult? pitchResult = null)
        {
            // An outcome is offered only when every modifiable die is the pitch or the control
            // die; otherwise null is returned.
            if (DiceThatCanBeModified.All(d => d.DieType == DieType.Pitch || d.DieType == DieType.Control))
            {
                return new AbilityOutcome[] { new AbilityOutcome(this, this.ToPitchDicePair, 1f) };
            }
            return null;
        }

        private bool DoesPitchDieMatchFromPairs(PitchType pitchType)
        {
            return this.FromPitchDicePairs.Any(pd => pitchType == pd.PitchType);
        }

        private bool DoesControlDieMatchFromPairs(int control, bool isNatural)
        {
            // A pair that needs a natural control matches only a natural die. A pair without that
            // requirement matches whether the die is natural or adjusted.
            return this.FromPitchDicePairs.Any(pd => control == pd.Control && (!pd.NaturalControl || isNatural));
        }
    }
}
