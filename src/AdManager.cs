using System;
using UnityEngine;

/// <summary>
/// This is a static facade over a single AdManager found in the scene. Every static member needing
/// configuration goes through self.
/// </summary>
public class AdManager : MonoBehaviour
{
    [SerializeField] bool _debugMode;
    [SerializeField] AdNetworks adNetworks;
    [SerializeField] AdPriorities adPriorities;

    private static AdType _requestedAd = AdType.None;
    private static AdType _lastViewedAd = AdType.None;
    private static bool _isInitialized = false;
    private static bool _isAdRemoved = false;

    private static Action<bool> onRewarded;
    private static Action onAdClosed;
    private static Action onAdLeavingApplication;

    private static bool videoRequestedWithOnRewardedCallback;
    private static bool videoRequestedWithOnAdClosedCallback;
    private static bool videoRequestedWithOnAdLeavingApplicationCallback;

    /// <summary>
    /// Subscribers are initialised to empty delegates, so these can be invoked without null checks.
    /// </summary>
    public static event Action<AdEvent, AdNetwork, AdType> adEventHandler = delegate { };
    public static Action OnInitializedAd = delegate { };
    public static Action<AdNetwork, AdType> OnAdOpening = delegate { };
    public static Action<AdNetwork, AdType> OnAdClosed = delegate { };
    public static Action<AdNetwork, AdType> OnAdFailedToLoad = delegate { };
    public static Action<AdNetwork, AdType> OnAdLoaded = delegate { };
    public static Action<AdNetwork, AdType> OnAdLeavingApplication = delegate { };
    public static Action<AdNetwork> OnAdRewarded = delegate { };
    public static Action<bool> OnWatchedEntireVideo = delegate { };

    public static GameObject GameObject
    {
        get
        {
            // If no AdManager is in the scene, self is null and this throws.
            return self.gameObject;
        }
    }

    public static bool debugMode
    {
        get { return self._debugMode; }
    }

    public static bool isInitialized
    {
        get { return _isInitialized; }
    }

    public static string GetVersion()
    {
        return "0.0.7";
    }

    public static AdType currentRequestedAd
    {
        get { return _requestedAd; }
    }

    public static AdType lastViewedAd
    {
        get { return _lastViewedAd; }
    }

    public static bool isAdRemoved
    {
        get { return _isAdRemoved; }
    }

    private static AdManager _self;
    private static AdManager self
    {
        get
        {
            // This is a lazy scene lookup that is cached after the first success. A null result is
            // retried on every access.
            if (_self == null)
                _self = FindObjectOfType<AdManager>();

            return _self;
        }
    }

    /// <summary>
    /// Initialize AdManager.
    /// </summary>
    public static void Initialize(bool adRemoved = false)
    {
        // The removed flag is updated on every call, even when initialisation is skipped.
        _isAdRemoved = adRemoved;

        // Only the first call initialises the networks.
        if (!_isInitialized)
        {
            _isInitialized = true;
          
            self.adNetworks.Initialize(self.adPriorities, adRemoved);
            OnInitializedAd();

            // The banner is shown immediately unless ads were removed at startup.
            if (!adRemoved) 
                Show(AdType.Banner);
        }
    }

    /// <summary>
    /// Raise an ad event.
    /// </summary>
    /// <param name="adEvent">Ad Event.</param>
    /// <param name="adNetwork">Ad Network.</param>
    /// <param name="adType">Ad Type.</param>
    public static void RaiseAdEvent(AdEvent adEvent, AdNetwork adNetwork, AdType adType)
    {
        adEventHandler(adEvent, adNetwork, adType);
    }

    #region Private Methods

    void OnEnable()
    {
        // Internal handlers chain onto the public delegates. They are detached in OnDisable to
        // avoid duplicates after re-enable.
        OnWatchedEntireVideo += OnWatchedEntireVideoInternal;
        OnAdClosed += OnAdClosedInternal;
        OnAdLeavingApplication += OnAdLeavingApplicationInternal;
    }

    void OnDisable()
    {
        OnWatchedEntireVideo -= OnWatchedEntireVideoInternal;
        OnAdClosed -= OnAdClosedInternal;
        OnAdLeavingApplication -= OnAdLeavingApplicationInternal;
    }

    #endregion

    /// <summary>
    /// Removes the ad.
    /// </summary>
    /// <param name="value">If set to <c>true</c> value.</param>
    public static void RemoveAd(bool value)
    {
        _isAdRemoved = value;
    }

