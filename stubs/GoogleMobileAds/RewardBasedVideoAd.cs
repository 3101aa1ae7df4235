// Stand-in for the Google Mobile Ads rewarded video API (GoogleMobileAds.Api; ad network not available here).
// LoadAd loads on the next engine frame (the caller sets its "loading" flag after LoadAd returns);
// Show reports opening, started, rewarded and closed at once, then the ad is used up.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        AdRequest() { }
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; } = "reward";
        public double Amount { get; set; } = 1;
    }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        // A fresh scene (EngineLoop.Reset) starts with no ad and no listeners.
        RewardBasedVideoAd()
        {
            UnityEngine.EngineLoop.OnReset += () =>
            {
                UnityEngine.EngineLoop.AfterUpdate -= pending;
                pending = null; loaded = false; ShownCount = 0;
                OnAdLoaded = null; OnAdFailedToLoad = null; OnAdOpening = null; OnAdStarted = null; OnAdRewarded = null; OnAdClosed = null;
            };
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        bool loaded;
        Action pending;
        /// <summary>Ads shown so far (for tests).</summary>
        public int ShownCount { get; private set; }

        public bool IsLoaded() => loaded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            if (pending != null) return;
            pending = () =>
            {
                UnityEngine.EngineLoop.AfterUpdate -= pending;
                pending = null;
                loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            };
            UnityEngine.EngineLoop.AfterUpdate += pending;
        }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            ShownCount++;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            OnAdRewarded?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
