// Stands in for UnityEngine.SocialPlatforms and UnityEngine.Social: nobody is signed in, so sign-in, reports and score loads fail.
using System;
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

    internal sealed class LocalUser : ILocalUser
    {
        public string id { get { return ""; } }
        public string userName { get { return ""; } }
        public bool authenticated { get { return false; } }
        public void Authenticate(Action<bool, string> callback) { callback(false, "not signed in"); }
    }

    internal sealed class Leaderboard : ILeaderboard
    {
        public string id { get; set; }
        public IScore localUserScore { get { return null; } }
        public void SetUserFilter(string[] userIDs) { }
        public void LoadScores(Action<bool> callback) { callback(false); }
    }

    internal sealed class LocalPlatform : ISocialPlatform
    {
        public ILocalUser localUser { get; } = new LocalUser();
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new LocalPlatform();
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static ILeaderboard CreateLeaderboard() { return new Leaderboard(); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback(false); }
        public static void ReportScore(long score, string board, Action<bool> callback) { callback(false); }
        public static void ShowAchievementsUI() { }
        public static void ShowLeaderboardUI() { }
    }
}
