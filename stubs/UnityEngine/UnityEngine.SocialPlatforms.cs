// Stands in for UnityEngine.SocialPlatforms and UnityEngine.Social: sign-in signs in a local stand-in user made for the run;
// reported achievement progress and scores are kept in memory, and a score load gives back the local user's reported score.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string id { get; }
        string userName { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool, string> callback);
    }

    public interface IScore
    {
        long value { get; set; }
    }

    public interface ILeaderboard
    {
        string id { get; set; }
        IScore localUserScore { get; }
        void SetUserFilter(string[] userIDs);
        void LoadScores(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }

    /// <summary>
    /// The one stand-in user of the process, shared by every platform; its id is made for the run.
    /// </summary>
    internal sealed class LocalUser : ILocalUser
    {
        internal static readonly LocalUser Instance = new LocalUser();
        internal readonly Dictionary<string, double> Progress = new Dictionary<string, double>();
        internal readonly Dictionary<string, long> Scores = new Dictionary<string, long>();

        public string id { get; } = Guid.NewGuid().ToString();
        public string userName { get { return "Local Player"; } }
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool, string> callback)
        {
            authenticated = true;
            callback(true, null);
        }
    }

    internal sealed class Score : IScore
    {
        public long value { get; set; }
    }

    /// <summary>
    /// Loading gives the local user's reported score for the board (0 before any report).
    /// </summary>
    internal sealed class Leaderboard : ILeaderboard
    {
        public string id { get; set; }
        public IScore localUserScore { get; private set; }
        public void SetUserFilter(string[] userIDs) { }

        public void LoadScores(Action<bool> callback)
        {
            long value;
            LocalUser.Instance.Scores.TryGetValue(id, out value);
            localUserScore = new Score() { value = value };
            callback(true);
        }
    }

    internal sealed class LocalPlatform : ISocialPlatform
    {
        public ILocalUser localUser { get { return LocalUser.Instance; } }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new LocalPlatform();
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static ILeaderboard CreateLeaderboard() { return new Leaderboard(); }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            LocalUser.Instance.Progress[achievementID] = progress;
            callback(true);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            LocalUser.Instance.Scores[board] = score;
            callback(true);
        }

        public static void ShowAchievementsUI() { }
        public static void ShowLeaderboardUI() { }
    }
}
