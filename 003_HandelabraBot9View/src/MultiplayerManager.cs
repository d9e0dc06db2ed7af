/*
 * Keeps one persistent Unity component that owns a Photon load-balancing client for two-player
 * online matches, and exposes static helpers over it. Awake creates the client and subscribes to
 * its events, and Update pumps the client every frame. Connect stores the mode, sets the player's
 * rating property, nickname and a composite user ID, then connects; OnStateChanged joins the
 * ranked or casual lobby for that mode once the master server is reached. Matchmaking goes through
 * JoinRandomRoom, which filters rooms with a SQL lobby expression; when nothing matches,
 * OnNoRandomMatchFound widens the rating window and retries up to a limit, then creates a room.
 * Room and player custom properties are read and written through typed helpers that fall back to
 * default values when a key is missing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Handelabra.Bot9.Engine.Model;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using UnityEngine;

namespace Handelabra.Bot9.View
{
    public class MultiplayerManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned to the client in Awake together with the version below; an app ID the server
        /// rejects shows up in ConnectionError as InvalidAuthentication.
        /// </summary>
        private const string APP_ID = "YOUR_PHOTON_APP_ID";
        private const string DISTRIBUTION_APP_VERSION = "B1";

        /// <summary>
        /// Single-letter service codes that form the first field of the ID built by
        /// BuildSocialUserID; SocialUserID writes the Google Play code.
        /// </summary>
        private const string NO_SERVICE_ID = "n";
        private const string STEAM_SERVICE_ID = "s";
        private const string APPLE_GAME_CENTER_SERVICE_ID = "i";
        private const string AMAZON_GAME_CIRCLE_SERVICE_ID = "a";
        private const string GOOGLE_PLAY_GAME_SERVICES_SERVICE_ID = "g";

        /// <summary>
        /// Code point of the separator placed between the three fields of a social user ID;
        /// Char.ConvertFromUtf32 turns it into a one-character string for joining and splitting.
        /// </summary>
        private const int PLAYER_NAME_SPLIT_CHAR = 31;
        /// <summary>
        /// Filled on first use by SplitSocialUserID with that one separator string, in the form
        /// string.Split expects.
        /// </summary>
        private static string[] PLAYER_NAME_SPLIT_ARRAY;

        /// <summary>
        /// Chooses the lobby: Ranked maps to Bot9Client.RankedLobby and every other value to the
        /// casual lobby, while IsInviteMode groups the two friend modes.
        /// </summary>
        public enum MultiplayerMode
        {
            Ranked,
            Casual,
            InviteFriend,
            JoinFriend
        }

        public bool UseDeveloperSetup;
        public TeamType? DeveloperSetupTeamType = null;

        /// <summary>
        /// The single live manager, set by Awake or OnEnable and cleared in OnDestroy only by that
        /// same instance.
        /// </summary>
        [NonSerialized]
        private static MultiplayerManager s_instance;
        [NonSerialized]
        private bool _subscribedToClientEvents;
        /// <summary>
        /// Current half-width of the ranked rating window; FindRankedMatch resets it and
        /// OnNoRandomMatchFound multiplies it.
        /// </summary>
        [NonSerialized]
        private static float _lastRankWindowSize;
        [NonSerialized]
        private MultiplayerMode _mode;

        public static bool Initialized
        {
            get { return s_instance != null; }
        }

        public Bot9Client Client { get; private set; }
        public RemoteActivationHandler RemoteActivationHandler { get; private set; }

        /// <summary>
        /// Reads through Instance, so reading it can create a manager when none exists yet.
        /// </summary>
        public static MultiplayerMode Mode
        {
            get { return Instance._mode; }
        }

        public static bool IsInviteMode
        {
            get { return Mode == MultiplayerMode.InviteFriend || Mode == MultiplayerMode.JoinFriend; }
        }

        /// <summary>
        /// Lookup order is the cached field, then a scene object named "MultiplayerManager", then a
        /// new GameObject with that name. Adding the component runs its Awake, which stores it in
        /// s_instance.
        /// </summary>
        public static MultiplayerManager Instance
        {
            get
            {
                if (s_instance != null)
                {
                    return s_instance;
                }

                GameObject go = GameObject.Find("MultiplayerManager");
                if (go != null)
                {
                    s_instance = go.GetComponent<MultiplayerManager>();
                    return s_instance;
                }

                MultiplayerManager manager = new GameObject("MultiplayerManager").AddComponent<MultiplayerManager>();
                Debug.LogWarning("Instantiated a new MultiplayerManager", manager);
                return manager;
            }
        }

        /// <summary>
        /// Null when there is no manager or client, or the disconnect cause is None; known causes
        /// map to readable text, and any other cause falls back to its enum name.
        /// </summary>
        public static string ConnectionError
        {
            get
            {
                string result = null;
                if (Initialized && Instance.Client != null && Instance.Client.DisconnectedCause != DisconnectCause.None)
                {
                    switch (Instance.Client.DisconnectedCause)
                    {
                        case DisconnectCause.DisconnectByServer:
                            result = "The server disconnected.";
                            break;
                        case DisconnectCause.DisconnectByServerUserLimit:
                            result = "The server disconnected because there are too many players.";
                            break;
                        case DisconnectCause.Exception:
                            result = "Internal network communication exception.";
                            break;
                        case DisconnectCause.ExceptionOnConnect:
                            result = "Cannot connect to the server. Check your Internet connection. The server may be temporarily down.";
                            break;
                        case DisconnectCause.InvalidAuthentication:
                            result = "Invalid app ID.";
                            break;
                        case DisconnectCause.InvalidRegion:
                            result = "Invalid region.";
                            break;
                        case DisconnectCause.MaxCcuReached:
                            result = "Too many players on the server.";
                            break;
                        case DisconnectCause.TimeoutDisconnect:
                            result = "Timed out.";
                            break;
                        default:
                            result = Instance.Client.DisconnectedCause.ToString();
                            break;
                    }
                }
                return result;
            }
        }

        public static Player LocalPlayer
        {
            get
            {
                return Initialized && Instance.Client != null ? Instance.Client.LocalPlayer : null;
            }
        }

        public static int LocalPlayerID
        {
            get
            {
                // -1 means no manager or client; otherwise it is the local player's Photon ID.
                return Initialized && Instance.Client != null ? Instance.Client.LocalPlayer.ID : -1;
            }
        }

        /// <summary>
        /// The first player in the room that is not local; null outside a room or while the local
        /// player is alone.
        /// </summary>
        public static Player OpponentPlayer
        {
            get
            {
                Player result = null;
                if (IsInRoom)
                {
                    Room room = Instance.Client.CurrentRoom;
                    result = room.Players.Values.Where(p => !p.IsLocal).FirstOrDefault();
                }
                return result;
            }
        }

        public static string HomeTeamNickname
        {
            get { return GetTeamNickname(TeamType.Home); }
        }

        public static string AwayTeamNickname
        {
            get { return GetTeamNickname(TeamType.Away); }
        }

        /// <summary>
        /// Compares each player's "tt" team property, read through GetTeamType, checking the local
        /// player first and then the opponent. Example: local player Away, asking for Home,
        /// opponent Home gives the opponent's nickname. Null outside a room or when no player has
        /// that team.
        /// </summary>
        public static string GetTeamNickname(TeamType teamType)
        {
            string result = null;
            if (IsInRoom)
            {
                TeamType? localPlayerTeam = LocalPlayer.GetTeamType();
                if (localPlayerTeam != null && localPlayerTeam.Value == teamType)
                {
                    result = LocalPlayer.NickName;
                }
                else
                {
                    Player opponent = OpponentPlayer;
                    if (opponent != null)
                    {
                        TeamType? opponentTeam = opponent.GetTeamType();
                        if (opponentTeam != null && opponentTeam.Value == teamType)
                        {
                            result = opponent.NickName;
                        }
                    }
                }
            }
            return result;
        }

        public static bool IsConnected
        {
            get
            {
                return Initialized && Instance.Client != null && Instance.Client.IsConnectedAndReady;
            }
        }

        public static Player RoomMaster
        {
            get
            {
                if (Initialized && Instance.Client != null && Instance.Client.CurrentRoom != null)
                {
                    // Looks up the room's master client ID in the room's player dictionary.
                    return Instance.Client.CurrentRoom.Players[Instance.Client.CurrentRoom.MasterClientId];
                }
                return null;
            }
        }

        public static bool IsInRoom
        {
            get
            {
                return Initialized && Instance.Client != null && Instance.Client.CurrentRoom != null;
            }
        }

        public static bool IsRoomMaster
        {
            get
            {
                return IsInRoom && Instance.Client.LocalPlayer.IsMasterClient;
            }
        }

        public static bool HasSocialUserID
        {
            get
            {
                return SocialHelper.IsAuthenticated();
            }
        }

        /// <summary>
        /// Null unless the social helper reports an authenticated user; otherwise joins the Google
        /// Play code, the local social user's id and the hashed device identifier.
        /// </summary>
        public static string SocialUserID
        {
            get
            {
                if (HasSocialUserID)
                {
                    string service = NO_SERVICE_ID;
                    string servicePlayerID = null;
                    string deviceIdentifier = GenerateAndroidDeviceUniqueIdentifier();

                    service = GOOGLE_PLAY_GAME_SERVICES_SERVICE_ID;
                    servicePlayerID = UnityEngine.Social.localUser.id;

                    return BuildSocialUserID(service, servicePlayerID, deviceIdentifier);

                }
                return null;
            }
        }

        /// <summary>
        /// Encodes the input with Encoding.Default, hashes it to 16 bytes and writes each byte as
        /// two lowercase hex digits, giving 32 characters. Empty input returns empty instead of a
        /// hash.
        /// </summary>
        private static string GetMd5Hash(string input)
        {
            if (input == string.Empty)
            {
                return string.Empty;
            }

            System.Security.Cryptography.MD5CryptoServiceProvider md5Hasher = new System.Security.Cryptography.MD5CryptoServiceProvider();

            // Convert the input string to a byte array and compute the hash.
            byte[] hashBytes = md5Hasher.ComputeHash(System.Text.Encoding.Default.GetBytes(input));

            // Create a new Stringbuilder to collect the bytes and create a string.
            System.Text.StringBuilder sBuilder = new System.Text.StringBuilder();

            // Loop through each byte of the hashed data 
            // and format each one as a hexadecimal string.
            for (int i = 0; i < hashBytes.Length; i++)
            {
                sBuilder.Append(hashBytes[i].ToString("x2"));
            }

            // Return the hexadecimal string.
            return sBuilder.ToString();
        }

        /// <summary>
        /// Uses Unity's Android Java bridge to read Settings.Secure ANDROID_ID through the current
        /// activity's content resolver, falling back to the wlan0 hardware address, and returns the
        /// MD5 hex of whichever value is found.
        /// </summary>
        private static string GenerateAndroidDeviceUniqueIdentifier()
        {
            string uniqueIdentifier = string.Empty;
            AndroidJavaClass unityPlayerClazz = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivityObj = unityPlayerClazz.GetStatic<AndroidJavaObject>("currentActivity");

            AndroidJavaClass settingsSecureClazz = new AndroidJavaClass("android.provider.Settings$Secure");
            string androidSecureIdentifierKey = settingsSecureClazz.GetStatic<string>("ANDROID_ID");
            AndroidJavaObject contentResolverObj = currentActivityObj.Call<AndroidJavaObject>("getContentResolver");
            uniqueIdentifier = settingsSecureClazz.CallStatic<string>("getString", contentResolverObj, androidSecureIdentifierKey);
            Debug.Log("ANDROID_ID: " + uniqueIdentifier);

            // A null from Java becomes empty so the single fallback check below covers both cases.
            if (uniqueIdentifier == null)
            {
                uniqueIdentifier = string.Empty;
            }


            // Reads the first line of the wlan0 address file and strips the colons; when the read
            // throws, the preset value from the line above is kept. Both branches go through
            // GetMd5Hash.
            if (uniqueIdentifier == string.Empty)
            {
                string mac = "00000000000000000000000000000000";
                try
                {
                    System.IO.StreamReader sr = new System.IO.StreamReader("/sys/class/net/wlan0/address");
                    mac = sr.ReadLine();
                    sr.Close();
                }
                catch (Exception)
                {
                }

                uniqueIdentifier = mac.Replace(":", string.Empty);
                Debug.Log("Using MAC: " + uniqueIdentifier);
            }

            return GetMd5Hash(uniqueIdentifier);
        }

        /// <summary>
        /// Example: service "g", player id "abc" and a hash give "g", separator, "abc", separator,
        /// hash. SplitSocialUserID only gets the three fields back if neither id contains the
        /// separator.
        /// </summary>
        private static string BuildSocialUserID(string service, string servicePlayerID, string deviceIdentifier)
        {
            string splitChar = Char.ConvertFromUtf32(PLAYER_NAME_SPLIT_CHAR);
            return service + splitChar + servicePlayerID + splitChar + deviceIdentifier;
        }

        /// <summary>
        /// Out values stay null unless the split gives exactly three parts; the raw split array is
        /// still returned when the count is wrong, and null for null input.
        /// </summary>
        private static string[] SplitSocialUserID(string playerName, out string service, out string servicePlayerID, out string deviceIdentifier)
        {
            service = null;
            servicePlayerID = null;
            deviceIdentifier = null;

            if (playerName == null)
            {
                Debug.LogError("Null playerName!");
                return null;
            }

            if (PLAYER_NAME_SPLIT_ARRAY == null)
            {
                PLAYER_NAME_SPLIT_ARRAY = new string[] { Char.ConvertFromUtf32(PLAYER_NAME_SPLIT_CHAR) };
            }

            string[] splitArray = playerName.Split(PLAYER_NAME_SPLIT_ARRAY, StringSplitOptions.None);
            if (splitArray.Length == 3)
            {
                service = splitArray[0];
                servicePlayerID = splitArray[1];
                deviceIdentifier = splitArray[2];
            }
            else
            {
                Debug.LogError("Invalid player name: " + playerName);
            }

            return splitArray;
        }

        /// <summary>
        /// Returns the middle field, or null when the name is null or does not have exactly three
        /// fields.
        /// </summary>
        public static string GetPlayerServiceID(string playerName)
        {
            string service, servicePlayerID, deviceIdentifier;
            SplitSocialUserID(playerName, out service, out servicePlayerID, out deviceIdentifier);

            return servicePlayerID;
        }

        /// <summary>
        /// A second copy destroys itself, so the first manager is the one that survives scene
        /// loads. runInBackground keeps Update, and so Client.Service, running while the app is not
        /// focused.
        /// </summary>
        private void Awake()
        {
            if (s_instance != null)
            {
                Destroy(gameObject);
                return;
            }

            s_instance = this;
            DontDestroyOnLoad(gameObject);
            Application.runInBackground = true;

            Client = new Bot9Client();
            Client.AppId = APP_ID;
            Client.AppVersion = DISTRIBUTION_APP_VERSION;
            SubscribeToClientEvents();

            this.RemoteActivationHandler = new RemoteActivationHandler();
            this.RemoteActivationHandler.SubscribeToMultiplayerEvents();
        }

        /// <summary>
        /// Takes the static slot only when it is empty, so it never replaces an existing manager.
        /// </summary>
        private void OnEnable()
        {
            if (s_instance == null)
            {
                s_instance = this;
            }
        }

        /// <summary>
        /// The flag stops Awake and Connect from adding the same handlers twice.
        /// </summary>
        private void SubscribeToClientEvents()
        {
            if (!_subscribedToClientEvents)
            {
                _subscribedToClientEvents = true;
                Client.OnStateChangeAction += OnStateChanged;
                Client.OnNoRandomMatchFound += OnNoRandomMatchFound;
            }
        }

        /// <summary>
        /// When already connected, only a mode change has an effect: it joins that mode's lobby and
        /// returns true without reconnecting. Otherwise it sets the identity and rating, turns off
        /// automatic lobby joining so OnStateChanged can pick the lobby by mode, and returns the
        /// client's connect result.
        /// </summary>
        public bool Connect(MultiplayerMode mode)
        {
            if (Client.IsConnected)
            {
                Debug.Log("Already connected.");
                if (_mode != mode)
                {
                    _mode = mode;
                    TypedLobby lobby = mode == MultiplayerMode.Ranked ? Bot9Client.RankedLobby : Bot9Client.CasualLobby;
                    Client.OpJoinLobby(lobby);
                }

                return true;
            }

            _mode = mode;
            // The stored rating goes on the local player before connecting; RankingHelper reads
            // the opponent's "rnk" as a float, so it must stay a float.
            SetPlayerProperty("rnk", RankingHelper.CurrentScore);
            string nickname = UnityEngine.Social.Active.localUser.userName;
            Client.NickName = nickname;
            Debug.Log("Setting player nickname: " + Client.NickName);
            // SocialUserID is null when no social user is authenticated.
            Client.UserId = SocialUserID;
            Debug.Log("Setting player user ID: " + Client.UserId);

            SubscribeToClientEvents();
            Client.AutoJoinLobby = false;

            Debug.Log("Using internet server");
            bool result = Client.ConnectToRegionMaster("US");

            Debug.Log("Connect: " + result + " error: " + Client.DisconnectedCause);

            return result;
        }

        /// <summary>
        /// Destroyed duplicates return early so they do not clear the live instance. The live one
        /// removes its state handler and releases the remote activation handler.
        /// </summary>
        private void OnDestroy()
        {
            if (s_instance != this)
            {
                return;
            }
            s_instance = null;

            if (Client != null && _subscribedToClientEvents)
            {
                Client.OnStateChangeAction -= OnStateChanged;
                _subscribedToClientEvents = false;
                this.RemoteActivationHandler.UnsubscribeFromMultiplayerEvents();
                this.RemoteActivationHandler = null;
            }
        }

        /// <summary>
        /// Disconnects and stops the peer's thread before destroying the GameObject; its OnDestroy
        /// then clears s_instance.
        /// </summary>
        public static void DisconnectAndDestroy()
        {
            if (Initialized)
            {
                if (s_instance.Client != null)
                {
                    s_instance.Client.Disconnect();

                    if (s_instance.Client.loadBalancingPeer != null)
                    {
                        s_instance.Client.loadBalancingPeer.StopThread();
                    }
                }
                Destroy(s_instance.gameObject);
            }
        }

        /// <summary>
        /// With Client set to null, Update stops pumping and the static guards treat the client as
        /// absent.
        /// </summary>
        public void OnApplicationQuit()
        {
            if (Client != null && Client.loadBalancingPeer != null)
            {
                Client.Disconnect();
                Client.loadBalancingPeer.StopThread();
            }
            Client = null;
        }

        /// <summary>
        /// The Photon client only sends and receives when Service is called, so this runs it once
        /// per frame.
        /// </summary>
        private void Update()
        {
            if (Client != null)
            {
                Client.Service();
            }
        }

        /// <summary>
        /// Reaching the master server joins the lobby for _mode, and joining a room resets the
        /// remote handler and local player properties. The screen is kept awake while connected, in
        /// a lobby or in a room; every other state, including Joining, restores the system sleep
        /// setting.
        /// </summary>
        private void OnStateChanged(ClientState state)
        {
            bool connected = false;
            switch (state)
            {
                case ClientState.ConnectedToMasterserver:
                    TypedLobby lobby = _mode == MultiplayerMode.Ranked ? Bot9Client.RankedLobby : Bot9Client.CasualLobby;
                    Client.OpJoinLobby(lobby);
                    connected = true;
                    break;
                case ClientState.JoinedLobby:
                    Debug.Log("Joined lobby: " + Client.CurrentLobby.Name);
                    connected = true;
                    break;
                case ClientState.Joining:
                    break;
                case ClientState.Joined:
                    RemoteActivationHandler.Reset();
                    ResetLocalPlayerProperties();
                    connected = true;
                    break;
                case ClientState.DisconnectingFromGameserver:
                default:
                    break;
            }

            int sleepTimeout = connected ? SleepTimeout.NeverSleep : SleepTimeout.SystemSetting;
            Screen.sleepTimeout = sleepTimeout;

            Debug.Log("Connected: " + connected);
        }

        /// <summary>
        /// Ranked example: starting from 100 and doubling, searches run at 200, 400, 800, 1600 and
        /// 3200; the next value, 6400, is not below 3201, so a room is created. Casual lobbies
        /// create a room at the first failure.
        /// </summary>
        private void OnNoRandomMatchFound()
        {
            Debug.Log("MultiplayerManager OnNoRandomMatchFound");

            if (Client.CurrentLobby == Bot9Client.RankedLobby)
            {
                _lastRankWindowSize *= RankingHelper.RankWindowIncreaseFactor;
                if (_lastRankWindowSize < RankingHelper.RankWindowSizeLimit)
                {
                    Debug.Log("Widening ranked search to " + _lastRankWindowSize);
                    JoinRandomRoom(MultiplayerMode.Ranked, _lastRankWindowSize);
                }
                else
                {
                    // too far; give up
                    Debug.Log("Giving up and creating a room");
                    Client.CreateRoom(true);
                }
            }
            else
            {
                Client.CreateRoom(true);
            }
        }

        public static bool FindRankedMatch()
        {
            // Resets the window so a new ranked search does not start from a window widened by an
            // earlier search.
            _lastRankWindowSize = RankingHelper.RankWindowSize;
            return JoinRandomRoom(MultiplayerManager.MultiplayerMode.Ranked, _lastRankWindowSize);
        }

        public static bool FindCasualMatch()
        {
            return JoinRandomRoom(MultiplayerManager.MultiplayerMode.Casual);
        }

        public static bool CreatePrivateRoom(MultiplayerMode mode, string roomName = null)
        {
            // Passes false to Client.CreateRoom, where OnNoRandomMatchFound passes true, along
            // with the optional room name.
            return Instance.Client.CreateRoom(false, null, roomName);
        }

        public static bool JoinPrivateRoom(string roomName)
        {
            return Instance.Client.OpJoinRoom(roomName);
        }

        /// <summary>
        /// Builds "(C0 IS NULL OR C0 = 0)" and, for ranked with a window, adds bounds on C1.
        /// Example: score 1500 and window 100 give "(1500 &lt;= C1 + 100) AND (1500 &gt;= C1 -
        /// 100)", matching rooms whose C1 is between 1400 and 1600.
        /// </summary>
        private static bool JoinRandomRoom(MultiplayerMode mode, float? rankWindow = null)
        {
            Debug.LogFormat("JoinRandomRoom mode: {0} rankWindow: {1}", mode, rankWindow);
            string sql = string.Format("({0} IS NULL OR {0} = 0)", "C0");

            if (mode == MultiplayerMode.Ranked && rankWindow != null)
            {
                float score = RankingHelper.CurrentScore;
                // InvariantCulture keeps the decimal separator a period whatever the device
                // locale, so the SQL stays parseable.
                sql += string.Format(CultureInfo.InvariantCulture, " AND ({0} <= {1} + {2}) AND ({0} >= {1} - {2})",
                    score,
                    "C1",
                    rankWindow.Value);
            }

            Debug.Log("SQL is " + sql);

            TypedLobby lobby = mode == MultiplayerMode.Ranked ? Bot9Client.RankedLobby : Bot9Client.CasualLobby;
            // Asks for rooms sized for two players in the lobby of the given mode.
            return Instance.Client.OpJoinRandomRoom(null, 2, MatchmakingMode.FillRoom, lobby, sql);
        }

        /// <summary>
        /// Sets the four keys to null and refreshes "rnk" from the stored rating, then resets the
        /// remote activation handler.
        /// </summary>
        public static void ResetLocalPlayerProperties()
        {
            Debug.Log("ResetLocalPlayerProperties");
            Hashtable customProps = new Hashtable();
            customProps["pl"] = null;
            customProps["si"] = null;
            customProps["bl"] = null;
            customProps["rtp"] = null;
            customProps["rnk"] = RankingHelper.CurrentScore;
            Instance.Client.LocalPlayer.SetCustomProperties(customProps);
            Instance.RemoteActivationHandler.Reset();
        }

        /// <summary>
        /// A non-master caller only gets a warning and the write still goes ahead; without a
        /// current room an error is logged and nothing is sent.
        /// </summary>
        public static void SetRoomProperties(Hashtable props)
        {
            if (!IsRoomMaster)
            {
                Debug.LogWarning("WARNING: SetRoomProperties called by non-master!");
            }

            if (Instance.Client.CurrentRoom != null)
            {
                Instance.Client.CurrentRoom.SetCustomProperties(props);
            }
            else
            {
                Debug.LogError("ERROR: SetRoomProperties called with a null current room!");
            }
        }

        public static void SetRoomProperty(string key, object value)
        {
            Debug.Log("SetRoomProperty: " + key + " = " + value);

            if (!IsRoomMaster)
            {
                Debug.LogWarning("WARNING: SetRoomProperty called by non-master! Key = " + key);
            }

            SetRoomProperties(new Hashtable()
            {
                {key, value}
            });
        }

        /// <summary>
        /// Uses the current room when none is given. Returns default(T) when there is no room, the
        /// key is missing or the stored value is not a T; for example
        /// GetRoomProperty&lt;bool&gt;("ir") is false when unset.
        /// </summary>
        public static T GetRoomProperty<T>(string key, RoomInfo roomInfo = null)
        {
            T result = default(T);

            if (roomInfo == null)
            {
                roomInfo = Instance.Client.CurrentRoom;
            }

            if (roomInfo != null)
            {
                Hashtable props = roomInfo.CustomProperties;
                if (props.ContainsKey(key))
                {
                    object value = props[key];
                    if (value is T)
                    {
                        result = (T)value;
                    }
                }
            }
            else
            {
                Debug.LogWarning("Room info is null!");
            }

            return result;
        }

        /// <summary>
        /// "a,b" gives two entries and "a,,b" three, with the empty one kept; a null or empty value
        /// gives an empty array.
        /// </summary>
        public static IEnumerable<string> GetRoomCommaSeparatedProperty(string key, RoomInfo roomInfo = null)
        {
            string s = GetRoomProperty<string>(key, roomInfo);
            if (!string.IsNullOrEmpty(s))
            {
                string[] splitArray = s.Split(new char[] { ',' });
                return splitArray;
            }

            return new string[0];
        }

        /// <summary>
        /// An empty sequence is stored as an empty string, which the getter reads back as no
        /// entries. Count() enumerates the values once before they are joined.
        /// </summary>
        public static void SetRoomCommaSeparatedProperty(string key, IEnumerable<string> values)
        {
            if (!IsRoomMaster)
            {
                Debug.LogWarning("WARNING: SetRoomCommaSeparatedProperty called by non-master! Key = " + key);
            }

            string s = string.Empty;
            if (values.Count() > 0)
            {
                s = GenericEnumerationExtensions.ToRecursiveString(values, ",");
            }
            SetRoomProperty(key, s);
        }

        /// <summary>
        /// Writes to the local player when no player is given.
        /// </summary>
        public static void SetPlayerProperties(Hashtable props, Player player = null)
        {
            if (player == null)
            {
                // if the player isn't specified, use the local player
                player = Instance.Client.LocalPlayer;
            }

            player.SetCustomProperties(props);
        }

        public static void SetPlayerProperty(string key, object value, Player player = null)
        {
            Debug.Log("SetPlayerProperty: " + key + " = " + value);

            SetPlayerProperties(new Hashtable()
            {
                {key, value}
            }, player);
        }

        /// <summary>
        /// Goes through PlayerExtensions.GetCustomProperty, so a missing or mistyped value gives
        /// default(T).
        /// </summary>
        public static T GetPlayerProperty<T>(string key, Player player = null)
        {
            if (player == null)
            {
                // if the player isn't specified, use the local player
                player = Instance.Client.LocalPlayer;
            }
            return player.GetCustomProperty<T>(key);
        }
    }
}
