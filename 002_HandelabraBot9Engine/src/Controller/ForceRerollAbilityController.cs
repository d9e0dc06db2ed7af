using Handelabra.Bot9.Engine.Model;
using System.Collections.Generic;

namespace Handelabra.Bot9.Engine.Controller
{
    /// <summary>
    /// An Ability that causes a die to be re-rolled under certain conditions.
    /// </summary>
    public class ForceRerollAbilityController : CustomStateAbilityController
    {
        /// <summary>
        /// Creates a new force reroll ability controller.
        /// </summary>
        /// <param name="gameController">The game controller.</param>
        /// <param name="ability">The ability model.</param>
        /// <param name="definitionIndex">The ability definition index.</param>
        /// <param name="dieToReroll">The die to reroll if the conditions are met.</param>
        /// <param name="ifDie">The die to check conditions against.</param>
        /// <param name="ifNaturalValues">The range the die must fall in to trigger the reroll.</param>
        /// <param name="ifPitchTypes">The types the pitch type die must be for the reroll to trigger.</param>
        public ForceRerollAbilityController(GameController gameController, Ability ability, int definitionIndex, IDie dieToReroll, IDie ifDie, IEnumerable<int> ifNaturalValues, IEnumerable<PitchType> ifPitchTypes)
            : base(gameController, ability, definitionIndex, false, StateType.ForceRerollSwing)
        {
            IfDie = ifDie;
            IfNaturalNumberRange = ifNaturalValues;
            IfPitchTypes = ifPitchTypes;
            DieToReroll = dieToReroll;
        }

        /// <summary>
        /// The die that will be re-rolled.
        /// </summary>
        public IDie DieToReroll
        {
            get;
            private set;
        }

        public override void UseAbility()
        {
            SetToInEffect();
        }

        public override bool CanBeUsedNow()
        {
            // Usable only while the pitch die shows one of the configured pitch types.
            return IsPitchDieSetToAnyOfTheseValues(IfPitchTypes);
        }

        public override void UseAbilityDuringCustomState(bool fromSavedGame)
        {
            CheckForForcedReroll();
        }

        public override void BeforeAction(GameAction action)
        {
            // The move into ThrowPitch is diverted to the ForceRerollSwing state while the ability
            // waits for it.
            ChangeNextStateIfInWaitingForCustomState(action, StateType.ThrowPitch, StateType.ForceRerollSwing, true);
        }

        public override void AfterAction(GameAction action)
        {
            // Only rerolls of the swing die caused by this ability are checked again, so the
            // forced reroll repeats until the die leaves the range.
            if (IsCurrentState(StateType.ForceRerollSwing) && IsRerollingDie(SwingDie, action) && action.AbilitySource == this)
            {
                CheckForForcedReroll();
            }
            // Leaving the custom state ends the effect.
            if (IsComingFromState(action, CustomState))
            {
                SetToNotInEffect();
            }
        }

        private void CheckForForcedReroll()
        {
            // The trigger needs both a matching pitch type and the IfDie value inside the range;
            // the final argument of the range check is true.
            if (IsPitchDieSetToAnyOfTheseValues(IfPitchTypes) && IsDieWithinRange(IfDie, IfNaturalNumberRange, true))
            {
                TakeEffect(true);
                RollDiceReason reason = RollDiceReason.Reroll;
                PlayerCardController playerCardController = null;
                if (DieToReroll.DieType == DieType.Swing)
                {
                    reason = RollDiceReason.RerollSwing;
                    playerCardController = ActiveBatterCardController;
                }
                else if (DieToReroll.DieType == DieType.Control)
                {
                    reason = RollDiceReason.RerollControl;
                    playerCardController = ActivePitcherCardController;
                }
                else if (DieToReroll.DieType == DieType.Pitch)
                {
                    reason = RollDiceReason.RerollPitch;
                    playerCardController = ActivePitcherCardController;
                }
                // A die that is not swing, control or pitch has no owner, so nothing is rolled,
                // though the effect was already announced.
                if (playerCardController != null)
                {
                    this.GameController.ActivateDice(new IDie[] { DieToReroll }, reason, playerCardController, null, true, this);
                }
            }
        }

        public override IEnumerable<AbilityOutcome> GetAbilityOutcomePossibilities(PitchType? initialPitchTypeValue, int? initialControlValue, int? initialSwingValue, int numberOfTimesUsed = 1, PitchResult? pitchResult = null)
        {
            List<AbilityOutcome> outcomes = new List<AbilityOutcome>();
            // The prediction is fixed at Strike with swing 5 or 6, matching the friendly text,
            // whatever IfPitchTypes holds.
            if (initialPitchTypeValue != null && initialPitchTypeValue.Value == PitchType.Strike)
            {
                AbilityOutcome outcome = new AbilityOutcome(this, 1f);
                outcome.ForceRerollSwingDieIfValues = new int[] { 5, 6 };
                outcomes.Add(outcome);
            }
            return outcomes;
        }

        public override string ToFriendlyString()
        {
            return "If the Batter rolls [5] or [6] vs a (S), they must reroll.";
        }
    }
}
