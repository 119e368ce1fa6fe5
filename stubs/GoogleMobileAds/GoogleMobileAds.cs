// Stand-in for the Google Mobile Ads SDK (AdMob), not the SDK: an ad loads at once when asked (a reward
// video raises OnAdLoaded at once); showing one prints what was shown and raises the SDK's events in the next
// frame, as the SDK calls back on the main thread: opening, then (reward video) rewarded, then closed.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Imitates the ad classes the game uses: AdRequest carries nothing, and AdSize only names a
    /// size in printed lines. LoadAd sets each ad's loaded flag and Show clears it. Show's events
    /// run later through NativeMessages.Post, but the reward video's OnAdLoaded runs inside LoadAd.
    /// </summary>
    public enum AdPosition
    {
        Top,
        Bottom
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        private readonly int width;
        private readonly int height;
        private readonly bool smart;

        public AdSize(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        private AdSize(bool smart)
        {
            this.smart = smart;
        }

        public static AdSize Banner { get { return new AdSize(320, 50); } }
        public static AdSize MediumRectangle { get { return new AdSize(300, 250); } }
        public static AdSize IABBanner { get { return new AdSize(468, 60); } }
        public static AdSize Leaderboard { get { return new AdSize(728, 90); } }
        /// <summary>Screen-wide banner whose height follows the screen.</summary>
        public static AdSize SmartBanner { get { return new AdSize(true); } }

        public override string ToString()
        {
            return smart ? "smart" : width + "x" + height;
        }
    }

    /// <summary>
    /// Empty in this stub, unlike the SDK's Reward, whose Type and Amount give the reward.
    /// </summary>
    public class Reward : EventArgs
    {
    }

    public class BannerView
    {
        private readonly string adUnitId;
        private readonly AdSize size;
        private readonly AdPosition position;
        private bool loaded;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
            size = adSize;
            this.position = position;
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
        }

        public void Show()
        {
            Console.WriteLine(loaded ? "AdMob: banner shown (" + size + ", " + position + ", unit " + adUnitId + ")" : "AdMob: banner not loaded");
        }

        public void Hide()
        {
            Console.WriteLine("AdMob: banner hidden");
        }
    }

    public class InterstitialAd
    {
        private readonly string adUnitId;
        private bool loaded;

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        /// <summary>
        /// OnAdFailedToLoad and OnAdLeavingApplication are never raised in this stub, unlike the
        /// SDK, which raises them when a load fails or a click leaves the app.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            loaded = true;
        }

        public void Show()
        {
            loaded = false;
            Console.WriteLine("AdMob: interstitial shown (unit " + adUnitId + ")");
            NativeMessages.Post(() =>
            {
                OnAdOpening?.Invoke(this, EventArgs.Empty);
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }
    }

    /// <summary>The SDK's one reward video ad, loaded for one ad unit at a time.</summary>
    public class RewardBasedVideoAd
    {
        private static RewardBasedVideoAd instance;
        private string adUnitId;
        private bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public static RewardBasedVideoAd Instance
        {
            get { return instance ?? (instance = new RewardBasedVideoAd()); }
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            this.adUnitId = adUnitId;
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The player watches the whole video and gets the ad unit's reward.</summary>
        public void Show()
        {
            loaded = false;
            Console.WriteLine("AdMob: reward video shown (unit " + adUnitId + ")");
            NativeMessages.Post(() =>
            {
                OnAdOpening?.Invoke(this, EventArgs.Empty);
                OnAdRewarded?.Invoke(this, new Reward());
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }
    }
}
