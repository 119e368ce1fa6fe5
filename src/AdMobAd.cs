/*
 * Wraps the Google Mobile Ads plugin as one AdNetwork that can load and show a banner, an
 * interstitial and a reward-based video, and turns the SDK's events into calls on AdManager's
 * static actions. AdNetworks drives it in a set order: InitializeSdk, then InitializeBanner,
 * FetchInterstitial and InitializeRewardVideo for the types its priorities allow, then
 * RegisterEvents. Because RegisterEvents comes last, handlers attach only to ad objects that
 * already exist at that moment. Interstitials are replaced on every fetch, while the reward video
 * comes from the SDK's shared instance. Two flags, one set when a video is shown and one when the
 * SDK reports a reward, are read and cleared when that video closes to report whether it was
 * watched fully.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;

public class AdMobAd : AdNetwork, IBannerAd, IInterstitialAd, IRewardVideoAd
{
    #region Fields

    /// <summary>
    /// When false, the load and show paths do nothing, and the availability checks and show methods
    /// report false. HideBanner and the event registration methods ignore this flag.
    /// </summary>
    [SerializeField] private bool enable = true;
    /// <summary>
    /// Returned as NetworkName. AdNetworks matches it against the names listed in its priorities,
    /// so it must equal the name configured there or this network is never chosen.
    /// </summary>
    [SerializeField] private AdNetworkName networkName;
    /// <summary>
    /// Turned into an SDK AdSize by GetAdSize each time InitializeBanner runs. Choosing Custom
    /// makes the banner use customAdSize instead.
    /// </summary>
    [SerializeField] private AdMobAdSize adSize = AdMobAdSize.SmartBanner;
    [SerializeField] private AdPosition adPosition = AdPosition.Bottom;
    [SerializeField] private Id bannerAdId;
    [SerializeField] private Id interstitialAdId;
    [SerializeField] private Id rewardAdId;
    [SerializeField] private float _interstitialRequestDelay;
    [SerializeField] private float _rewardVideoRequestDelay;
    [SerializeField] private CustomAdMobAdSize customAdSize;
    
    private BannerView bannerView;
    private InterstitialAd interstitial;
    private RewardBasedVideoAd rewardBasedVideoAd;
    private AdSize _adSize;

    /// <summary>
    /// Set only after a video is shown through ShowRewardVideo and cleared on the next close, so
    /// OnWatchedEntireVideo fires at most once for each video shown from here.
    /// </summary>
    private bool rewardVideoWasCalled;
    /// <summary>
    /// Carries the result from the SDK's reward event to the close event of the same video. It is
    /// cleared once the close has been handled.
    /// </summary>
    private bool isRewarded;

    // to avoid duplicates
    private bool isRegisteredEvents;

    #endregion Fields

    #region Implemented Ad Network Behaviors

    public override AdNetworkName NetworkName
    {
        get
        {
            return networkName;
        }
    }

    #endregion

    #region Implemented Ad Behaviors

    /// <summary>
    /// Reports true only while enabled and the SDK says a video is loaded. Any miss starts a new
    /// load request, so a later check can succeed without anything else calling
    /// InitializeRewardVideo.
    /// </summary>
    public bool IsAvailableRewardVideo
    {
        get
        {
            if (enable && rewardBasedVideoAd.IsLoaded())
                return true;

            InitializeRewardVideo();
            DebugLog.Print("AdMob reward not available");
            return false;
        }
    }

    public bool IsAvailableInterstitial
    {
        get
        {
            // A null interstitial means FetchInterstitial has not run, for example when ads were
            // removed at initialisation or this network has no interstitial priority. That case
            // returns false without fetching.
            if (interstitial == null)
                return false;

            if (enable && interstitial.IsLoaded())
                return true;
            else
            {
                // A miss replaces the interstitial with a new instance, which gets the registered
                // handlers too.
                FetchInterstitial();
                DebugLog.Print("AdMob interstitial not available");
                return false;
            }
        }
    }

    #endregion
    #region Public Methods

    /// <summary>
    /// Initialize sdk.
    /// </summary>
    public override void InitializeSdk()
    {
        
    }

    #region Banner

    /// <summary>
    /// Initialize banner.
    /// </summary>
    public void InitializeBanner()
    {
        if (enable)
        {
            _adSize = GetAdSize(adSize);

            // A new BannerView is created and loaded on each call. Whether the load succeeds is
            // not tracked, so ShowBanner depends only on bannerView existing.
            bannerView = new BannerView(bannerAdId.GetPlatformBasedId(), _adSize, adPosition);
            bannerView.LoadAd(new AdRequest.Builder().Build());
        }
    }

    #endregion

    #region Interstitial

    /// <summary>
    /// Fetch interstitial.
    /// </summary>
    public void FetchInterstitial()
    {
        if (enable)
        {
            // Each fetch creates a new InterstitialAd object rather than reloading the old one. Once
            // events are registered, the new one gets the same handlers; the old one keeps its own,
            // so an ad of it still on screen reports its close.
            interstitial = new InterstitialAd(interstitialAdId.GetPlatformBasedId());
            interstitial.LoadAd(new AdRequest.Builder().Build());
            DebugLog.Print("AdMob interstitial requesting..");
            if (isRegisteredEvents)
            {
                interstitial.OnAdClosed += OnInterstitialAdClosed;
                interstitial.OnAdFailedToLoad += OnInterstitialAdFailedToLoad;
                interstitial.OnAdOpening += OnInterstitialAdOpening;
                interstitial.OnAdLeavingApplication += OnInterstitialAdLeavingApplication;
            }
        }
    }

    /// <summary>
    /// Show banner.
    /// </summary>
    public bool ShowBanner()
    {
        // Reports success whenever a banner view exists, without checking whether its ad has
        // loaded. AdNetworks stops at the first network that returns true, so lower-priority
        // banner networks are then skipped.
        if (enable && bannerView != null)
        {
            bannerView.Show();
            DebugLog.Print(networkName, AdType.Banner, "Banner Ad Shown.");
            return true;
        }
        else
        {
            DebugLog.Print(networkName, AdType.Banner, "Banner Ad Not Available.");
            return false;
        }
    }

    /// <summary>
    /// Hide banner.
    /// </summary>
    public void HideBanner()
    {
        // Works even when disabled, hiding any banner view that was created earlier.
        if (bannerView != null)
        {
            DebugLog.Print("AdMob banner going to hide..");
            bannerView.Hide();
        }
    }

    /// <summary>
    /// Show interstitial.
    /// </summary>
    public bool ShowInterstitial()
    {
        // Going through the property means a missing ad triggers a fresh fetch here, so a later
        // call may find one ready.
        if (IsAvailableInterstitial)
        {
            interstitial.Show();
            DebugLog.Print(networkName, AdType.Interstitial, "Interstitial Ad Shown.");
            return true;
        }
        else
        {
            DebugLog.Print(networkName, AdType.Interstitial, "Interstitial Ad Not Available.");
            return false;
        }
    }

    #endregion

    #region Reward

    /// <summary>
    /// Request reward.
    /// </summary>
    public void InitializeRewardVideo()
    {
        if (enable)
        {
            // Takes the SDK's shared reward video instance each time. Handlers added in
            // RegisterEvents therefore stay attached across the reloads made here and from the
            // close handler.
            rewardBasedVideoAd = RewardBasedVideoAd.Instance;

            AdRequest request = new AdRequest.Builder().Build();
            rewardBasedVideoAd.LoadAd(request, rewardAdId.GetPlatformBasedId());
            DebugLog.Print("AdMob reward video requesting..");
        }

    }

    /// <summary>
    /// Show reward.
    /// </summary>
    public bool ShowRewardVideo()
    {
        if (IsAvailableRewardVideo)
        {
            rewardBasedVideoAd.Show();
            // Set after Show so the close handler knows this video came through here. The watched
            // result is forwarded to AdManager only while this flag is set.
            rewardVideoWasCalled = true;
            DebugLog.Print(networkName, AdType.RewardVideo, "Video Ad Shown.");
            return true;
        }
        else
        {
            DebugLog.Print(networkName, AdType.RewardVideo, "Video Ad Not Available.");
            return false;
        }
    }

    #endregion

    /// <summary>
    /// Gets the ad size.
    /// </summary>
    /// <returns>The ad size.</returns>
    /// <param name="adSize">Ad size.</param>
    private AdSize GetAdSize(AdMobAdSize adSize)
    {
        switch (adSize)
        {
            case AdMobAdSize.SmartBanner:
                return AdSize.SmartBanner;
            case AdMobAdSize.Banner:
                return AdSize.Banner;
            case AdMobAdSize.IABBanner:
                return AdSize.IABBanner;
            case AdMobAdSize.Leaderboard:
                return AdSize.Leaderboard;
            case AdMobAdSize.MediumRectangle:
                return AdSize.MediumRectangle;
            // Builds a size from the inspector values; for example, a width of 320 and a height of
            // 50 give a 320 by 50 banner.
            case AdMobAdSize.Custom:
                return new AdSize(customAdSize.Width, customAdSize.Height);
        }

        // Reached only for a value not named in the switch.
        return null;
    }

    /// <summary>
    /// Register events.
    /// </summary>
    public override void RegisterEvents()
    {
        // The body runs once per instance, and later calls only log. Only the interstitial and
        // reward objects that exist now get hooked. Interstitials fetched afterwards are hooked in
        // FetchInterstitial because this flag is set.
        if (!isRegisteredEvents)
        {
            isRegisteredEvents = true;

            if (interstitial != null)
            {
                interstitial.OnAdClosed += OnInterstitialAdClosed;
                interstitial.OnAdFailedToLoad += OnInterstitialAdFailedToLoad;
                interstitial.OnAdOpening += OnInterstitialAdOpening;
                interstitial.OnAdLeavingApplication += OnInterstitialAdLeavingApplication;
            }

            if (rewardBasedVideoAd != null)
            {
                rewardBasedVideoAd.OnAdClosed += OnRewardAdClosed;
                rewardBasedVideoAd.OnAdOpening += OnRewardAdOpening;
                rewardBasedVideoAd.OnAdFailedToLoad += OnRewardAdFailedToLoad;
                rewardBasedVideoAd.OnAdRewarded += OnAdRewarded;
                rewardBasedVideoAd.OnAdLoaded += OnAdLoaded;
                rewardBasedVideoAd.OnAdLeavingApplication += OnRewardAdLeavingApplication;
            }
        } else
            DebugLog.Print("Duplicate event register call for AdMob. Ignoring..");
    }

    /// <summary>
    /// Raised when reward ad leaving application.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    private void OnRewardAdLeavingApplication(object sender, EventArgs e)
    {
        AdManager.OnAdLeavingApplication(this, AdType.RewardVideo);
    }

    /// <summary>
    /// Raised when reward ad failed to load.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    private void OnRewardAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        AdManager.OnAdFailedToLoad(this, AdType.RewardVideo);
    }

    /// <summary>
    /// Raised when reward is opening.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    private void OnRewardAdOpening(object sender, EventArgs e)
    {
        DebugLog.Print("AdMob reward video opening..");
        AdManager.OnAdOpening(this, AdType.RewardVideo);
    }

    /// <summary>
    /// Raised when reward ad closed.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    private void OnRewardAdClosed(object sender, EventArgs e)
    {
        // The close is forwarded before the watched result, so AdManager's close callback runs
        // before its reward callback for the same video. isRewarded is true here only if the
        // reward event arrived before this close. The flag is then cleared and a new video is
        // requested, so the next availability check can succeed.
        AdManager.OnAdClosed(this, AdType.RewardVideo);
        DebugLog.Print("AdMob reward video closing..");
        OnUserWatchedEntireVideoInternal(isRewarded);
        isRewarded = false;
        InitializeRewardVideo();
    }

    /// <summary>
    /// Raised when ad rewarded
    /// </summary>
    private void OnAdRewarded(object sender, Reward e)
    {
        DebugLog.Print("AdMob reward video rewarded.");
        // Only records the reward here. AdManager learns whether the video was watched fully when
        // it closes.
        isRewarded = true;
        AdManager.OnAdRewarded(this);
    }

    private void OnUserWatchedEntireVideoInternal(bool value)
    {
        // Forwards the result only for a video shown through ShowRewardVideo. Clearing the flag
        // keeps a later close without a new show from reporting again.
        if (rewardVideoWasCalled)
        {
            rewardVideoWasCalled = false;
            AdManager.OnWatchedEntireVideo(value);
        }
    }

    /// <summary>
    /// Raised when interstitial ad leaving application.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    private void OnInterstitialAdLeavingApplication(object sender, EventArgs e)
    {
        AdManager.OnAdLeavingApplication(this, AdType.Interstitial);
    }

    /// <summary>
    /// Raised when interstitial ad is opening.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    private void OnInterstitialAdOpening(object sender, EventArgs e)
    {
        AdManager.OnAdOpening(this, AdType.Interstitial);
        DebugLog.Print("AdMob interstitial opening..");
    }

    /// <summary>
    /// Raised when interstitial ad closed.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    private void OnInterstitialAdClosed(object sender, EventArgs e)
    {
        // No new interstitial is requested here. The next one comes from the fetch that
        // IsAvailableInterstitial starts when it finds none loaded.
        AdManager.OnAdClosed(this, AdType.Interstitial);
        DebugLog.Print("AdMob interstitial closing..");
    }

    /// <summary>
    /// Raised when interstitial ad failed to load.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    private void OnInterstitialAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        AdManager.OnAdFailedToLoad(this, AdType.Interstitial);
        DebugLog.Print("AdMob interstitial failed to load..");
    }

    /// <summary>
    /// Raised when ad loaded.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    private void OnAdLoaded(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Deregister events.
    /// </summary>
    public override void DeregisterEvents()
    {
        // Mirrors RegisterEvents, but only for the interstitial and reward objects held right now.
        if (interstitial != null)
        {
            interstitial.OnAdClosed -= OnInterstitialAdClosed;
            interstitial.OnAdFailedToLoad -= OnInterstitialAdFailedToLoad;
            interstitial.OnAdOpening -= OnInterstitialAdOpening;
            interstitial.OnAdLeavingApplication -= OnInterstitialAdLeavingApplication;
        }

        if (rewardBasedVideoAd != null)
        {
            rewardBasedVideoAd.OnAdClosed -= OnRewardAdClosed;
            rewardBasedVideoAd.OnAdOpening -= OnRewardAdOpening;
            rewardBasedVideoAd.OnAdFailedToLoad -= OnRewardAdFailedToLoad;
            rewardBasedVideoAd.OnAdRewarded -= OnAdRewarded;
            rewardBasedVideoAd.OnAdLoaded -= OnAdLoaded;
            rewardBasedVideoAd.OnAdLeavingApplication -= OnRewardAdLeavingApplication;
        }
    }

    #endregion

    #region AdMob Public Structs

    /// <summary>
    /// Holds an inspector-set width and height, read-only from code, which GetAdSize uses for the
    /// Custom size.
    /// </summary>
    [Serializable]
    public class CustomAdMobAdSize
    {
        [SerializeField] private int width;
        [SerializeField] private int height;

        public int Width
        {
            get
            {
                return width;
            }
        }

        public int Height
        {
            get
            {
                return height;
            }
        }
    }

    #endregion
    #region AdMob Public Enums

    // AdMob Ad sizes
    public enum AdMobAdSize
    {
        /// <summary>
        /// Each value maps in GetAdSize to the SDK size of the same name, and Custom maps to
        /// customAdSize.
        /// </summary>
        Banner,
        MediumRectangle,
        IABBanner,
        Leaderboard,
        SmartBanner,
        Custom
    }

    #endregion
}
