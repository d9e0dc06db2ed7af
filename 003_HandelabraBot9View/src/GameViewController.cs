/*
 * Drives the Unity game scene: it builds or restores a Bot9 engine game, wires the engine's
 * callbacks into view-side queues, and feeds queued engine events to views a frame at a time.
 * Start loads the background scene, registers engine logging and multiplayer handlers, and starts
 * the SetupGame coroutine. SetupGame creates the game from new-game data, a continue save or
 * developer settings, rebuilds dice for a resumed state, attaches AI and tutorial helpers, then
 * starts the engine. Each frame, Update checks that animations, foreground elements and
 * notifications are clear, then calls ProcessGameInteractions. That method moves one pending
 * action or activation into processing, or advances the engine state once all three queues are
 * empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.AI;
using Handelabra.Bot9.Engine.Model;
using Handelabra.Bot9.View;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Handelabra.Bot9.View
{
    public class GameViewController : MonoBehaviour
    {
        /// <summary>
        /// Assigned only inside SetupGame; until then Update skips all game processing because it
        /// checks this for null.
        /// </summary>
        public Handelabra.Bot9.Engine.Controller.GameController GameController { get; private set; }

        /// <summary>
        /// Holds both GameAction and Activation objects in the order the engine reports them;
        /// FindNextThingToProcess scans it front to back, so earlier entries are dispatched first
        /// when eligible.
        /// </summary>
        private List<object> _pendingActionsAndActivations = new List<object>();
        /// <summary>
        /// Activations already handed to their views; an entry leaves only through
        /// HandleDeactivation, and the engine is not advanced while any remain.
        /// </summary>
        private List<Handelabra.Bot9.Engine.Controller.Activation> _processingActivations = new List<Handelabra.Bot9.Engine.Controller.Activation>();
        /// <summary>
        /// Actions already handed to their views; an entry leaves only through
        /// FinishProcessingGameAction, and the engine is not advanced while any remain.
        /// </summary>
        private List<Handelabra.Bot9.Engine.Controller.GameAction> _processingGameActions = new List<Handelabra.Bot9.Engine.Controller.GameAction>();

        public GameActionViewFactory GameActionViewFactory;
        public ActivationViewFactory ActivationViewFactory;

        public FatiguePanel FatiguePanel;
        public ActivePlayersPanel ActivePlayersPanel;
        public NotificationPanel NotificationPanel;
        public HUDPanel HUDPanel;
        public DiceBox MainDiceBox;
        public HintPanel HintPanel;

        public RunRollsPanel RunRollsPanel;

        public MultiplayerErrorPanel MultiplayerErrorPanel;
        public ForfeitPopup ForfeitPopup;

        public TutorialPanel TutorialPanel;
        public TextAsset BattingTutorialData;
        public TextAsset PitchingTutorialData;
        private TutorialManager _tutorialManager;
        /// <summary>
        /// A tutorial is detected solely by SetupGame having added a tutorial manager component.
        /// </summary>
        public bool IsTutorial { get { return _tutorialManager != null; } }

        /// <summary>
        /// Keyed by team, so at most one AI per side; filled in SetupGame and read when dispatching
        /// or deactivating activations of AI teams.
        /// </summary>
        private Dictionary<TeamType, AIPlayerController> _aiPlayers = new Dictionary<TeamType, AIPlayerController>();
        public Dictionary<TeamType, AIPlayerController> AIPlayers { get { return _aiPlayers; } }
        private float _aiDecisionTimeout = 1f;//how long (or short) each AI player should wait before making the next decision

        /// <summary>
        /// While this set is non-empty Update does no game processing, so every element added must
        /// later be removed or the game stalls.
        /// </summary>
        private HashSet<ForegroundElement> _visibleForegroundElements = new HashSet<ForegroundElement>();

		// Use this for initialization
		void Start()
        {
            // SetupGame's first yield defers the real game setup to a later frame, so the
            // multiplayer subscriptions at the end of this method are in place before the game
            // exists.
            Debug.Log("GameViewController Start");
            AnalyticsHelper.LogScreenVisit("GameView");

            // The engine reports through static delegates; these are removed in OnDestroy, so a
            // destroyed view stops receiving engine log lines.
            Log.DebugDelegate += new LoggerDelegate(EngineLogDebugHandler);
            Log.WarningDelegate += new LoggerDelegate(EngineLogWarningHandler);
            Log.ErrorDelegate += new LoggerDelegate(EngineLogErrorHandler);

            // The static background variant is chosen from a stored preference, defaulting to the
            // animated one; the additive load is skipped when that scene is already loaded, so
            // reopening the game view does not stack a second copy.
            string backgroundScene = PlayerPrefsX.GetBool("StaticBackground", false) ? "GameBackgroundStatic" : "GameBackground";
                if (!SceneManager.GetSceneByName(backgroundScene).isLoaded)
                {
                    SceneManager.LoadScene(backgroundScene, LoadSceneMode.Additive);
                }

            StartCoroutine(SetupGame());

            Debug.Log("GameViewController finished initialization");

            //subscribe after we load new settings so we don't get prop change messages
            SubscribeToMultiplayerEvents();
            this.RunRollsPanel.SubscribeToMultiplayerEvents();
        }

        private void OnDestroy()
        {
            // Delegate removal matches on target and method, so the new delegate instances below
            // detach the handlers added in Start.
            UnsubscribeFromMultiplayerEvents();

            Log.DebugDelegate -= new LoggerDelegate(EngineLogDebugHandler);
            Log.WarningDelegate -= new LoggerDelegate(EngineLogWarningHandler);
            Log.ErrorDelegate -= new LoggerDelegate(EngineLogErrorHandler);

			MusicHelper.StopMusicAndEffects(true);
        }

        private void EngineLogDebugHandler(string message)
        {
            Debug.Log(string.Format("ENGINE DEBUG: {0}", message));
        }

        private void EngineLogWarningHandler(string message)
        {
            Debug.LogWarning(string.Format("ENGINE WARNING: {0}", message));
        }

        private void EngineLogErrorHandler(string message)
        {
            Debug.LogError(string.Format("ENGINE ERROR: {0}", message));
        }

		/// <summary>
		/// Builds the game in priority order: new-game data from the menu, then a continue or debug
		/// save, then the developer DebugHelper settings. It then creates the GameController,
		/// restores view state, attaches AIs and tutorial, and calls StartGame. Failing to load an
		/// existing save stops the coroutine before any controller is made.
		/// </summary>
		private IEnumerator SetupGame()
        {
            // Waiting one frame lets other objects finish their Start before setup reads
            // singletons such as NewGameDataContainer and MenuController.
            yield return null;

            Game game = null;
            bool fromSave = false;

            string debugFilename = null;
            // Reduces a debug continue file name to the bare name the serializer expects by
            // stripping the "save-" marker, the user file prefix and the ".dat" extension. For
            // example "save-abc.dat" with an empty prefix becomes "abc".
            if (DebugHelper.Instance.ContinueGame)
            {
                debugFilename = DebugHelper.Instance.ContinueFile;
                if (!String.IsNullOrEmpty(debugFilename))
                {
                    debugFilename = debugFilename.Replace("save-", string.Empty);

					var newUserSave = GameSerializer.GetFilePrefix(false);
					if (!String.IsNullOrEmpty(newUserSave))
					{
						debugFilename = debugFilename.Replace(newUserSave, string.Empty);
					}

                    debugFilename = debugFilename.Replace(".dat", string.Empty);
                }
            }
            
			var newGameData = NewGameDataContainer.Instance;
			// True when the normal continue save exists or the debug file name resolves to a save,
			// which decides whether the continue branch below is tried.
			bool hasContinue = GameSerializer.HasContinue() || GameSerializer.DoesSaveFilenameExist(debugFilename);

            AIPlayerController homeAI = null;
            AIPlayerController awayAI = null;

			int? homeAISeed = null;
			int? awayAISeed = null;

            int seed;
            bool useBasePathVariants;
            // In a multiplayer room the seed and base-path rule are read from room properties, so
            // both clients build the game the same way; the room flag is inverted just as the
            // local UseRealTimeContact preference is.
            if (MultiplayerManager.IsInRoom)
            {
                seed = MultiplayerManager.GetRoomProperty<int>("rs");
                
                useBasePathVariants = !MultiplayerManager.GetRoomProperty<bool>("rtc");
            }
            else
            {
                // The cast keeps only the low 32 bits of the file-time tick count, giving a
                // time-based local seed.
                seed = (int)DateTime.Now.ToFileTimeUtc();
                
                useBasePathVariants = !PlayerPrefsX.GetBool("UseRealTimeContact", true);
            }

            // The umpire is picked from the same seed before the game exists, so room clients
            // sharing the seed get the same umpire.
            EffectsHelper.ChooseRandomUmpire(seed);

            // Menu data and saves are used only when arriving from the menu or when a debug
            // continue is requested; otherwise game stays null and the developer setup below runs.
            if (MenuController.Instance != null || DebugHelper.Instance.ContinueGame)
            {
                if (newGameData != null)
                {
                    Debug.Log("Found new game data container");

					Team awayTeam = newGameData.AwayTeamSetup.CreateOrGetTeam();
					awayAI = newGameData.AwayTeamSetup.AIPlayerController;

					Team homeTeam = newGameData.HomeTeamSetup.CreateOrGetTeam();
					homeAI = newGameData.HomeTeamSetup.AIPlayerController;

					Debug.Log("Away Team: " + awayTeam);
                    Debug.Log("Home Team: " + homeTeam);
                    
                    // Tutorials force base-path variants off and keep any existing continue save;
                    // any other new game deletes the continue save so only the new game can be
                    // resumed.
                    if (newGameData.TutorialMode != null)
                    {
                        useBasePathVariants = false;
                    }
                    else
                    {
                        GameSerializer.RemoveContinue(false, false);//there can be only one!
                    }

                    Debug.Log("Creating game with new game setup");

                    game = new Game(homeTeam, awayTeam, useBasePathVariants, seed);
                    
                    AnalyticsHelper.LogGameStart(game, false);
                    
                    // The container is destroyed here and the local cleared, so the cleanup near
                    // the end of this coroutine does not destroy it a second time.
                    GameObject.DestroyObject(newGameData.gameObject);

                    newGameData = null;
                }
                else if (hasContinue)
                {
                    if (!String.IsNullOrEmpty(debugFilename))
                    {
                        Debug.Log("DEV: Trying to load " + debugFilename);
                        
                        game = GameSerializer.LoadGame(debugFilename);
                    }
                    else
                    {
                        Debug.Log("Loading continue file!");
                        game = GameSerializer.LoadContinue();
                    }

                    // A failed load pauses the editor and ends the coroutine, leaving
                    // GameController null so Update never processes anything.
                    if (game != null)
                    {
                        AnalyticsHelper.LogGameStart(game, true);
                        fromSave = true;
                    }
                    else
                    {
                        Debug.LogError("Failed to load continue file.");
                        Debug.Break();
                        yield break;
                    }
                }
            }
                
            // Reached when no new-game data or loadable save applied. Debug.Break only pauses the
            // editor, so the Game constructor below still runs even without debug settings. Only
            // this path supplies fixed AI seeds.
            if (game == null)
            {
                Debug.Log("DEV: Setting up game with developer testing method");

				if (DebugHelper.Instance.Pitchers == null)
				{
					Debug.LogError("No debug settings provided! Add a DebugSettings asset with your username to this object.", DebugHelper.Instance);
					Debug.Break();
				}

				homeAISeed = DebugHelper.Instance.HomeAISeed;
				awayAISeed = DebugHelper.Instance.AwayAISeed;

				Debug.Log("Creating game with developer testing setup");
				game = new Game(DebugHelper.Instance.Pitchers, DebugHelper.Instance.Batters, DebugHelper.Instance.Supports, DebugHelper.Instance.HomePlayerType, DebugHelper.Instance.AwayPlayerType, DebugHelper.Instance.UseBasePathVariant, seed);

                GameSerializer.RemoveContinue(false, false);//there can be only one!
            }

            if (game != null)
            {
                // The handlers are attached before StartGame, so everything the engine raises
                // while starting is queued for the views.
                GameController = new Handelabra.Bot9.Engine.Controller.GameController(game);

                GameController.OnWillPerformActionInvoker += HandleWillPerformAction;
                GameController.OnDidPerformActionInvoker += HandleDidPerformAction;
                GameController.OnActivationInvoker += HandleActivation;
                GameController.OnDeactivationInvoker += HandleDeactivation;
                GameController.OnWaitForActivationsInvoker += HandleWaitForActivations;

                FatiguePanel.UpdateFromGame(game, false);
                HUDPanel.UpdateFromGame(game);

                // Assumes StateType values above ChoosePitchTokens mark states where run rolls may be in
                // progress, except for the three states listed here. This depends on the enum's
                // declaration order.
                bool useRunRolls = game.State != null && game.State.StateType > Handelabra.Bot9.Engine.Model.StateType.ChoosePitchTokens
                    && game.State.StateType != Handelabra.Bot9.Engine.Model.StateType.PitcherRelief
                    && game.State.StateType != Handelabra.Bot9.Engine.Model.StateType.BatterSwitch
                    && game.State.StateType != Handelabra.Bot9.Engine.Model.StateType.ChoosePinchHitter;
                ActivePlayersPanel.ConfigureFromGameController(GameController, useRunRolls);

                // A non-null state means the game is resumed, so the dice box is rebuilt to match
                // the point reached in the pitch. Each case picks where pitcher and batter dice
                // sit: Viewing, Reference, or not added. For example, EvaluateCrushRoll with a
                // control-die roll logged in that state this pitch puts the control die in
                // Viewing, leaves out the pitch die, and puts the swing die in Reference.
                if (game.State != null)
                {
                    //it's a continue, add a die or two based on state
                    StateType state = game.State.StateType;
                    Debug.LogFormat("Game state is {0}", state);
                    DiceBox.DiceLocation? pitcherDieLocation = null;
                    DiceBox.DiceLocation? batterDieLocation = null;
                    bool addPitchDie = true;
                    bool addControlDie = true;
                    // States in the first group show no dice; a state missing from every case also
                    // adds none, but logs a warning.
                    switch (state)
                    {
                        case Handelabra.Bot9.Engine.Model.StateType.PrepareToBat://fall
                        case Handelabra.Bot9.Engine.Model.StateType.ChoosePitchTokens://fall
                        case Handelabra.Bot9.Engine.Model.StateType.ComparePitchTokens://fall
                        case Handelabra.Bot9.Engine.Model.StateType.RunRolls://fall
                        case Handelabra.Bot9.Engine.Model.StateType.EvaluateRunRolls:
                        case Handelabra.Bot9.Engine.Model.StateType.PitcherRelief:
                        case Handelabra.Bot9.Engine.Model.StateType.BatterSwitch:
                        case Handelabra.Bot9.Engine.Model.StateType.ChallengeCall:
                        case Handelabra.Bot9.Engine.Model.StateType.ChoosePinchHitter:
                        case Handelabra.Bot9.Engine.Model.StateType.ConsiderRunningAgain:
                        case Handelabra.Bot9.Engine.Model.StateType.HitByPitch:
                        case Handelabra.Bot9.Engine.Model.StateType.RollForEjection:
                        case Handelabra.Bot9.Engine.Model.StateType.UnopposedRunRoll:
                        case Handelabra.Bot9.Engine.Model.StateType.TakePitch:
                        case Handelabra.Bot9.Engine.Model.StateType.WildPitchRun:
                            break;//don't add anything
                        case Handelabra.Bot9.Engine.Model.StateType.PitcherRolls:
                            // The pitcher dice are shown only if a roll has already been logged
                            // for this pitch; otherwise the pitcher has not rolled yet.
                            if (game.Journal.FindRollDieEntriesThisPitch<PitchType?>(null).Count() > 0)
                            {
                                pitcherDieLocation = DiceBox.DiceLocation.Viewing;
                            }
                            break;
						case Handelabra.Bot9.Engine.Model.StateType.ModifyPitchRoll:
                            pitcherDieLocation = DiceBox.DiceLocation.Viewing;
						break;
						case Handelabra.Bot9.Engine.Model.StateType.UpdateFatigue:
                            pitcherDieLocation = DiceBox.DiceLocation.Reference;
						break;
                        case Handelabra.Bot9.Engine.Model.StateType.BatterRolls:
                            pitcherDieLocation = DiceBox.DiceLocation.Reference;
							// The swing die is shown only if it was rolled in this same state
							// during the current pitch.
							if (game.Journal.FindRollDieEntriesThisPitch<int?>((entry) => entry.Die == game.SwingDie && entry.State.StateType == state).Count() > 0)
							{
								batterDieLocation = DiceBox.DiceLocation.Viewing;
							}
                            break;
                        case Handelabra.Bot9.Engine.Model.StateType.ForceRerollSwing:
                            pitcherDieLocation = DiceBox.DiceLocation.Reference;
                            break;
                        case Handelabra.Bot9.Engine.Model.StateType.ModifySwingRoll:
                            pitcherDieLocation = DiceBox.DiceLocation.Reference;
                            batterDieLocation = DiceBox.DiceLocation.Viewing;
                            break;
                        case Handelabra.Bot9.Engine.Model.StateType.ThrowPitch:
                            pitcherDieLocation = DiceBox.DiceLocation.Reference;
                            batterDieLocation = DiceBox.DiceLocation.Reference;
                            break;
                        case Handelabra.Bot9.Engine.Model.StateType.CrushRoll:
							if (game.Journal.FindRollDieEntriesThisPitch<int?>((entry) => entry.Die == game.SwingDie && entry.State.StateType == state).Count() > 0)
							{
								batterDieLocation = DiceBox.DiceLocation.Viewing;
							}
                            break;
                        case Handelabra.Bot9.Engine.Model.StateType.RerollCrushRoll:
                            batterDieLocation = DiceBox.DiceLocation.Viewing;
                            break;
                        case Handelabra.Bot9.Engine.Model.StateType.EvaluateCrushRoll:
                            batterDieLocation = DiceBox.DiceLocation.Reference;
							if (game.Journal.FindRollDieEntriesThisPitch<int?>((entry) => entry.Die == game.ControlDie && entry.State.StateType == state).Count() > 0)
							{
								pitcherDieLocation = DiceBox.DiceLocation.Viewing;
								addPitchDie = false;
							}
                            break;
                        case Handelabra.Bot9.Engine.Model.StateType.HomeRunCheck:
                            pitcherDieLocation = DiceBox.DiceLocation.Reference;
                            addPitchDie = false;
                            batterDieLocation = DiceBox.DiceLocation.Reference;
                            break;
                        default:
                            Debug.LogWarning("Unhandled state type: " + state);
                            break;
                    }

                    if (pitcherDieLocation != null)
                    {
                        Debug.Log(string.Format("Adding pitcher dice: {0}", pitcherDieLocation));
                        if (addControlDie)
                        {
                            // The die value passed is the zero-based SideIndex plus one, so side
                            // index 4 is passed as 5.
                            MainDiceBox.AddDie(DieType.Control, false, game.ControlDie.SideIndex + 1, pitcherDieLocation.Value);
                        }
                        if (addPitchDie)
                        {
                            MainDiceBox.AddDie(DieType.Pitch, false, game.PitchDie.SideIndex + 1, pitcherDieLocation.Value);
                        }
                    }

                    if (batterDieLocation != null)
                    {
                        Debug.Log(string.Format("Adding batter die: {0}", batterDieLocation));
                        MainDiceBox.AddDie(DieType.Swing, false, game.SwingDie.SideIndex + 1, batterDieLocation.Value);
                    }

                    // The dice box is activated only when at least one die was added, so states
                    // with no dice keep it as it was.
                    if (MainDiceBox.HasDice)
                    {
                        MainDiceBox.gameObject.SetActive(true);
                    }
                    
                    // The hint follows the controller of the resumed state; a new game with no
                    // state gets the null hint.
                    HintPanel.ShowHintForState(GameController.StateManager.CurrentStateController);
                }
                else
                {
                    HintPanel.ShowHintForState(null);
                }

            
                // An AI supplied by the team setup is kept; otherwise the factory builds one only
                // for teams flagged as AI, using the developer seed or null.
                if (awayAI == null && game.AwayTeam.IsAIPlayer)
                {
                    Debug.Log("Creating Away AI Player");
                    awayAI = AIPlayerControllerFactory.CreateInstance(game.AwayTeam.PlayerType, GameController, game.AwayTeam.TeamType, awayAISeed);
                }

                if (awayAI != null)
                {
                    Debug.Log("Away is AI: " + awayAI);
					_aiPlayers[TeamType.Away] = awayAI;
                    awayAI.SetGameController(GameController);
                }

                if (homeAI == null && game.HomeTeam.IsAIPlayer)
                {
                    Debug.Log("Creating Home AI Player");
                    homeAI = AIPlayerControllerFactory.CreateInstance(game.HomeTeam.PlayerType, GameController, game.HomeTeam.TeamType, homeAISeed);
                }

                
                if (homeAI != null)
                {
                    Debug.Log("Home is AI: " + homeAI);
					_aiPlayers[TeamType.Home] = homeAI;
                    homeAI.SetGameController(GameController);
                }

                // Every AI gets the same handler, which proceeds with whatever activation the AI
                // picks.
                foreach (var ai in _aiPlayers.Values)
                {
                    ai.OnUseActivation += HandleAIUseActivation;
                }

                // The home side is checked first, so if both sides were TutorialAI only the
                // pitching tutorial would load. The tutorial panel is shown only when a manager
                // was added.
                if (game.HomeTeam.PlayerType == PlayerType.TutorialAI)
                {
                    _tutorialManager = gameObject.AddComponent<PitchingTutorialManager>();
                    _tutorialManager.GameViewController = this;
                    _tutorialManager.LoadData(PitchingTutorialData, TeamRole.Pitching);
                }
                else if (game.AwayTeam.PlayerType == PlayerType.TutorialAI)
                {
                    _tutorialManager = gameObject.AddComponent<BattingTutorialManager>();
                    _tutorialManager.GameViewController = this;
                    _tutorialManager.LoadData(BattingTutorialData, TeamRole.Batting);
                }
                TutorialPanel.gameObject.SetActive(this.IsTutorial);

                Debug.Log("GameViewController calling StartGame, state is " + game.State);

                // The engine starts only after AIs and tutorial exist, so the first activations it
                // raises find their handlers. The save right after stores the starting state
                // unless the tutorial or state rules in SaveIfNecessary prevent it.
                GameController.StartGame(fromSave);
                GameBackgroundBase.Instance.SetupFromGame(this.GameController);
				SaveIfNecessary();

                yield return null;
            }

            // Left non-null only when the menu-data branch was skipped, so a container that was
            // not consumed is still removed.
            if (newGameData != null)
            {
                Destroy(newGameData.gameObject);
            }

            // This destroys the end-game data component, not its game object.
            if (EndGameDataContainer.Instance != null)
            {
                Destroy(EndGameDataContainer.Instance);
            }
        }

        /// <summary>
        /// Game processing needs a controller, a tutorial panel that allows progress (when in a
        /// tutorial), a background ready to proceed, no visible foreground elements, and a hidden
        /// notification panel. Any one of these holds the game still for the frame.
        /// </summary>
        private void Update()
        {
            if (this.GameController != null)
            {
                if (!this.IsTutorial || this.TutorialPanel.CanGameProceed())
                {
                    //only assume the game can "proceed" when animations are dont
                    if (GameBackgroundBase.Instance.CanGameProceed() && _visibleForegroundElements.Count == 0 && !NotificationPanel.gameObject.activeSelf)
                    {
                        ProcessGameInteractions();
                    }
                }
            }
        }

        /// <summary>
        /// Writes the continue save unless this is a tutorial or the state is one of the listed
        /// mid-pitch states, so a resume never starts from one of those. With a null state the save
        /// is written whenever it is not a tutorial.
        /// </summary>
        public void SaveIfNecessary()
        {
            var game = GameController.Game;
            var shouldSave = !IsTutorial;
            if (game.State != null)
            {
                StateType stateType = game.State.StateType;
                shouldSave = shouldSave && stateType != StateType.ChallengeCall && stateType != StateType.HomeRunCheck && stateType != StateType.EvaluateCrushRoll
                            && stateType != StateType.UpdateFatigue && stateType != StateType.ConsiderRunningAgain
                            && stateType != StateType.RerollCrushRoll;
            }
            if (shouldSave)
            {
                GameSerializer.SaveForContinue(game);
            }
        }

        /// <summary>
        /// Builds a pending/processing summary; for example "Interactions: 2/1 actions, 0/1
        /// activations" means two actions waiting and one running. It is logged under a fixed key
        /// through the infrequent logger.
        /// </summary>
        private void LogInteractions()
        {
            var pendingActivations = _pendingActionsAndActivations.Where(a => a is Handelabra.Bot9.Engine.Controller.Activation).Cast<Handelabra.Bot9.Engine.Controller.Activation>();
            var pendingActions = _pendingActionsAndActivations.Where(a => a is GameAction).Cast<GameAction>();

            var output = string.Format("Interactions: {0}/{1} actions, {2}/{3} activations", pendingActions.Count(), _processingGameActions.Count, pendingActivations.Count(), _processingActivations.Count);
            if (pendingActions.Count() > 0)
            {
                output += ". Pending actions: " + pendingActions.Select(a => a.GetType().Name).ToRecursiveString(", ");
            }
            if (_processingGameActions.Count > 0)
            {
                output += ". Processing actions: " + _processingGameActions.Select(a => a.GetType().Name).ToRecursiveString(", ");
            }
            if (pendingActivations.Count() > 0)
            {
                output += ". Pending activations: " + pendingActivations.Select(a => a.GetType().Name + "_" + a.InstanceIdentifier).ToRecursiveString(", ");
            }
            if (_processingActivations.Count > 0)
            {
                output += ". Processing activations: " + _processingActivations.Select(a => a.GetType().Name + "_" + a.InstanceIdentifier).ToRecursiveString(", ");
            }
            DebugX.LogInfrequent("LogInteractions", output);
        }

        /// <summary>
        /// Same summary for activations handed to the remote player, counted from the two sequences
        /// passed in.
        /// </summary>
        private void LogRemoteActivations(IEnumerable<Handelabra.Bot9.Engine.Controller.Activation> pending, IEnumerable<Handelabra.Bot9.Engine.Controller.Activation> processing)
        {
            var output = string.Format("Remote: {0}/{1} activations", pending.Count(), processing.Count());
            if (pending.Count() > 0)
            {
                output += ". Pending: " + pending.Select(a => a.GetType().Name + "_" + a.InstanceIdentifier).ToRecursiveString(", ");
            }
            if (processing.Count() > 0)
            {
                output += ". Processing: " + processing.Select(a => a.GetType().Name + "_" + a.InstanceIdentifier).ToRecursiveString(", ");
            }
            DebugX.LogInfrequent("LogRemoteActivations", output);
        }

        /// <summary>
        /// Runs at most once per Update when the view is idle. With all three queues empty it
        /// advances the engine unless the game is over; otherwise it dispatches one eligible item
        /// from the pending list to its view. Items stay in processing until their handlers release
        /// them. The AI timer and remote hand-off then run after either branch.
        /// </summary>
        private void ProcessGameInteractions()
        {
            if (_pendingActionsAndActivations.Count == 0 && _processingActivations.Count == 0 && _processingGameActions.Count == 0)
            {
                //nothing else to do but enter the next state
                if (!GameController.IsGameOver)
                {
                    Debug.Log("Calling EnterNextState, there are no more activations or actions.");
                    GameController.EnterNextState();
                }
            }
            else
            {
                Handelabra.Bot9.Engine.Controller.Activation nextActivation;
                Handelabra.Bot9.Engine.Controller.GameAction nextGameAction;
                // The bool result is not needed here; both outputs null means nothing pending can
                // run alongside what is already processing.
                this.FindNextThingToProcess(out nextActivation, out nextGameAction);

                if (nextActivation != null)
                {
                    Debug.LogFormat("Processing activation: " + nextActivation);
                    // The activation moves to processing before any view, AI or tutorial sees it,
                    // so a synchronous Proceed and deactivation inside those calls finds it there.
                    _pendingActionsAndActivations.Remove(nextActivation);
                    _processingActivations.Add(nextActivation);
                    
                    HintPanel.ShowHintForActivation(nextActivation);

                    var view = ActivationViewFactory.GetViewForActivation(nextActivation, this);

                    if (view != null)
                    {
                        StartCoroutine(GameBackgroundBase.Instance.AnimateActivation(nextActivation));
                        view.Activate(nextActivation);
                    }

                    // An AI team without an entry in _aiPlayers makes the dictionary indexer throw
                    // rather than reach the null check.
                    if (nextActivation.Team != null && nextActivation.Team.IsAIPlayer)
                    {
                        var ai = _aiPlayers[nextActivation.Team.TeamType];
                        if (ai != null)
                        {
                            ai.HandleActivation(nextActivation);
                        }
                        else
                        {
                            Debug.LogErrorFormat("Expected there to be a {0} AI but it was null!", nextActivation.Team.TeamType);
                        }
                    }

                    if (_tutorialManager != null)
                    {
                        _tutorialManager.HandleActivation(nextActivation);
                    }
                    //let the handler call ProcessGameInteractions again
                }
                else if (nextGameAction != null)
                {
                    Debug.LogFormat("Processing action: " + nextGameAction);
                    _pendingActionsAndActivations.Remove(nextGameAction);
                    _processingGameActions.Add(nextGameAction);

                    // The action view is told after the engine has already performed the action;
                    // the tutorial manager is notified whether or not a view exists.
                    var view = GameActionViewFactory.GetViewForAction(nextGameAction, this);

                    if (view != null)
                    {
                        StartCoroutine(GameBackgroundBase.Instance.AnimateGameAction(nextGameAction));
                        view.DidPerformAction(nextGameAction);
                    }

                    if (_tutorialManager != null)
                    {
                        _tutorialManager.HandleDidPerformGameAction(nextGameAction);
                    }
                    //let the handler call ProcessGameInteractions again
                }
            }

            //if all the processing activations are AI's that are about to pass, we should add a slight delay before calling the AI
            if (AIPlayers.Count > 0 && _processingActivations.Count > 0)
            {
                if (_processingActivations.Any(a => a.Team != null && a.Team.IsAIPlayer))
                {
                    var pendingActivations = _pendingActionsAndActivations.Where(a => a is Handelabra.Bot9.Engine.Controller.Activation).Cast<Handelabra.Bot9.Engine.Controller.Activation>();
                    if (!pendingActivations.Any(a => a.Team != null && a.Team.IsAIPlayer))
                    {
                        _aiDecisionTimeout -= Time.deltaTime;
                        if (_aiDecisionTimeout <= 0f)
                        {
                            _aiDecisionTimeout = 1f;
                            foreach (var ai in _aiPlayers)
                            {
                                ai.Value.MakeNextDecision();
                            }
                        }
                    }
                }
            }

            //handle activation currently being processed by the remote player
            if (MultiplayerManager.IsInRoom && _processingActivations.Count > 0)
            {   
                var pendingActivations = _pendingActionsAndActivations.Where(a => a is Handelabra.Bot9.Engine.Controller.Activation).Cast<Handelabra.Bot9.Engine.Controller.Activation>();
                var pendingRemoteActivations = pendingActivations.Where(a => a.Team != null && a.Team.IsRemotePlayer);
                var processingRemoteActivations = _processingActivations.Where(a => a is RunRollsActivation || (a.Team != null && a.Team.IsRemotePlayer));

                if (pendingRemoteActivations.Count() == 0 && processingRemoteActivations.Count() > 0)
                {
                    MultiplayerManager.Instance.RemoteActivationHandler.ApplyReceivedActivationInfo(processingRemoteActivations);
                }
            }
        }

        /// <summary>
        /// Picks the first pending item that can start now, in insertion order. An activation can
        /// start when the activation factory allows it next to everything processing and the
        /// current dice box. An action can start when nothing is processing or every processing
        /// action may be shown with it. The first match sets one output and returns true.
        /// </summary>
        private bool FindNextThingToProcess(out Handelabra.Bot9.Engine.Controller.Activation nextActivation, out Handelabra.Bot9.Engine.Controller.GameAction nextGameAction)
        {
            nextActivation = null;
            nextGameAction = null;
            bool hadPendingUnableToProcessYet = false;

            foreach (var thing in _pendingActionsAndActivations)
            {
                // The flag is cleared for each item, so after the loop it describes only the last
                // pending item; it only controls whether the diagnostic below is logged.
                hadPendingUnableToProcessYet = false;

                if (thing is Handelabra.Bot9.Engine.Controller.Activation)
                {
                    var activation = thing as Handelabra.Bot9.Engine.Controller.Activation;
                    if (ActivationViewFactory.CanActivateSimultaneously(activation, _processingActivations, _processingGameActions, MainDiceBox))
                    {
                        nextActivation = activation;
                        return true;
                    }
                    else
                    {
                        hadPendingUnableToProcessYet = true;
                    }
                }
                else if (thing is GameAction)
                {
                    var action = thing as GameAction;

                    //ask the factory whether this action can be processed currently
                    if (_processingGameActions.Count == 0 || _processingGameActions.All(a => GameActionViewFactory.CanShowSimultaneously(a, action)))
                    {
                        nextGameAction = action;
                        return true;
                    }
                    else
                    {
                        hadPendingUnableToProcessYet = true;
                    }
                }
            }

            if (!hadPendingUnableToProcessYet && _pendingActionsAndActivations.Count > 0 && nextActivation == null && nextGameAction == null)
            {
                var pendingNames = _pendingActionsAndActivations.Select(a => a.GetType().Name).ToRecursiveString(", ");
                DebugX.LogFormatInfrequent("FindNextThingToProcess", "FindNextThingToProcess: Didn't process anything. Pending: {0}", pendingNames);
            }
            return false;
        }
        
        //this is a separate method in case a card wants to processing quickly within their animation
        public void FinishProcessingGameAction(GameAction action)
        {
            if (_processingGameActions.Contains(action))
            {
                _processingGameActions.Remove(action);
                //We don't have a way to distinguish between multiple instances of the same type of action, but hopefully that's okay!
            }
        }

        /// <summary>
        /// Called when an activation is proceeded. Every processing activation's view is refreshed,
        /// not only the one given, since one choice can change what the others show; then the
        /// background animates the proceeded activation.
        /// </summary>
        public void ProceededWithActivation(Handelabra.Bot9.Engine.Controller.Activation activation)
        {
            //update displays
            foreach (Handelabra.Bot9.Engine.Controller.Activation processingActivation in _processingActivations)
            {
                var view = ActivationViewFactory.GetViewForActivation(processingActivation, this);

                if (view != null)
                {
                    view.UpdateDisplay(processingActivation);
                }
            }
            StartCoroutine(GameBackgroundBase.Instance.AnimateActivationProceeded(activation));
        }

        /// <summary>
        /// The dice are put in the background while any visible element has HideDice set. For
        /// example, adding one such element calls MakeForeground(false), and removing the last such
        /// element calls MakeForeground(true).
        /// </summary>
        public void AddVisibleForegroundElement(ForegroundElement element)
        {
            _visibleForegroundElements.Add(element);
            bool show = _visibleForegroundElements.Any(f => f.HideDice);//slightly arbitrary. when one of the main foreground elements is "up", show the dice
            MainDiceBox.MakeForeground(!show);
        }

        /// <summary>
        /// Removing an element that is not present is harmless, and the dice layering is recomputed
        /// either way.
        /// </summary>
        public void RemoveVisibleForegroundElement(ForegroundElement element)
        {
            if (_visibleForegroundElements.Contains(element))
            {
                _visibleForegroundElements.Remove(element);
            }
            bool show = _visibleForegroundElements.Any(f => f.HideDice);//slightly arbitrary. when one of the main foreground elements is "up", show the dice
            MainDiceBox.MakeForeground(!show);
        }

        /// <summary>
        /// Called before the engine performs the action, so the view and tutorial react at once
        /// instead of waiting in the pending list.
        /// </summary>
        private void HandleWillPerformAction(GameAction action)
        {
            GameActionView view = GameActionViewFactory.GetViewForAction(action, this);

            if (view != null)
            {
                view.WillPerformAction(action);
            }

            if (_tutorialManager != null)
            {
                _tutorialManager.HandleWillPerformGameAction(action);
            }

            //we can process this right away
        }

        /// <summary>
        /// Only queues the action; Update later dispatches it through ProcessGameInteractions once
        /// the view is idle.
        /// </summary>
        private void HandleDidPerformAction(GameAction action)
        {
            Debug.LogFormat("HandleDidPerformAction: {0}", action);
            _pendingActionsAndActivations.Add(action);
        }

        /// <summary>
        /// Only queues the activation; views, AIs and the tutorial see it when it is dispatched.
        /// </summary>
        private void HandleActivation(Handelabra.Bot9.Engine.Controller.Activation activation)
        {
            Debug.LogFormat("HandleActivation: {0}", activation);
            _pendingActionsAndActivations.Add(activation);
        }

        /// <summary>
        /// An activation still pending is simply dropped; since it is not in processing it also
        /// logs the warning below. For a processing activation, a view that returns false keeps it
        /// there, but the AI is still told of the deactivation. Without a view it is removed at
        /// once.
        /// </summary>
        private void HandleDeactivation(Handelabra.Bot9.Engine.Controller.Activation activation)
        {
            Debug.LogFormat("HandleDeactivation: {0}", activation);
            if (_pendingActionsAndActivations.Contains(activation))
            {
                _pendingActionsAndActivations.Remove(activation);
            }
            if (_processingActivations.Contains(activation))
            {
                var view = ActivationViewFactory.GetViewForActivation(activation, this);

                if (view != null)
                {
                    // The view decides whether it is done. If it returns false, the activation
                    // stays in processing and blocks anything that cannot run alongside it.
                    var shouldRemoveFromProcessing = view.Deactivate(activation);
                    if (shouldRemoveFromProcessing)
                    {
                        _processingActivations.Remove(activation);
                    }
                }
                else
                {
                    _processingActivations.Remove(activation);
                }

                if (activation.Team != null && activation.Team.IsAIPlayer)
                {
                    _aiPlayers[activation.Team.TeamType].HandleDeactivation(activation);
                }
            }
            else
            {
                Debug.LogWarningFormat("HandleDeactivation: activation is not in _processingActivations: {0}", activation);
            }
        }

        /// <summary>
        /// Attached to the engine's wait-for-activations event; it does nothing.
        /// </summary>
        private void HandleWaitForActivations()
        {
        }

        /// <summary>
        /// Hides or shows the main panels around run rolls; the tutorial panel comes back only when
        /// a tutorial is running.
        /// </summary>
        public void ToggleUIForRunRolls(bool showOtherUI)
        {
            this.FatiguePanel.gameObject.SetActive(showOtherUI);
            this.ActivePlayersPanel.gameObject.SetActive(showOtherUI);
            this.HUDPanel.gameObject.SetActive(showOtherUI);
            this.TutorialPanel.gameObject.SetActive(showOtherUI && this.IsTutorial);
        }

        /// <summary>
        /// Hides the panels, the run rolls panel and the dice box; notification and hint panels are
        /// left as they are.
        /// </summary>
        public void ConfigureUIForGameOver()
        {
            this.FatiguePanel.gameObject.SetActive(false);
            this.ActivePlayersPanel.gameObject.SetActive(false);
            this.HUDPanel.gameObject.SetActive(false);
            this.RunRollsPanel.gameObject.SetActive(false);
            this.MainDiceBox.gameObject.SetActive(false);
        }

        /// <summary>
        /// An AI's chosen activation is proceeded right away, which the engine then reports back
        /// through its callbacks.
        /// </summary>
        private void HandleAIUseActivation(AIPlayerController player, Handelabra.Bot9.Engine.Controller.Activation activation)
        {
            Debug.LogFormat("HandleAIUseActivation: {0} - {1}", player.Team.TeamType, activation);
            activation.Proceed();
        }

        private void ShowMultiplayerError(string title, string message, bool fatal = true)
        {
            this.MultiplayerErrorPanel.ShowError(title, message, fatal);
        }

        /// <summary>
        /// Does nothing unless the multiplayer manager is initialized and has a client, so local
        /// games subscribe to no events.
        /// </summary>
        private void SubscribeToMultiplayerEvents()
        {
            Debug.Log("GameViewController SubscribeToMultiplayerEvents");
            if (MultiplayerManager.Initialized && MultiplayerManager.Instance.Client != null)
            {
                MultiplayerManager.Instance.Client.OnPropertiesChanged += MultiplayerPropertiesChanged;
                MultiplayerManager.Instance.Client.OnPlayerLeft += MultiplayerPlayerLeft;
                MultiplayerManager.Instance.Client.OnStateChangeAction += MultiplayerStateChanged;
            }
        }

        private void UnsubscribeFromMultiplayerEvents()
        {
            Debug.Log("GameViewController UnsubscribeFromMultiplayerEvents");
            if (MultiplayerManager.Initialized && MultiplayerManager.Instance.Client != null)
            {
                MultiplayerManager.Instance.Client.OnPropertiesChanged -= MultiplayerPropertiesChanged;
                MultiplayerManager.Instance.Client.OnPlayerLeft -= MultiplayerPlayerLeft;
                MultiplayerManager.Instance.Client.OnStateChangeAction -= MultiplayerStateChanged;
            }
        }

        private void MultiplayerPropertiesChanged()
        {
            Debug.Log("GameViewController MultiplayerPropertiesChanged");
        }

        /// <summary>
        /// Only the Disconnected client state is handled; its error is fatal and is skipped if the
        /// player has already forfeited.
        /// </summary>
        private void MultiplayerStateChanged(ExitGames.Client.Photon.LoadBalancing.ClientState state)
        {
            Debug.LogFormat("GameViewController MultiplayerStateChanged: {0}", state);

            switch (state)
            {
                case ExitGames.Client.Photon.LoadBalancing.ClientState.Disconnected:
                    {
                        Debug.LogWarning("Disconnected!");
                        if (!this.ForfeitPopup.Forfeited)
                        {
                            ShowMultiplayerError("Could not connect to the server.", MultiplayerManager.ConnectionError, true);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// The title depends only on whether the leaving ID is the local player's; either way the
        /// match is abandoned with a fatal error.
        /// </summary>
        private void MultiplayerPlayerLeft(int playerID, bool isInactive)
        {
            Debug.LogFormat("GameViewController MultiplayerPlayerLeft: {0} {1}", playerID, isInactive);

            string title;
            string message = "The match will be abandoned. Please try again.";
            if (playerID == MultiplayerManager.LocalPlayerID)
            {
                title = "You were disconnected from the match.";
            }
            else
            {
                title = "Your opponent left the match.";
            }
            ShowMultiplayerError(title, message, true);
        }
    }
}
