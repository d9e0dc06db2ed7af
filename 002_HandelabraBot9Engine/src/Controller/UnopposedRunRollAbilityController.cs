/*
 * An ability that gives the batter's player an unopposed run roll after contact or crush. While in
 * effect, it redirects a pending move into run rolls to its own custom state. There the player's
 * numerical die is rolled and compared with the minimum winning run roll. A win awards the run to
 * this team, advances runners one base with the batter running, and goes to pitcher relief; a loss
 * or a missing die value falls back to normal run rolls. A stored property records that the die
 * was rolled, so a restored save does not roll again, and the property is cleared when play leaves
 * the state. The companion state controller resets the die on entry.
 */
using System.Collections.Generic;
using Handelabra.Bot9.Engine.Model;
using Handelabra.Bot9.Engine.Controller;

namespace Handelabra.Bot9.Engine.Controller
{
    public class UnopposedRunRollAbilityController : CustomStateAbilityController
    {
        /// <summary>
        /// This is the property key that marks the die as rolled within the current custom state.
        /// EvaluateResults sets it, and BeforeAction clears it when play leaves the state.
        /// </summary>
        const string HasDieBeenRolled = "HasDieBeenRolled";
        public UnopposedRunRollAbilityController(GameController gameController, Ability ability, int definitionIndex)
            : base(gameController, ability, definitionIndex, true, StateType.UnopposedRunRoll)
        {
        }

        /// <summary>
        /// The ability is used automatically only while play is in its own custom state.
        /// </summary>
        public override bool AutoUseWhenActivated
        {
            get
            {
                return IsCurrentState(CustomState);
            }
        }

        #region AbilityController Methods

        public override bool CanBeActivatedNow(StateController currentStateController)
        {
            // A copy defined as a trait can never be activated; the other ability types defer to
            // the base check.
            if (AbilityType == AbilityType.Trait)
            {
                return false;
            }
            
            return base.CanBeActivatedNow(currentStateController);
        }

        public override bool CanBeUsedNow()
        {
            return IsPitchResultContactOrCrush();
        }

        
        public override void BeforeAction(GameAction action)
        {
            if (IsGoingToRunRolls(action, true))
            {
                ChangeNextStateIfInWaitingForCustomState
                    (action, StateType.RunRolls, StateType.UnopposedRunRoll, false);
            }

            // Clearing the flag on the way out means the next visit to the state rolls fresh
            // instead of reusing the old value.
            if (IsComingFromState(action, StateType.UnopposedRunRoll) && GetPropertyBool(HasDieBeenRolled, false))
            {
                ClearProperty(HasDieBeenRolled);
            }
        }

        public override void UseAbility()
        {
            SetToInEffect();
        }

        public override void UseAbilityDuringCustomState(bool fromSavedGame)
        {
            // On a fresh entry the die is always rolled. From a saved game, it is rolled only if
            // no roll was recorded and a player card exists; otherwise the stored die value is
            // evaluated directly.
            if (!fromSavedGame || (!GetPropertyBool(HasDieBeenRolled, false) && PlayerCardController != null))
            {
                GameController.ActivateDice(new IDie[] { PlayerCardController.NumericalDie }, RollDiceReason.UnopposedRunRoll, PlayerCardController, EvaluateResults, false, this);
             }
            else
            {
                EvaluateResults(null);
            }
        }

        private void EvaluateResults(RollDiceActivation activation)
        {
            // The flag is set before the die is checked, so even a failed evaluation counts as
            // rolled when a save is restored.
            SetProperty(HasDieBeenRolled, true);
            if (PlayerCardController != null)
            {
                NumericalDie numericalDie = PlayerCardController.NumericalDie;

                if (numericalDie != null && numericalDie != null && numericalDie.CurrentValue.HasValue)
                {
                    int value = numericalDie.CurrentValue.Value;
                    int minimumWinningRunRoll = PlayerCardController.GetMinimumWinningRunRoll();
                    // For example, with a minimum winning roll of 4, a roll of 5 wins the run, and
                    // a roll of 3 falls back to regular run rolls.
                    if (value >= minimumWinningRunRoll)
                    {
                        GameController.SetRunWinningTeam(Team, this);
                        GameController.AdvanceRunners(AdvanceRunnersReason.UnopposedRunRoll, 1, isBatterRunning: true);
                        SetNextState(StateType.PitcherRelief);
                    }
                    else
                    {
                        SetNextState(StateType.RunRolls);
                    }
                }
                else
                {
                    if (numericalDie == null)
                    { 
                        Log.Debug(string.Format("\tUnopposedRunRollStateController: The rolled die is null.")); 
                    }
                    else if (!numericalDie.CurrentValue.HasValue)
                    { 
                        Log.Debug(string.Format("\tUnopposedRunRollStateController: The numerical die does not have a current value.")); 
                    }

                    SetNextState(StateType.RunRolls);
                }
            }
        }

        public override string ToFriendlyString()
        {
            return CardController.Card.Title + " takes an unopposed run roll.";
        }

        #endregion

        #region Threat Analysis Methods

        public override IEnumerable<AbilityOutcome> GetAbilityOutcomePossibilities(PitchType? initialPitchTypeValue, int? initialControlValue, int? initialSwingValue, int numberOfTimesUsed = 1, PitchResult? pitchResult = null)
        {
            if (IsContact(pitchResult))
            {
                // Contact yields two outcomes: the unopposed roll itself, whose result is not
                // known in advance, and the fallback run roll if that roll fails.
                AbilityOutcome indeterminate = new AbilityOutcome(this, 1);
                indeterminate.UnopposedRunRolls = 1;

                AbilityOutcome failure = new AbilityOutcome(this, 1);
                failure.RunRolls = 1;

                return new AbilityOutcome[] { indeterminate, failure };
            }

            return null;
        }

        #endregion
    }

    #region Controller

    /// <summary>
    /// The custom state entered by the ability above. It takes the player card from its source
    /// ability, so it needs a source that has a player card, and it resets that player's numerical
    /// die each time the state is entered.
    /// </summary>
    public class UnopposedRunRollStateController : CustomStateController
    {
        public PlayerCardController PlayerCardController { get; private set; }

        public UnopposedRunRollStateController(GameController gameController, State state, AbilityController abilitySource)
            : base(gameController, state, StateType.UnopposedRunRoll, abilitySource)
        {
            PlayerCardController = abilitySource.PlayerCardController;
        }

        #region StateController Methods

        public override void EnterState()
        {
            PlayerCardController.NumericalDie.Reset();
        }

        #endregion

        #region BaseStateController Methods

        public override StateType? GetNextState()
        {
            // This is the default next state; on a winning roll, EvaluateResults sets pitcher
            // relief instead.
            return StateType.RunRolls;
        }
        #endregion
    }
    #endregion
}
