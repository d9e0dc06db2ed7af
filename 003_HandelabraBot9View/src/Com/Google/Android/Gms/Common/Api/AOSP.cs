/*
 * Declares interfaces, delegates and enums across several namespaces for Google Play Games,
 * Android-style Google API results and Photon load balancing; none of it holds executable code.
 * The Android-style interfaces model asynchronous results: a Result exposes a Status, a
 * ResultCallback receives a typed Result, and Stats.loadPlayerStats hands back a PendingResult
 * rather than the data itself. Many enums pin explicit numbers and several are backed by byte, so
 * their values, not their declaration order, define them.
 */
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon.LoadBalancing;
using ExitGames.Client.Photon;
using Com.Google.Android.Gms.Common.Api;
using Com.Google.Android.Gms.Games.Stats;

namespace Com.Google.Android.Gms.Common.Api
{
    public interface Result
    {
        Status getStatus();
    }
}

namespace Com.Google.Android.Gms.Common.Api
{
    /// <summary>
    /// The constraint limits callbacks to Result types, so onResult's argument is typed to offer
    /// getStatus.
    /// </summary>
    public interface ResultCallback<R> where R : Result
    {
        void onResult(R arg_Result_1);
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    /// <summary>
    /// Extends Result, so a stats load reports both its Status and the loaded PlayerStats.
    /// </summary>
    public interface Stats_LoadPlayerStatsResult : Result
    {
        PlayerStats getPlayerStats();
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public interface Stats
    {
        /// <summary>
        /// The PendingResult is typed with the concrete Stats_LoadPlayerStatsResultObject, not the
        /// Stats_LoadPlayerStatsResult interface.
        /// </summary>
        PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
    }
}

namespace GooglePlayGames
{
    /// <summary>
    /// Methods take raw IntPtr handles for the API client, and GetPlayerStats reports its outcome
    /// through a callback rather than a return value.
    /// </summary>
    internal interface IClientImpl
    {
        GooglePlayGames.Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration(GooglePlayGames.BasicApi.PlayGamesClientConfiguration clientConfig);

        TokenClient CreateTokenClient(bool reset);

        void GetPlayerStats(IntPtr apiClientPtr, Action<GooglePlayGames.BasicApi.CommonStatusCodes, GooglePlayGames.BasicApi.PlayerStats> callback);

        void SetGravityForPopups(IntPtr apiClient, GooglePlayGames.BasicApi.Gravity gravity);
    }
}

namespace GooglePlayGames
{
    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Values equal Android's Gravity constants (TOP 48, BOTTOM 80, LEFT 3, RIGHT 5,
    /// CENTER_HORIZONTAL 1); renumbering would break that match.
    /// </summary>
    public enum Gravity
    {
        TOP = 48,
        BOTTOM = 80,
        LEFT = 3,
        RIGHT = 5,
        CENTER_HORIZONTAL = 1
    }
}

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// ReadCacheOrNetwork is 0, so it is what a default DataSource holds.
    /// </summary>
    public enum DataSource
    {
        ReadCacheOrNetwork,
        ReadNetworkOnly
    }
}

namespace GooglePlayGames.BasicApi
{
    public delegate void InvitationReceivedDelegate(GooglePlayGames.BasicApi.Multiplayer.Invitation invitation, bool shouldAutoAccept);
}

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Numbering starts at 1, so a default (zero) value matches no member; the same holds for
    /// LeaderboardStart, LeaderboardTimeSpan and EventVisibility.
    /// </summary>
    public enum LeaderboardCollection
    {
        Public = 1,
        Social = 2
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart
    {
        TopScores = 1,
        PlayerCentered = 2
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardTimeSpan
    {
        Daily = 1,
        Weekly = 2,
        AllTime = 3
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}

namespace GooglePlayGames.BasicApi.Events
{
    public interface IEventsClient
    {
        void FetchAllEvents(DataSource source, Action<ResponseStatus, List<IEvent>> callback);

        void FetchEvent(DataSource source, string eventId, Action<ResponseStatus, IEvent> callback);

        /// <summary>
        /// The uint keeps step counts non-negative; unlike the fetch methods it takes no callback.
        /// </summary>
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}

namespace GooglePlayGames.BasicApi.Events
{
    public enum EventVisibility
    {
        Hidden = 1,
        Revealed = 2
    }
}

namespace GooglePlayGames.BasicApi.Nearby
{
    public interface IDiscoveryListener
    {
        void OnEndpointFound(EndpointDetails discoveredEndpoint);

        void OnEndpointLost(string lostEndpointId);
    }
}

namespace GooglePlayGames.BasicApi.Nearby
{
    public interface IMessageListener
    {
        void OnMessageReceived(string remoteEndpointId, byte[] data, bool isReliableMessage);

        void OnRemoteEndpointDisconnected(string remoteEndpointId);
    }
}

namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// Success is 0, so a default-initialized value reads as Success.
    /// </summary>
    public enum InitializationStatus
    {
        Success = 0,
        VersionUpdateRequired = 1,
        InternalError = 2
    }
}

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Unknown is -1, so implicit numbering makes File 0 and Stream 1; File is also the default
    /// value.
    /// </summary>
    public enum VideoCaptureMode
    {
        Unknown = -1,
        File,
        Stream
    }
}

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// No member is 0, so a default value matches none of them.
    /// </summary>
    public enum VideoCaptureOverlayState
    {
        Unknown = -1,
        Shown = 1,
        Started = 2,
        Stopped = 3,
        Dismissed = 4
    }
}

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Unknown is -1, then SD 0, HD 1, XHD 2, FullHD 3.
    /// </summary>
    public enum VideoQualityLevel
    {
        Unknown = -1,
        SD,
        HD,
        XHD,
        FullHD
    }
}

