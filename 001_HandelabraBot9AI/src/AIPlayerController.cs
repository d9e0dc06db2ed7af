// AIPlayerController.cs
namespace Handelabra.Bot9.AI
{
    using Handelabra.Bot9.Engine.Controller;
    using Handelabra.Bot9.Engine.Model;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The AIPlayerController class.
    /// </summary>
    public abstract class AIPlayerController
    {
        /// <summary>
        /// AI use activation event.
        /// </summary>
        /// <param name="player">The player.</param>
        /// <param name="activation">The activation.</param>
        public delegate void AIUseActivationEvent(AIPlayerController player, Activation activation);

        /// <summary>
        /// Event called when a decision is made.
        /// </summary>
        public AIPlayerController.AIUseActivationEvent OnUseActivation;

        /// <summary>
        /// The activations currently available to this player.
        /// </summary>
        private List<Activation> _currentActivations = new List<Activation>();

        /// <summary>
        /// The activations this player has chosen to use.
        /// </summary>
        private List<Activation> _usingActivation = new List<Activation>();

        /// <summary>
        /// Initializes a new instance of the AIPlayerController class.
        /// </summary>
        /// <param name="gameController">The game controller.</param>
        /// <param name="teamType">The team type.</param>
        /// <param name="randomSeed">The random seed.</param>
        public AIPlayerController(GameController gameController, TeamType teamType, int? randomSeed = null)
        {
            GameController = gameController;

            // Any TeamType other than home or away leaves Team null, and Team is used in role
            // checks and ability filters.
            if (teamType == Handelabra.Bot9.Engine.Model.TeamType.Home)
            {
                Team = GameController.Game.HomeTeam;
            }
            else if (teamType == Handelabra.Bot9.Engine.Model.TeamType.Away)
            {
                Team = GameController.Game.AwayTeam;
            }

            // A fixed seed makes handedness, fatigue and relief tie-breaks repeatable. Roster
            // selection still uses unseeded Random instances.
            if (randomSeed.HasValue)
            {
                Random = new Random(randomSeed.Value);
            }
            else
            {
                Random = new Random();
            }

            Initialize(false);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AIPlayerController" /> class.
        /// </summary>
        /// <param name="teamType">Type of the team.</param>
        /// <param name="initialTeamRole">Initial role of the team.</param>
        /// <param name="randomSeed">The random seed.</param>
        public AIPlayerController(
            TeamType teamType,
            TeamRole initialTeamRole,
            IEnumerable<string> selectablePitcherIdentifiers,
            IEnumerable<string> selectableBatterIdentifiers,
            IEnumerable<string> selectableSupportIdentifiers,
            int? randomSeed = null)
        {
            // The roster is chosen before Random and GameController are set, so overrides of these
            // choosers must not depend on either. The GameController property stays null for this
            // constructor until SetGameController is called.
            IEnumerable<string> pitcherIdentifierChoices = this.ChoosePitcherIdentifiers(selectablePitcherIdentifiers);
            IEnumerable<string> batterIdentifierChoices = this.ChooseBatterIdentifiers(selectableBatterIdentifiers);
            string supportIdentifierChoice = this.ChooseSupportIdentifier(selectableSupportIdentifiers);

            // The Team is built with no game, so it is not tied to any GameController at
            // construction.
            Team = new Team(null, teamType, initialTeamRole, pitcherIdentifierChoices, batterIdentifierChoices, PlayerType, supportIdentifierChoice);

            if (randomSeed.HasValue)
            {
                Random = new Random(randomSeed.Value);
            }
            else
            {
                Random = new Random();
            }

            Initialize(false);
        }

        /// <summary>
        /// Gets the reaction time used when running rolls.
        /// </summary>
        /// <value>
        /// The reaction time.
        /// </value>
        public abstract float RunRollsReactionTime
        {
            get;
        }

        /// <summary>
        /// Gets the type of this player.
        /// </summary>
        /// <value>
        /// The player type.
        /// </value>
        public abstract PlayerType PlayerType
        {
            get;
        }

        /// <summary>
        /// Gets the game controller.
        /// </summary>
        /// <value>
        /// The game controller.
        /// </value>
        public GameController GameController
        {
            get; private set;
        }

        /// <summary>
        /// Gets the list of activations the player can use.
        /// </summary>
        /// <value>
        /// The list of available activations.
        /// </value>
        public IEnumerable<Activation> AvailableActivations
        {
            get
            {
                return _currentActivations;
            }
        }

        /// <summary>
        /// Abstract method called when the current AI game controller needs to make its next decision.
        /// </summary>
        protected abstract void MakeDecision();

        /// <summary>
        /// Gets or sets the random.
        /// </summary>
        /// <value>
        /// The random.
        /// </value>
        protected Random Random
        {
            get; set;
        }

        /// <summary>
        /// Gets the active pitcher card controller.
        /// </summary>
        /// <value>
        /// The active pitcher card controller.
        /// </value>
        public PitcherCardController ActivePitcherCardController
        {
            get
            {
                return GameController.ActivePitcherCardController;
            }
        }

        /// <summary>
        /// Gets the active batter card controller.
        /// </summary>
        /// <value>
        /// The active batter card controller.
        /// </value>
        public BatterCardController ActiveBatterCardController
        {
            get
            {
                return GameController.ActiveBatterCardController;
            }
        }

        /// <summary>
        /// Gets the control die.
        /// </summary>
        /// <value>
        /// The control die.
        /// </value>
        public NumericalDie ControlDie
        {
            get
            {
                return this.GameController.Game.ControlDie;
            }
        }

        /// <summary>
        /// Gets the swing die.
        /// </summary>
        /// <value>
        /// The swing die.
        /// </value>
        public NumericalDie SwingDie
        {
            get
            {
                return this.GameController.Game.SwingDie;
            }
        }

        /// <summary>
        /// Gets the pitch die.
        /// </summary>
        /// <value>
        /// The pitch die.
        /// </value>
        public Die<PitchType?> PitchDie
        {
            get
            {
                return this.GameController.Game.PitchDie;
            }
        }

        /// <summary>
        /// Gets the Team that this controller belongs to.
        /// </summary>
        /// <value>
        /// The team.
        /// </value>
        public Team Team
        {
            get; private set;
        }

        /// <summary>
        /// Hadles the activation by adding it to the current activations.
        /// </summary>
        /// <param name="activation">The activation.</param>
        public void HandleActivation(Activation activation)
        {
            _currentActivations.Add(activation);
        }

        /// <summary>
        /// Handles the deactivation by removing the activation from the current activations.
        /// </summary>
        /// <param name="activation">The activation.</param>
        public void HandleDeactivation(Activation activation)
        {
            // Removing an activation also drops it from the used list, so a used activation never
            // outlives its availability.
            _currentActivations.Remove(activation);

            if (_usingActivation.Contains(activation))
            {
                _usingActivation.Remove(activation);
            }
        }

        /// <summary>
        /// Finds the pitch token activation.
        /// </summary>
        /// <returns>PitchTokensActivation.</returns>
        protected PitchTokensActivation FindPitchTokenActivation()
        {
            return this.AvailableActivations.Where(a => a is PitchTokensActivation).Select(a => a as PitchTokensActivation).FirstOrDefault();
        }

        /// <summary>
        /// Finds the pitcher relief activation.
        /// </summary>
        /// <returns>PitcherReliefActivation.</returns>
        protected PitcherReliefActivation FindPitcherReliefActivation()
        {
            return this.AvailableActivations.Where(a => a is PitcherReliefActivation).Select(a => a as PitcherReliefActivation).FirstOrDefault();
        }

        /// <summary>
        /// Finds the handedness activation.
        /// </summary>
        /// <returns>HandednessActivation.</returns>
        protected HandednessActivation FindHandednessActivation()
        {
            return this.AvailableActivations.Where(a => a is HandednessActivation).Select(a => a as HandednessActivation).FirstOrDefault();
        }

        /// <summary>
        /// Finds the pitcher fatigue activation.
        /// </summary>
        /// <returns>PitcherFatigueActivation.</returns>
        protected PitcherFatigueActivation FindPitcherFatigueActivation()
        {
            return this.AvailableActivations.Where(a => a is PitcherFatigueActivation).Select(a => a as PitcherFatigueActivation).FirstOrDefault();
        }

        /// <summary>
        /// Finds the roll dice activation.
        /// </summary>
        /// <returns>The DiceActivation.</returns>
        protected RollDiceActivation FindRollDiceActivation()
        {
            return this.AvailableActivations.Where(a => a is RollDiceActivation).Select(a => a as RollDiceActivation).FirstOrDefault();
        }

        /// <summary>
        /// Finds the continue activation.
        /// </summary>
        /// <returns>The ContinueActivation.</returns>
        protected ContinueActivation FindContinueActivation()
        {
            return this.AvailableActivations.Where(a => a is ContinueActivation).Select(a => a as ContinueActivation).FirstOrDefault();
        }

        /// <summary>
        /// Uses the activation, notifying the listeners of the use activation event.
        /// </summary>
        /// <param name="activation">The activation.</param>
        protected void UseActivation(Activation activation)
        {
            if (activation != null)
            {
                // The activation is recorded before listeners run. It is recorded even when no
                // listener is attached, and without a listener the choice has no further effect.
                _usingActivation.Add(activation);

                if (this.OnUseActivation != null)
                {
                    // Each handler is called separately in invocation-list order. An exception in
                    // one handler stops the ones after it.
                    foreach (var action in this.OnUseActivation.GetInvocationList())
                    {
                        ((AIPlayerController.AIUseActivationEvent)action)(this, activation);
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether the game is in the specified state.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>bool.</returns>
        protected bool IsInState(StateType type)
        {
            // This returns false when no controller is set. IsInCustomState has no such guard and
            // would throw.
            return this.GameController != null && this.GameController.CurrentStateController.StateType == type;
        }

        /// <summary>
        /// Determines whether the game is in a custom state.
        /// </summary>
        /// <returns>bool.</returns>
        protected bool IsInCustomState()
        {
            return this.GameController.CurrentStateController is CustomStateController;
        }

        /// <summary>
        /// Sets the game controller to use.
        /// </summary>
        /// <param name="gameController">The game controller.</param>
        public void SetGameController(GameController gameController)
        {
            GameController = gameController;
        }

        /// <summary>
        /// Determines whether the pitch die is set to the specified value.
        /// </summary>
        /// <param name="value">The pitch type.</param>
        /// <returns>bool value indicated whether pitch die is set to the specified value.</returns>
        protected bool IsPitchDieSetToValue(PitchType value)
        {
            return this.GameController.IsPitchDieSetToValue(value);
        }

        /// <summary>
        /// Determines whether the control die is set to the specified control value.
        /// </summary>
        /// <param name="control">The control value.</param>
        /// <param name="naturalValue">if set to <c>true</c> [natural value].</param>
        /// <returns>bool value indicated whether control die is set to the specified control value.</returns>
        public bool IsControlDieSetToValue(int control, bool naturalValue = false)
        {
            return this.GameController.IsControlDieSetToValue(control, naturalValue);
        }

        /// <summary>
        /// Gets the current value of the control die.
        /// </summary>
        public int? GetControlDieCurrentValue()
        {
            return this.GameController.Game.ControlDie.CurrentValue;
        }

        /// <summary>
        /// Gets the current value of the pitch die.
        /// </summary>
        public PitchType? GetPitchDieCurrentValue()
        {
            return this.GameController.Game.PitchDie.CurrentValue;
        }

        /// <summary>
        /// Gets the current value of the swing die, or 0 if it is not set.
        /// </summary>
        public int GetSwingDieCurrentValue()
        {
            if (this.GameController.Game.SwingDie.CurrentValue.HasValue)
            {
                return this.GameController.Game.SwingDie.CurrentValue.Value;
            }

            // The fallback 0 counts as below any control value in the swing comparisons.
            Log.Warning("AIPlayerController requested GetSwingDieCurrentValue, but the swing die value is not set.");
            return 0;
        }

        /// <summary>
        /// Finds the die adjustment ability activations.
        /// </summary>
        /// <param name="card">The card.</param>
        /// <param name="dieToAdjust">The die to adjust.</param>
        /// <returns>IEnumerable&lt;AdjustDieAbilityController&gt;.</returns>
        public IEnumerable<AdjustDieAbilityController> FindDieAdjustmentAbilityActivations(CardController card, NumericalDie dieToAdjust, PositiveNegative positiveNegative)
        {
           return FindAvailableActivations(a => a is AbilityActivation && (a as AbilityActivation).AbilityController is AdjustDieAbilityController &&
                (a as AbilityActivation).AbilityController.CardController == card && (a as AbilityActivation).AbilityController.CanAdjustDie(dieToAdjust, positiveNegative)).Select(a => (a as AbilityActivation).AbilityController as AdjustDieAbilityController);
        }

        /// <summary>
        /// Finds the available activations based on given criteria.
        /// </summary>
        /// <param name="activationCriteria">The activation criteria.</param>
        /// <returns>A collection of all activations available that meet given criteria.</returns>
        public IEnumerable<Activation> FindAvailableActivations(Func<Activation, bool> activationCriteria)
        {
            // AbilityActivations that match but are not usable are filtered out after the criteria
            // are applied. Activations of other kinds are never filtered this way.
            List<Activation> activations = this.AvailableActivations.Where(activationCriteria).ToList();
            // ToList takes a snapshot of the ability activations, so removing items from
            // activations inside the loop does not invalidate the enumeration.
            foreach (AbilityActivation aa in activations.Where(a => a is AbilityActivation).Select(a => a as AbilityActivation).ToList())
            {
                if (!aa.IsAbilityUsable())
                {
                    activations.Remove(aa);
                }
            }

            return activations;
        }

        /// <summary>
        /// Finds the die reroll abilities for a given card.
        /// </summary>
        /// <param name="card">The card to check.</param>
        /// <param name="dieToReroll">The die to reroll.</param>
        /// <returns>IEnumerable&lt;RerollDiceAbilityController&gt;.</returns>
        public IEnumerable<RerollDiceAbilityController> FindDieRerollAbilities(CardController card, IDie dieToReroll)
        {
            // dieToReroll is not used in the filter. Every reroll ability on the card matches,
            // whatever die it covers.
            return this.FindAvailableActivations(a => a is AbilityActivation && (a as AbilityActivation).AbilityController is RerollDiceAbilityController && (a as AbilityActivation).AbilityController.CardController == card).Select(a => (a as AbilityActivation).AbilityController as RerollDiceAbilityController);
        }

        /// <summary>
        /// Tries to adjust a die.
        /// </summary>
        /// <param name="player">The player.</param>
        /// <param name="die">The die.</param>
        /// <param name="direction">The direction.</param>
        /// <param name="minAmount">The minimum amount of adjustment. Null values have no minimum.</param>
        protected bool TryToAdjustDie(PlayerCardController player, NumericalDie die, PositiveNegative direction, int? minAmount = null)
        {
            IEnumerable<AdjustDieAbilityController> adjusters = this.FindDieAdjustmentAbilityActivations(player, die, direction);
            if (adjusters.Count() > 0)
            {
                bool meetMinPreference = true;
                // Positive adjustments pick the largest offered choice and negative ones pick the
                // smallest, which is the most negative. Either way this is the biggest single step
                // in the requested direction.
                int adjustment = adjusters.SelectMany(a => a.AdjustmentChoices).Max();
                if (direction == PositiveNegative.Negative)
                {
                    adjustment = adjusters.SelectMany(a => a.AdjustmentChoices).Min();
                }

                // The minimum preference is compared with the player's total adjustment capacity,
                // not with the chosen single step. For negative amounts the test reads "at or
                // beyond": a minimum of -3 against a total of -2 gives true. If the test fails,
                // nothing is used and the method returns false.
                if (minAmount != null)
                {
                    if (direction == PositiveNegative.Negative)
                    {
                        int total = GetTotalAmountOfAdjustmentPossible(player, PositiveNegative.Negative);
                        meetMinPreference = minAmount.Value >= total;
                    }
                    else
                    {
                        int total = GetTotalAmountOfAdjustmentPossible(player, PositiveNegative.Positive);
                        meetMinPreference = minAmount.Value <= total;
                    }
                }

                // More than one adjuster may offer the same value. The first one in activation
                // order is used.
                var adjuster = adjusters.Where(a => a.AdjustmentChoices.Contains(adjustment)).FirstOrDefault();
                if (adjuster != null && meetMinPreference)
                {
                    // The activation is found again through GameController rather than this
                    // player's list. GiveInfo is called only after that lookup succeeds, so an
                    // adjuster is never primed without being used.
                    Activation activation = GameController.FindActivation(a => a is AbilityActivation && (a as AbilityActivation).AbilityController == adjuster);
                    if (activation != null)
                    {
                        adjuster.GiveInfo(adjustment);
                        UseActivation(activation);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Tries to reroll the given die using an ability of the specified player.
        /// </summary>
        /// <returns><c>true</c> if a reroll ability was used, <c>false</c> otherwise.</returns>
        public bool TryToRerollDie(PlayerCardController player, IDie dieToReroll)
        {
            IEnumerable<RerollDiceAbilityController> rerollers = this.FindDieRerollAbilities(player, dieToReroll);
            if (rerollers.Count() > 0)
            {
                // Only the first reroll ability is used, and the die is passed in before the
                // activation is chosen.
                var reroller = rerollers.First();
                reroller.GiveInfo(dieToReroll);
                // If the reroller was primed but its activation is null, UseActivation ignores the
                // null and this method still reports true.
                AbilityActivation activation = this.FindAbilityActivation(reroller);
                this.UseActivation(activation);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Finds the ability activation.
        /// </summary>
        /// <param name="ability">The ability.</param>
        /// <returns>AbilityActivation.</returns>
        public AbilityActivation FindAbilityActivation(AbilityController ability)
        {
            return this.FindAvailableActivations(a => a is AbilityActivation && (a as AbilityActivation).AbilityController == ability).Select(a => a as AbilityActivation).FirstOrDefault();
        }

        /// <summary>
        /// Finds the ability activation.
        /// </summary>
        /// <param name="abilityCriteria">The ability criteria.</param>
        /// <returns>AbilityActivation.</returns>
        public AbilityActivation FindAbilityActivation(Func<AbilityController, bool> abilityCriteria)
        {
            return this.FindAvailableActivations(a => a is AbilityActivation && abilityCriteria((a as AbilityActivation).AbilityController)).Select(a => a as AbilityActivation).FirstOrDefault();
        }

        /// <summary>
        /// Tries to continue, if possible.
        /// </summary>
        /// <returns><c>true</c> if the AI was able to chooes continue, <c>false</c> otherwise.</returns>
        public bool TryToContinue()
        {
            var continueActivation = this.FindContinueActivation();
            if (continueActivation != null)
            {
                this.UseActivation(continueActivation);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tries to use ability, if possible.
        /// </summary>
        /// <returns><c>true</c> if the AI was able to choose to use the ability, <c>false</c> otherwise.</returns>
        public bool TryToUseAbility(Func<AbilityController, bool> abilityCriteria)
        {
            var abilityActivation = this.FindAbilityActivation(abilityCriteria);
            if (abilityActivation != null)
            {
                this.UseActivation(abilityActivation);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tries to activate double, if possible.
        /// </summary>
        /// <returns>bool.</returns>
        public bool TryToActivateDouble()
        {
            // Only this team's Double abilities are considered, so the opponent's are never
            // triggered.
            var abilityActivation = this.FindAbilityActivation(ac => ac.Team == this.Team && ac.AbilityType == AbilityType.Double);
            if (abilityActivation != null)
            {
                this.UseActivation(abilityActivation);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tries to roll dice, if possible.
        /// </summary>
        /// <returns><c>true</c> if the AI was able to choose to roll the dice, <c>false</c> otherwise.</returns>
        public bool TryToRollDice()
        {
            var diceActivation = this.FindRollDiceActivation();
            if (diceActivation != null)
            {
                this.UseActivation(diceActivation);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs the next action based upon the current state of the game.
        /// </summary>
        public void MakeNextDecision()
        {
            //clear previously used activations
            _usingActivation = new List<Activation>();

            // Decisions are made only while something is available to activate.
            if (AvailableActivations.Count() > 0)
            {
                this.MakeDecision();
            }
        }

        /// <summary>
        /// Tries to determine a team's roster handedness, if possible.
        /// </summary>
        /// <returns><c>true</c> if the AI was able to choose a handedness, <c>false</c> otherwise.</returns>
        protected bool TryToChooseHandedness()
        {
            var handedness = this.FindHandednessActivation();
            if (handedness != null)
            {
                // Handedness is chosen at random, left or right with equal chance.
                if (Random.Next(2) == 0)
                {
                    handedness.GiveInfo(Handedness.Left);
                }
                else
                {
                    handedness.GiveInfo(Handedness.Right);
                }

                this.UseActivation(handedness);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tries to call the relief pitcher, if possible.
        /// </summary>
        /// <returns><c>true</c> if the AI was able to call a relief pitcher, <c>false</c> otherwise.</returns>
        protected bool TryToCallReliefPitcher()
        {
            var reliefActivation = this.FindPitcherReliefActivation();
            if (reliefActivation != null)
            {
                IEnumerable<PitcherCardController> reliefPitchers = reliefActivation.ReliefPitchers;
                if (reliefPitchers != null && reliefPitchers.Count() > 0)
                {
                    // The first offered relief pitcher is always picked. An empty or null list
                    // leaves the activation unused.
                    reliefActivation.GiveInfo(reliefPitchers.First());
                    this.UseActivation(reliefActivation);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Tries to apply the pitcher's relief, if possible.
        /// </summary>
        /// <returns><c>true</c> if the AI was able to apply relief, <c>false</c> otherwise.</returns>
        protected bool TryToApplyRelief()
        {
            var reliefActivation = this.FindPitcherReliefActivation();
            if (reliefActivation != null)
            {
                // Unlike TryToApplyFatigue, this reads direction fatigue straight from the card
                // instead of through GetPitcherDirectionFatigue. Both read the same property.
                int amt = reliefActivation.AmountOfReliefToUse;
                int locAmt = 0;
                int dirAmt = 0;
                int locFatigue = this.GetPitcherLocationFatigue();
                int dirFatigue = this.ActivePitcherCardController.PitcherCard.DirectionFatigue;
                // Relief points go to whichever track has more fatigue left to remove, and ties
                // are broken by a coin flip. With amt = 3, location 2 and direction 1, the steps
                // are loc, then a tie between 1 and 1 broken at random, then the last point to the
                // other track, ending at 2 and 1 or 1 and 2 with both tracks at zero. Once both
                // tracks reach zero, the leftover amount is dropped.
                while (amt > 0)
                {
                    int locRemaining = locFatigue - locAmt;
                    int dirRemaining = dirFatigue - dirAmt;
                    if (locRemaining == 0 && dirRemaining == 0)
                    {
                        amt = 0;
                    }
                    else if (locRemaining > dirRemaining)
                    {
                        locAmt++;
                        amt--;
                    }
                    else if (dirRemaining > locRemaining)
                    {
                        dirAmt++;
                        amt--;
                    }
                    else
                    {
                        if (this.Random.Next(2) == 0)
                        {
                            locAmt++;
                            amt--;
                        }
                        else
                        {
                            dirAmt++;
                            amt--;
                        }
                    }
                }

                reliefActivation.GiveInfo(locAmt, dirAmt);
                this.UseActivation(reliefActivation);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tries to apply fatigue, if possible.
        /// </summary>
        /// <returns><c>true</c> if the AI was able to apply fatigue, <c>false</c> otherwise.</returns>
        public bool TryToApplyFatigue()
        {
            var fatigueActivation = this.FindPitcherFatigueActivation();

            if (fatigueActivation != null)
            {
                int amt = fatigueActivation.AmountOfFatigueToApply;
                int locFatigue = this.GetPitcherLocationFatigue();
                int dirFatigue = this.GetPitcherDirectionFatigue();
                int locAmt = 0;
                int dirAmt = 0;
                // Each point goes to whichever track currently has less fatigue, counting the
                // points already assigned. With amt = 2, location 1 and direction 2, the first
                // point goes to location and the second is decided by a coin flip.
                while (amt > 0)
                {
                    // Fatigue is treated as full at 3 on each track. The loop stops only when both
                    // tracks are at 3, and it does not check whether one track alone is already
                    // full.
                    if (locFatigue + locAmt == Handelabra.Bot9.Engine.Constants.MaximumPitcherFatigue && dirFatigue + dirAmt == Handelabra.Bot9.Engine.Constants.MaximumPitcherFatigue)
                    {
                        amt = 0;
                    }
                    else if (locFatigue + locAmt < dirFatigue + dirAmt)
                    {
                        locAmt++;
                        amt--;
                    }
                    else if (locFatigue + locAmt > dirFatigue + dirAmt)
                    {
                        dirAmt++;
                        amt--;
                    }
                    else
                    {
                        if (this.Random.Next(2) == 0)
                        {
                            locAmt++;
                            amt--;
                        }
                        else
                        {
                            dirAmt++;
                            amt--;
                        }
                    }
                }

                fatigueActivation.GiveInfo(locAmt, dirAmt);
                this.UseActivation(fatigueActivation);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the total amount of numerical die adjustment possible for the specified player in the given direction.
        /// </summary>
        /// <returns></returns>
        public int GetTotalAmountOfAdjustmentPossible(PlayerCardController playerController, PositiveNegative direction)
        {
            return GameController.GetMaximumNumericalDieAdjustmentPossibleForPlayer(playerController, direction, false);
        }

        /// <summary>
        /// Gets all adjustment possibilities for the specified player.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<int> GetAllAdjustmentPossibilities(PlayerCardController playerController)
        {
            return GameController.GetAllAdjustmentPossibilities(playerController);
        }

        /// <summary>
        /// Determines the number of times the given ability can be used this turn.
        /// </summary>
        /// <returns></returns>
        public int GetNumberOfTimesAbilityCanBeUsedThisTurn(AbilityController ability)
        {
            // A null count is treated as zero uses left.
            var times = GameController.GetNumberOfTimesAbilityCanBeUsedThisTurn(ability, false);
            if (times.HasValue)
            {
                return times.Value;
            }

            return 0;
        }

        /// <summary>
        /// Gets the pitcher's location fatigue.
        /// </summary>
        /// <returns></returns>
        public int GetPitcherLocationFatigue()
        {
            return this.ActivePitcherCardController.PitcherCard.LocationFatigue;
        }

        /// <summary>
        /// Gets the pitcher's direction fatigue.
        /// </summary>
        /// <returns></returns>
        public int GetPitcherDirectionFatigue()
        {
            return this.ActivePitcherCardController.PitcherCard.DirectionFatigue;
        }

        /// <summary>
        /// Initializes this controller.
        /// </summary>
        /// <param name="fromSavedGame">if set to <c>true</c> [from saved game].</param>
        protected virtual void Initialize(bool fromSavedGame)
        {
        }

        /// <summary>
        /// Determines whether the pitcher pitched a ball.
        /// </summary>
        protected bool IsBall()
        {
            return this.IsPitchDieSetToValue(PitchType.Ball);
        }

        /// <summary>
        /// Determines whether the pitcher pitched a strike.
        /// </summary>
        protected bool IsStrike()
        {
            return this.IsPitchDieSetToValue(PitchType.Strike);
        }

        /// <summary>
        /// Determines whether the pitcher rolled a corner.
        /// </summary>
        protected bool IsCorner()
        {
            return this.IsPitchDieSetToValue(PitchType.Corner);
        }


        /// <summary>
        /// Determines how many balls are in the pitch count.
        /// </summary>
        protected int GetNumberOfBallsInPitchCount()
        {
            return this.GameController.Game.Balls;
        }

        /// <summary>
        /// Determines how many strikes are in the pitch count.
        /// </summary>
        protected int GetNumberOfStrikesInPitchCount()
        {
            return this.GameController.Game.Strikes;
        }

        /// <summary>
        /// Determines how many outs so far in this inning.
        /// </summary>
        protected int GetNumberOfOuts()
        {
            return this.GameController.Game.Outs;
        }

        /// <summary>
        /// Determines how many runners are on base.
        /// </summary>
        protected int GetNumberOfRunnersOnBase()
        {
            return this.GameController.Game.Runners.Count();
        }

        /// <summary>
        /// Determines if pitch dice are set to the specified values.
        /// </summary>
        /// <param name="type">The pitch type to check for.</param>
        /// <param name="controlValue">The control value.</param>
        /// <param name="mustBeNatural">if set to <c>true</c> [must be natural].</param>
        /// <returns></returns>
        protected bool ArePitchDiceSetToValues(PitchType type, int controlValue, bool mustBeNatural)
        {
            return this.IsPitchDieSetToValue(type) && this.IsControlDieSetToValue(controlValue, mustBeNatural);
        }

        /// <summary>
        /// Determines whether the AI instance is pitching.
        /// </summary>
        protected bool IsPitching()
        {
            return this.Team.TeamRole == TeamRole.Pitching;
        }

        /// <summary>
        /// Determines whether the AI instance is batting.
        /// </summary>
        protected bool IsBatting()
        {
            return this.Team.TeamRole == TeamRole.Batting;
        }

        /// <summary>
        /// Tries to adjust the Swing Die.
        /// </summary>
        protected bool TryToGetBestPossibleSwingDieValue()
        {
            bool updated = false;

            if (this.IsBall())
            {
                // These comparisons are lifted int? comparisons. If the control die is unset,
                // every comparison is false and no branch is taken. An unset swing die is read as
                // 0.
                if (this.GetSwingDieCurrentValue() <= this.GetControlDieCurrentValue())
                {
                    // On a ball, a swing at or under control needs no change, so the AI just
                    // continues.
                    updated |= this.TryToContinue();
                }
                else if (this.GetSwingDieCurrentValue() > this.GetControlDieCurrentValue())
                {
                    // The minimum here is negative, control minus swing. With swing 5 and control
                    // 3 it is -2, meaning the swing needs to drop by at least 2 to reach the
                    // control value.
                    int? minPref = this.GetControlDieCurrentValue() - this.GetSwingDieCurrentValue();
                    updated |= this.TryToAdjustDie(this.ActiveBatterCardController, this.SwingDie, PositiveNegative.Negative, minPref);

                    // The reroll is tried only if no adjustment was made and the swing still beats
                    // control. Using both in the same decision is avoided.
                    if (!updated && this.GetSwingDieCurrentValue() > this.GetControlDieCurrentValue())
                    {
                        updated |= this.TryToRerollDie(this.ActiveBatterCardController, this.SwingDie);
                    }
                }
            }
            else if (this.IsStrike())
            {
                // On a strike, a swing at or under control is raised by at least control minus
                // swing. With swing 2 and control 4, that minimum is 2.
                if (this.GetSwingDieCurrentValue() <= this.GetControlDieCurrentValue())
                {
                    int? minPref = this.GetControlDieCurrentValue() - this.GetSwingDieCurrentValue();
                    updated |= this.TryToAdjustDie(this.ActiveBatterCardController, this.SwingDie, PositiveNegative.Positive, minPref);

                    if (!updated)
                    {
                        updated |= this.TryToRerollDie(this.ActiveBatterCardController, this.SwingDie);
                    }
                }
                else if (this.GetSwingDieCurrentValue() > this.GetControlDieCurrentValue())
                {
                    updated |= this.TryToContinue();
                }
            }
            else if (this.IsCorner())
            {
                // On a corner, only an exact match keeps the result. Any other value is moved
                // toward control, or rerolled if no adjustment is possible.
                if (this.GetSwingDieCurrentValue() == this.GetControlDieCurrentValue())
                {
                    updated |= this.TryToContinue();
                }
                else
                {
                    int? minPref = this.GetControlDieCurrentValue() - this.GetSwingDieCurrentValue();
                    // Adjusting to a corner uses a signed gap. A swing above control gives a
                    // negative minimum, and a swing below control gives a positive one.
                    if (minPref < 0)
                    {
                        updated |= this.TryToAdjustDie(this.ActiveBatterCardController, this.SwingDie, PositiveNegative.Negative, minPref);
                    }
                    else if (minPref > 0)
                    {
                        updated |= this.TryToAdjustDie(this.ActiveBatterCardController, this.SwingDie, PositiveNegative.Positive, minPref);
                    }

                    if (!updated)
                    {
                        updated |= this.TryToRerollDie(this.ActiveBatterCardController, this.SwingDie);
                    }
                }
            }

            return updated;
        }

        /// <summary>
        /// Determines whether the Pitcher has rolled the Pitch Dice this turn.
        /// </summary>
        /// <returns></returns>
        public bool HasPitcherRolledPitchDiceThisTurn()
        {
            // The count covers journal entries from the current pitch only, despite the "turn" in
            // the name.
            return this.GameController.Game.Journal.FindRollDieEntriesThisPitch<PitchType?>(e => e.Die == this.PitchDie).Count() > 0;
        }

        /// <summary>
        /// Determines whether the Batter has rolled the Swing Die this turn.
        /// </summary>
        /// <returns></returns>
        public bool HasBatterRolledSwingDieThisTurn()
        {
            return this.GameController.Game.Journal.FindRollDieEntriesThisPitch<int?>(e => e.Die == this.SwingDie).Count() > 0;
        }

        /// <summary>
        /// Determines whether the specified direction is positive.
        /// </summary>
        /// <param name="direction">The direction.</param>
        /// <returns>
        ///   <c>true</c> if the specified direction is positive; otherwise, <c>false</c>.
        /// </returns>
        public bool IsPositive(PositiveNegative direction)
        {
            // Either counts as both positive and negative.
            return direction == PositiveNegative.Positive || direction == PositiveNegative.Either;
        }

        /// <summary>
        /// Determines whether the specified direction is negative.
        /// </summary>
        /// <param name="direction">The direction.</param>
        /// <returns>
        ///   <c>true</c> if the specified direction is negative; otherwise, <c>false</c>.
        /// </returns>
        public bool IsNegative(PositiveNegative direction)
        {
            return direction == PositiveNegative.Negative || direction == PositiveNegative.Either;
        }

        /// <summary>
        /// Finds all ability activations.
        /// </summary>
        protected IEnumerable<AbilityActivation> FindAbilityActivations()
        {
            return FindAvailableActivations(a => a is AbilityActivation).Select(a => a as AbilityActivation);
        }

        /// <summary>
        /// Chooses the pitcher identifiers to use.
        /// </summary>
        /// <param name="selectableIdentifiers">The selectable identifiers.</param>
        /// <returns>IEnumerable&lt;System.String&gt;.</returns>
        protected virtual IEnumerable<string> ChoosePitcherIdentifiers(IEnumerable<string> selectableIdentifiers)
        {
            List<string> chosenIdentifiers = new List<string>();
            if (selectableIdentifiers != null)
            {
                List<string> remainingIdentifiers = selectableIdentifiers.ToList();
                // This repeats the outer null check, so it never changes which branch runs.
                if (selectableIdentifiers != null)
                {
                    // This Random is created fresh instead of using the seeded Random property.
                    // The property is not yet assigned when the roster is chosen in the
                    // constructor, so roster picks are not reproduced by the seed.
                    Random random = new Random();
                    // The first pick draws from the starting-pitcher pool, the second from the
                    // relief pool. The first pick is taken out of the second candidate list, and
                    // the already-chosen list is passed along as well.
                    string firstChoice = Game.GenerateListOfSelectablePitchers(true, selectableIdentifiers, chosenIdentifiers).TakeRandom(1, random).FirstOrDefault();
                    if (firstChoice != null)
                    {
                        chosenIdentifiers.Add(firstChoice);
                        remainingIdentifiers.Remove(firstChoice);
                    }
                    else
                    {
                        Log.Warning("There were no pitcher identifiers provided for the AI to choose a starting pitcher!");
                    }

                    string secondChoice = Game.GenerateListOfSelectablePitchers(false, remainingIdentifiers, chosenIdentifiers).TakeRandom(1, random).FirstOrDefault();
                    if (secondChoice != null)
                    {
                        chosenIdentifiers.Add(secondChoice);
                    }
                    else
                    {
                        Log.Warning("There were no pitcher identifiers provided for the AI to choose a relief pitcher!");
                    }
                }
            }

            return chosenIdentifiers;
        }

        /// <summary>
        /// Chooses the support identifier to use
        /// </summary>
        /// <param name="selectableIdentifiers">The selectable identifiers.</param>
        /// <returns>System.String.</returns>
        protected virtual string ChooseSupportIdentifier(IEnumerable<string> selectableIdentifiers)
        {
            if (selectableIdentifiers != null)
            {
                // The upper bound is Count() + 1, so one extra index beyond the list is possible;
                // landing on it returns null and the team gets no support card. With three
                // identifiers, each card and the no-support outcome each have a one in four
                // chance.
                int index = new Random().Next(selectableIdentifiers.Count() + 1);
                if (index < selectableIdentifiers.Count())
                {
                    return selectableIdentifiers.ElementAt(index);
                }

                return null;
            }

            return null;
        }

        /// <summary>
        /// Chooses the batter identifiers to use.
        /// </summary>
        /// <param name="selectableIdentifiers">The selectable identifiers.</param>
        /// <returns>IEnumerable&lt;System.String&gt;.</returns>
        protected virtual IEnumerable<string> ChooseBatterIdentifiers(IEnumerable<string> selectableIdentifiers)
        {
            List<string> chosenIdentifiers = new List<string>();
            if (selectableIdentifiers != null)
            {
                List<string> remainingIdentifiers = selectableIdentifiers.ToList();
                Random random = new Random();
                // The roster takes exactly six batters. A missed pick is logged and the loop keeps
                // going, so a short pool gives fewer than six batters, not an exception.
                for (int i = 0; i < Handelabra.Bot9.Engine.Constants.NumberOfBattersInAGame; ++i)
                {
                    // Candidates come from the full selectable set, filtered against the batters
                    // already chosen. remainingIdentifiers is kept up to date but is not read.
                    string choice = Game.GenerateListOfSelectableBatters(selectableIdentifiers, chosenIdentifiers).TakeRandom(1, random).FirstOrDefault();
                    if (choice != null)
                    {
                        chosenIdentifiers.Add(choice);
                        remainingIdentifiers.Remove(choice);
                    }
                    else
                    {
                        Log.Warning("AIPlayerController.ChooseBatterIdentifiers ran out of batters to choose from!");
                    }
                }
            }

            return chosenIdentifiers;
        }

        /// <summary>
        /// Finds the usable special abilities.
        /// </summary>
        /// <param name="teamRole">The team role.</param>
        /// <returns>IEnumerable&lt;AbilityController&gt;.</returns>
        public IEnumerable<AbilityController> FindUsableSpecialAbilitiesAndTraits(TeamRole teamRole)
        {
            return this.GameController.FindUsableSpecialAbilitiesAndTraits(teamRole);
        }

        /// <summary>
        /// Finds the usable special ability and trait outcomes.
        /// </summary>
        /// <param name="teamRole">The team role.</param>
        /// <param name="pitchType">Type of the pitch.</param>
        /// <param name="controlValue">The control value.</param>
        /// <param name="swingValue">The swing value.</param>
        /// <returns>A list of all usable outcomes from special ability and traits.</returns>
        public IEnumerable<AbilityOutcome> FindUsableSpecialAbilityAndTraitOutcomes(TeamRole teamRole, PitchType? pitchType, int? controlValue, int? swingValue)
        {
            return this.GameController.FindUsableSpecialAbilityAndTraitOutcomes(teamRole, pitchType, controlValue, swingValue);
        }

        /// <summary>
        /// Finds ability controllers on active cards from a given criteria.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        /// <returns>Ablity controllers found from criteria.</returns>
        public IEnumerable<AbilityController> FindActiveAbilityControllersWhere(Func<AbilityController, bool> criteria)
        {
            return this.GameController.FindActiveAbilityControllersWhere(criteria);
        }

        /// <summary>
        /// Finds the ability controller.
        /// </summary>
        /// <param name="cardController">The card controller.</param>
        /// <param name="abilityType">The ability type.</param>
        /// <returns>AbilityController</returns>
        public AbilityController FindAbilityController(
                                                CardController cardController,
                                                AbilityType abilityType)
        {
            return this.GameController.FindAbilityController(cardController, abilityType);
        }

        /// <summary>
        /// Finds the active support ability (of the given type) if one exists.
        /// </summary>
        /// <param name="teamType">Type of the team.</param>
        /// <returns>AbilityController.</returns>
        public AbilityController FindSupportAbility(TeamType teamType)
        {
            if (teamType == TeamType.Home)
            {
                // Only the first support card that affects the team is checked. It is looked up
                // with the home or away influence ability that matches the team.
                SupportCardController influenceControlCard = this.GameController.ActiveSupportCardControllers.Where(s => s.SupportCard.InfluencesHomeTeam).FirstOrDefault();
                if (influenceControlCard != null)
                {
                    return this.FindAbilityController(influenceControlCard, AbilityType.HomeInfluence);
                }
            }
            else if (teamType == TeamType.Away)
            {
                SupportCardController influenceControlCard = this.GameController.ActiveSupportCardControllers.Where(s => s.SupportCard.InfluencesAwayTeam).FirstOrDefault();
                if (influenceControlCard != null)
                {
                    return this.FindAbilityController(influenceControlCard, AbilityType.AwayInfluence);
                }
            }
            
            return null;
        }
    }
}
