/*
 * Runs the new-game setup screen, which moves through a basic setup panel, a pitcher panel for the
 * away team and a batter panel for the home team, all reading and writing the shared
 * NewGameDataContainer. Update enables the proceed button from the active panel's state.
 * ProceedClicked chooses the next panel, creates AI teams or ends setup by pushing the Loading
 * view. In a multiplayer room the room master sets the options and flags them as set, and each
 * side then submits its lineup plus a ready flag as player properties. Client events subscribed in
 * Start and removed in OnDestroy re-run the readiness check, which copies the opponent's lineup in
 * and starts the game once both sides are ready.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Handelabra.Bot9.Engine.Model;
using Handelabra.Bot9.Engine.Controller;
using UnityEngine;
using UnityEngine.UI;
using ExitGames.Client.Photon.LoadBalancing;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace Handelabra.Bot9.View
{
    public class NewGameViewController : MonoBehaviour
    {
        public UnityEngine.UI.Button ProceedButton;
        public TMPro.TextMeshProUGUI ProceedButtonLabel;
        public UnityEngine.UI.Text MultiplayerWaitingLabel;

        [Space(10)]
        public GameObject[] Panels;
        public ChoosePlayersPanel ChoosePitchersPanel;
        public ChoosePlayersPanel ChooseBattersPanel;
        public RectTransform BasicSetupPanel;
        public PlayerTypeButton AwayTeamPlayerTypeButton;
        public PlayerTypeButton HomeTeamPlayerTypeButton;
        public Toggle UseRealTimeContactToggle;
        public Toggle AllowSupportCharactersToggle;

        public MultiplayerErrorPanel MultiplayerErrorPanel;
        public ForfeitPopup ForfeitPopup;

        #region Button titles

        const string StartButtonTitle = "Choose Lineups";
        const string SubmitButtonTitle = "Submit Lineup";

        #endregion

        #region Waiting labels

        const string WaitingForLineup = "Waiting for opponent to select their lineup...";
        const string WaitingForStart = "Starting game...";
        const string WaitingForOptions = "Waiting for host to set the program...";

        #endregion

        /// <summary>
        /// Awake runs before Start, so the container exists by the time Start and Update read
        /// NewGameDataContainer.Instance.
        /// </summary>
        void Awake()
        {
            // Ensure that the data container's instance gets created
            var dataContainer = NewGameDataContainer.CreateInstance(true);

            // After a finished game, the new setup inherits both teams' player types from that
            // game, so the next match keeps the same human and AI assignments.
            var endgame = Handelabra.Bot9.View.EndGameDataContainer.Instance;
            if (endgame != null)
            {
                // In the case we just came back from the end of the game, make sure
                // we keep the player types.
                dataContainer.AwayTeamSetup.PlayerType = endgame.GameController.Game.AwayTeam.PlayerType;
                dataContainer.HomeTeamSetup.PlayerType = endgame.GameController.Game.HomeTeam.PlayerType;
            }
        }

        // Use this for initialization
        void Start()
        {
            MusicHelper.EnsureMainMenuMusicIsPlaying();

            var dataContainer = NewGameDataContainer.Instance;

            // Pairs with the unsubscribe in OnDestroy; it is skipped when the multiplayer client
            // is not set up.
            SubscribeToMultiplayerEvents();

            // Construct a fake game object to use for the choose players panels
            var dummyGame = new Game(
                GameConstants.AvailablePitchers,
                GameConstants.AvailableBatters,
                null,
                PlayerType.Local, // arbitrary player types
                PlayerType.Local,
                false);
            // The pickers get a throwaway game and controller built from every available pitcher
            // and batter with two local players, plus one support controller per available
            // support; both panels share these same instances.
            var dummyGameController = new GameController(dummyGame);
            var dummySupports = new List<CardController>();
            foreach (var suppId in GameConstants.AvailableSupports)
            {
                var defn = DefinitionCache.GetSupportCardDefinition(suppId);
                var card = new SupportCard(defn);
                var controller = new SupportCardController(dummyGameController, card);
                dummySupports.Add(controller);
            }
            this.ChoosePitchersPanel.DummyGameController = dummyGameController;
            this.ChoosePitchersPanel.DummySupportCardControllers = dummySupports;
            this.ChooseBattersPanel.DummyGameController = dummyGameController;
            this.ChooseBattersPanel.DummySupportCardControllers = dummySupports;

            // Chooses the first panel, the proceed button title and the waiting text; a null title
            // makes ShowPanel hide the proceed button.
            GameObject showPanel = null;
            string panelAction = null;
            string waitingText = null;
            if (MultiplayerManager.IsInRoom)
            {
                if (MultiplayerManager.Mode == MultiplayerManager.MultiplayerMode.Ranked)
                {
                    // If it's a ranked game, we need to take the player
                    // directly to their player selection
                    var myTeam = MultiplayerManager.LocalPlayer.GetTeamType();
                    Debug.Log("My team type: " + myTeam);
                    // Ranked rooms skip basic setup: the away player picks pitchers, and anyone
                    // else, including a player with no team type yet, picks batters; the other
                    // team is marked Remote.
                    showPanel = (myTeam.HasValue && myTeam.Value == TeamType.Away) ?
                        this.ChoosePitchersPanel.gameObject :
                        this.ChooseBattersPanel.gameObject;

                    panelAction = NewGameViewController.SubmitButtonTitle;

                    // Force player type remote
                    var teamSetup = (myTeam.HasValue && myTeam.Value == TeamType.Away) ? dataContainer.HomeTeamSetup : dataContainer.AwayTeamSetup;
                    teamSetup.PlayerType = PlayerType.Remote;
                }
                else
                {
                    showPanel = this.BasicSetupPanel.gameObject;

                    // Only the room master can change options. The other player sees the basic
                    // panel read-only, with no proceed button and a waiting message, until the
                    // options-set room property appears (see Update).
                    if (MultiplayerManager.IsRoomMaster)
                    {
                        panelAction = NewGameViewController.StartButtonTitle;
                    }
                    else
                    {
                        waitingText = NewGameViewController.WaitingForOptions;

                        this.AwayTeamPlayerTypeButton.Button.interactable = false;
                        this.HomeTeamPlayerTypeButton.Button.interactable = false;
                        this.UseRealTimeContactToggle.interactable = false;
                        this.AllowSupportCharactersToggle.interactable = false;
                    }
                }

                // The "pa" player property is cleared on entering this screen whenever it is set.
                if (MultiplayerManager.GetPlayerProperty<bool>("pa"))
                {
                    MultiplayerManager.SetPlayerProperty("pa", false);
                }
            }
            else
            {
                // Offline play always starts on the basic setup panel.
                showPanel = this.BasicSetupPanel.gameObject;
                panelAction = NewGameViewController.StartButtonTitle;
            }

            ShowPanel(showPanel, panelAction, waitingText);
        }

        void OnDestroy()
        {
            // Balances SubscribeToMultiplayerEvents so the client's events no longer call into
            // this destroyed screen.
            UnsubscribeFromMultiplayerEvents();
        }

        // Update is called once per frame
        void Update()
        {
            var dataContainer = NewGameDataContainer.Instance;

            // Recomputed each frame: shouldEnable sets whether the proceed button is interactable,
            // and shouldPoll hides the button while waiting for the opponent.
            bool shouldEnable = false;
            bool shouldPoll = false;

            if (MultiplayerManager.IsInRoom)
            {
                // The non-master leaves basic setup once the master has set the options; ShowPanel
                // deactivates the basic panel, so this switch happens once.
                if (this.BasicSetupPanel.gameObject.activeSelf &&
                    !MultiplayerManager.IsRoomMaster &&
                    MultiplayerManager.GetRoomProperty<bool>(Bot9Client.RoomAreOptionsSet))
                {
                    var myTeam = MultiplayerManager.LocalPlayer.GetTeamType();
                    Debug.Log("My team type: " + myTeam);

                    GameObject showPanel = (myTeam.HasValue && myTeam.Value == TeamType.Away) ?
                        this.ChoosePitchersPanel.gameObject :
                        this.ChooseBattersPanel.gameObject;
                    ShowPanel(showPanel, NewGameViewController.SubmitButtonTitle);
                }

                // After this player submits its lineup, the waiting label reports whether the
                // opponent is also ready (starting) or still choosing.
                if (MultiplayerManager.GetPlayerProperty<bool>(Bot9Client.PlayerReadyToPlayKey))
                {
                    shouldPoll = true;

                    this.MultiplayerWaitingLabel.gameObject.SetActive(true);
                    var opponentPlayer = MultiplayerManager.OpponentPlayer;
                    if (opponentPlayer != null && opponentPlayer.GetCustomProperty<bool>(Bot9Client.PlayerReadyToPlayKey))
                    {
                        this.MultiplayerWaitingLabel.text = WaitingForStart;
                    }
                    else
                    {
                        this.MultiplayerWaitingLabel.text = WaitingForLineup;
                    }
                }
            }

            if (this.BasicSetupPanel.gameObject.activeSelf)
            {
                // Basic setup can proceed unless both teams are AI, so at least one team needs a
                // human or remote player.
                shouldEnable = !(dataContainer.HomeTeamSetup.IsAI && dataContainer.AwayTeamSetup.IsAI);
            }
            else if (this.ChoosePitchersPanel.gameObject.activeSelf)
            {
                // Pitcher and batter panels need an exact count of picks, not a minimum, before
                // proceeding.
                shouldEnable = dataContainer.AwayTeamSetup.PitcherIdentifiers.Count == Engine.Constants.NumberOfPitchersInAGame;
            }
            else if (this.ChooseBattersPanel.gameObject.activeSelf)
            {
                // Batter: need full lineup
                shouldEnable = dataContainer.HomeTeamSetup.BatterIdentifiers.Count == Engine.Constants.NumberOfBattersInAGame;
            }

            // Hide the proceed button when polling
            if (shouldPoll)
            {
                // Once hidden here, the button stays hidden until a later ShowPanel call
                // reactivates it with a title.
                this.ProceedButton.gameObject.SetActive(false);
            }

            this.ProceedButton.interactable = shouldEnable;

            // generic hardware/app-level back button coverage
            if (MenuController.ShouldGoBack(this))
            {
                Debug.Log("Keyboard/hardware back button pressed: " + this.name, this);
                this.BackClicked();
            }
        }

        void OnEnable()
        {
            // Pairs with OnDisable, so this screen is registered for back handling only while
            // enabled.
            MenuController.RegisterForBackButton(this);
        }

        void OnDisable()
        {
            MenuController.UnregisterForBackButton(this);
        }

        /// <summary>
        /// Advances according to whichever panel is active; the checks run in panel order and only
        /// the first active panel acts.
        /// </summary>
        public void ProceedClicked()
        {
            var dataContainer = NewGameDataContainer.Instance;

            if ((this.BasicSetupPanel.gameObject.activeSelf))
            {
                // The room master finishes basic setup by raising the options-set flag, which the
                // other player's Update polls to leave its basic panel. The master then goes
                // straight to its own lineup panel.
                if (MultiplayerManager.IsInRoom && MultiplayerManager.IsRoomMaster)
                {
                    // That's it, let the other player know they can start.
                    MultiplayerManager.SetRoomProperty(Bot9Client.RoomAreOptionsSet, true);

                    var myTeam = MultiplayerManager.LocalPlayer.GetTeamType();
                    Debug.Log("My team type: " + myTeam);

                    GameObject showPanel = (myTeam.HasValue && myTeam.Value == TeamType.Away) ?
                        this.ChoosePitchersPanel.gameObject :
                        this.ChooseBattersPanel.gameObject;
                    ShowPanel(showPanel, NewGameViewController.SubmitButtonTitle);
                }
                else
                {
                    // Offline, an AI away team gets its AI now and skips pitcher selection, since
                    // the away team's pitchers are picked on the pitcher panel.
                    var panelToShow = this.ChoosePitchersPanel;

                    // Initialize the AI as needed
                    if (dataContainer.AwayTeamSetup.IsAI)
                    {
                        dataContainer.AwayTeamSetup.CreateAI();

                        // Skip pitcher selection
                        panelToShow = this.ChooseBattersPanel;
                    }

                    ShowPanel(panelToShow.gameObject, NewGameViewController.SubmitButtonTitle);
                }
            }
            else if (this.ChoosePitchersPanel.gameObject.activeSelf)
            {
                // After pitchers: an AI home team ends setup here; a remote home team means this
                // player is away in a room and submits; a local home team continues to batter
                // selection on this device.
                if (dataContainer.HomeTeamSetup.IsAI)
                {
                    dataContainer.HomeTeamSetup.CreateAI();
                    ProceedToGameView();
                }
                else if (dataContainer.HomeTeamSetup.IsRemote)
                {
                    // Make sure editing of lineup no longer possible
                    this.ChoosePitchersPanel.Lockdown();
                    SubmitMultiplayerLineup();
                }
                else
                {
                    ShowPanel(this.ChooseBattersPanel.gameObject, NewGameViewController.SubmitButtonTitle);
                }
            }
            else if (this.ChooseBattersPanel.gameObject.activeSelf)
            {
                // After batters: a remote away team means submitting to the opponent; otherwise
                // the away team is local or AI and the game can start.
                if (dataContainer.AwayTeamSetup.IsRemote)
                {
                    // Make sure editing of lineup no longer possible
                    this.ChooseBattersPanel.Lockdown();
                    SubmitMultiplayerLineup();
                }
                else
                {
                    ProceedToGameView();
                }
            }
        }

        /// <summary>
        /// In a room, back goes through the forfeit popup. Offline, back from basic setup destroys
        /// the data container and leaves the screen, and back from a lineup panel clears all picks
        /// and returns to basic setup.
        /// </summary>
        public void BackClicked()
        {
            var dataContainer = NewGameDataContainer.Instance;

            if (MultiplayerManager.IsInRoom)
            {
                this.ForfeitPopup.gameObject.SetActive(true);
            }
            else if (this.BasicSetupPanel.gameObject.activeSelf)
            {
                UnityEngine.Object.Destroy(dataContainer.gameObject);
                MenuController.PopViewController();
            }
            else
            {
                // Clearing both the data and the panels keeps the pickers from showing cards that
                // no longer belong to the setup.
                dataContainer.Clear(true);
                this.ChoosePitchersPanel.Clear();
                this.ChooseBattersPanel.Clear();

                ShowPanel(this.BasicSetupPanel.gameObject, NewGameViewController.StartButtonTitle);
            }
        }

        /// <summary>
        /// An empty or null title or waiting text hides that element. All panels are deactivated
        /// before the chosen one is activated, so the chosen panel ends up active even though the
        /// loop also turns it off.
        /// </summary>
        void ShowPanel(GameObject panel, string proceedButtonText, string waitingText = null)
        {
            this.ProceedButtonLabel.text = proceedButtonText;
            this.ProceedButton.gameObject.SetActive(!string.IsNullOrEmpty(proceedButtonText));
            this.MultiplayerWaitingLabel.text = waitingText;
            this.MultiplayerWaitingLabel.gameObject.SetActive(!string.IsNullOrEmpty(waitingText));

            foreach (var aPanel in this.Panels)
            {
                aPanel.SetActive(false);
            }

            panel.SetActive(true);
        }

        /// <summary>
        /// fatal defaults to true, and both callers here use the default.
        /// </summary>
        void ShowMultiplayerError(string title, string message, bool fatal = true)
        {
            this.MultiplayerErrorPanel.ShowError(title, message, fatal);
        }

        void SubscribeToMultiplayerEvents()
        {
            Debug.Log("NewGameViewController SubscribeToMultiplayerEvents");

            // Skipped entirely when the multiplayer manager or its client is not ready; the
            // unsubscribe uses the same guard.
            if (MultiplayerManager.Initialized && MultiplayerManager.Instance.Client != null)
            {
                MultiplayerManager.Instance.Client.OnPropertiesChanged += MultiplayerPropertiesChanged;
                MultiplayerManager.Instance.Client.OnPlayerLeft += MultiplayerPlayerLeft;
                MultiplayerManager.Instance.Client.OnStateChangeAction += MultiplayerStateChanged;
            }
        }

        void UnsubscribeFromMultiplayerEvents()
        {
            Debug.Log("NewGameViewController UnsubscribeFromMultiplayerEvents");

            if (MultiplayerManager.Initialized && MultiplayerManager.Instance.Client != null)
            {
                MultiplayerManager.Instance.Client.OnPropertiesChanged -= MultiplayerPropertiesChanged;
                MultiplayerManager.Instance.Client.OnPlayerLeft -= MultiplayerPlayerLeft;
                MultiplayerManager.Instance.Client.OnStateChangeAction -= MultiplayerStateChanged;
            }
        }

        /// <summary>
        /// Called on any room or player property change. It mirrors the master's option toggles
        /// onto this screen, assigns Local and Remote to the two teams from each player's team-type
        /// property, and then re-runs the readiness check, so an opponent's ready flag can start
        /// the game.
        /// </summary>
        void MultiplayerPropertiesChanged()
        {
            Debug.Log("NewGameViewController MultiplayerPropertiesChanged");

            if (MultiplayerManager.IsInRoom)
            {
                this.UseRealTimeContactToggle.isOn = MultiplayerManager.GetRoomProperty<bool>(Bot9Client.RoomUseRealTimeContactKey);
                this.AllowSupportCharactersToggle.isOn = MultiplayerManager.GetRoomProperty<bool>(Bot9Client.RoomAllowSupportCharactersKey);

                // Ensure opposing player types
                var opposingPlayer = MultiplayerManager.OpponentPlayer;
                if (opposingPlayer != null)
                {
                    var myTeam = MultiplayerManager.LocalPlayer.GetTeamType();
                    var theirTeam = opposingPlayer.GetTeamType();

                    Debug.Log("My team type is " + myTeam);
                    Debug.Log("Their team type is " + theirTeam);

                    // Types are reassigned only once both players have a team type, so a half-set
                    // assignment leaves the previous types in place.
                    if (myTeam.HasValue && theirTeam.HasValue)
                    {
                        var dataContainer = NewGameDataContainer.Instance;
                        dataContainer.GetTeamSetup(myTeam.Value).PlayerType = PlayerType.Local;
                        dataContainer.GetTeamSetup(theirTeam.Value).PlayerType = PlayerType.Remote;

                        Debug.LogFormat("Now Away team is {0} and Home team is {1}",
                            dataContainer.AwayTeamSetup.PlayerType,
                            dataContainer.HomeTeamSetup.PlayerType);
                    }
                }

                if (this.BasicSetupPanel.gameObject.activeSelf &&
                    MultiplayerManager.GetRoomProperty<bool>(Bot9Client.RoomAreOptionsSet))
                {
                    Debug.Log("Ready to choose lineups!");
                }
            }

            // Runs even outside a room; the readiness check acts only when this player's ready
            // property reads true.
            MultiplayerProceedWhenOpponentReady();
        }

        void MultiplayerStateChanged(ClientState state)
        {
            Debug.LogFormat("NewGameViewController MultiplayerStateChanged: {0}", state);

            if (state == ClientState.Disconnected)
            {
                Debug.LogWarning("Disconnected!");

                // A disconnect caused by forfeiting is expected, so no error is shown for it.
                if (!ForfeitPopup.Forfeited)
                {
                    ShowMultiplayerError(
                        "Could not connect to the server.",
                        MultiplayerManager.ConnectionError);
                }
            }
        }

        void MultiplayerPlayerLeft(int playerID, bool isInactive)
        {
            Debug.LogFormat("NewGameViewController MultiplayerPlayerLeft: {0} {1}", playerID, isInactive);

            string title;
            string message = "The match will be abandoned. Please try again.";

            // The same message follows either way; only the title says which side dropped.
            if (playerID == MultiplayerManager.LocalPlayerID)
            {
                title = "You were disconnected from the match.";
            }
            else
            {
                title = "Your opponent left the match.";
            }

            ShowMultiplayerError(title, message);
        }

        /// <summary>
        /// Publishes this player's half of the match as player properties: the away player sends
        /// pitchers and the home player sends batters, each with a support identifier and the ready
        /// flag set in the same update.
        /// </summary>
        void SubmitMultiplayerLineup()
        {
            var dataContainer = NewGameDataContainer.Instance;

            Hashtable playerProperties = null;

            if (dataContainer.AwayTeamSetup.IsLocal)
            {
                // Send pitcher lineup to the server
                playerProperties = new Hashtable();
                // ToArray sends a snapshot as a string array, which the opponent reads back with
                // GetCustomProperty<string[]>.
                playerProperties[Bot9Client.PlayerPitchingLineupKey] = dataContainer.AwayTeamSetup.PitcherIdentifiers.ToArray();
                playerProperties[Bot9Client.PlayerSupportIdentifierKey] = dataContainer.AwayTeamSetup.SupportIdentifier;
            }
            else if (dataContainer.HomeTeamSetup.IsLocal)
            {
                playerProperties = new Hashtable();
                playerProperties[Bot9Client.PlayerBattingLineupKey] = dataContainer.HomeTeamSetup.BatterIdentifiers.ToArray();
                playerProperties[Bot9Client.PlayerSupportIdentifierKey] = dataContainer.HomeTeamSetup.SupportIdentifier;
            }

            if (playerProperties != null)
            {
                playerProperties[Bot9Client.PlayerReadyToPlayKey] = true;
            }

            Debug.Log("Setting our player properties: " + (playerProperties));
            MultiplayerManager.SetPlayerProperties(playerProperties);

            // Checks at once in case the opponent was ready first, since no further property
            // change from them may arrive.
            MultiplayerProceedWhenOpponentReady();
        }

        /// <summary>
        /// Both devices run this. Once its own ready flag and the opponent's are both set, each
        /// replaces the remote team's lineup and support with the opponent's published ones and
        /// loads the game.
        /// </summary>
        void MultiplayerProceedWhenOpponentReady()
        {
            // Title labels are refreshed on every call, whether or not this player is ready.
            ChooseBattersPanel.UpdateTitleLabel();
            ChoosePitchersPanel.UpdateTitleLabel();

            bool myReadyProperty = MultiplayerManager.GetPlayerProperty<bool>(Bot9Client.PlayerReadyToPlayKey);
            if (myReadyProperty)
            {
                var dataContainer = NewGameDataContainer.Instance;

                var opposingPlayer = MultiplayerManager.OpponentPlayer;

                bool shouldProceed = false;
                if (opposingPlayer != null)
                {
                    bool opposingReadyProperty = opposingPlayer.GetCustomProperty<bool>(Bot9Client.PlayerReadyToPlayKey);

                    if (opposingReadyProperty)
                    {
                        // The remote team decides which lineup to read: a local home player with a
                        // remote away team copies the opponent's pitching lineup into
                        // AwayTeamSetup.
                        if (dataContainer.AwayTeamSetup.IsRemote)
                        {
                            var pitcherArray = opposingPlayer.GetCustomProperty<string[]>(Bot9Client.PlayerPitchingLineupKey);
                            // A missing or empty array leaves shouldProceed false, so the game
                            // waits for a later property change that carries the lineup.
                            if (pitcherArray != null && pitcherArray.Length > 0)
                            {
                                dataContainer.AwayTeamSetup.PitcherIdentifiers.Clear();
                                dataContainer.AwayTeamSetup.PitcherIdentifiers.AddRange(pitcherArray);
                                dataContainer.AwayTeamSetup.SupportIdentifier = opposingPlayer.GetCustomProperty<string>(Bot9Client.PlayerSupportIdentifierKey);

                                shouldProceed = true;
                            }
                            else
                            {
                                Debug.LogWarning("Could not find pitching lineup!");
                            }
                        }
                        else if (dataContainer.HomeTeamSetup.IsRemote)
                        {
                            var batterArray = opposingPlayer.GetCustomProperty<string[]>(Bot9Client.PlayerBattingLineupKey);
                            if (batterArray != null && batterArray.Length > 0)
                            {
                                dataContainer.HomeTeamSetup.BatterIdentifiers.Clear();
                                dataContainer.HomeTeamSetup.BatterIdentifiers.AddRange(batterArray);
                                dataContainer.HomeTeamSetup.SupportIdentifier = opposingPlayer.GetCustomProperty<string>(Bot9Client.PlayerSupportIdentifierKey);

                                shouldProceed = true;
                            }
                            else
                            {
                                Debug.LogWarning("Could not find batting lineup!");
                            }
                        }
                    }
                    else
                    {
                        Debug.Log("Opponent has not indicated that they are ready yet.");
                    }
                }
                else
                {
                    Debug.LogWarning("Could not find opponent!");
                }

                if (shouldProceed)
                {
                    ProceedToGameView();
                }
            }
        }

        /// <summary>
        /// Ends setup by calling RemoveContinue with both flags false and then pushing the Loading
        /// view.
        /// </summary>
        void ProceedToGameView()
        {
            GameSerializer.RemoveContinue(false, false);
            MenuController.PushViewController("Loading");
        }
    }
}
