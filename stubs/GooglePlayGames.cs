// Stand-in for the Google Play Games plugin (not the service): there is no Google account on this
// machine, so sign-in is refused unless a test's own call to SignInAccount lets one in. Screens
// print that they would open; every answer comes on a later frame, as the service's do.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public sealed class PlayGamesClientConfiguration
    {
        public sealed class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames.OurUtils
{
    public static class PlayGamesHelperObject
    {
        /// <summary>Runs the action on the game's thread, on the next frame.</summary>
        public static void RunOnGameThread(Action action)
        {
            EngineLoop.Later(action);
        }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;
    using GooglePlayGames.OurUtils;

    public sealed class PlayGamesPlatform : ISocialPlatform
    {
        static string deviceAccount;

        public static bool DebugLogEnabled;
        public static PlayGamesPlatform Instance { get; private set; }

        readonly LocalUser user = new LocalUser();

        /// <summary>For tests only: the account that the device has signed in, null for none.</summary>
        public static void SignInAccount(string accountName)
        {
            deviceAccount = accountName;
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            Instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            if (Instance == null)
                Instance = new PlayGamesPlatform();
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return user; } }

        public void SignOut()
        {
            user.authenticated = false;
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("Play Games: the leaderboard screen would open");
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("Play Games: the achievements screen would open");
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            PlayGamesHelperObject.RunOnGameThread(() => callback(new IAchievement[0]));
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("Play Games: score " + score + " for " + board);
            PlayGamesHelperObject.RunOnGameThread(() => callback(user.authenticated));
        }

        sealed class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }
            public string userName { get { return authenticated ? deviceAccount : ""; } }
            public Texture2D image { get { return authenticated ? new Texture2D(96, 96) : null; } }

            public void Authenticate(Action<bool, string> callback)
            {
                PlayGamesHelperObject.RunOnGameThread(() =>
                {
                    authenticated = deviceAccount != null;
                    callback(authenticated, authenticated ? "" : "no Google account on this device");
                });
            }
        }
    }
}
