// Stand-in for Unity's Social API (not Unity): Social hands every call to the active platform,
// which Google Play Games' stand-in sets.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface IAchievement
    {
    }

    public interface ILocalUser
    {
        bool authenticated { get; }
        string userName { get; }
        Texture2D image { get; }
        void Authenticate(Action<bool, string> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ShowLeaderboardUI();
        void ShowAchievementsUI();
        void LoadAchievements(Action<IAchievement[]> callback);
        void ReportScore(long score, string board, Action<bool> callback);
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        /// <summary>
        /// Null until set, so any Social call throws NullReferenceException before then, whereas
        /// Unity falls back to its local platform.
        /// </summary>
        public static ISocialPlatform Active { get; set; }
        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
        public static void LoadAchievements(Action<IAchievement[]> callback) { Active.LoadAchievements(callback); }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
    }
}
