// Stands in for Unity Analytics (UnityEngine.Analytics and its .Experimental AnalyticsEvent): records nothing and answers Ok.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    /// <summary>
    /// Unity's AnalyticsResult also has NotInitialized, AnalyticsDisabled, TooManyItems,
    /// SizeLimitReached and other failure values, so a caller here only ever sees Ok.
    /// </summary>
    public enum AnalyticsResult { Ok }
    public enum ShareType { Image, Invite }
    public enum SocialNetwork { None }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName) { return AnalyticsResult.Ok; }
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) { return AnalyticsResult.Ok; }
    }
}

namespace UnityEngine.Analytics.Experimental
{
    public static class AnalyticsEvent
    {
        public static AnalyticsResult FirstInteraction(string actionId) { return AnalyticsResult.Ok; }
        public static AnalyticsResult TutorialStart(string tutorialId, IDictionary<string, object> eventData) { return AnalyticsResult.Ok; }
        public static AnalyticsResult TutorialSkip(string tutorialId, IDictionary<string, object> eventData) { return AnalyticsResult.Ok; }
        public static AnalyticsResult TutorialComplete(string tutorialId, IDictionary<string, object> eventData) { return AnalyticsResult.Ok; }
        public static AnalyticsResult TutorialStep(int stepIndex, string tutorialId, IDictionary<string, object> eventData) { return AnalyticsResult.Ok; }
        public static AnalyticsResult AchievementUnlocked(string achievementId) { return AnalyticsResult.Ok; }
        public static AnalyticsResult ScreenVisit(string screenName) { return AnalyticsResult.Ok; }
        public static AnalyticsResult GameStart(IDictionary<string, object> eventData) { return AnalyticsResult.Ok; }
        public static AnalyticsResult GameOver(object index, IDictionary<string, object> eventData) { return AnalyticsResult.Ok; }
        public static AnalyticsResult SocialShare(ShareType shareType, SocialNetwork socialNetwork, string senderId, string recipientId, IDictionary<string, object> eventData) { return AnalyticsResult.Ok; }
        public static AnalyticsResult SocialShareAccept(ShareType shareType, SocialNetwork socialNetwork, string senderId, string recipientId, IDictionary<string, object> eventData) { return AnalyticsResult.Ok; }
    }
}
