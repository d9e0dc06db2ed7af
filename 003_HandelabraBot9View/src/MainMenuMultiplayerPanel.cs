/*
 * Runs the multiplayer panel of the main menu: it signs the player in if needed, connects through
 * MultiplayerManager, then matches, creates or joins a room for the chosen mode, and opens the
 * game once two players are in the room. Button handlers and the join-link check in Update call
 * AuthenticateOrConnect. That leads to ConnectOrJoin, and then to JoinOrCreateGame, either
 * directly or through the JoinedLobby state callback. Photon client events from SubscribeEvents
 * drive the rest: a player joining sets team types and may start the game, and a disconnect either
 * retries matchmaking or shows an error. The shared _status and _roomWaitingTimeout fields decide
 * which of those two paths a disconnect takes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ExitGames.Client.Photon.LoadBalancing;
using Handelabra.Bot9.Engine.Model;
using DG.Tweening;

namespace Handelabra.Bot9.View
{
    public class MainMenuMultiplayerPanel : MonoBehaviour
    {
        /// <summary>
        /// Ordered stages of the connection progress display. SetStatus and MultiplayerStateChanged
        /// compare these values with &lt; and ==, so the declared order matters and each value's
        /// position is also an index into StatusImages.
        /// </summary>
        public enum Status
        {
            Connecting,
            Searching,
            Starting,
        }

        /// <summary>
        /// Supplies ShowTutorialPopupIfNecessary, which gates the start of every new multiplayer
        /// game in NewGameClicked.
        /// </summary>
        public MainMenuViewController MainMenuViewController;

        public RectTransform StatusPanel;
        public TextMeshProUGUI StatusTitleLabel;
        public Text StatusDescriptionLabel;
        /// <summary>
        /// One image per Status value, indexed by the enum's integer value; SetStatus shows, pulses
        /// or hides each image by comparing its index with the current stage.
        /// </summary>
        public Image[] StatusImages;
        public Text ErrorDetailLabel;
        public GameObject StatusImageContainer;

        public GameObject InvitePanel;
        public InputField InviteURLField;
        public CanvasGroup InviteCopiedImage;
        public Text InviteInstructionsLabel;

        public Text DebugLabel;
        public Text DebugRankLabel;
        public InputField DebugJoinURLField;

        /// <summary>
        /// Current stage. Update uses it to run the room timeout only while Searching, and
        /// MultiplayerStateChanged uses it to decide whether a lobby join should start matchmaking
        /// and whether a disconnect is a retry or an error.
        /// </summary>
        private Status _status;

        /// <summary>
        /// Base length in seconds of the wait in a half-empty matchmaking room; the actual wait is
        /// randomised between this value and twice this value.
        /// </summary>
        public float RoomWaitingTimeoutInterval = 10.0f;
        private float _roomWaitingTimeout;

        /// <summary>
        /// Mode of the current attempt. It is set in AuthenticateOrConnect and changed to
        /// InviteFriend by the recovery in JoinGameFailed.
        /// </summary>
        private MultiplayerManager.MultiplayerMode _mode;
        /// <summary>
        /// Panel titles per mode. AuthenticateOrConnect reads these with the indexer, so a mode
        /// missing from this table would throw there; both friend modes share one title.
        /// </summary>
        private Dictionary<MultiplayerManager.MultiplayerMode, string> _modeTitles = new Dictionary<MultiplayerManager.MultiplayerMode, string>()
        {
            { MultiplayerManager.MultiplayerMode.Casual, "EXHIBITION GAME" },
            { MultiplayerManager.MultiplayerMode.Ranked, "AWAY GAME" },
            { MultiplayerManager.MultiplayerMode.JoinFriend, "PICK-UP GAME" },
            { MultiplayerManager.MultiplayerMode.InviteFriend, "PICK-UP GAME" }
        };
        /// <summary>
        /// Full room name taken from a join link. JoinFriend joins it, and InviteFriend recreates a
        /// room under it when it is set; CancelClicked clears it.
        /// </summary>
        private string _roomNameToJoin;

        /// <summary>
        /// Subscribes to client events before anything can connect, so the first state changes are
        /// not missed.
        /// </summary>
        private void Start()
        {
            SubscribeEvents();

            DebugRankLabel.text = RankingHelper.CurrentScore.ToString();

            ResetRoomWaitingTimeout();

            // A stored mode under this key restarts multiplayer in that mode on load. The key is
            // deleted before connecting so that it only fires once.
            if (PlayerPrefs.HasKey("MultiplayerPlayAgain"))
            {
                MultiplayerManager.MultiplayerMode mode = (MultiplayerManager.MultiplayerMode)PlayerPrefs.GetInt("MultiplayerPlayAgain");
                PlayerPrefs.DeleteKey("MultiplayerPlayAgain");
                AuthenticateOrConnect(mode);
            }
        }

        private void Update()
        {
            // Checked every frame, so a join link that arrives while the menu is open starts a
            // JoinFriend attempt straight away.
            if (CustomURLHelper.IsLastCustomURLAvailable("join"))
            {
                string shortRoomName = CustomURLHelper.GetPath("join", true);
                this.Log("Got join URL for short room name: " + shortRoomName);

                // The path of the link is a short-form GUID; decoding it gives the standard GUID
                // string that is used as the room name.
                _roomNameToJoin = CSharpVitamins.ShortGuid.Decode(shortRoomName).ToString();
                this.Log("Room name: " + _roomNameToJoin);

                AnalyticsHelper.LogEvent("Join Friend Using Link");
                AuthenticateOrConnect(MultiplayerManager.MultiplayerMode.JoinFriend);
            }

            if (_status == Status.Searching)
            {
                // The timeout only runs for random matchmaking modes while this client sits alone
                // in a room; private invite rooms wait indefinitely.
                if ((_mode == MultiplayerManager.MultiplayerMode.Casual || _mode == MultiplayerManager.MultiplayerMode.Ranked) && MultiplayerManager.IsInRoom && MultiplayerManager.Instance.Client.CurrentRoom.PlayerCount < 2)
                {
                    _roomWaitingTimeout -= Time.deltaTime;
                    if (_roomWaitingTimeout < 0.0f)
                    {
                        this.Log("Leaving room to search again.");
                        // Disconnecting is the retry: MultiplayerStateChanged sees Searching with
                        // a negative timeout and calls ConnectOrJoin, which resets the timer and
                        // matches again.
                        MultiplayerManager.Instance.Client.Disconnect();
                    }
                }
            }
        }

        private void OnDestroy()
        {
            UnsubscribeEvents();
        }

        /// <summary>
        /// Random.value lies in [0, 1], so with the default 10 the wait is between 10 and 20
        /// seconds. Randomising the wait spreads out players who left their rooms at the same time.
        /// </summary>
        private void ResetRoomWaitingTimeout()
        {
            _roomWaitingTimeout = RoomWaitingTimeoutInterval * (Random.value + 1.0f);
        }

        /// <summary>
        /// Shows progress for a stage and hides the error and invite views. With three images and
        /// level Searching (1), image 0 is shown solid, image 1 pulses and image 2 is hidden.
        /// </summary>
        private void SetStatus(Status level, string message = null)
        {
            _status = level;

            for (int i = 0; i < StatusImages.Length; i++)
            {
                Image image = StatusImages[i];
                // Stops any earlier fade tween, so an image that was pulsing before returns to a
                // steady white instead of keeping its old loop.
                image.DOKill();

                if (level < (Status)i)
                {
                    image.gameObject.SetActive(false);
                }
                else if (level == (Status)i)
                {
                    image.gameObject.SetActive(true);
                    image.color = Color.white;
                    // Fades to 20% alpha over 0.8 seconds and back forever (-1 loops, yoyo) to
                    // mark the active stage.
                    image.DOFade(0.2f, 0.8f).SetLoops(-1, LoopType.Yoyo);
                }
                else
                {
                    image.gameObject.SetActive(true);
                    image.color = Color.white;
                }
            }

            // A caller's message takes priority; the default text for the stage is used only when
            // the message is null or empty.
            if (string.IsNullOrEmpty(message))
            {
                switch (level)
                {
                    case Status.Connecting:
                        message = "Connecting to server...";
                        break;
                    case Status.Searching:
                        message = "Searching for an opponent...";
                        break;
                    case Status.Starting:
                        message = "Starting the match...";
                        break;
                }
            }

            StatusDescriptionLabel.text = message;
            StatusImageContainer.SetActive(true);
            ErrorDetailLabel.gameObject.SetActive(false);
            InvitePanel.SetActive(false);
        }

        /// <summary>
        /// Replaces the progress images with an error text but leaves _status unchanged. A later
        /// disconnect therefore still follows the status rules in MultiplayerStateChanged.
        /// </summary>
        private void ShowError(string title, string message, short? returnCode = null)
        {
            StatusImageContainer.SetActive(false);
            ErrorDetailLabel.gameObject.SetActive(true);

            string returnCodeString = string.Empty;
            if (returnCode != null)
            {
                // Prefixes the message with the code when one is given, for example "Error 32760:
                // " followed by the message.
                returnCodeString = string.Format("Error {0}: ", returnCode);
            }
            ErrorDetailLabel.text = string.Format("{0}{1}", returnCodeString, message);
            StatusDescriptionLabel.text = title;
            InvitePanel.SetActive(false);
        }

        public void NewRankedGameClicked()
        {
            NewGameClicked(MultiplayerManager.MultiplayerMode.Ranked);
        }

        public void NewCasualGameClicked()
        {
            NewGameClicked(MultiplayerManager.MultiplayerMode.Casual);
        }

        public void InviteClicked()
        {
            NewGameClicked(MultiplayerManager.MultiplayerMode.InviteFriend);
        }

        /// <summary>
        /// The coroutine is started on this panel, so CancelClicked's StopAllCoroutines also
        /// abandons a tutorial popup that is still waiting.
        /// </summary>
        private void NewGameClicked(MultiplayerManager.MultiplayerMode mode)
        {
            StartCoroutine(this.MainMenuViewController.ShowTutorialPopupIfNecessary(() =>
            {
                AuthenticateOrConnect(mode);
            }));
        }

        /// <summary>
        /// Entry point for every attempt, whether from buttons, join links, play-again or developer
        /// tests. It records the mode and sets the title, then connects, signing in first if
        /// needed.
        /// </summary>
        private void AuthenticateOrConnect(MultiplayerManager.MultiplayerMode mode)
        {
            _mode = mode;
            this.StatusTitleLabel.text = _modeTitles[mode];
            this.StatusPanel.gameObject.SetActive(true);

            if (SocialHelper.IsAuthenticated())
            {
                ConnectOrJoin();
            }
            else
            {
                SetStatus(Status.Connecting, "Signing in to Google Play...");

                SocialHelper.Authenticate((success, error) =>
                {
                    // The sign-in callback can arrive after the panel is destroyed; Unity's
                    // overloaded null comparison on this object skips the UI work in that case.
                    if (this != null && this.gameObject != null)
                    {
                        // Success alone is not enough; the manager also has to have a social user
                        // id before connecting.
                        if (success && MultiplayerManager.HasSocialUserID)
                        {
                            ConnectOrJoin();
                        }
                        else
                        {
                            string displayTitle = "Could not sign in to Google Play";

                            string displayMessage = "Google Play login is required for multiplayer. Please try again.";
                            if (!string.IsNullOrEmpty(error))
                            {
                                displayMessage += " Error details: " + error;
                            }

                            ShowError(displayTitle, displayMessage);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Resets the room timer for every new attempt. When already connected it goes straight to
        /// matchmaking; otherwise JoinOrCreateGame runs later from the JoinedLobby state callback.
        /// </summary>
        private void ConnectOrJoin()
        {
            ResetRoomWaitingTimeout();

            if (MultiplayerManager.IsConnected)
            {
                JoinOrCreateGame();
            }
            else
            {
                SetStatus(Status.Connecting);
                MultiplayerManager.Instance.Connect(_mode);
            }
        }

        /// <summary>
        /// Leaves _status at Connecting, not Searching, so the disconnect that follows is not read
        /// as a timeout retry. Stopping coroutines also drops a pending recovery from
        /// JoinGameFailed.
        /// </summary>
        public void CancelClicked()
        {
            _status = Status.Connecting; // Don't reattempt the game;
            ResetRoomWaitingTimeout();

            _roomNameToJoin = null;

            MultiplayerManager.Instance.Client.Disconnect();

            this.StatusPanel.gameObject.SetActive(false);
            this.StopAllCoroutines();
        }

        public void ShareInviteClicked()
        {
            string url = InviteURLField.text;
            string message = string.Format("Join me in Bottom of the 9th: {0}", url);

            // The invite is logged under the local player's user id before the share sheet opens.
            AnalyticsHelper.LogInviteFriend(MultiplayerManager.LocalPlayer.UserId);

            SharingHelper.ShareText(message, "Bottom of the 9th invitation", "Send an invitation to a friend");
        }

        /// <summary>
        /// Messages go to the Unity console at a level chosen by the flags, with error taking
        /// priority over warning.
        /// </summary>
        private void Log(string text, bool warning = false, bool error = false)
        {
            if (error)
            {
                Debug.LogError(text);
                text = string.Format("<b>ERROR: {0}</b>", text);
            }
            else if (warning)
            {
                Debug.LogWarning(text);
                text = string.Format("<i>WARNING: {0}</i>", text);
            }
            else
            {
                Debug.Log(text);
            }
        }

        /// <summary>
        /// Handlers are only attached if the manager and its client already exist when Start runs;
        /// otherwise this panel gets none of these events.
        /// </summary>
        private void SubscribeEvents()
        {
            this.Log("MainMenuMultiplayerPanel SubscribeEvents");

            if (MultiplayerManager.Initialized && MultiplayerManager.Instance.Client != null)
            {
                MultiplayerManager.Instance.Client.OnStateChangeAction += MultiplayerStateChanged;
                MultiplayerManager.Instance.Client.OnPlayerJoined += MultiplayerPlayerJoined;
                MultiplayerManager.Instance.Client.OnJoinGameFailed += JoinGameFailed;
                MultiplayerManager.Instance.Client.OnJoinRandomGameFailed += JoinRandomGameFailed;
                MultiplayerManager.Instance.Client.OnCreateGameFailed += CreateGameFailed;
            }
        }

        /// <summary>
        /// Removes exactly the handlers that SubscribeEvents added, so a destroyed panel is not
        /// called back by the client, which outlives it.
        /// </summary>
        private void UnsubscribeEvents()
        {
            this.Log("MainMenuMultiplayerPanel UnsubscribeEvents");

            if (MultiplayerManager.Initialized && MultiplayerManager.Instance.Client != null)
            {
                MultiplayerManager.Instance.Client.OnStateChangeAction -= MultiplayerStateChanged;
                MultiplayerManager.Instance.Client.OnPlayerJoined -= MultiplayerPlayerJoined;
                MultiplayerManager.Instance.Client.OnJoinGameFailed -= JoinGameFailed;
                MultiplayerManager.Instance.Client.OnJoinRandomGameFailed -= JoinRandomGameFailed;
                MultiplayerManager.Instance.Client.OnCreateGameFailed -= CreateGameFailed;
            }
        }

        /// <summary>
        /// Clears local player properties before each attempt, so a team type from an earlier game
        /// does not affect the team choice in MultiplayerPlayerJoined.
        /// </summary>
        private void JoinOrCreateGame()
        {
            MultiplayerManager.ResetLocalPlayerProperties();

            switch (_mode)
            {
                case MultiplayerManager.MultiplayerMode.Ranked:
                    SetStatus(Status.Searching);
                    MultiplayerManager.FindRankedMatch();
                    break;

                case MultiplayerManager.MultiplayerMode.Casual:
                    SetStatus(Status.Searching);
                    MultiplayerManager.FindCasualMatch();
                    break;

                // With a stored room name, InviteFriend recreates that room instead of creating a
                // new one. JoinGameFailed relies on this to rebuild a friend's room that has gone.
                case MultiplayerManager.MultiplayerMode.InviteFriend:
                    if (string.IsNullOrEmpty(_roomNameToJoin))
                    {
                        SetStatus(Status.Searching, "Setting up the match...");
                        MultiplayerManager.CreatePrivateRoom(_mode, null);
                    }
                    else
                    {
                        SetStatus(Status.Searching, "Restoring the match...");
                        MultiplayerManager.CreatePrivateRoom(_mode, _roomNameToJoin);
                    }

                    break;

                case MultiplayerManager.MultiplayerMode.JoinFriend:
                    // Joining a friend skips the Searching stage, since the room is already known.
                    SetStatus(Status.Starting, "Joining your friend...");
                    MultiplayerManager.JoinPrivateRoom(_roomNameToJoin);
                    break;
            }
        }

        /// <summary>
        /// Called after every player join. With exactly two players it locks the room and opens the
        /// game; otherwise it keeps waiting or shows the invite link.
        /// </summary>
        private void StartMultiplayerGameWhenReady()
        {
            if (MultiplayerManager.IsInRoom)
            {
                Room room = MultiplayerManager.Instance.Client.CurrentRoom;
                if (room.PlayerCount == 2)
                {
                    SetStatus(Status.Starting);

                    // Lock the room so no one else can join.
                    if (MultiplayerManager.IsRoomMaster)
                    {
                        MultiplayerManager.Instance.Client.CurrentRoom.IsOpen = false;
                        MultiplayerManager.Instance.Client.CurrentRoom.IsVisible = false;
                        // Only the room master closes the room and sets these, so the change is
                        // made once rather than by both clients.
                        MultiplayerManager.SetRoomProperty("C0", true);
                    }

                    if (_mode == MultiplayerManager.MultiplayerMode.JoinFriend)
                    {
                        string inviterUserID = MultiplayerManager.OpponentPlayer.UserId;
                        string invitedUserID = MultiplayerManager.LocalPlayer.UserId;
                        AnalyticsHelper.LogJoinFriend(inviterUserID, invitedUserID);
                    }

                    // Developer test games open the Loading view; normal games open the NewGame
                    // view.
                    if (MultiplayerManager.Instance.UseDeveloperSetup)
                    {
                        MenuController.PushViewController("Loading");
                    }
                    else
                    {
                        MenuController.PushViewController("NewGame");
                    }
                }
                else
                {
                    this.Log("StartMultiplayerGameWhenReady: PlayerCount = " + room.PlayerCount);
                    // A room that is still visible is treated as matchmaking, and one that is not
                    // visible as a private invite room that needs a link.
                    if (MultiplayerManager.Instance.Client.CurrentRoom.IsVisible)
                    {
                        // We're not sure exactly how the room teams shake out. Just wait for the room to fill up with players
                        // to determine whether we match with them.
                        string message = "Waiting for an opponent...";
                        SetStatus(Status.Searching, message);
                    }
                    else
                    {
                        string message = "Time to invite your friend...";
                        SetStatus(Status.Searching, message);
                        InvitePanel.SetActive(true);

                        // The link is built from the full room name of the current room, which is
                        // the name a friend's join link brings back through Update.
                        InviteURLField.text = CustomURLHelper.GetJoinGameURL(MultiplayerManager.Instance.Client.CurrentRoom.Name, false);
                        // Fills in the version placeholder; once replaced, the text has no
                        // placeholder left, so later calls leave it unchanged.
                        InviteInstructionsLabel.text = InviteInstructionsLabel.text.Replace("{version}", CurrentBundleVersion.version);
                    }
                }
            }
            else
            {
                this.Log("StartMultiplayerGameWhenReady: Not in room");
            }
        }

        /// <summary>
        /// Reacts only to lobby joins and disconnects; the other listed states just fall through.
        /// </summary>
        private void MultiplayerStateChanged(ExitGames.Client.Photon.LoadBalancing.ClientState state)
        {
            this.Log("MultiplayerStateChanged: " + state);

            switch (state)
            {
                case ExitGames.Client.Photon.LoadBalancing.ClientState.ConnectedToMasterserver:
                    break;

                case ExitGames.Client.Photon.LoadBalancing.ClientState.JoinedLobby:
                    {
                        // Only a Connecting stage starts matchmaking, so a lobby rejoin during
                        // Searching or Starting does not start a second match request.
                        if (_status < MainMenuMultiplayerPanel.Status.Searching)
                        {
                            JoinOrCreateGame();
                        }
                    }
                    break;

                case ExitGames.Client.Photon.LoadBalancing.ClientState.Joined:
                    break;

                case ExitGames.Client.Photon.LoadBalancing.ClientState.Disconnected:
                    {
                        // A negative timeout while Searching means Update caused this disconnect
                        // on purpose; any other disconnect is shown as a connection error.
                        if (_status == MainMenuMultiplayerPanel.Status.Searching && _roomWaitingTimeout < 0)
                        {
                            // Timed out.
                            ConnectOrJoin();
                        }
                        else
                        {
                            // Only show the "try again later message if disconnection is unexpected".
                            Debug.LogWarning("Disconnected!");
                            ShowError("Could not connect to the server.", MultiplayerManager.ConnectionError);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Team selection runs only when the local player is the one who joined. The readiness
        /// check runs for every join, so the second player's arrival starts the game on both
        /// clients.
        /// </summary>
        private void MultiplayerPlayerJoined(int playerID)
        {
            Log(string.Concat("MultiplayerPlayerJoined: ", playerID));

            if (playerID == MultiplayerManager.LocalPlayerID)
            {
                TeamType? teamType = null;
                // Developer test games force the team set in DeveloperTestGame.
                if (MultiplayerManager.Instance.UseDeveloperSetup && MultiplayerManager.Instance.DeveloperSetupTeamType != null)
                {
                    teamType = MultiplayerManager.Instance.DeveloperSetupTeamType.Value;
                    Log("Using developer specified team: " + teamType);
                }
                else
                {
                    // If the opponent's team type is already set, set the local team type to be different than them.
                    Player opponent = MultiplayerManager.OpponentPlayer;
                    if (opponent == null)
                    {
                        // The first player in the room picks Home or Away at random and the second
                        // player takes the other one.
                        teamType = UnityEngine.Random.value > 0.5f ? TeamType.Away : TeamType.Home;
                        Log("I'm the first player - randomly chose " + teamType);
                    }
                    else
                    {
                        TeamType? opponentTeamType = opponent.GetTeamType();
                        if (opponentTeamType != null)
                        {
                            // Opponent Away gives Home, and anything else gives Away.
                            teamType = opponentTeamType == TeamType.Away && opponentTeamType != null ? TeamType.Home : TeamType.Away;
                            Log("I'm the second player. Opponent is " + opponentTeamType + " so I'm " + teamType);
                        }
                        else
                        {
                            Log("Opponent does not have a team type!", warning: true);
                        }
                    }
                }

                if (teamType != null)
                {
                    // Stored as the enum name under key "tt". If the opponent had no team type,
                    // nothing is written.
                    MultiplayerManager.SetPlayerProperty("tt", teamType.ToString());
                }
            }

            StartMultiplayerGameWhenReady();
        }

        /// <summary>
        /// For a missing friend's room in JoinFriend mode, the code is hidden and the room is
        /// recreated under the same name after a delay. Every other failure shows its code.
        /// </summary>
        private void JoinGameFailed(short returnCode, string debugMessage)
        {
            // This happens sometimes, room used to exist but no longer exists. Don't overwhelm the
            // user with the raw error message and codes.
            // We're going to kind of try to recover by going into invite mode and restoring the match
            // that was proposed by the friend.
            string displayTitle = "Could not join your friend's game.";
            short? displayReturnCode = returnCode;
            if (_mode == MultiplayerManager.MultiplayerMode.JoinFriend && returnCode == 32758) // No match found
            {
                debugMessage = "Your friend is no longer waiting for you. Restoring the match so you can invite your friend back..";
                displayReturnCode = null;

                // After 4 seconds of showing the message, the mode switches to InviteFriend.
                // _roomNameToJoin still holds the friend's room name, so JoinOrCreateGame rebuilds
                // that room.
                PerformBlockAfterDelay(4.0f, () =>
                {
                    _mode = MultiplayerManager.MultiplayerMode.InviteFriend;
                    JoinOrCreateGame();
                });
            }

            if (displayTitle != null)
            {
                ShowError(displayTitle, debugMessage, displayReturnCode);
            }
        }

        private void PerformBlockAfterDelay(float delay, System.Action block)
        {
            StartCoroutine(PerformBlockAfterDelay_Coroutine(delay, block));
        }

        /// <summary>
        /// Runs the block after the delay only if the panel's object is still active in the
        /// hierarchy.
        /// </summary>
        private IEnumerator PerformBlockAfterDelay_Coroutine(float delay, System.Action block)
        {
            yield return new WaitForSeconds(delay);

            // Make sure the object isn't dead afterwards.
            if (this.gameObject != null && this.gameObject.activeInHierarchy)
            {
                block();
            }
        }

        private void JoinRandomGameFailed(short returnCode, string debugMessage)
        {
            ShowError("Could not join random game.", debugMessage, returnCode);
        }

        private void CreateGameFailed(short returnCode, string debugMessage)
        {
            ShowError("Could not create game.", debugMessage, returnCode);
        }

        public void DeveloperTestRankedGameHomeClicked()
        {
            DeveloperTestGame(MultiplayerManager.MultiplayerMode.Ranked, TeamType.Home);
        }

        public void DeveloperTestRankedGameAwayClicked()
        {
            DeveloperTestGame(MultiplayerManager.MultiplayerMode.Ranked, TeamType.Away);
        }

        public void DeveloperTestCasualGameHomeClicked()
        {
            DeveloperTestGame(MultiplayerManager.MultiplayerMode.Casual, TeamType.Home);
        }

        public void DeveloperTestCasualGameAwayClicked()
        {
            DeveloperTestGame(MultiplayerManager.MultiplayerMode.Casual, TeamType.Away);
        }

        /// <summary>
        /// Removes any saved continue game and sets the developer flags, which
        /// MultiplayerPlayerJoined and StartMultiplayerGameWhenReady read, before a normal
        /// connection attempt.
        /// </summary>
        private void DeveloperTestGame(MultiplayerManager.MultiplayerMode mode, TeamType type)
        {
            GameSerializer.RemoveContinue(true);
            MultiplayerManager.Instance.UseDeveloperSetup = true;
            MultiplayerManager.Instance.DeveloperSetupTeamType = type;

            AuthenticateOrConnect(mode);
        }

        public void DeveloperTestIncreaseRankClicked()
        {
            // Changes the stored score by 100 and shows the new value in the debug label.
            RankingHelper.CurrentScore += 100;
            DebugRankLabel.text = RankingHelper.CurrentScore.ToString();
        }

        public void DeveloperTestDecreaseRankClicked()
        {
            RankingHelper.CurrentScore -= 100;
            DebugRankLabel.text = RankingHelper.CurrentScore.ToString();
        }

        public void DeveloperJoinURLSubmitted()
        {
            // Passes the typed URL to the same handler that incoming links use, so a join link
            // should arrive through the check in Update.
            CustomURLHelper.ActOnURL(DebugJoinURLField.text);
        }

        public void DeveloperIncrementRankedLeaderboardClicked()
        {
            SocialHelper.IncrementLeaderboard("RankedMultiplayerWins", 1);
        }

        public void DeveloperClearPlayerPrefs()
        {
            // Deletes every stored preference, including the tutorial flags and the play-again key
            // read in Start.
            PlayerPrefs.DeleteAll();
        }
    }
}