    /// <summary>
    /// Show banner ad.
    /// </summary>
    public static bool ShowBannerAd()
    {
        return Show(AdType.Banner);
    }

    /// <summary>
    /// Hide banner ad.
    /// </summary>
    public static void HideBannerAd()
    {
        self.adNetworks.HideBannerAd();
    }

    /// <summary>
    /// Show interstitial ad.
    /// </summary>
    public static bool ShowInterstitialAd()
    {
        return Show(AdType.Interstitial);
    }

    /// <summary>
    /// Show Reward Video.
    /// </summary>
    /// <param name="_onRewarded">Invoked after the video with whether the user watched the entire video.</param>
    /// <param name="_onAdClosed">Invoked when the ad is closed.</param>
    /// <param name="_onAdLeavingApplication">Invoked when the user leaves the application during the ad.</param>
    public static void ShowRewardVideo(Action<bool> _onRewarded = null, Action _onAdClosed = null, Action _onAdLeavingApplication = null)
    {
        // Only callbacks actually passed replace the stored ones. A null argument leaves an
        // earlier callback and its flag in place.
        if (_onRewarded != null)
        {
            videoRequestedWithOnRewardedCallback = true;
            onRewarded = _onRewarded;
        }
        if (_onAdClosed != null)
        {
            videoRequestedWithOnAdClosedCallback = true;
            onAdClosed = _onAdClosed;
        }
        if (_onAdLeavingApplication != null)
        {
            videoRequestedWithOnAdLeavingApplicationCallback = true;
            onAdLeavingApplication = _onAdLeavingApplication;
        }

        // The result of Show is discarded. If no network can play the video, the stored callbacks
        // wait for a later video.
        Show(AdType.RewardVideo);
    }

    private static void OnWatchedEntireVideoInternal(bool entireWatched)
    {
        // Each flag makes its callback fire once per request. The callback itself is not cleared.
        if (videoRequestedWithOnRewardedCallback && onRewarded != null)
        {
            videoRequestedWithOnRewardedCallback = false;
            onRewarded(entireWatched);
        }
        if (entireWatched)
        {
            AnalyticsService.Report("Video_Ad_Finished");
        }
    }

    private void OnAdClosedInternal(AdNetwork network, AdType type)
    {
        if (videoRequestedWithOnAdClosedCallback && onAdClosed != null)
        {
            videoRequestedWithOnAdClosedCallback = false;
            onAdClosed();
        }
    }

    private void OnAdLeavingApplicationInternal(AdNetwork network, AdType type)
    {
        if (videoRequestedWithOnAdLeavingApplicationCallback && onAdLeavingApplication != null)
        {
            videoRequestedWithOnAdLeavingApplicationCallback = false;
            onAdLeavingApplication();
        }
    }

    /// <summary>
    /// Shows the ad.
    /// </summary>
    /// <param name="adType">Ad type</param>
    public static bool Show(AdType adType)
    {
        // This records the previous request before overwriting it, even when the show then fails.
        _lastViewedAd = _requestedAd;
        _requestedAd = adType;
        if (adType == AdType.RewardVideo)
        {
            AnalyticsService.Report("Video_Ad_Started");
        }
        return self.adNetworks.ShowAds(adType);
    }

    /// <summary>
    /// Determines whether this instance is available reward video.
    /// </summary>
    /// <returns><c>true</c> if this instance is available reward video; otherwise, <c>false</c>.</returns>
    public static bool IsAvailableRewardVideo()
    {
        // Before initialisation the network priorities are not set, so this answers false instead
        // of querying.
        if (isInitialized)
            return self.adNetworks.IsAvailableRewardVideo;
        else
            return false;
    }

    /// <summary>
    /// Determines whether this instance is available interstitial.
    /// </summary>
    /// <returns><c>true</c> if this instance is available interstitial; otherwise, <c>false</c>.</returns>
    public static bool IsAvailableInterstitial()
    {
        if (isInitialized)
            return self.adNetworks.IsAvailableInterstitial;
        else
            return false;
    }

    /// <summary>
    /// Deregister events.
    /// </summary>
    void OnDestroy()
    {
        // Networks only registered events if Initialize ran, so deregistering is skipped
        // otherwise.
        if (_isInitialized)
        {
            adNetworks.DeregisterEvents();
        }
    }
}
