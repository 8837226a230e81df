/*
 * Checks the services around a match: purchases, the exit and review popups, the downloaded banner
 * and its cache, AdMob ads, Play Games sign-in and the two-key dictionary. Saved state carries
 * across repeated Start calls in one test, through EncryptedPlayerPrefs and files under Dir, so
 * the order of steps inside a test matters. Service responses are set up before the call, as with
 * ApprovePurchases, SignInAccount or the banner files, and results are read from the log or the
 * stored values.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>The jobs around the match: purchase, exit and review, banner, AdMob, Play Games, the two-key map.</summary>
public class ServiceTests : GameTest
{
    /// <summary>
    /// A declined purchase stores nothing, so newgame still shows the rewarded video. An approved
    /// one hides the remove-ads banner, stores BuyNoADS1 as 1 and stops the video. The total stays
    /// at one even after a fresh Start, so the flag persists.
    /// </summary>
    [Fact]
    public void Purchase_UnpaidChangesNothing_PaidRemovesAdsForGood()
    {
        Start();
        Do("buy", "wait 0.1", "newgame");
        Assert.Equal(1, Logged("OnPurchaseFailed noads1 PaymentDeclined"));
        Assert.Equal(0, EncryptedPlayerPrefs.GetInt("BuyNoADS1"));
        Assert.Equal(1, Logged("shows rewardedVideo"));

        StandardPurchasingModule.ApprovePurchases(true);
        Do("buy", "wait 0.1", "newgame");
        Assert.False(Host.Scene.BannerRemove.activeSelf);
        Assert.Equal(1, EncryptedPlayerPrefs.GetInt("BuyNoADS1"));
        Assert.Equal(1, Logged("shows rewardedVideo"));

        Start();
        Do("newgame");
        Assert.Equal(1, Logged("shows rewardedVideo"));
    }

    /// <summary>
    /// Back opens and closes the exit popup, and stay also closes it. The review popup still shows
    /// with Reviewed set to 2 in the encrypted prefs and to 1 in plain PlayerPrefs. Review opens
    /// the store page and closes the popup, and after exit the next Start shows no review popup.
    /// </summary>
    [Fact]
    public void ExitAndReview_BackTogglesThePopup_ReviewHidesItFromTheNextStart()
    {
        Start();
        Do("back");
        Assert.True(M.ExitPopupUI.activeSelf);
        Do("back");
        Assert.False(M.ExitPopupUI.activeSelf);
        Do("back", "stay");
        Assert.False(M.ExitPopupUI.activeSelf);

        EncryptedPlayerPrefs.SetInt("Reviewed", 2);
        PlayerPrefs.SetInt("Reviewed", 1);
        PlayerPrefs.Save();
        Start();
        Assert.True(M.ReviewPopupUI.activeSelf);
        Do("back", "review");
        Assert.Equal(1, Logged("OpenURL market://details?id=com.example.ninjabattle"));
        Assert.False(M.ExitPopupUI.activeSelf);

        Do("exit");
        Assert.True(EngineLoop.QuitRequested);
        Start();
        Assert.False(M.ReviewPopupUI.activeSelf);
    }

    /// <summary>
    /// Writes two PNGs of 200×50 and 100×100 as the web source, plus a list made of a flag line
    /// followed by image and package pairs. The first pair ends in CRLF and the second in LF, so
    /// both line endings are exercised.
    /// </summary>
    void WriteBannerList(string flag)
    {
        string web = Directory.CreateDirectory(Path.Combine(Dir, "web")).FullName;
        File.WriteAllBytes(Path.Combine(web, "a.png"), new Texture2D(200, 50).EncodeToPNG());
        File.WriteAllBytes(Path.Combine(web, "b.png"), new Texture2D(100, 100).EncodeToPNG());
        string dir = new System.Uri(web).AbsoluteUri;
        File.WriteAllText(Path.Combine(Dir, "banner.txt"), flag + "\n" + dir + "/a.png\ncom.example.alpha\r\n" + dir + "/b.png\ncom.example.beta\n");
    }

    /// <summary>
    /// The banner is scaled to 400×100 whatever the source size: 200×50 gives (2, 2) and 100×100
    /// gives (4, 1). The fetched image is cached as Base64 text, and the info file starts with the
    /// flag line. With the source deleted, the second Start loads from the cache. The chosen slot
    /// is inferred from the texture width, and clicking it opens the matching store page and logs
    /// analytics.
    /// </summary>
    [Fact]
    public void Banner_FirstFetchShowsAScaledBannerAndCachesIt_TheSameSlotLoadsTheCache()
    {
        WriteBannerList("1");
        Start();
        GameObject image = Host.Scene.Banner.image;
        Texture2D shown = image.GetComponent<SpriteRenderer>().sprite.texture;
        Assert.True(image.activeSelf && Host.Scene.Banner.close.activeSelf);
        Assert.Equal(400f / shown.width, image.transform.localScale.x);
        Assert.Equal(100f / shown.height, image.transform.localScale.y);
        Assert.Equal(new Texture2D(200, 50).EncodeToPNG(), System.Convert.FromBase64String(File.ReadAllText(Path.Combine(Dir, "a.png"))));
        Assert.StartsWith("1\n", File.ReadAllText(Path.Combine(Dir, "bannerinfo.txt")));

        Directory.Delete(Path.Combine(Dir, "web"), true);
        File.Delete(Path.Combine(Dir, "banner.txt"));
        Start();
        image = Host.Scene.Banner.image;
        shown = image.GetComponent<SpriteRenderer>().sprite.texture;
        string product = shown.width == 200 ? "alpha" : "beta";
        Do("click image");
        Assert.Equal(1, Logged("OpenURL https://play.google.com/store/apps/details?id=com.example." + product));
        Assert.Equal(1, Logged("Analytics clickBanner url=com.example." + product));
        Assert.True(image.activeSelf);
        Do("click close");
        Assert.False(image.activeSelf || Host.Scene.Banner.close.activeSelf);
    }

    /// <summary>
    /// A flag of 0 shows no banner and leaves the info file holding only its first line. The next
    /// Start then has nothing to show, so a click logs nothing.
    /// </summary>
    [Fact]
    public void Banner_AFlagOtherThan1CachesNoBanner()
    {
        WriteBannerList("0");
        Start();
        Assert.False(Host.Scene.Banner.image.activeSelf);
        Assert.Equal("1\n", File.ReadAllText(Path.Combine(Dir, "bannerinfo.txt")));
        Start();
        Do("click image");
        Assert.False(Host.Scene.Banner.image.activeSelf);
        Assert.Equal(0, Logged("clickBanner"));
    }

    /// <summary>
    /// Showing an interstitial requests a new one, making two requests in total. The banner logs
    /// nothing until a frame has passed. The rewarded video reports ready 1 at once and the result
    /// 1 later, after which it is not ready. With nothing loaded, ready waits for the load failure,
    /// which reports 0, and a video is ready again within 0.2 seconds.
    /// </summary>
    [Fact]
    public void Admob_InterstitialBannerAndRewardedVideo()
    {
        Start();
        GoogleAdmob admob = MonoBehaviourSingleton<GoogleAdmob>.instance;
        admob.ShowInterstitial();
        Do("wait 0.1");
        Assert.Equal(1, Logged("AdMob shows an interstitial"));
        Assert.Equal(2, Logged("RequestInterstitial"));
        admob.ShowInterstitial();
        Do("wait 0.1");
        Assert.Equal(2, Logged("AdMob shows an interstitial"));

        admob.RequestBanner();
        admob.ShowBanner(false);
        Assert.Equal(0, Logged("AdMob banner"));
        Do("wait 0.1");
        Assert.Equal(1, Logged("AdMob banner shown"));
        admob.ShowBanner(false);
        Assert.Equal(1, Logged("AdMob banner hidden"));

        int ready = -1, result = -1;
        Assert.True(admob.IsVideoReady());
        admob.ShowRewardBasedVideo(r => ready = r, r => result = r);
        Assert.Equal(1, ready);
        Assert.False(admob.IsVideoReady());
        Do("wait 0.1");
        Assert.Equal(1, result);
        ready = -1;
        admob.ShowRewardBasedVideo(r => ready = r, r => result = r);
        Assert.Equal(-1, ready);
        admob.HandleRewardBasedVideoFailedToLoad(null, new GoogleMobileAds.Api.AdFailedToLoadEventArgs { Message = "No fill" });
        Assert.Equal(0, ready);
        Do("wait 0.2");
        Assert.True(admob.IsVideoReady());
    }

    /// <summary>
    /// Sign-in completes only after a frame, then sets bLogin, the name and the image. Once
    /// useGooglePlayGame is false, the leaderboard, achievement and score calls are skipped, which
    /// is why each counts only its earlier call. Logout clears the login state and the name.
    /// </summary>
    [Fact]
    public void PlayGames_SignInResultReachesCallbackAndBLogin_CallsSkippedWhenNotUsed()
    {
        Start();
        GooglePlayGame games = MonoBehaviourSingleton<GooglePlayGame>.instance;
        Assert.False(games.bLogin);
        Assert.Null(games.GetNameGPGS());
        Assert.Null(games.GetImageGPGS());

        bool? signedIn = null;
        GooglePlayGames.PlayGamesPlatform.SignInAccount("Tester");
        games.LoginGPGS(ok => signedIn = ok);
        Assert.Null(signedIn);
        Do("wait 0.1");
        Assert.True(signedIn);
        Assert.True(games.bLogin);
        Assert.Equal("Tester", games.GetNameGPGS());
        Assert.NotNull(games.GetImageGPGS());

        games.ShowLeaderBoard();
        games.SendBoardScore(5);
        games.useGooglePlayGame = false;
        games.ShowLeaderBoard();
        games.ShowAchievementUI();
        games.SendBoardScore(5);
        Assert.Equal(1, Logged("leaderboard screen"));
        Assert.Equal(0, Logged("achievements screen"));
        Assert.Equal(1, Logged("Play Games: score 5"));

        games.LogoutGPGS();
        Assert.False(games.bLogin);
        Assert.Null(games.GetNameGPGS());
    }

    /// <summary>
    /// ContainsKey adds no entry, while reading a missing first key through the indexer adds an
    /// empty inner map. Count counts first keys, so "a" and "b" give 2.
    /// </summary>
    [Fact]
    public void MultiKeyDictionary_IndexerAddsAnEmptyInnerMap_ContainsKeyAddsNothing()
    {
        MultiKeyDictionary<string, int, string> map = new MultiKeyDictionary<string, int, string>();
        Assert.False(map.ContainsKey("a", 1));
        Assert.Empty(map);
        map["a"][1] = "x";
        Assert.True(map.ContainsKey("a", 1));
        Assert.False(map.ContainsKey("a", 2));
        Assert.Empty(map["b"]);
        Assert.Equal(2, map.Count);
    }
}
