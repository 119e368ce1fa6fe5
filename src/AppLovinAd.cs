/*
 * Wraps the static AppLovin plugin calls as an AdNetwork that serves interstitial and rewarded
 * ads, gated by the inspector enable flag. InitializeSdk sets the platform key from Id and starts
 * the SDK once. RegisterEvents registers this GameObject's name as the listener, and
 * onAppLovinEventReceived turns the event strings into AdManager callbacks. Availability checks
 * request a new ad when none is ready, and closing an ad requests the next one, so loading
 * continues without separate scheduling.
 */
using System;
using UnityEngine;
using static UnityEngine.Mathf;

public class AppLovinAd : AdNetwork, IInterstitialAd, IRewardVideoAd
{
    #region Variables

    [SerializeField]
    Id id;
    [SerializeField]
    float _interstitialRequestDelay;
    [SerializeField]
    float _rewardVideoRequestDelay;

    [SerializeField]
    bool enable = true;
    [SerializeField]
    AdNetworkName networkName = AdNetworkName.Applovin;

    /// <summary>
    /// These guards make RegisterEvents and InitializeSdk act only once per instance; later calls
    /// only log.
    /// </summary>
    bool isRegisteredEvents;
    bool isInitialized;

    #endregion Variables

    #region Properties

    public override AdNetworkName NetworkName
    {
        get
        {
            return networkName;
        }
    }

    /// <summary>
    /// Reading this property can start a load. When enabled and no rewarded ad is ready, it calls
    /// InitializeRewardVideo and reports false, so a failed ShowRewardVideo also requests the next
    /// ad.
    /// </summary>
    public bool IsAvailableRewardVideo
    {
        get
        {
            if (enable)
            {
                if (AppLovin.IsIncentInterstitialReady())
                {
                    return true;
                }
                else
                {
                    InitializeRewardVideo();
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Interstitials follow the same pattern: a false result starts FetchInterstitial.
    /// </summary>
    public bool IsAvailableInterstitial
    {
        get
        {
            if (enable)
            {
                if (AppLovin.HasPreloadedInterstitial())
                {
                    return true;
                }
                else
                {
                    FetchInterstitial();
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
    }

    #endregion Properties

    #region MyMethods

    public override void InitializeSdk()
    {
        if (enable)
        {
            if (!isInitialized)
            {
                isInitialized = true;
                // The SDK key is set before InitializeSdk. Id gives iOSId on iOS builds and
                // androidId on every other build.
                AppLovin.SetSdkKey(id.GetPlatformBasedId());
                AppLovin.InitializeSdk();
            }
            else
            {
                DebugLog.Print("Another applovin initialize attempt. Ignoring..");
            }
        }
        else
        {
            DebugLog.Print("Applovin is disabled.");
        }
    }

    public void InitializeRewardVideo()
    {
        if (enable)
        {
            AppLovin.LoadRewardedInterstitial();
            DebugLog.Print("Applovin reward video requesting..");
        }
    }

    public bool ShowRewardVideo()
    {
        if (IsAvailableRewardVideo)
        {
            AppLovin.ShowRewardedInterstitial();
            DebugLog.Print(networkName, AdType.RewardVideo, DebugLog.VIDEO_SHOWN);
            return true;
        }
        DebugLog.Print(networkName, AdType.RewardVideo, DebugLog.VIDEO_NOT_AVAILABLE);
        return false;
    }

    public void FetchInterstitial()
    {
        if (enable)
        {
            AppLovin.PreloadInterstitial();
            DebugLog.Print("Applovin interstitial requesting..");
        }
    }

    public bool ShowInterstitial()
    {
        if (IsAvailableInterstitial)
        {
            DebugLog.Print(networkName, AdType.Interstitial, DebugLog.INTERSTITIAL_SHOWN);
            AppLovin.ShowInterstitial();
            return true;
        }
        DebugLog.Print(networkName, AdType.Interstitial, DebugLog.INTERSTITIAL_NOT_AVAILABLE);
        return false;
    }

    public override void RegisterEvents()
    {
        if (!isRegisteredEvents)
        {
            isRegisteredEvents = true;

            // The listener is identified only by this GameObject's name.
            AppLovin.SetUnityAdListener(gameObject.name);

            DebugLog.Print("Applovin registering events..");
        }
        else
        {
            DebugLog.Print("Duplicate event register call for Applovin. Ignoring..");
        }
    }

    public override void DeregisterEvents()
    {
    }

    /// <summary>
    /// Maps an event string to AdManager callbacks. The checks run top to bottom and the first
    /// match wins, so a string that contains several tokens is handled by the earliest one.
    /// </summary>
    void onAppLovinEventReceived(string events)
    {
        // Displayed and clicked events carry no ad type here, so AdManager.currentRequestedAd is
        // reported for them.
        if (events.Contains("DISPLAYED"))
            AdManager.OnAdOpening.Invoke(this, AdManager.currentRequestedAd);
        else if (events.Contains("HIDDENINTER"))
        {
            // Closing an ad requests the next ad of the same type. Failed loads are only reported.
            AdManager.OnAdClosed.Invoke(this, AdType.Interstitial);
            FetchInterstitial();
        }
        else if (events.Equals("LOADINTERFAILED"))
        {
            AdManager.OnAdFailedToLoad.Invoke(this, AdType.Interstitial);
            DebugLog.Print("Applovin interstitial failed to load.");
        }

        else if (events.Contains("REWARDREJECTED"))
            AdManager.OnWatchedEntireVideo.Invoke(false);
        else if (events.Contains("USERCLOSEDEARLY"))
            AdManager.OnWatchedEntireVideo.Invoke(false);
        else if (events.Contains("REWARDAPPROVEDINFO"))
        {
            // An approved reward fires OnAdRewarded before OnWatchedEntireVideo(true). The
            // rejected and closed-early events above report false without a reward.
            AdManager.OnAdRewarded.Invoke(this);
            AdManager.OnWatchedEntireVideo.Invoke(true);
        }
        else if (events.Contains("LOADREWARDEDFAILED"))
        {
            AdManager.OnAdFailedToLoad.Invoke(this, AdType.RewardVideo);
            DebugLog.Print("Applovin reward video failed to load.");
        }
        else if (events.Contains("HIDDENREWARDED"))
        {
            AdManager.OnAdClosed.Invoke(this, AdType.RewardVideo);
            InitializeRewardVideo();
        }
        else if (events.Contains("CLICKED"))
            AdManager.OnAdLeavingApplication.Invoke(this, AdManager.currentRequestedAd);
    }
    #endregion MyMethods
}