namespace ExitGames.Client.Photon.LoadBalancing
{
    public enum MatchmakingMode : byte
    {
        FillRoom = 0,
        SerialMatching = 1,
        RandomMatching = 2
    }
}

namespace ExitGames.Client.Photon.LoadBalancing
{
    /// <summary>
    /// Value 1 is skipped: Default 0, SqlLobby 2, AsyncRandomLobby 3.
    /// </summary>
    public enum LobbyType : byte
    {
        Default = 0,
        SqlLobby = 2,
        AsyncRandomLobby = 3
    }
}

namespace ExitGames.Client.Photon.LoadBalancing
{
    /// <summary>
    /// Byte keys 0 to 2, declared as constants rather than as an enum.
    /// </summary>
    public static class EncryptionDataParameters
    {
        public const byte Mode = 0;
        public const byte Secret1 = 1;
        public const byte Secret2 = 2;
    }
}

namespace ExitGames.Client.Photon.LoadBalancing
{
    public enum AuthModeOption
    {
        Auth = 0,
        AuthOnce = 1,
        AuthOnceWss = 2
    }
}

namespace ExitGames.Client.Photon.LoadBalancing
{
    /// <summary>
    /// PayloadEncryption is implicitly 0; DatagramEncryption jumps to 10.
    /// </summary>
    public enum EncryptionMode
    {
        PayloadEncryption,
        DatagramEncryption = 10
    }
}

namespace ExitGames.Client.Photon.LoadBalancing
{
    public enum JoinMode : byte
    {
        Default = 0,
        CreateIfNotExists = 1,
        JoinOrRejoin = 2,
        RejoinOnly = 3
    }
}

namespace ExitGames.Client.Photon.LoadBalancing
{
    internal enum JoinType
    {
        CreateRoom = 0,
        JoinRoom = 1,
        JoinRandomRoom = 2,
        JoinOrCreateRoom = 3
    }
}

namespace ExitGames.Client.Photon.LoadBalancing
{
    /// <summary>
    /// With [Flags], GameAndActor (3) is the bitwise OR of Game (1) and Actor (2), so HasFlag(Game)
    /// is true for GameAndActor.
    /// </summary>
    [Flags]
    public enum PropertyTypeFlag : byte
    {
        None = 0,
        Game = 1,
        Actor = 2,
        GameAndActor = 3
    }
}

namespace ExitGames.Client.Photon.LoadBalancing
{
    /// <summary>
    /// Others is 0, so it is the default receiver group.
    /// </summary>
    public enum ReceiverGroup : byte
    {
        Others = 0,
        All = 1,
        MasterClient = 2
    }
}

namespace ExitGames.Client.Photon.LoadBalancing
{
    public enum ServerConnection
    {
        MasterServer,
        GameServer,
        NameServer
    }
}
