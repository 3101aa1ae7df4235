// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms) and Unity Analytics
// (UnityEngine.Analytics) (the engine can't be had here): a local user that signs in; scores, achievement
// progress and analytics events are recorded for tests.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        /// <summary>Scores reported to the local platform: (board, score).</summary>
        public static readonly List<KeyValuePair<string, long>> ReportedScores = new List<KeyValuePair<string, long>>();
        /// <summary>Achievement progress reported to the local platform: (achievement id, progress).</summary>
        public static readonly List<KeyValuePair<string, double>> ReportedProgress = new List<KeyValuePair<string, double>>();

        static readonly LocalPlatform local = new LocalPlatform();
        static ISocialPlatform active;
        public static ISocialPlatform Active { get { return active ?? local; } set { active = value; } }
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        /// <summary>
        /// Both UI calls do nothing and bypass Active; Unity passes them to the active social
        /// platform to show its UI.
        /// </summary>
        public static void ShowLeaderboardUI() { }
        public static void ShowAchievementsUI() { }

        internal static void ResetRecords()
        {
            ReportedScores.Clear(); ReportedProgress.Clear();
            local.user.authenticated = false;
            active = null;
        }

        class LocalUser : ILocalUser
        {
            public string userName { get { return "LocalPlayer"; } }
            public string id { get { return "local-player"; } }
            public bool authenticated { get; set; }
            public void Authenticate(Action<bool> callback) { authenticated = true; callback?.Invoke(true); }
        }

        class LocalPlatform : ISocialPlatform
        {
            public readonly LocalUser user = new LocalUser();
            public ILocalUser localUser { get { return user; } }
            public void ReportScore(long score, string board, Action<bool> callback)
            {
                ReportedScores.Add(new KeyValuePair<string, long>(board, score));
                callback?.Invoke(true);
            }
            public void ReportProgress(string achievementID, double progress, Action<bool> callback)
            {
                ReportedProgress.Add(new KeyValuePair<string, double>(achievementID, progress));
                callback?.Invoke(true);
            }
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

    public static class Analytics
    {
        /// <summary>Every custom event sent: (name, data).</summary>
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> Events = new List<KeyValuePair<string, IDictionary<string, object>>>();
        public static AnalyticsResult CustomEvent(string customEventName) { return CustomEvent(customEventName, null); }
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
            // Every call succeeds here and null data is kept as is; Unity's analytics can return
            // other results, such as NotInitialized or TooManyRequests.
            return AnalyticsResult.Ok;
        }
    }
}
