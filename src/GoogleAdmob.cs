using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using GoogleMobileAds.Api;

public class GoogleAdmob : MonoBehaviourSingleton<GoogleAdmob>
{
    #region bannerVar

    BannerView bannerView;
    private InterstitialAd interstitial;
    private RewardBasedVideoAd rewardBasedVideo;

    private bool bannerInit;

    private System.Action<int> showAdsEnd;
    private System.Action<int> readyAdsEnd;

    private bool loadvideoReq;
    private bool rewardSuccess;

    private string adUnitId;

    #endregion

    private void Start()
    {
#if UNITY_ANDROID
        string appId = "YOUR_ADMOB_APP_ID";
		MobileAds.Initialize(appId);
        DontDestroyOnLoad(gameObject);

        RequestInterstitial();
        InitVideoReward();

        StartCoroutine(LoadVideo());
#endif
    }

    #region banner

    public void RequestBanner()
    {
        if (!bannerInit)
        {
            string adUnitId = "YOUR_BANNER_AD_UNIT_ID";
            Debug.Log("RequestBanner");
            if (bannerView != null)
                bannerView.Destroy();
            // Create a banner at the bottom of the screen.
            bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);

			// Called when an ad request has successfully loaded.
            bannerView.OnAdLoaded += new EventHandler<EventArgs>(this.HandleAdLoaded);
			// Called when an ad request failed to load.
            bannerView.OnAdFailedToLoad += new EventHandler<AdFailedToLoadEventArgs>(this.HandleAdFailedToLoad);
			// Called when an ad is clicked.
            bannerView.OnAdOpening += new EventHandler<EventArgs>(this.HandleAdOpened);
			// Called when the user returned from the app after an ad click.
            bannerView.OnAdClosed += new EventHandler<EventArgs>(this.HandleAdClosing);
			// Called when the ad click caused the user to leave the application.
            bannerView.OnAdLeavingApplication += new EventHandler<EventArgs>(this.OnAdLeavingApplication);

            // Load a banner ad.
            AdRequest request = new AdRequest.Builder()
                .AddTestDevice(AdRequest.TestDeviceSimulator)
                .AddTestDevice("YOUR_TEST_DEVICE_ID_1")
                .Build();
            bannerView.LoadAd(request);
        }
        else
        {
            AdRequest request = new AdRequest.Builder()
                .Build();
            bannerView.LoadAd(request);
        }
    }

    public void HandleAdLoaded(object sender, EventArgs args)
    {
        bannerInit = true;
        bannerView.Show();
    }

    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
    }

    public void HandleAdOpened(object sender, EventArgs args)
    {
    }

    public void HandleAdClosing(object sender, EventArgs args)
    {
    }

    public void OnAdLeavingApplication(object sender, EventArgs args)
    {
    }

    public void ShowBanner(bool enable)
    {
        if(!bannerInit) return;

        if (enable)
            bannerView.Show();
        else
            bannerView.Hide();
    }

    #endregion

    #region interstitial

    public void RequestInterstitial()
    {
        string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
        Debug.Log("RequestInterstitial "+ adUnitId);
        // Initialize an InterstitialAd.
        interstitial = new InterstitialAd(adUnitId);

        // Called when an ad request has successfully loaded.
        interstitial.OnAdLoaded += new EventHandler<EventArgs>(this.HandleAdLoaded2);
        // Called when an ad request failed to load.
        interstitial.OnAdFailedToLoad += new EventHandler<AdFailedToLoadEventArgs>(this.HandleAdFailedToLoad2);
        // Called when an ad is clicked.
        interstitial.OnAdOpening += new EventHandler<EventArgs>(this.HandleAdOpened2);
        // Called when the user returned from the app after an ad click.
        interstitial.OnAdClosed += new EventHandler<EventArgs>(this.HandleAdClosing2);
        // Called when the ad click caused the user to leave the application.
        interstitial.OnAdLeavingApplication += new EventHandler<EventArgs>(this.OnAdLeavingApplication);

        // Load an interstitial ad.
        AdRequest request = new AdRequest.Builder()
            .AddTestDevice(AdRequest.TestDeviceSimulator)
            .AddTestDevice("YOUR_TEST_DEVICE_ID_2")
            .Build();
        interstitial.LoadAd(request);
    }

    public void ShowInterstitial()
    {
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
        }
        else
        {
            interstitial.Destroy();
            this.RequestInterstitial();
        }
    }
    public void HandleAdLoaded2(object sender, EventArgs args)
    {
        Debug.Log("////////////////1");
    }

    public void HandleAdFailedToLoad2(object sender, EventArgs args)
    {
        Debug.Log("////////////////2");
    }

    public void HandleAdOpened2(object sender, EventArgs args)
    {
        Debug.Log("////////////////3");
    }

    public void HandleAdClosing2(object sender, EventArgs args)
    {
        Debug.Log("////////////////4");
        interstitial.Destroy();
        RequestInterstitial();
    }

    public void OnAdLeavingApplication2(object sender, EventArgs args)
    {
        Debug.Log("////////////////5");
    }

    #endregion

    #region rewardVideo
    public bool IsVideoReady()
    {
        return rewardBasedVideo.IsLoaded();
    }

    public void InitVideoReward()
    {
        // Get singleton reward based video ad reference.
        this.rewardBasedVideo = RewardBasedVideoAd.Instance;

        // Called when an ad request has successfully loaded.
        rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
        // Called when an ad request failed to load.
        rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
        // Called when an ad is shown.
        rewardBasedVideo.OnAdOpening += this.HandleRewardBasedVideoOpened;
        // Called when the ad starts to play.
        rewardBasedVideo.OnAdStarted += this.HandleRewardBasedVideoStarted;
        // Called when the user should be rewarded for watching a video.
        rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        // Called when the ad is closed.
        rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
        // Called when the ad click caused the user to leave the application.
        rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;
    }

    private void RequestRewardBasedVideo()
    {
        string adUnitId = "YOUR_REWARDED_AD_UNIT_ID";

        Debug.Log("RequestRewardBasedVideo " + loadvideoReq);

        if (loadvideoReq) return;
        Debug.Log("RequestRewardBasedVideo ");
        AdRequest request = new AdRequest.Builder()
            .AddTestDevice(AdRequest.TestDeviceSimulator)
            .AddTestDevice("YOUR_TEST_DEVICE_ID_3")
            .Build();

        this.rewardBasedVideo.LoadAd(request, adUnitId);
        loadvideoReq = true;
    }

    public void ShowRewardBasedVideo(System.Action<int> ready, System.Action<int> result)
    {
        rewardSuccess = false;
        readyAdsEnd = ready;
        showAdsEnd = result;
        if (this.rewardBasedVideo.IsLoaded())
        {
            print("Reward based video ad show");
            this.rewardBasedVideo.Show();
            if (readyAdsEnd != null)
                readyAdsEnd(1);
        }else {
            print("Reward based video ad is not ready yet");
            if(!loadvideoReq)
                RequestRewardBasedVideo();
        }
    }

    public void CancelShowRewardBasedVideo()
    {
        readyAdsEnd = null;
    }

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoLoaded event received");
        loadvideoReq = false;
        if (readyAdsEnd != null)
        {
            readyAdsEnd(1);
            rewardBasedVideo.Show();
        }
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);
        loadvideoReq = false;

        if (readyAdsEnd != null)
            readyAdsEnd(0);
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        readyAdsEnd = null;
        StartCoroutine(LoadVideo());

        if (rewardSuccess)
            showAdsEnd(1);
        else
            showAdsEnd(0);

        rewardSuccess = false;

    }

    IEnumerator LoadVideo()
    {
        yield return new WaitForSeconds(0.1f);
        RequestRewardBasedVideo();
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;
        print("HandleRewardBasedVideoRewarded event received for "
                     + amount.ToString() + " " + type);
        rewardSuccess = true;
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoLeftApplication event received");
    }
    #endregion
}
