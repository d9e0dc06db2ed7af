/*
 * Runs a dice-based baseball card game. It keeps one controller per card, a StateManager that
 * moves through states and phases, and a list of pending Activations that a front end resolves.
 * Every game change goes through DoAction, which lets in-effect abilities react before and after,
 * raises the will-perform and did-perform events, and then rechecks which abilities should be
 * offered or withdrawn. Activate adds activations and Deactivate removes them; the wait event
 * fires after a state runs or an activation is used while any remain pending. Many questions are
 * put to the active ability controllers in turn, and the first non-null answer wins. Once GameOver
 * sets IsGameOver, DoAction ignores every later action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{

    public class GameController
    {

        /// <summary>
        /// Holds one controller per card, each built by CardControllerFactory; a card for which the
        /// factory returns null gets no entry. The order of this list decides which ability is
        /// asked a question first.
        /// </summary>
        private List<CardController> _cardControllers;

        /// <summary>
        /// Signature shared by the will-perform and did-perform events; each handler receives the
        /// GameAction being run.
        /// </summary>
        public delegate void GameControllerActionEvent(GameAction action);
        /// <summary>
        /// Raised after the BeforeAction hooks and before the action runs; each handler in the
        /// invocation list is called separately.
        /// </summary>
        public GameControllerActionEvent OnWillPerformActionInvoker;
        /// <summary>
        /// Raised right after the action runs and before the AfterAction hooks.
        /// </summary>
        public GameControllerActionEvent OnDidPerformActionInvoker;

        public delegate void GameControllerActivationEvent(Activation activation);
        /// <summary>
        /// Raised from Activate once the activation is already in the pending list, so handlers can
        /// find it there.
        /// </summary>
        public GameControllerActivationEvent OnActivationInvoker;

        public delegate void GameControllerDeactivationEvent(Activation activation);
        /// <summary>
        /// Raised from Deactivate after the activation has left the pending list.
        /// </summary>
        public GameControllerDeactivationEvent OnDeactivationInvoker;

        public delegate void GameControllerWaitForActivationsEvent();
        /// <summary>
        /// Raised with no arguments whenever a state run or a used activation leaves at least one
        /// activation pending.
        /// </summary>
        public GameControllerWaitForActivationsEvent OnWaitForActivationsInvoker;

        /// <summary>
        /// Pending activations in the order they were added. Activate appends and Deactivate
        /// removes, and FindActivation returns the earliest match.
        /// </summary>
        private List<Activation> _currentActivations;
        public bool AutoSubdivideActivations;

        /// <summary>
        /// Card controllers are built before the StateManager and before setup, because setup asks
        /// the active ability controllers for the starting pitcher's fatigue.
        /// AutoUseDoubleAbilities is assigned last, so it still holds false while setup runs.
        /// </summary>
        public GameController(Game game)
        {

            Game = game;
            _currentActivations = new List<Activation>();
            CreateCardControllers();
            CreateStateManager();
            SetupGame();
            AutoUseDoubleAbilities = true;

        }

        /// <summary>
        /// Picks the batter first and the pitcher second, each only when the game has none yet, so
        /// calling this on a game that already has both changes nothing. The pitcher's journal
        /// entry can then record the new batter.
        /// </summary>
        public void SetupGame()
        {
            SetStartingBatter();
            SetStartingPitcher();
        }

        private void SetStartingBatter()
        {

            // Only a game without an active batter gets one. The journal entry passes null as its
            // first argument and records the new batter against the current pitcher, which may
            // still be null at this point.
            if ( Game.ActiveBatter == null )
            {
                SetNextBatter();
                Game.Journal.RecordSetBatterJournalEntry(null, Game.ActiveBatter, Game.ActivePitcher);
            }
        }

        /// <summary>
        /// The model that holds cards, dice, score, count and journal; most methods here read it or
        /// change it through actions.
        /// </summary>
        public Game Game { get; private set; }

        public Die<PitchType?> PitchDie
        {
            get
            {
                return Game.PitchDie;
            }
        }

        public NumericalDie ControlDie
        {
            get
            {
                return Game.ControlDie;
            }
        }

        public IEnumerable<CardController> CardControllers
        {
            get
            {
                return _cardControllers;
            }
        }

        public IEnumerable<PhaseController> PhaseControllers
        {
            get
            {
                return StateManager.PhaseControllers;
            }
        }

        public StateManager StateManager { get; set; }

        public StateController CurrentStateController
        {
            get
            {
                return StateManager.CurrentStateController;
            }
        }

        public PhaseController CurrentPhaseController
        {
            get
            {
                return StateManager.CurrentPhaseController;
            }
        }

        /// <summary>
        /// Set only by GameOver, after its GameOverAction has run; from then on DoAction skips
        /// everything.
        /// </summary>
        public bool IsGameOver
        {
            get;
            private set;
        }

        public EndingResult? GameOverEndingResult
        {
            get;
            private set;
        }

        /// <summary>
        /// Null unless the game ended with AwayWins or HomeWins; for example, AwayWins gives
        /// Game.AwayTeam.
        /// </summary>
        public Team WinningTeam
        {
            get
            {
                Team winner = null;

                if ( GameOverEndingResult == EndingResult.AwayWins )
                {
                    winner = Game.AwayTeam;
                }
                else if ( GameOverEndingResult == EndingResult.HomeWins )
                {
                    winner = Game.HomeTeam;
                }

                return winner;
            }
        }

        /// <summary>
        /// Mirrors WinningTeam: AwayWins gives the home team, HomeWins gives the away team, and
        /// anything else gives null.
        /// </summary>
        public Team LosingTeam
        {
            get
            {
                Team loser = null;

                if ( GameOverEndingResult == EndingResult.AwayWins )
                {
                    loser = Game.HomeTeam;
                }
                else if ( GameOverEndingResult == EndingResult.HomeWins )
                {
                    loser = Game.AwayTeam;
                }

                return loser;
            }
        }

        /// <summary>
        /// Filters CardControllers by type. The query is lazy, so it also sees controllers added
        /// later through AddCardController.
        /// </summary>
        public IEnumerable<PitcherCardController> PitcherCardControllers
        {
            get
            {
                return CardControllers.Where(cc => cc is PitcherCardController).Select(cc => ( PitcherCardController )cc);
            }
        }

        /// <summary>
        /// Lists the pitching team first and the batting team second. Both active controllers must
        /// be found, because their Team is read directly.
        /// </summary>
        public IEnumerable<Team> Teams
        {
            get
            {
                return new Team[] { ActivePitcherCardController.Team, ActiveBatterCardController.Team };
            }
        }

        public IEnumerable<BatterCardController> BatterCardControllers
        {
            get
            {
                // Lazy type filter over all card controllers, in card order, whether the card is
                // active or not.
                return CardControllers.Where(cc => cc is BatterCardController).Select(cc => ( BatterCardController )cc);
            }
        }

        /// <summary>
        /// Every pitcher controller that reports CanRelievePitcher, in card order;
        /// EjectActivePitcher takes the first of these.
        /// </summary>
        public IEnumerable<PitcherCardController> AvailableReliefPitchers
        {
            get
            {
                return PitcherCardControllers.Where(cc => cc.CanRelievePitcher);
            }
        }

        /// <summary>
        /// Matches by card reference against Game.ActivePitcher; null when no pitcher is active or
        /// its card has no controller.
        /// </summary>
        public PitcherCardController ActivePitcherCardController
        {
            get
            {
                return PitcherCardControllers.Where(p => p.Card == Game.ActivePitcher).FirstOrDefault();
            }
        }

        public BatterCardController ActiveBatterCardController
        {
            get
            {
                // Matches by card reference against Game.ActiveBatter; null when there is none.
                return this.BatterCardControllers.Where(b => b.Card == Game.ActiveBatter).FirstOrDefault();
            }
        }

        /// <summary>
        /// Support cards that have not been ejected. The cast assumes every controller with
        /// IsSupport is a SupportCardController.
        /// </summary>
        public IEnumerable<SupportCardController> ActiveSupportCardControllers
        {
            get
            {
                return CardControllers.Where(cc => cc.IsSupport && !cc.Card.IsEjected).Select(cc => ( SupportCardController )cc);
            }
        }

        /// <summary>
        /// When true, ShouldAutoUseAbility uses Double abilities as soon as they are activated
        /// instead of offering them.
        /// </summary>
        public bool AutoUseDoubleAbilities
        {
            get;
            set;
        }

        public IEnumerable<Activation> CurrentActivations
        {
            get
            {
                return _currentActivations;
            }
        }

        /// <summary>
        /// Only the AbilityActivation entries of the pending list, in list order.
        /// </summary>
        public IEnumerable<AbilityActivation> CurrentAbilityActivations
        {
            get
            {
                return CurrentActivations.Where(a => a is AbilityActivation).Select(a => ( AbilityActivation )a);
            }
        }

        /// <summary>
        /// Player controllers equal to the current batter or pitcher controller; both are looked up
        /// again for every element tested.
        /// </summary>
        public IEnumerable<PlayerCardController> ActivePlayerCardControllers
        {
            get
            {
                return AllPlayerCardControllers.Where(
                    pcc => pcc == this.ActiveBatterCardController || pcc == this.ActivePitcherCardController);
            }
        }

        /// <summary>
        /// The active batter, the active pitcher and every non-ejected support card, kept in
        /// CardControllers order rather than grouped by role.
        /// </summary>
        public IEnumerable<CardController> ActiveCardControllers
        {
            get
            {
                return CardControllers.Where( cc =>
                    cc == ActiveBatterCardController ||
                    cc == ActivePitcherCardController ||
                    ActiveSupportCardControllers.Any(sc => sc == cc)
                );
            }
        }

        public IEnumerable<PlayerCardController> AllPlayerCardControllers
        {
            get
            {
                return CardControllers.Where(cc => cc is PlayerCardController).Select(cc => ( PlayerCardController )cc);
            }
        }

        /// <summary>
        /// Flattens each active card's AbilityControllers groups into one sequence. This order
        /// decides which ability answers first in AskAllActiveAbilityControllers.
        /// </summary>
        public IEnumerable<AbilityController> ActiveAbilityControllers
        {
            get
            {
                return ActiveCardControllers.SelectMany(cc => cc.AbilityControllers.SelectMany(cca => cca.Value));
            }
        }

        /// <summary>
        /// Same flattening as ActiveAbilityControllers but over every card, active or not; the
        /// FindAbilityController lookups search this.
        /// </summary>
        public IEnumerable<AbilityController> AllAbilityControllers
        {
            get
            {
                return CardControllers.SelectMany(cc => cc.AbilityControllers.SelectMany(cca => cca.Value));
            }
        }

        public bool HasMoreActivations
        {
            get
            {
                // True while any activation is pending.
                return CurrentActivations.Count() > 0;
            }
        }

        public NumericalDie SwingDie
        {
            get
            {
                return Game.SwingDie;
            }
        }

        private void SetNextBatter()
        {
            Game.SetNextBatter();
        }

        /// <summary>
        /// Only a game without an active pitcher gets one. The journal entry is written even when
        /// Game.SetStartingPitcher returns null, but fatigue is set only for a real pitcher.
        /// </summary>
        private void SetStartingPitcher()
        {

            if ( Game.ActivePitcher == null )
            {
                var pitcher = Game.SetStartingPitcher();

                Game.Journal.RecordSetPitcherJournalEntry(null, pitcher, Game.ActiveBatter);

                if ( pitcher != null )
                {
                    // Abilities may override the starting fatigue; the value is applied to both
                    // location and direction fatigue in one call.
                    var fatigue = this.AskForInitialFatigue(true);

                    if ( fatigue != null ) // if not overridden, an initial fatigue of 0 will be set.
                    {
                        pitcher.SetFatigue(( int )fatigue, ( int )fatigue, true);
                    }
                }
            }
        }

        /// <summary>
        /// Asks abilities if the initial fatigue of the pitcher should be changed for any reason (e.g. Trickster). 
        /// If no abilities make this adjustment, the default fatigue is returned.
        /// </summary>
        public int? AskForInitialFatigue(bool isStartingPitcher)
        {
            // Starters and relievers have different defaults. Only abilities on the away team are
            // asked, and the first one that answers decides. Because the default is never null,
            // the result is never null either.
            int returnValue = isStartingPitcher ? Constants.StartingPitcherMinimumFatigue : Constants.ReliefPitcherMinimumFatigue; // by default the starting pitcher is set to 0 fatigue, other players to 1.

            return AskAllActiveAbilityControllers(ac => ac.AskForInitialPitcherFatigue(isStartingPitcher), returnValue, ac => ac.Team != null && ac.Team.TeamType == TeamType.Away, "What is the initial fatigue?");
        }

        private void SetActivePitcher(PitcherCard pitcher)
        {
            Game.SetActivePitcher(pitcher);
        }


        /// <summary>
        /// A new game enters its first state through a StateChangeAction. A continuing game reruns
        /// the state it is in, with fromSavedGame passed as true.
        /// </summary>
        public void StartGame(bool continuingGame)
        {

            if ( !continuingGame )
            {
                EnterNextState();
            }
            else
            {
                RunCurrentState(true);
            }


        }

        /// <summary>
        /// Rebuilds the list from Game.Cards with one factory call per card, in card order.
        /// </summary>
        private void CreateCardControllers()
        {
            _cardControllers = new List<CardController>();

            foreach ( var card in Game.Cards )
            {
                this.AddCardController(card);
            }

        }

        /// <summary>
        /// Adds a card to the game, and adds a CardController that corresponds with that card.
        /// </summary>
        /// <param name="card"></param>
        public void AddCardController(ICard card)
        {
            // A null from the factory leaves the list unchanged.
            var cc = CardControllerFactory.CreateInstance(this, card);

            if ( cc != null )
            {
                _cardControllers.Add(cc);
            }
        }

        private void CreateStateManager()
        {
            // Setup is called right after construction, before SetupGame runs.
            StateManager = new StateManager(this);
            StateManager.Setup();
        }

        public PhaseController FindPhaseController(PhaseType phaseType)
        {
            return StateManager.FindPhaseController(phaseType);
        }

        /// <summary>
        /// The state change goes through DoAction, so listeners and ability hooks see it, and
        /// DoAction skips its ability recheck for this action type. The new state is then run with
        /// fromSavedGame set to false.
        /// </summary>
        public void EnterNextState()
        {
            var action = new StateChangeAction(this, this.StateManager, null);
            DoAction(action);
            RunCurrentState(false);
        }

        public void RunCurrentState(bool fromSavedGame)
        {
            // After the state runs, the wait event fires if the state left anything pending.
            StateManager.RunCurrentState(fromSavedGame);

            WaitForActivations();
        }

        private void WaitForActivations()
        {
            // Nothing fires when no activations are pending or no handler is attached; otherwise
            // each handler in the invocation list is called on its own.
            if ( this.CurrentActivations.Count() > 0 && OnWaitForActivationsInvoker != null )
            {
                var list = this.OnWaitForActivationsInvoker.GetInvocationList();

                foreach ( var invoker in list )
                {
                    if ( invoker != null )
                    {
                        ( invoker as GameControllerWaitForActivationsEvent )();
                    }

                }

            }
        }

        public StateController FindNextStateController(bool allowNull)
        {
            return StateManager.FindNextStateController(allowNull);
        }

        public void ActivatePitchTokens(PitchTokens pitchTokens, AbilityController abilitySource = null)
        {

            // The activation starts only while the tokens have no values; tokens that already have
            // values are logged and left alone.
            if ( !pitchTokens.AreValuesSet )
            {
                var action = new PitchTokensActivation(this, pitchTokens, abilitySource);
                Activate(action);
            }
            else
            {
                Log.Warning("PitchTokens already have values set: " + pitchTokens);
            }

        }

        public void ActivateHandedness(PlayerCardController playerCardController)
        {
            // Same guard for handedness: a player whose ActiveHandedness already has a value gets
            // a warning instead of an activation.
            if ( !playerCardController.PlayerCard.ActiveHandedness.HasValue )
            {
                var action = new HandednessActivation(this, playerCardController);
                Activate(action);
            }
            else
            {
                Log.Warning(playerCardController.PlayerCard.Title + " already has their handedness set: " + playerCardController.PlayerCard.Title);
            }
        }

        /// <summary>
        /// Nothing runs once the game is over or when the action reports itself redundant.
        /// Otherwise the order is: ability BeforeAction hooks, will-perform handlers, the action
        /// itself, did-perform handlers, AfterAction hooks on abilities and then on pending
        /// activations, and finally a recheck of which abilities to offer or withdraw.
        /// </summary>
        public void DoAction(GameAction action)
        {

            if ( !IsGameOver && !action.IsRedundant() )
            {

                BeforeAction(action);

                NotifyWillPerformAction(action);

                // actually do the action
                PerformAction(action);

                NotifyDidPerformAction(action);

                AfterAction(action);

                // State changes skip the recheck, so ability offers are not re-evaluated between
                // leaving one state and running the next.
                if ( !( action is StateChangeAction ) )
                {
                    CheckForAbilityChanges();
                }


            }

        }

        private void BeforeAction(GameAction action)
        {

            // Abilities in effect get the hook, and so do traits or influences that are watching
            // for a custom state even when they are not in effect. Controllers without a team are
            // skipped.
            ActiveAbilityControllers.Where(ac => ac.Team != null && (ac.Ability.IsInEffect || (ac.IsTraitOrInfluence && ac.IsWatchingForCustomState))).ForEach(a =>
            {
                a.BeforeAction(action);
            });

        }

        private void AfterAction(GameAction action)
        {

            // Only in-effect abilities that have a team get the after hook; then every pending
            // activation gets it too, in pending order.
            ActiveAbilityControllers.Where(a => a.Team != null && a.Ability.IsInEffect).ForEach(a => a.AfterAction(action));
            this.CurrentActivations.ForEach(a => a.AfterAction(action));

        }


        /// <summary>
        /// Triggers before- and after- activation effects. Adds the activation to the CurrentActivations list.
        /// </summary>
        /// <param name="activation"></param>
        public void Activate(Activation activation)
        {
            // The order is: ability BeforeActivation hooks, the activation's own OnActivation,
            // adding it to the pending list, the activation event handlers, then ability
            // AfterActivation hooks. No duplicate check happens here; ActivateAbility checks
            // DoesAbilityActivationExist before calling this.
            BeforeActivation(activation);

            activation.OnActivation();

            _currentActivations.Add(activation);

            if ( OnActivationInvoker != null )
            {
                foreach ( GameControllerActivationEvent invoker in OnActivationInvoker.GetInvocationList() )
                {
                    invoker(activation);
                }
            }

            AfterActivation(activation);

        }

        /// <summary>
        /// Triggers before-activation effects of abilities in effect.
        /// </summary>
        /// <param name="activation"></param>
        public void BeforeActivation(Activation activation)
        {
            // Unlike BeforeAction, only in-effect abilities are called, and there is no team
            // filter.
            ActiveAbilityControllers.Where(a => a.Ability.IsInEffect).ForEach(a => a.BeforeActivation(activation));
        }

        /// <summary>
        /// Triggers after-activation effects of abilities in effect.
        /// </summary>
        /// <param name="activation"></param>
        public void AfterActivation(Activation activation)
        {
            ActiveAbilityControllers.Where(a => a.Ability.IsInEffect).ForEach(a => a.AfterActivation(activation));
        }


        /// <summary>
        /// Removes the activation from the CurrentActivations list.
        /// </summary>
        /// <param name="activation"></param>
        public void Deactivate(Activation activation)
        {
            // An activation that is not in the pending list is ignored, and so is null.
            // OnDeactivation runs before removal, and handlers see the list after removal.
            if ( _currentActivations.Contains(activation) )
            {
                activation.OnDeactivation();
                _currentActivations.Remove(activation);

                if ( OnDeactivationInvoker != null )
                {
                    foreach ( GameControllerDeactivationEvent invoker in OnDeactivationInvoker.GetInvocationList() )
                    {
                        invoker(activation);
                    }
                }

            }
        }

        /// <summary>
        /// Deactivates all Activations except those that match the except expression.
        /// </summary>
        /// <param name="except"></param>
        public void DeactivateAll(Func<Activation, bool> except = null)
        {
            // Iterates a snapshot because Deactivate removes from the live list. With no filter
            // every activation goes; with a filter, activations for which except returns true
            // stay.
            foreach ( var action in CurrentActivations.ToList() )
            {
                if ( except != null )
                {
                    if ( !except(action) )
                    {
                        Deactivate(action);
                    }
                }
                else
                {
                    Deactivate(action);
                }

            }
        }

        private void NotifyWillPerformAction(GameAction action)
        {
            if ( OnWillPerformActionInvoker != null )
            {
                foreach ( GameControllerActionEvent invoker in OnWillPerformActionInvoker.GetInvocationList() )
                {
                    invoker(action);
                }
            }
        }

        private void PerformAction(GameAction action)
        {
            action.DoAction();
        }

        private void NotifyDidPerformAction(GameAction action)
        {
            if ( OnDidPerformActionInvoker != null )
            {
                foreach ( GameControllerActionEvent invoker in OnDidPerformActionInvoker.GetInvocationList() )
                {
                    invoker(action);
                }
            }
        }

        public RollDiceActivation ActivateDice(IDie die, RollDiceReason reason, PlayerCardController playerCardController, Action<RollDiceActivation> response)
        {
            // Single-die shorthand that never rolls a die which already has a value.
            return this.ActivateDice(new[] { die }, reason, playerCardController, response, false);
        }

        public RollDiceActivation ActivateDice(IEnumerable<IDie> dice, RollDiceReason reason, PlayerCardController playerCardController, Action<RollDiceActivation> response = null, bool evenIfHasValue = false, AbilityController abilitySource = null)
        {

            // All dice are checked before anything is activated. If any die is set and
            // evenIfHasValue is false, each such die is logged and null is returned with no
            // activation.
            bool valid = true;
            foreach ( var die in dice )
            {
                if ( die.IsSet && !evenIfHasValue )
                {
                    valid = false;
                    Log.Warning("Could not activate die: " + die.DieType + " because it already has a value. Reset it before use.");
                }
            }

            if ( valid )
            {
                // One RollDiceActivation covers all the dice and is returned so the caller can
                // keep hold of it.
                var action = new RollDiceActivation(this, dice, reason, playerCardController, response, abilitySource);
                Activate(action);

                return action;
            }
            return null;
        }

        public void RollDice(IEnumerable<IDie> diceToRoll, RollDiceReason reason, AbilityController abilitySource = null)
        {

            // Rolls through a RollDiceAction so abilities and listeners see the roll.
            var rollDiceAction = new RollDiceAction(this, diceToRoll, reason, abilitySource);
            DoAction(rollDiceAction);

        }

        public void RollDie(IDie die, RollDiceReason reason, PitchType? fixedPitchTypeValue = null, int? fixedNumericalValue = null, AbilityController abilitySource = null)
        {
            // Wraps the single die in an array and passes on the reason and source.
            RollDice(new[] { die }, reason, abilitySource);
        }

        /// <summary>
        /// Throws a pitch and determines the next state. 
        /// </summary>
        /// <param name="pitchType"></param>
        /// <param name="pitchResult"></param>
        /// <param name="pitcherCard"></param>
        /// <param name="batter"></param>
        /// <returns></returns>
        public ThrowPitchAction ThrowPitch(PitchType pitchType, PitchResult pitchResult, PitcherCard pitcherCard, BatterCard batter, bool isStrike)
        {

            // The action runs first; the count is then updated from the pitchResult argument, so a
            // ball or strike here can go on to trigger a walk or an out.
            var action = new ThrowPitchAction(this, pitchType, pitchResult, pitcherCard, batter, isStrike);
            DoAction(action);

            this.UpdatePitchCount(pitchResult);

            return action;

        }

        public void ActivateRunRolls(AbilityController abilitySource)
        {
            var action = new RunRollsActivation(this, abilitySource);
            Activate(action);
        }

        public void UpdatePitchCount(PitchResult pitchResult)
        {

            // Balls and strikes always add to the count. A foul adds a strike only when fewer than
            // two strikes are recorded, so a foul with two strikes leaves the count as it is.
            // Contact, crush and other results leave the count unchanged.
            if ( pitchResult == PitchResult.Ball )
            {
                IncreaseBalls();
            }
            else if ( pitchResult == PitchResult.Strike )
            {
                IncreaseStrikes();
            }
            else if ( pitchResult == PitchResult.Foul )
            {
                if ( Game.Strikes < 2 )
                {
                    IncreaseStrikes();
                }
            }
        }

        public void IncreaseBalls()
        {

            // The ball is recorded first, so the walk test reads the updated count.
            var increaseBallsAction = new IncreaseBallsAction(this);
            DoAction(increaseBallsAction);

            this.CheckForWalk();

        }

        public void IncreaseStrikes()
        {
            var increaseStrikesAction = new IncreaseStrikesAction(this);
            // The strike is recorded first, so the out test reads the new total.
            DoAction(increaseStrikesAction);

            this.CheckForOut();

        }

        public void CheckForWalk()
        {
            // Tests for exact equality with NumberOfBallsForAWalk, so a count that is already past
            // that number does not walk again. A walk advances runners one base with the batter
            // running.
            if ( Game.Balls == Constants.NumberOfBallsForAWalk )
            {
                // batter walks
                this.AdvanceRunners(AdvanceRunnersReason.FourBalls, 1, true);
            }
        }

        public void CheckForOut()
        {
            // The out is recorded and then the game-over test runs; IncreaseOuts has already
            // queued the next state.
            if ( Game.Strikes >= Constants.NumberOfStrikesForAnOut )
            {
                this.IncreaseOuts(OutReason.ThreeStrikes);

                CheckForGameOver();
            }
        }

        /// <summary>
        /// Number of bases should always be determined ahead of time. Should only pass here if it is fixed for some reason.
        /// </summary>
        /// <param name="reason"></param>
        /// <param name="numberOfBases"></param>
        public void AdvanceRunners(AdvanceRunnersReason reason, int numberOfBases = 1, bool isBatterRunning = true)
        {

            // Runs scored are read from the action after it has run.
            var action = new AdvanceRunnersAction(this, reason, numberOfBases, isBatterRunning);
            DoAction(action);

            if ( action.NumberOfRunsScored > 0 )
            {
                // Runs go through IncreaseRuns, which can end the game.
                this.IncreaseRuns(action.NumberOfRunsScored);
            }
            // When the batter runs, the count is reset and the next state is PitcherRelief. An
            // advance with runners only keeps the count and returns to ChoosePitchTokens.
            if ( isBatterRunning )
            {
                ResetPitchCount();
                this.StateManager.SetNextState(StateType.PitcherRelief, null);
            }
            else
            {
                this.StateManager.SetNextState(StateType.ChoosePitchTokens, null);
            }



        }

        public void CheckForGameOver()
        {
            // Outs are tested first: reaching NumberOfOutsInAnInning ends the game for the away
            // team even if the home team leads. Otherwise any home lead ends it for the home team,
            // and a tie or an away lead keeps the game going.
            if ( Game.Outs >= Constants.NumberOfOutsInAnInning )
            {
                this.GameOver(EndingResult.AwayWins);
            }
            else
            if ( Game.HomeScore > Game.AwayScore )
            {
                // home team leading after regulation, home team wins
                this.GameOver(EndingResult.HomeWins);
            }
        }

        public void GameOver(EndingResult endingResult)
        {

            // The GameOverAction runs while IsGameOver is still false, so it passes the DoAction
            // guard; setting the flag afterwards blocks every later action. A second call records
            // no second action but overwrites the stored result.
            var action = new GameOverAction(this, endingResult);
            DoAction(action);

            IsGameOver = true;
            GameOverEndingResult = endingResult;


        }

        public void IncreaseRuns(int runs)
        {

            // Runs are recorded before the game-over test, so a scoring advance can end the game
            // at once.
            var action = new IncreaseRunsAction(this, runs);
            DoAction(action);

            CheckForGameOver();

        }

        public void IncreaseOuts(OutReason outReason, BatterCard runnerOut = null)
        {
            var action = new IncreaseOutsAction(this, outReason, runnerOut);
            DoAction(action);

            // Any runner the action reports as out is taken off the bases before the game-over
            // test runs.
            if ( action.RunnerOut != null )
            {
                this.RemoveRunner(action.RunnerOut);
            }

            CheckForGameOver();

            // A runner out returns to ChoosePitchTokens; any other out, such as three strikes,
            // leads to PitcherRelief.
            if ( outReason == OutReason.RunnerOut )
            {
                StateManager.SetNextState(StateType.ChoosePitchTokens, null);
            }
            else
            {
                StateManager.SetNextState(StateType.PitcherRelief, null);
            }
        }

        public bool IsCrush(int currentSwingValue, int naturalSwingValue)
        {

            // A crush needs both the adjusted and the natural swing to equal CrushRoll, so raising
            // a lower natural roll up to that value does not count. Abilities can still block it
            // through IsPitchCrushable.
            if ( currentSwingValue == Constants.CrushRoll && naturalSwingValue == Constants.CrushRoll )
            {
                // roll natural 6, if it was a natural 6 it's a possible crush, check if uncrushable
                if ( IsPitchCrushable() )
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsCrush(NumericalDie swingDie)
        {
            // A die that is missing either its current or its natural value is never a crush.
            if ( swingDie.CurrentValue != null && swingDie.NaturalValue != null )
            {
                return IsCrush(swingDie.CurrentValue.Value, swingDie.NaturalValue.Value);
            }
            return false;
        }

        public void ActivateRelief(int amountOfReliefToUse, IEnumerable<PitcherCardController> reliefPitchers, AbilityController abilitySource = null)
        {
            PitcherReliefActivation action = new PitcherReliefActivation(this, amountOfReliefToUse, reliefPitchers, abilitySource);
            Activate(action);
        }

        public void SetPitcherDiceValues(PitchType pitchType, int number, bool alsoSetNatural, SetDieReason reason, bool alsoPreventsAbilities, AbilityController abilityController)
        {
            // Sets the pitch die to the pitch type and the control die to the number, with the
            // same reason, natural flag and ability source for both.
            this.SetDieValue(Game.PitchDie, null, pitchType, alsoSetNatural, reason, alsoPreventsAbilities, abilityController);
            this.SetDieValue(Game.ControlDie, number, null, alsoSetNatural, reason, alsoPreventsAbilities, abilityController);
        }

        public void ApplyRelief(int locationRelief, int directionRelief, AbilityController abilitySource)
        {
            // Location and direction relief travel together on one ApplyReliefAction.
            var action = new ApplyReliefAction(this, locationRelief, directionRelief, abilitySource);
            DoAction(action);

        }

        public void ChangeBatter()
        {
            var action = new ChangeBatterAction(this);
            DoAction(action);
        }

        public BatterCard GetNextBatter()
        {
            return Game.GetNextBatter();
        }

        public void ResetPitchCount()
        {
            var action = new ResetPitchCountAction(this);
            DoAction(action);
        }

        public void IncreaseFatigue(int locationAmount, int directionAmount, AbilityController abilitySource = null)
        {
            var action = new IncreaseFatigueAction(this, locationAmount, directionAmount, abilitySource);
            DoAction(action);
        }

        public bool IsPitcherFatigued(Location location)
        {
            PitcherCard pitcher = Game.ActivePitcher;

            // True only when this location is the pitcher's ace location and location fatigue has
            // reached MaximumPitcherFatigue; any other location is never fatigued here.
            return pitcher.AcePitchLocation == location && !( pitcher.LocationFatigue < Constants.MaximumPitcherFatigue );
        }
        public bool IsPitcherFatigued(Direction location)
        {
            PitcherCard pitcher = Game.ActivePitcher;

            // Direction counterpart: the given direction must be the ace direction, and direction
            // fatigue must be at or above MaximumPitcherFatigue.
            return pitcher.AcePitchDirection == location && !( pitcher.DirectionFatigue < Constants.MaximumPitcherFatigue );
        }

        public string GetBaseStatusString()
        {
            // Builds a one-line text view of first, second and third base. Each runner's title
            // appears in brackets and an empty base shows a blank bracket, so runners on first and
            // third only give "Base Status: [A] [        ] [C]".
            var firstBaseString = "[         ]";
            var secondBaseString = "[        ]";
            var thirdBaseString = "[        ]";

            var firstBaseRunner = Game.FirstBaseRunner;
            var secondBaseRunner = Game.SecondBaseRunner;
            var thirdBaseRunner = Game.ThirdBaseRunner;

            if ( firstBaseRunner != null )
            {
                firstBaseString = "[" + firstBaseRunner.Title + "]";
            }
            if ( secondBaseRunner != null )
            {
                secondBaseString = "[" + secondBaseRunner.Title + "]";
            }
            if ( thirdBaseRunner != null )
            {
                thirdBaseString = "[" + thirdBaseRunner.Title + "]";
            }

            return "Base Status: " + firstBaseString + " " + secondBaseString + " " + thirdBaseString;
        }

        public void SetNextState(StateType stateType, AbilityController abilitySource)
        {
            this.StateManager.SetNextState(stateType, abilitySource);
        }

        public void ChangePitcher(PitcherCardController pitcher, ChangePitcherReason reason, AbilityController abilitySource)
        {
            // The outgoing pitcher is whoever is active when the action is built. The incoming
            // pitcher may be null, as EjectActivePitcher can pass.
            var action = new ChangePitcherAction(this, this.ActivePitcherCardController, pitcher, reason, abilitySource);
            DoAction(action);
        }

        public void EjectCard(CardController cardController, AbilityController abilitySource)
        {
            var action = new EjectCardAction(this, cardController, abilitySource);
            DoAction(action);
        }

        public void BenchCard(CardController cardController, AbilityController abilitySource)
        {
            var action = new BenchCardAction(this, cardController, abilitySource);
            DoAction(action);
        }

        /// <summary>
        /// Runs the game action to actually reveal the pitch types, determining if there are any changes to the throw
        /// </summary>
        /// <param name="pitcherTokens"></param>
        /// <param name="batterTokens"></param>
        public RevealPitchTokensAction RevealPitchTokens(PitchTokens pitcherTokens, PitchTokens batterTokens)
        {
            // The action is returned so the caller can read what the reveal produced.
            var action = new RevealPitchTokensAction(this, pitcherTokens, batterTokens);
            DoAction(action);

            return action;
        }


        public void AdjustAbilityCount(AbilityController abilityController, int adjustment, AbilityController abilitySource = null)
        {
            // Null controllers and zero adjustments do nothing.
            if ( abilityController != null )
            {
                if ( adjustment != 0 )
                {

                    // A negative adjustment on an ability whose usable count is already at or
                    // below zero is taken from the player's choose-any count, and only if that
                    // count is positive. For example, a usable count of 0, an adjustment of -1 and
                    // a choose-any count of 2 run an AdjustChooseAnyCountAction with -1; a
                    // choose-any count of 0 changes nothing.
                    if ( adjustment < 0 && abilityController.Ability.UsableCount.HasValue && abilityController.Ability.UsableCount.Value <= 0 )
                    {
                        if ( abilityController.Ability.PlayerCard.ChooseAnyCount > 0 )
                        {
                            // this ability has already been marked as used, we need to deduct this from an any, like Experimental
                            var acAction = new AdjustChooseAnyCountAction(this, abilityController.Ability.PlayerCard, adjustment);
                            DoAction(acAction);
                        }
                    }
                    else
                    {


                        // Every other nonzero adjustment changes the ability's own count.
                        var action = new AdjustAbilityCountAction(this, abilityController, adjustment);
                        DoAction(action);
                    }

                    // After any nonzero adjustment, a Continue may be offered to the team of the
                    // ability's player.
                    ActivateContinueIfApplicable(abilityController.Ability.PlayerCard.Team, abilitySource);


                }
            }
        }

        public void CheckForAbilityChanges()
        {
            // Withdrawals are checked before new offers, so an ability withdrawn in this round can
            // be offered again straight away if it still qualifies.
            CheckForAbilityDeactivations();
            CheckForNewAbilityActivations();
        }

        public void CheckForNewAbilityActivations()
        {
            // Nothing is offered unless the current state allows new activations. Non-trait
            // abilities that are not already activated are tried first, then available traits that
            // also pass CanBeUsedNow.
            if ( this.CurrentStateController != null && this.CurrentStateController.AllowNewActivations )
            {
                // new activations, add them to the list
                foreach ( var abilityController in ActiveAbilityControllers.Where(a => !( a.IsTrait || a.IsActivated )) )
                {
                    if ( CanBeActivatedNow(abilityController) )
                    {
                        ActivateAbility(abilityController);
                    }
                }

                // activate available traits if applicable
                foreach ( var traitController in ActiveAbilityControllers.Where(a => a.IsTrait && a.Ability.IsAvailable) )
                {
                    if ( CanBeActivatedNow(traitController) && traitController.CanBeUsedNow() )
                    {
                        ActivateAbility(traitController);
                    }
                }
            }

        }

        public void CheckForAbilityDeactivations()
        {
            // Iterates a snapshot of the controllers behind pending ability activations, because
            // withdrawing edits the pending list.
            foreach ( var abilityController in this.CurrentAbilityActivations.Select(aa => aa.AbilityController).ToList() )
            {
                // Three independent tests follow, and a controller that meets several of them is
                // withdrawn more than once. The later calls find no activation but still reset its
                // count.
                if ( !abilityController.CanBeActivatedNow(CurrentStateController) )
                {
                    DeactivateAbility(abilityController);
                }

                // Only a total usable count of exactly zero withdraws here; a null total never
                // does.
                if ( abilityController.Ability.TotalUsableCount != null && abilityController.Ability.TotalUsableCount.Value == 0 )
                {
                    DeactivateAbility(abilityController);
                }

                if ( abilityController.Ability.AbilityType == AbilityType.Special )
                {
                    // For example, a maximum of 1 with one journal use this pitch gives 1 >= 1, so
                    // the special is withdrawn.
                    if ( this.GetNumberOfTimesAbilityHasBeenUsedThisPitch(abilityController) >= abilityController.MaximumNumberOfUsesIfSpecial )
                    {
                        DeactivateAbility(abilityController);
                    }
                }

            }
        }

        /// <summary>
        /// The tests run in order: the ability is not already pending; it is available, activated,
        /// or in effect as a non-trait, and a mandatory trait set to activate even when not
        /// optional passes this test regardless; the controller accepts the current state; a
        /// special is unused this pitch; a non-trait has a positive total usable count; and, when a
        /// per-pitch limit exists, the journal shows fewer uses this pitch than that limit. A null
        /// controller gives false.
        /// </summary>
        public bool CanBeActivatedNow(AbilityController abilityController)
        {

            bool returnValue = false;

            if ( abilityController != null )
            {
                // if the ability controller already exists as an activation, don't create another one for it
                returnValue = !DoesAbilityActivationExist(abilityController);

                if ( returnValue )
                {
                    returnValue = abilityController.Ability.IsAvailable || abilityController.Ability.IsActivated
                                                                  || ( abilityController.Ability.IsInEffect && abilityController.AbilityType != AbilityType.Trait );

                    if ( abilityController.IsMandatoryTrait && abilityController.ActivateTraitEvenWhenNotOptional )
                    {
                        returnValue = true;
                    }
                }


                if ( returnValue )
                {
                    returnValue = abilityController.CanBeActivatedNow(CurrentStateController);
                }

                // Restricted from reactivating in this turn
                if ( returnValue && abilityController.AbilityType == AbilityType.Special )
                {
                    returnValue &= !HasAbilityBeenUsedThisPitch(abilityController);
                }

                // Not if the usabilities are exhausted 
                if ( returnValue && abilityController.AbilityType != AbilityType.Trait )
                {
                    returnValue &= ( abilityController.Ability.TotalUsableCount != null && abilityController.Ability.TotalUsableCount.Value > 0 );
                }

                if ( returnValue )
                {
                    if ( abilityController.NumberOfUsesPerPitch != null )
                    {
                        var journalEntries = this.Game.Journal.FindUseAbilityEntriesThisPitch(e =>
                        {
                            return e.Ability == abilityController.Ability;
                        });

                        // For example, a NumberOfUsesPerPitch of 2 with two matching journal
                        // entries this pitch gives 2 < 2, which is false.
                        var count = journalEntries.Count();

                        returnValue &= ( count < abilityController.NumberOfUsesPerPitch.Value );
                    }
                }
            }


            return returnValue;
        }

        public int GetNumberOfTimesAbilityHasBeenUsedThisPitch(AbilityController abilityController)
        {
            // Counts this pitch's journal use entries whose Ability is the same object as the
            // controller's ability.
            var entries = this.Game.Journal.FindUseAbilityEntriesThisPitch(e => { return e.Ability == abilityController.Ability; });
            return entries.Count();
        }

        public int GetNumberOfTimesAbilityHasBeenUsedThisGame(AbilityController abilityController)
        {
            // Same count taken over the whole journal rather than the current pitch.
            var entries = this.Game.Journal.FindUseAbilityEntriesWhere(e => { return e.Ability == abilityController.Ability; });
            return entries.Count();
        }

        public bool HasAbilityBeenUsedThisPitch(AbilityController abilityController)
        {
            return GetNumberOfTimesAbilityHasBeenUsedThisPitch(abilityController) > 0;
        }

        public bool HasAbilityBeenUsedThisGame(AbilityController abilityController)
        {
            return GetNumberOfTimesAbilityHasBeenUsedThisGame(abilityController) > 0;
        }

        public void AdjustAbilityCount(PlayerCardController player, AbilityType abilityType, int adjustment, AbilityController abilitySource)
        {
            // The lookup covers every card, including inactive ones; a missing ability is logged
            // and nothing changes.
            AbilityController a = FindAbilityController(player, abilityType);

            if ( a != null )
            {
                AdjustAbilityCount(a, adjustment, abilitySource);
            }
            else
            {
                Log.Warning("Was not able to find " + player.Card.Title + "'s " + abilityType + " ability to adjust.");
            }
        }

        public void SetPlayerChooseAnyCount(PlayerCardController player, IEnumerable<AbilityType> types, int numberOfChoices)
        {
            var action = new SetChooseAnyCountAction(this, player, types, numberOfChoices);
            DoAction(action);

            // A recheck follows because new choices can make abilities eligible to be offered.
            CheckForNewAbilityActivations();

        }






        public void ActivateStartOfStateAbilities(PlayerCardController player)
        {


            // frontend should wait for activations and activate OK button if we are in no-buttons state

            // activations are waiting, determine what the player count can allow and activate
            // these will need to be dealt with on the frontend, which will call UseCurrentActivation as appropriate
            foreach ( var abilityController in player.AbilityControllers.SelectMany(ac => ac.Value) )
            {
                // Tries every ability of the given player, whether or not the card is active, and
                // activates each one that CanBeActivatedNow accepts.
                if ( CanBeActivatedNow(abilityController) )
                {
                    ActivateAbility(abilityController);
                }
            }


        }

        public void ActivateContinue(Team team, AbilityController abilitySource)
        {
            var action = new ContinueActivation(this, team, abilitySource);
            Activate(action);
        }


        public void ActivateAbility(PlayerCardController player, AbilityType abilityType)
        {
            // Searches the player controller itself; a missing ability is logged.
            var a = player.FindAbilityController(abilityType);
            if ( a != null )
            {
                ActivateAbility(a);
            }
            else
            {
                Log.Warning("(GameController.ActivateAbility) Could not find an AbilityController for " + player.PlayerCard.Title + "'s " + abilityType + " ability.");
            }
        }

        /// <summary>
        /// Activates this ability controller. This means that the ability becomes available for use:
        /// Controlling, Fielding/Switching, Batting/Running
        /// </summary>
        /// <param name="abilityController"></param>
        public void ActivateAbility(AbilityController abilityController, bool fromSavedGame = false, AbilityController abilitySource = null)
        {
            // Auto-used abilities skip the pending list and run at once through a
            // UseAbilityAction.
            if ( ShouldAutoUseAbility(abilityController) )
            {
                UseAbility(abilityController, fromSavedGame);
            }
            else
            {
                // Other abilities get at most one AbilityActivation each, and a Continue may then
                // be offered to the ability's team.
                if ( !DoesAbilityActivationExist(abilityController) )
                {

                    var abilityActivation = new AbilityActivation(this, abilityController, abilitySource);
                    Activate(abilityActivation);

                    ActivateContinueIfApplicable(abilityController.Team);

                }
            }
        }

        public void UseActivation(Activation activation)
        {

            // After the activation runs, the wait event fires again if anything is still pending,
            // including activations the use itself created.
            activation.DoActivation();
            WaitForActivations();
        }

        public void UseAbility(AbilityController ability, bool fromSavedGame = false)
        {
            var action = new UseAbilityAction(this, ability, fromSavedGame);
            DoAction(action);

        }

        public bool ShouldAutoUseAbility(AbilityController abilityController)
        {
            // An ability's own AutoUseWhenActivated flag takes priority. Otherwise only Double
            // abilities are used automatically, and only while AutoUseDoubleAbilities is true.
            if ( abilityController.AutoUseWhenActivated )
            {
                return true;
            }
            else if ( abilityController.AbilityType == AbilityType.Double && AutoUseDoubleAbilities )
            {
                return true;
            }

            return false;
        }

        public IDie FindDie(string name)
        {
            // Matching ignores case, so "Swing" and "SWING" both give the swing die, and any other
            // name gives null. A null name throws, because ToLower is called on it.
            name = name.ToLower();

            if ( name == "swing" )
            {
                return Game.SwingDie;
            }
            else if ( name == "control" )
            {
                return Game.ControlDie;
            }
            else if ( name == "pitch" )
            {
                return Game.PitchDie;
            }
            else
            {
                return null;
            }
        }
        public IEnumerable<IDie> FindDice(IEnumerable<string> names)
        {
            var returnValue = new List<IDie>();

            foreach ( var name in names )
            {
                // Produces one entry per name in order; unknown names become null entries rather
                // than being dropped.
                returnValue.Add(FindDie(name));
            }

            return returnValue;
        }

        public CardController FindCardController(ICard card)
        {
            // First controller whose card is the same reference; null if none.
            return this.CardControllers.Where(cc => cc.Card == card).FirstOrDefault();
        }

        public CardController FindCardController(string identifier)
        {
            // First controller whose card identifier matches; null if none.
            return this.CardControllers.Where(cc => cc.Card.Identifier == identifier).FirstOrDefault();
        }

        public PlayerCardController FindPlayerCardController(IPlayerCard playerCard)
        {
            // The cast is applied to FirstOrDefault, so no match returns null rather than
            // throwing.
            return ( PlayerCardController )this.CardControllers.Where(cc => cc is PlayerCardController && cc.Card == playerCard).FirstOrDefault();
        }

        /// <summary>
        /// Finds the first activation that meets the criteria requested.
        /// </summary>
        /// <param name="activationCriteria"></param>
        /// <returns></returns>
        public Activation FindActivation(Func<Activation, bool> activationCriteria)
        {
            // Returns the earliest-added match, or null.
            return this._currentActivations.Where(activationCriteria).FirstOrDefault();
        }

        /// <summary>
        /// Finds all activations that meet the criteria
        /// </summary>
        /// <param name="activationCriteria"></param>
        /// <returns></returns>
        public IEnumerable<Activation> FindActivations(Func<Activation, bool> activationCriteria)
        {
            // The result is a lazy view of the live list. Code that deactivates while iterating it
            // takes a copy first, as DeactivateAbility does.
            return this._currentActivations.Where(activationCriteria);
        }


        /// <summary>
        /// Finds all AbilityControllers registered with the game that meet the criteria.
        /// </summary>
        /// <param name="abilityCriteria"></param>
        /// <returns></returns>
        public IEnumerable<AbilityController> FindActiveAbilityControllersWhere(Func<AbilityController, bool> abilityCriteria)
        {
            return this.ActiveAbilityControllers.Where(abilityCriteria);
        }

        /// <summary>
        /// Finds the AbilityController registered with the game related to the passed in ability, if it exists.
        /// </summary>
        /// <param name="ability"></param>
        /// <returns></returns>
        public AbilityController FindAbilityController(Ability ability)
        {
            // Searches all controllers, active or not. A miss is logged using the ability's player
            // card and type, and null is returned.
            var returnValue = this.AllAbilityControllers.Where(a => a.Ability == ability).FirstOrDefault();
            if ( returnValue != null )
            {
                return returnValue;
            }
            else
            {
                Log.Warning("(GameController.FindAbilityController) Could not find an AbilityController for " + ability.PlayerCard.Title + "'s " + ability.AbilityType + " ability.");
                return null;
            }
        }

        /// <summary>
        /// Gets specific ability type of card for any player card controller type from all controllers, including inactive ones
        /// </summary>
        /// <param name="cardController"></param>
        /// <param name="abilityType"></param>
        /// <returns></returns>
        public AbilityController FindAbilityController(CardController cardController, AbilityType abilityType)
        {
            // Matches on both the card controller and the ability type. A miss is logged and
            // returns null, so callers check for null before using the result.
            var returnValue = this.AllAbilityControllers.Where(a => a.CardController == cardController && a.AbilityType == abilityType).FirstOrDefault();

            if ( returnValue != null )
            {
                return returnValue;
            }
            else
            {
                Log.Warning("(GameController.FindAbilityController) Could not find an AbilityController for " + cardController.Card.Title + "\'s " + abilityType + " ability.");
                return null;
            }
        }

        /// <summary>
        /// Finds all abilities from the current card that match the ability. Those activations are then deactivated.
        /// </summary>
        /// <param name="abilityToDeactivate"></param>
        public void DeactivateAbility(AbilityController abilityToDeactivate)
        {

            // should easily be able to find all activations this ability could be part of, and remove all of them
            foreach ( Activation activation in this.FindActivations(a =>
                        {
                            // Matches every pending AbilityActivation whose controller is this
                            // one; the matches are copied to a list before removal, because
                            // Deactivate edits the pending list.
                            return a is AbilityActivation &&
                            ( a as AbilityActivation ).AbilityController == abilityToDeactivate;
                        }).ToList() )
            {
                // The ability's count is reset after this loop even when no activation was found.
                this.Deactivate(activation);
            }

            // reset ability usages
            abilityToDeactivate.Ability.ResetCount();
        }

        public void AdjustDieValue(NumericalDie die, int value, AbilityController abilitySource)
        {

            var action = new AdjustDieValueAction(this, die, value, abilitySource);
            DoAction(action);

        }

        public void MakeUncrushable(ThrowPitchAction throwAction, AbilityController abilitySource)
        {
            MakeUncrushableAction action = new MakeUncrushableAction(this, throwAction, abilitySource);

            DoAction(action);
        }

        public void FlipDie(IDie die, AbilityController abilitySource)
        {
            FlipDieAction action = new FlipDieAction(this, die, abilitySource);

            DoAction(action);

        }

        public void SetDieValue(IDie die, int? numericalValue, PitchType? pitchTypeValue, bool alsoSetNatural, SetDieReason reason, bool alsoPreventsAbilities, AbilityController abilitySource)
        {
            // Every option travels on one SetDieValueAction; for a numerical die the pitch-type
            // value is null, and for the pitch die the number is null.
            SetDieValueAction action = new SetDieValueAction(this, die, numericalValue, pitchTypeValue, alsoSetNatural, reason, alsoPreventsAbilities, abilitySource);

            DoAction(action);
        }

        public void AwardAbility(PlayerCardController player, AbilityType abilityType, AbilityController abilitySource = null)
        {
            // Awarding raises the count by the controller's NumberOfUsesGrantedWhenAwarded through
            // AdjustAbilityCount, so the same choose-any and Continue rules apply. A missing
            // ability is only logged by the lookup.
            var ac = FindAbilityController(player, abilityType);
            if ( ac != null )
            {
                AdjustAbilityCount(ac, ac.NumberOfUsesGrantedWhenAwarded, abilitySource);
            }

        }



        public void AdjustFielding(PitcherCardController pitcher, int amount, AbilityController abilitySource)
        {
            AdjustFieldingAction action = new AdjustFieldingAction(this, pitcher, amount, abilitySource);
            DoAction(action);
        }

        public void AdjustSpeed(BatterCardController batter, int amount, AbilityController abilitySource)
        {
            AdjustSpeedAction action = new AdjustSpeedAction(this, batter, amount, abilitySource);
            DoAction(action);

        }

        public void IgnoreTrait(PlayerCardController player, AbilityType abilityType, AbilityController abilitySource)
        {
            var abilityController = FindAbilityController(player, abilityType);
            var action = new IgnoreAbilityAction(this, abilityController, abilitySource);
            DoAction(action);
        }

        public void UnignoreTrait(PlayerCardController player, AbilityType abilityType, AbilityController abilitySource)
        {
            var abilityController = FindAbilityController(player, abilityType);
            var action = new UnignoreAbilityAction(this, abilityController, abilitySource);
            DoAction(action);
        }

        public void SetFielding(PitcherCardController pitcher, int amount)
        {

            SetFieldingAction action = new SetFieldingAction(this, pitcher, amount);
            DoAction(action);
        }

        /// <summary>
        /// Sets speed on the card. This is usually a harder setting - abilities can't affect it because it's directly set.
        /// </summary>
        /// <param name="batter"></param>
        /// <param name="amount"></param>
        public void SetSpeed(BatterCardController batter, int amount)
        {

            // A direct set through SetSpeedAction, as opposed to AdjustSpeed, which applies an
            // amount from an ability source.
            SetSpeedAction action = new SetSpeedAction(this, batter, amount);
            DoAction(action);

        }

        public int GetContactMinimumSafeRoll()
        {
            // A higher batter Speed lowers the roll needed to be safe, but the result never drops
            // below MinimumNumericalDieValue.
            return Math.Max(Constants.MinimumNumericalDieValue, Constants.MinimumRunRoll - Game.ActiveBatter.Speed);
        }

        public int GetContactMinimumOutRoll()
        {
            // Same formula using the pitcher's Fielding: more fielding means a lower out
            // threshold, floored at the die minimum.
            return Math.Max(Constants.MinimumNumericalDieValue, Constants.MinimumRunRoll - Game.ActivePitcher.Fielding);
        }

        public void AbilityTakesEffect(AbilityController abilityController, bool remainInEffect = false, AbilityController abilitySource = null)
        {

            var action = new AbilityTakesEffectAction(this, abilityController, remainInEffect, abilitySource);
            DoAction(action);

        }

        /// <summary>
        /// Returns the pitch result evaluated from the given dice.
        /// </summary>
        /// <returns></returns>
        public PitchResult? EvaluatePitchResults(Die<PitchType?> pitchDie, NumericalDie control, NumericalDie swing, bool isThrowingPitch)
        {
            // Evaluation runs as an action so abilities can see or change it. The caller gets
            // whatever result the action holds after DoAction, which may be null.
            EvaluatePitchResultAction action = new EvaluatePitchResultAction(this, pitchDie, control, swing, isThrowingPitch);
            DoAction(action);

            return action.PitchResult;
        }

        public void SetPitchResult(EvaluatePitchResultAction evaluate, PitchResult result, AbilityController abilitySource)
        {
            SetPitchResultAction action = new SetPitchResultAction(this, evaluate, result, abilitySource);

            DoAction(action);
        }

        public bool IsOnBase(BatterCard batter)
        {
            // Compares by reference against the three base slots.
            return Game.FirstBaseRunner == batter || Game.SecondBaseRunner == batter || Game.ThirdBaseRunner == batter;
        }

        public void ResetAbilitiesOnNewPitch()
        {
            // Clears per-pitch state on active abilities only; controllers on inactive cards keep
            // theirs.
            foreach ( var controller in ActiveAbilityControllers )
            {
                controller.ResetOnNewPitch();
                controller.Ability.SetUsedThisPitch(false);
                controller.Ability.SetEarnedThisPitch(false);

            }
        }

        public IEnumerable<AbilityController> FindOpenEndedAbilitiesInEffect()
        {
            // Looks over every controller, not just the active ones.
            return AllAbilityControllers.Where(ac => ac.IsInEffectByController);
        }

        public StateController FindStateController(StateType stateType)
        {
            return this.StateManager.FindStateController(stateType);
        }

        public void SetPitchTokens(PitchTokens pitchTokens, Location location, Direction direction)
        {
            var action = new SetPitchTokensAction(this, pitchTokens, location, direction);
            DoAction(action);
        }


        public bool IsPitchCrushable()
        {
            // Only abilities that are not unavailable are asked, and the pitch is crushable unless
            // one of them answers otherwise.
            var returnValue = AskAllActiveAbilityControllers(a => a.AskIfPitchIsCrushable(), true, a => !a.Ability.IsUnavailable, "Is this pitch crushable?");

            // true unless otherwise indicated
            return returnValue == null || returnValue.Value == true;
        }

        public T? AskAllActiveAbilityControllers<T>(Func<AbilityController, T?> questionToAsk, T? defaultValue, Func<AbilityController, bool> abilityCriteria = null, string debugString = null)
            where T : struct, IComparable
        {
            // A null filter asks every active controller.
            if ( abilityCriteria == null )
            {
                abilityCriteria = ac => true;
            }

            // Controllers are asked one at a time in ActiveAbilityControllers order. The first
            // non-null answer is returned at once, so later controllers are not asked; with no
            // answer, the default comes back.
            foreach ( var ac in ActiveAbilityControllers.Where(abilityCriteria) )
            {
                var response = questionToAsk(ac);
                if ( response != null )
                {
                    return response;
                }
            }

            return defaultValue;
        }

        public PitchResult? DeterminePitchResult()
        {
            var pitchValue = Game.PitchDie.CurrentValue;
            var controlValue = Game.ControlDie.CurrentValue;
            var swingValue = Game.SwingDie.CurrentValue;
            var naturalSwingValue = Game.SwingDie.NaturalValue;

            // Both pitch and control values are needed, otherwise the result is null. A missing
            // current or natural swing means the batter took the pitch; otherwise the swing is
            // compared.
            if ( pitchValue != null && controlValue != null )
            {
                if ( swingValue == null || naturalSwingValue == null )
                {
                    // take pitch
                    return DetermineTakePitchResult(pitchValue.Value);
                }
                else
                {
                    return DeterminePitchResult(pitchValue.Value, controlValue.Value, swingValue.Value, naturalSwingValue.Value);
                }


            }

            return null;
        }

        public PitchResult? DetermineTakePitchResult(PitchType pitchType)
        {
            // On a taken pitch only a Ball stays a ball; a strike, a corner or any other type
            // counts as a strike.
            if ( pitchType == PitchType.Ball )
            {
                return PitchResult.Ball;
            }

            return PitchResult.Strike;
        }

        public PitchResult? DeterminePitchResult(PitchType pitchType, int controlValue, int swingValue, int naturalSwingValue)
        {
            // Abilities may change the pitch type before the dice are compared. Ball: a swing
            // above control is a strike, otherwise a ball. Strike: below control is a strike,
            // equal is a foul, and above is contact or a crush. Corner: only an exact match is
            // contact, anything else a strike. For example, a strike pitch with control 4 gives
            // Strike on a swing of 3 and Foul on a swing of 4. Any other type gives null.
            var actualPitchType = this.AskIfPitchTypeIsChanged(pitchType);

            if ( actualPitchType == PitchType.Ball )
            {
                if ( swingValue > controlValue )
                {
                    return PitchResult.Strike;
                }
                else
                {
                    return PitchResult.Ball;
                }
            }
            else if ( actualPitchType == PitchType.Strike )
            {
                if ( swingValue < controlValue )
                {
                    return PitchResult.Strike;
                }
                else if ( swingValue == controlValue )
                {
                    return PitchResult.Foul;
                }
                else
                {
                    if ( !IsCrush(swingValue, naturalSwingValue) )
                    {
                        return PitchResult.Contact;
                    }
                    else
                    {
                        return PitchResult.Crush;
                    }

                }
            }
            else if ( actualPitchType == PitchType.Corner )
            {
                if ( swingValue == controlValue )
                {
                    return PitchResult.Contact;
                }
                else
                {
                    return PitchResult.Strike;
                }
            }

            return null;
        }

        public void ResetSwingDie()
        {
            Game.SwingDie.Reset();
        }

        public void ResetControlDie()
        {
            Game.ControlDie.Reset();
        }

        public void ResetRunWinningTeam()
        {
            Game.SetRunWinningTeam(null);
        }

        public void ResetPitchDice()
        {
            // Resets the pitch and control dice and leaves the swing die alone.
            Game.PitchDie.Reset();
            Game.ControlDie.Reset();
        }

        public BatterCard GetRunnerNearestHome()
        {
            // Checks third, then second, then first; null when the bases are empty.
            if ( Game.ThirdBaseRunner != null )
            {
                return Game.ThirdBaseRunner;
            }
            else if ( Game.SecondBaseRunner != null )
            {
                return Game.SecondBaseRunner;
            }
            else if ( Game.FirstBaseRunner != null )
            {
                return Game.FirstBaseRunner;
            }

            return null;
        }

        public void RunnerIsOut(BatterCard runner)
        {
            // The runner is passed to IncreaseOuts, which removes them and sends play back to
            // ChoosePitchTokens.
            IncreaseOuts(OutReason.RunnerOut, runner);
        }

        private void RemoveRunner(BatterCard runner)
        {
            var action = new RemoveRunnerAction(this, runner);
            DoAction(action);
        }


        public PitchType AskIfPitchTypeIsChanged(PitchType pitchType)
        {
            // The first active ability that answers decides the pitch type; with no answer the
            // original type stands.
            var returnValue = AskAllActiveAbilityControllers(a => a.AskIfPitchTypeIsChanged(pitchType), pitchType, debugString: "Is pitch type changed from " + pitchType + "?");
            if ( returnValue != null )
            {
                return returnValue.Value;
            }

            return pitchType;
        }


        public void EjectActivePitcher(AbilityController abilitySource)
        {

            // The replacement is the first available relief pitcher in card order, or null if no
            // pitcher can relieve.
            this.ChangePitcher(AvailableReliefPitchers.FirstOrDefault(), ChangePitcherReason.PitcherEjected, abilitySource);
        }

        public ContinueActivation DeactivateContinue(Team team, AbilityController abilitySource)
        {

            // With no matching Continue, Deactivate ignores the null and null is returned.
            var continueActivation = FindContinueActivation(team);
            Deactivate(continueActivation);
            return continueActivation;
        }

        public ContinueActivation FindContinueActivation(Team team)
        {
            // With a team given, only that team's Continue counts and this unfiltered result is
            // replaced; with a null team, the earliest Continue of any team is returned.
            var findActivation = FindActivation(a => a is ContinueActivation);
            if ( team != null )
            {
                findActivation = FindActivation(a => a is ContinueActivation && a.Team == team);
            }

            if ( findActivation != null )
            {
                return ( findActivation as ContinueActivation );
            }

            return null;
        }

        public void ActivateContinueIfApplicable(Team team, AbilityController abilitySource = null)
        {
            // A Continue is added for the team only when ShouldActivateContinue agrees.
            if ( ShouldActivateContinue() )
            {
                ActivateContinue(team, null);
            }
        }

        public bool ShouldActivateContinue()
        {
            // True only when something is pending, nothing pending must wait until used, all of it
            // belongs to one team, and none of it is a Continue or a dice roll. For example, two
            // non-waiting ability activations for the batting team give true; adding one for the
            // pitching team gives false.
            return CurrentActivations.Count() > 0 &&
                            CurrentActivations.All(a => !a.WaitUntilUsed) &&
                            CurrentActivations.Select(a => a.Team).Distinct().Count() == 1 &&
                            !CurrentActivations.Any(a => a is ContinueActivation) &&
                            !CurrentActivations.Any(a => a is RollDiceActivation);
        }

        public bool AskIfPitcherCanBeEjected(PitcherCardController pitcher)
        {
            // Ejection is allowed unless an active ability answers false.
            var response = AskAllActiveAbilityControllers(a => a.AskIfPitcherCanBeEjected(pitcher), true, debugString: "Can the pitcher be ejected?");

            return response == null || response.Value; // true unless otherwise indicated
        }

        public void ActivateFatigue(int amount, Team decidingTeam, AbilityController abilitySource)
        {
            PitcherFatigueActivation action = new PitcherFatigueActivation(this, amount, decidingTeam, abilitySource);
            this.Activate(action);

        }

        public void SetHandedness(PlayerCardController player, Handedness handedness, AbilityController abilitySource = null)
        {
            var action = new SetHandednessAction(this, player, handedness, abilitySource);

            this.DoAction(action);
        }

        /// <summary>
        /// just a convenience method for determining if the pitch die result is set to == pitch.
        /// </summary>
        /// <param name="pitchType"></param>
        /// <returns></returns>
        public bool IsPitchDieSetToValue(PitchType pitchType)
        {
            // An unset pitch die never matches.
            if ( Game.PitchDie.CurrentValue != null )
            {
                return Game.PitchDie.CurrentValue.Value == pitchType;
            }
            else
            {
                return false;
            }
        }

        public bool IsControlDieSetToValue(int control, bool naturalValue = false)
        {
            // An unset die never matches. With naturalValue true, both the current and the natural
            // value must equal control, so an adjusted value alone is not enough.
            if ( Game.ControlDie.IsSet )
            {

                if ( naturalValue )
                {
                    return Game.ControlDie.CurrentValue == control && Game.ControlDie.NaturalValue == control;
                }
                else
                {
                    return Game.ControlDie.CurrentValue == control;
                }


            }
            else
            {
                return false;
            }
        }

        public AbilityActivation FindAbilityActivation(AbilityController abilityController)
        {
            // The first pending AbilityActivation for this controller, or null.
            return this.CurrentActivations.Where(a => a is AbilityActivation && ( a as AbilityActivation ).AbilityController == abilityController).Select(a => a as AbilityActivation).FirstOrDefault();
        }

        public IEnumerable<AbilityActivation> FindAbilityActivationsWhere(Func<AbilityActivation, bool> criteria)
        {
            return this.CurrentAbilityActivations.Where(criteria);
        }

        public int? GetNumberOfTimesAbilityCanBeUsedThisTurn(AbilityController abilityController, bool assumeMVPUsed = false)
        {
            // Returns null when the controller has no player card controller or either count is
            // null. Otherwise it returns TotalUsableCount, reduced only when assumeMVPUsed applies
            // to a batter with uses left.
            if ( abilityController.PlayerCardController != null )
            {
                var usableCount = GetAbilityUsableCount(abilityController.PlayerCardController, abilityController.AbilityType);
                var totalUsableCount = GetAbilityTotalUsableCount(abilityController.PlayerCardController, abilityController.AbilityType);

                if ( usableCount != null && totalUsableCount != null )
                {
                    // Example: a total of 3 with 1 usable leaves 2 remaining. A choose-any MVP
                    // offering Special and this ability's type cuts that to 1, giving 1 + 1 = 2;
                    // an Or-type MVP choose-any cuts it to 0, giving 1.
                    int? remainingCount = totalUsableCount - usableCount;

                    // if remainingCount > 1 and MVP, then subtract remainingCount by however many MVPs are left if assume used
                    if ( remainingCount > 0 && assumeMVPUsed && abilityController.PlayerCardController.IsBatter )
                    {
                        var mvpAbility = FindAbilityController(abilityController.PlayerCardController, AbilityType.Double);
                        if ( mvpAbility is MvpChooseAnyAbilityController )
                        {
                            var mvpChooseAnyController = mvpAbility as MvpChooseAnyAbilityController;

                            if ( mvpChooseAnyController.AndOrChooseAny != null )
                            {
                                if ( mvpChooseAnyController.AndOrChooseAny.Value == AndOr.Or )
                                {
                                    remainingCount = 0;
                                }
                            }

                        }
                        else if ( mvpAbility is ChooseAnyAbilityController )
                        {
                            var chooseAnyController = mvpAbility as ChooseAnyAbilityController;

                            // if the available choices match a single pool of Special/abilityController.AbilityType,
                            // and the MVP number of choices is still intact, we want to count this an MVP. We won't later if
                            // the count doesn't remain intact this pitch.
                            if ( chooseAnyController.Choices.Contains(AbilityType.Special) && chooseAnyController.Choices.Contains(abilityController.AbilityType) )
                            {
                                remainingCount = remainingCount - 1;
                            }
                        }

                        var used = usableCount.Value;

                        totalUsableCount = used + remainingCount;
                    }

                    return totalUsableCount.Value;
                }
            }

            return null;
        }

        public int? GetAbilityUsableCount(PlayerCardController playerCardController, AbilityType abilityType)
        {
            // Reads the ability's UsableCount; FindAbility is expected to find the type on the
            // player's card.
            return playerCardController.PlayerCard.FindAbility(abilityType).UsableCount;
        }

        public int? GetAbilityTotalUsableCount(PlayerCardController playerCardController, AbilityType abilityType)
        {
            return playerCardController.PlayerCard.FindAbility(abilityType).TotalUsableCount;
        }

        public bool IsPitcherLocationFatigued()
        {
            // Reads the active pitcher controller's card and does not look at the ace location,
            // unlike IsPitcherFatigued.
            return ActivePitcherCardController.PitcherCard.LocationFatigue >= Constants.MaximumPitcherFatigue;
        }

        public bool IsPitcherDirectionFatigued()
        {
            return ActivePitcherCardController.PitcherCard.DirectionFatigue >= Constants.MaximumPitcherFatigue;
        }

        /// <summary>
        /// Determines based on usable count, batter swap, and other limits if this ability can be used this pitch by it's current owner
        /// </summary>
        /// <param name="abilityController"></param>
        /// <returns></returns>
        public bool IsAbilityPossibleToUseThisPitch(AbilityController abilityController)
        {
            // The controller's own check must pass first, and then a positive total usable count
            // is enough.
            if ( abilityController.IsAbilityPossibleToUseThisPitch() )
            {
                if ( ( abilityController.Ability.TotalUsableCount != null &&
                    abilityController.Ability.TotalUsableCount.Value > 0 ) )
                {
                    return true;
                }
                else
                {
                    // use total count (if not null) but adjust for mvp, check each usable count now.
                    Func<AbilityController, bool?> checkAggregate = a =>
                    {
                        bool? returnValue = null;
                        if ( !( a.Ability.IsUnavailable ) && a.CardController == abilityController.CardController )
                        {
                            var makesPossible = a.AskIfThisAbilityMakesAnotherAbilityPossibleToUse(abilityController);
                            if ( makesPossible == true )
                            {
                                returnValue = true;
                            }

                        }

                        return returnValue;
                    };

                    var response = AskAllActiveAbilityControllers(checkAggregate, false, null, "Is ability " + abilityController + " possible to use this pitch?");
                    return response.GetValueOrDefault(false);
                }
            }

            return false;
        }

        /// <summary>
        /// Determines based on usable count, batter swap, and other limits if the ability passed in can be used this pitch by 
        /// the passed in player
        /// </summary>
        /// <param name="player"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool IsAbilityPossibleToUseThisPitch(PlayerCardController player, AbilityType type)
        {
            // A null controller from the lookup is passed straight on.
            var controller = FindAbilityController(player, type);

            return IsAbilityPossibleToUseThisPitch(controller);


        }

        public bool AskIfPitchDieResultsAreAttainable(IEnumerable<PitchType> pitchTypes, AbilityController abilitySource)
        {

            foreach ( var pitchType in pitchTypes )
            {
                // Each pitch type is put in turn to active abilities, other than the source, that
                // could still be used this pitch; the first type any of them can reach gives true.
                var response = AskAllActiveAbilityControllers(ac => ac.AskIfPitchDieResultIsAttainable(pitchType), false, ac => ac != abilitySource && IsAbilityPossibleToUseThisPitch(ac), "Are pitch die results attainable?");

                if ( response != null && response.Value )
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Determines if the a range of numbers can be result from an abilitycontroller in this context.
        /// </summary>
        /// <param name="minValue"></param>
        /// <param name="maxValue"></param>
        /// <returns></returns>
        public bool AskIfControlDieResultIsAttainable(int minValue, int maxValue, bool mustBeNatural, AbilityController abilitySource)
        {
            Func<AbilityController, bool?> checkAggregate = ac =>
            {
                return ac.AskIfControlDieResultIsAttainable(minValue, maxValue, mustBeNatural);
            };

            // Same pattern for a range of control values, optionally requiring a natural roll;
            // only an explicit true counts.
            var response = AskAllActiveAbilityControllers(checkAggregate, false, ac => ac != abilitySource && IsAbilityPossibleToUseThisPitch(ac), "Are control die results attainable?");
            return response != null && response.Value == true;
        }

        public IEnumerable<int> GetAllAdjustmentPossibilities(PlayerCardController player)
        {
            var die = player.NumericalDie;

            // Builds every distinct nonzero net change the player could make to their numerical
            // die, combining each qualifying ability's adjustments as many times as it could be
            // used.
            var acs = ActiveAbilityControllers.Where(ac =>
            {
                return ac.PlayerCardController == player && !ac.Ability.IsUnavailable && ac.CanAdjustDie(die, PositiveNegative.Either);
            });

            var negative = new List<int>();
            var positive = new List<int>();
            var returnValue = new List<int>();

            // The first pass counts all qualifying abilities and assumes the MVP is used; the
            // second counts only non-special ones without that assumption. Sums from the first
            // pass go into positive and sums from the second into negative, whatever their sign.
            for ( int j = 0; j < 2; j++ ) // second pass only counts non-special abilities
            {
                bool isNonSpecial = true;
                if ( j == 1 )
                {
                    acs = acs.Where(ac => !ac.IsSpecial);
                    isNonSpecial = false;
                }

                foreach ( var ar in acs )
                {
                    int amount = 0;

                    // For a batter, extra uses are counted from special and trait outcomes that
                    // would grant this ability type to this player.
                    if ( player.IsBatter )
                    {
                        var possibilities = this.FindUsableSpecialAbilityAndTraitOutcomes(TeamRole.Batting, null, null, null);

                        foreach ( var aOutcome in possibilities )
                        {
                            if ( aOutcome.AbilityGainResult != null && aOutcome.AbilityGainResult.PlayerCardController == player && aOutcome.AbilityGainResult.AbilityType == ar.AbilityType )
                            {
                                amount += aOutcome.AbilityGainResult.AmountOfAbilitiesGained;
                            }
                        }
                    }

                    var uses = GetNumberOfTimesAbilityCanBeUsedThisTurn(ar, isNonSpecial);
                    if ( uses != null )
                    {
                        amount += uses.Value;
                    }

                    // Each use adds the ability's adjustments alone and combined with every sum
                    // already in that pass's list. Example: adjustments +1 and -1 used twice; the
                    // first use stores {1, -1}, and the second adds 1, -1, 2, 0, 0, -2, which
                    // leaves {1, -1, 2, -2} after merging and dropping zero.
                    for ( int i = 0; i < amount; i++ )
                    {
                        // create a working copy of all adjustnents we can make for the express purpose of adding the ones we don't have currently

                        var adjustmentsCopy = ar.GetAllDieAdjustments().ToList();

                        foreach ( var currentAdjustmentValue in adjustmentsCopy.ToList() )
                        {

                            if ( j == 0 )
                            {
                                foreach ( var prev in positive )
                                {
                                    adjustmentsCopy.Add(prev + currentAdjustmentValue);
                                }
                            }
                            else
                            {
                                foreach ( var prev in negative )
                                {
                                    adjustmentsCopy.Add(prev + currentAdjustmentValue);
                                }
                            }

                        }

                        // don't forget to add the adjustments we created by working with the previous state (example: R + B)
                        foreach ( var addition in adjustmentsCopy )
                        {
                            if ( j == 0 )
                            {
                                positive.Add(addition);
                            }
                            else
                            {
                                negative.Add(addition);
                            }

                        }
                    }


                }
            }


            // Union removes repeats across both lists, and zero is dropped because it changes
            // nothing.
            foreach ( var res in positive.Union(negative) )
            {
                if ( !returnValue.Contains(res) && res != 0 )
                {
                    returnValue.Add(res);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Returns the maximum amount of adjustments a player can make to its die result as indicated.
        /// </summary>
        /// <param name="player"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public int GetMaximumNumericalDieAdjustmentPossibleForPlayer(PlayerCardController player, PositiveNegative direction, bool assumeMVPUsed = false)
        {

            // For each qualifying ability, adds its maximum adjustment in the given direction
            // times its possible uses, counting gains from batting specials for a batter. Example:
            // a maximum of 1 per use, 2 uses and 1 gained use add 3.
            var die = player.NumericalDie;

            var playersAbilities = ActiveAbilityControllers.Where(ac =>
            {
                return ac.PlayerCardController == player && !ac.Ability.IsUnavailable && ac.CanAdjustDie(die, direction);
            });

            int returnValue = 0;

            // loop over all usable abilities for the player with this adjustment
            foreach ( var ar in playersAbilities )
            {
                int vamount = 0;

                // if the player is batting, then we need to check abilities that can be unlocked by 2b
                if ( player.IsBatter )
                {
                    var vpossibilities = this.FindUsableSpecialAbilityAndTraitOutcomes(TeamRole.Batting, null, null, null);

                    foreach ( var aOutcome in vpossibilities )
                    {
                        if ( aOutcome.AbilityGainResult != null && ( aOutcome.AbilityGainResult.PlayerCardController == player && aOutcome.AbilityGainResult.AbilityType == ar.AbilityType ) )
                        {
                            vamount += aOutcome.AbilityGainResult.AmountOfAbilitiesGained;
                        }
                    }
                }

                var vuses = GetNumberOfTimesAbilityCanBeUsedThisTurn(ar, assumeMVPUsed);
                if ( vuses != null )
                {
                    vamount += vuses.Value;
                }

                returnValue += ar.MaximumDieAdjustment(die, direction) * vamount;

            }



            return returnValue;
        }

        /// <summary>
        /// Finds all abilities and traits that are special that can possibly be used this pitch, if they weren't already.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<AbilityController> FindUsableSpecialAbilitiesAndTraits(TeamRole teamRole)
        {
            // Player abilities of type Special or Trait on the team with the given role that are
            // active and not unavailable.
            return FindUsableAbilitiesWhere(ac => ac.PlayerCardController != null && ac.PlayerCardController.PlayerCard.Team.TeamRole == teamRole && ( ac.AbilityType == AbilityType.Special || ac.AbilityType == AbilityType.Trait ));
        }

        public IEnumerable<AbilityOutcome> FindUsableSpecialAbilityAndTraitOutcomes(TeamRole teamRole, PitchType? pitchType, int? controlValue, int? swingValue)
        {
            var returnValue = new List<AbilityOutcome>();

            // Expands every usable special or trait into its give-info variants and collects each
            // variant's outcomes for the given dice values. Null outcome lists are skipped, and
            // null dice values are passed on as they are.
            var specials = FindUsableSpecialAbilitiesAndTraits(teamRole);

            // if the ability is possible to use (a newly gained special), only specify the swing value when needed as a filter,
            // otherwise pitch and control will always pass.
            foreach ( var special in specials )
            {
                foreach ( var a in special.GenerateAllGiveInfoPossibilities(pitchType, controlValue) )
                {
                    var aos = a.GetAbilityOutcomePossibilities(pitchType, controlValue, swingValue, 1, null);

                    if ( aos != null )
                    {
                        returnValue.AddRange(aos);
                    }
                }

            }

            return returnValue;


        }



        public int GetNumberOfPitchDieSides(PitchType pitchType)
        {
            // Ball and Corner have their own side counts; every other type, Strike included, uses
            // the strike count.
            if ( pitchType == PitchType.Ball )
            {
                return Constants.NumberOfPitchDieSidesWithABall;
            }
            else if ( pitchType == PitchType.Corner )
            {
                return Constants.NumberOfPitchDieSidesWithACorner;
            }
            else
            {
                return Constants.NumberOfPitchDieSidesWithAStrike;
            }
        }

        /// <summary>
        /// Primarily used during setup and swaps actions to set abilities that must be refreshed
        /// </summary>
        /// <param name="playerCardController"></param>
        public void ResetAllAbilityCounts(PlayerCardController playerCardController)
        {
            // Zeroes the Double, Red, White and Special counts, skipping any type the player
            // lacks. It then zeroes the choose-any count with null types, which also rechecks new
            // activations.
            SetAbilityCount(playerCardController, AbilityType.Double, 0);
            SetAbilityCount(playerCardController, AbilityType.Red, 0);
            SetAbilityCount(playerCardController, AbilityType.White, 0);
            SetAbilityCount(playerCardController, AbilityType.Special, 0);
            SetPlayerChooseAnyCount(playerCardController, null, 0);
        }

        public void SetAbilityCount(PlayerCardController playerCardController, AbilityType type, int count, AbilityController abilitySource = null)
        {
            var adc = FindAbilityController(playerCardController, type);
            if ( adc != null )
            {
                SetAbilityCount(adc, count, abilitySource);
            }
        }

        public void SetAbilityCount(AbilityController abilityController, int count, AbilityController abilitySource)
        {


            var action = new SetAbilityCountAction(this, abilityController, count, abilitySource);
            DoAction(action);

        }

        public int GetMaximumDieRerollsPossibleForPlayer(PlayerCardController playerCardController, IDie die)
        {
            // For each qualifying ability, adds its rerolls per use times its uses; abilities
            // whose use count is null add nothing.
            var playersActiveAbilities = ActiveAbilityControllers.Where(ac =>
            {
                return ac.PlayerCardController == playerCardController && !ac.Ability.IsUnavailable && ac.CanRerollDie(die);
            });

            var returnValue = 0;

            foreach ( var playersActiveAbility in playersActiveAbilities )
            {
                var uses = GetNumberOfTimesAbilityCanBeUsedThisTurn(playersActiveAbility);
                if ( uses != null )
                {
                    returnValue += ( ( playersActiveAbility.MaximumNumberOfDieRerolls(die) ) * uses.Value );
                }

            }

            return returnValue;
        }


        /// <summary>
        /// Iterates through all active controllers and checks to see if any of them want to change the pitch result.
        /// </summary>
        /// <param name="currentPitchResult"></param>
        /// <param name="pitchType"></param>
        /// <param name="controlValue"></param>
        /// <param name="naturalControlValue"></param>
        /// <param name="swingValue"></param>
        /// <param name="naturalSwingValue"></param>
        /// <param name="abilityCriteria"></param>
        /// <returns></returns>
        public PitchResult AskIfPitchResultIsChanged(PitchResult currentPitchResult, PitchType pitchType, int controlValue, int naturalControlValue, int swingValue, int naturalSwingValue, Func<AbilityController, bool> abilityCriteria = null)
        {
            // Only in-effect controllers are asked, narrowed further by the optional filter; the
            // current result stands if none of them answers.
            Func<AbilityController, bool> func = ac => ac.IsInEffect;
            if ( abilityCriteria != null )
            {
                func = ac => ac.IsInEffect && abilityCriteria(ac);
            }

            var returnValue = this.AskAllActiveAbilityControllers(
                ac => ac.AskIfPitchResultIsChanged(pitchType, controlValue, naturalControlValue, swingValue, naturalSwingValue),
                currentPitchResult, func, "Is the pitch result changed from " + currentPitchResult + "?");

            return returnValue.GetValueOrDefault(currentPitchResult);
        }

        /// <summary>
        /// Searches for active ability controllers that are not unavailable and meet the criteria
        /// </summary>
        /// <param name="abilityCriteria"></param>
        /// <returns></returns>
        public IEnumerable<AbilityController> FindUsableAbilitiesWhere(Func<AbilityController, bool> abilityCriteria)
        {
            // A null filter accepts every active controller that is not unavailable.
            if ( abilityCriteria == null )
            {
                abilityCriteria = ac => true;
            }

            return ActiveAbilityControllers.Where(ac => !ac.Ability.IsUnavailable && abilityCriteria(ac));


        }

        public int GetMandatoryAdjustmentsForPlayer(PlayerCardController player, int value)
        {
            // Adds up the shifts that mandatory traits force on the player's die. A trait counts
            // only when it yields exactly one outcome, so a trait that offers a choice adds
            // nothing. Example: a pitcher value of 3 with a single outcome of control 4 adds 1.
            var abilities = FindUsableAbilitiesWhere(ac => ac.PlayerCardController == player && !ac.IsOptionalWhileInEffect && ac.IsTrait);

            var returnValue = 0;

            foreach ( var ability in abilities )
            {
                if ( player.IsPitcher )
                {

                    var possibilities = ability.GetAbilityOutcomePossibilities(null, value, null, 1, null);
                    if ( possibilities != null && possibilities.Count() == 1 )
                    {
                        if ( possibilities.First().PitchDicePair != null )
                        {
                            returnValue = returnValue + ( possibilities.First().PitchDicePair.Control - value );
                        }
                    }
                }
                else if ( player.IsBatter )
                {
                    var possibilities = ability.GetAbilityOutcomePossibilities(null, null, value, 1, null);
                    if ( possibilities != null )
                    {
                        if ( possibilities.Count() == 1 )
                        {
                            if ( possibilities.First().SwingDieResult != null )
                            {
                                returnValue = returnValue + ( possibilities.First().SwingDieResult.SwingValue - value );
                            }
                        }
                    }
                }
            }

            return returnValue;
        }

        public bool HasBeenEarnedThisPitch(AbilityController abilityController)
        {
            // Traits always count as earned; other abilities count when they are still usable this
            // pitch or flagged as earned.
            return ( abilityController.IsTrait || IsAbilityPossibleToUseThisPitch(abilityController) || abilityController.Ability.EarnedThisPitch );
        }

        public bool HasBeenEarnedThisPitch(PlayerCardController player, AbilityType abilityType)
        {
            var a = FindAbilityController(player, abilityType);
            return ( a != null && HasBeenEarnedThisPitch(a) );

        }

        public void ActivateCards(Team team, CardType cardType, Func<string, bool> identifierCriteria, Action<CardsActivation> response, AbilityController abilitySource)
        {
            var action = new CardsActivation(this, team, cardType, identifierCriteria, response, abilitySource);
            Activate(action);
        }

        public void AddCardToGame(Team team, ICard card, AbilityController abilitySource)
        {
            AddCardToGameAction action = new AddCardToGameAction(this, team, card, abilitySource);
            DoAction(action);
        }

        public Team FindTeam(TeamRole teamRole)
        {
            // Searches only the two active teams listed in Teams.
            return this.Teams.Where(t => t.TeamRole == teamRole).FirstOrDefault();
        }

        public void SetRunWinningTeam(Team newRunWinningTeam, AbilityController abilitySource = null)
        {
            // The current run-winning team is captured as the old value before the change.
            var action = new SetRunWinningTeamAction(this, Game.RunWinningTeam, newRunWinningTeam, abilitySource);
            DoAction(action);
        }

        public void ChallengeCall(ChallengeCallResult result, AbilityController abilitySource)
        {
            var action = new ChallengeCallAction(this, result, abilitySource);
            DoAction(action);
        }

        public void ChangeAbilityUsability(AbilityController abilityController)
        {
            // The controller is passed as both the target and the source.
            var action = new ChangeAbilityUsabilityAction(this, abilityController, abilityController);
            DoAction(action);
        }

        public bool DoesAbilityActivationExist(AbilityController abilityController)
        {
            // Reference test against pending ability activations; ActivateAbility and
            // CanBeActivatedNow use it to keep at most one activation per ability.
            return this.CurrentActivations.Any(a => a is AbilityActivation && ( a as AbilityActivation ).AbilityController == abilityController);
        }
    }


}
