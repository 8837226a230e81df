// Stand-in for the rest of the Google Mobile Ads plugin's API (not the service; the event args in
// src/GoogleMobileAds/Api belong beside it). Ads load and show, each step on a later frame; a shown
// rewarded video pays its Reward before it closes. Showing and hiding print what a player would see.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
            Debug.Log("MobileAds " + appId);
        }
    }

    public sealed class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition
    {
        Bottom
    }

    public sealed class AdRequest
    {
        public const string TestDeviceSimulator = "SIMULATOR";

        public sealed class Builder
        {
            public Builder AddTestDevice(string deviceId)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class CustomNativeTemplateAd
    {
    }

    /// <summary>What the plugin's ad formats share: the events and a load that answers on the next frame.</summary>
    public abstract class LoadableAd
    {
        protected bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request)
        {
            EngineLoop.Later(() =>
            {
                loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Destroy()
        {
            loaded = false;
        }

        /// <summary>The ad opens on the next frame and the player closes it on the one after.</summary>
        protected void Open(string what, Action beforeClose)
        {
            loaded = false;
            EngineLoop.Later(() =>
            {
                Debug.Log("AdMob shows " + what);
                OnAdOpening?.Invoke(this, EventArgs.Empty);
                beforeClose?.Invoke();
                EngineLoop.Later(() => OnAdClosed?.Invoke(this, EventArgs.Empty));
            });
        }
    }

    public sealed class BannerView : LoadableAd
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public void Show()
        {
            Debug.Log("AdMob banner shown");
        }

        public void Hide()
        {
            Debug.Log("AdMob banner hidden");
        }
    }

    public sealed class InterstitialAd : LoadableAd
    {
        public InterstitialAd(string adUnitId)
        {
        }

        public void Show()
        {
            if (loaded)
                Open("an interstitial", null);
        }
    }

    public sealed class RewardBasedVideoAd : LoadableAd
    {
        internal static RewardBasedVideoAd instance;

        public static RewardBasedVideoAd Instance { get { return instance ?? (instance = new RewardBasedVideoAd()); } }

        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            LoadAd(request);
        }

        public void Show()
        {
            if (loaded)
                Open("a rewarded video", () =>
                {
                    OnAdStarted?.Invoke(this, EventArgs.Empty);
                    OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
                });
        }
    }
}
