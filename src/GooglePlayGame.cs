/*
 * Wraps Google Play Games sign-in, profile lookup, leaderboards and achievements behind one
 * singleton. InitializeGPGS configures and activates PlayGamesPlatform, then waits two seconds in
 * a coroutine before calling LoginGPGS. LoginGPGS keeps the caller's callback in login_Result so
 * that LoginCallBackGPGS can report the result later and update bLogin. The profile getters return
 * null when no user is signed in, and the leaderboard and achievement calls do nothing when
 * useGooglePlayGame is false.
 */
using System;
using UnityEngine;
using System.Collections;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.OurUtils;

using UnityEngine.SocialPlatforms;
using System.Collections.Generic;

public class GooglePlayGame : MonoBehaviourSingleton<GooglePlayGame>{

    private const string saveFileName = "jumpingninja_groth_save";
    private int saveLoadType;

    public bool bLogin { get; set; }
    public string loadedData { get; private set; }
    public bool useGooglePlayGame = true;

	void Start () {
		
	}

    System.Action<bool> login_Result;

    public void InitializeGPGS(System.Action<bool> callback)
    {
        bLogin = false;

        PlayGamesClientConfiguration PlayGamesClientConfig = new PlayGamesClientConfiguration.Builder().Build();
        // InitializeInstance has to run before Activate, which makes PlayGamesPlatform the
        // Social.Active provider that every Social call in this class then uses.
        PlayGamesPlatform.InitializeInstance(PlayGamesClientConfig);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
        Debug.Log("PlayGamesPlatform Init ");
        StartCoroutine(Login(callback));
    }

    IEnumerator Login(System.Action<bool> result)
    {
        // Sign-in only starts after this two-second delay, so the callback passed to
        // InitializeGPGS fires at least that late.
        yield return new WaitForSeconds(2.0f);
        LoginGPGS(result);
    }

    public void LoginGPGS(System.Action<bool> result)
    {
        // Each call replaces the stored callback, so only the most recent caller hears the result
        // from LoginCallBackGPGS.
        login_Result = result;
        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate(LoginCallBackGPGS);
        }
        else
        {
            // If already authenticated, bLogin is set and success is reported at once.
            bLogin = true;
            if (login_Result != null)
                login_Result(true);
        }

    }

    public void LoginCallBackGPGS(bool result, string str)
    {
        // bLogin takes the result as given, so a failed sign-in sets it back to false.
        bLogin = result;

        Debug.Log("LoginCallBackGPGS " + result+" "+str);
        if (login_Result != null)
            login_Result(result);
    }

    public void LogoutGPGS()
    {
        // The cast works because Activate in InitializeGPGS installed PlayGamesPlatform as
        // Social.Active.
        if (Social.localUser.authenticated)
        {
            (Social.Active as PlayGamesPlatform).SignOut();
            bLogin = false;
        }
    }

    public Texture2D GetImageGPGS()
    {
        if (Social.localUser.authenticated)
        {
            return Social.localUser.image;
        }
        return null;
    }

    public string GetNameGPGS()
    {
        if (Social.localUser.authenticated)
        {
            return Social.localUser.userName;
        }
        return null;
    }

    // need login
    public void ShowLeaderBoard()
    {
        if (!useGooglePlayGame) return;
        Social.ShowLeaderboardUI();
    }


    IAchievement[] achievementData;

    // need login
    public void ShowAchievementUI()
    {
        if (!useGooglePlayGame) return;
        Social.ShowAchievementsUI();
    }
    IEnumerator LoadAchievements()
    {
        yield return new WaitForSeconds(2.0f);
        //Load the achievements.
        Social.LoadAchievements(achievements => {
            // An empty result leaves any earlier achievementData in place instead of replacing it
            // with an empty array.
            if (achievements.Length > 0)
            {
                achievementData = achievements;
            }
            else
                Debug.Log("No achievements returned");
        });
    }


	public void SpecialShowLeaderBoard()
	{
	}


    public void SendBoardScore(int score)
    {
        if (!useGooglePlayGame) return;
        // Reports to the leaderboard id "ID" and discards the success flag.
        Social.ReportScore(score,"ID", (bool success) => {
        });
    }

    public void SetAchievemntGame(int score)
    {

    }
}
