/// <summary>
/// Enumerations listing ad networks, ad formats, ad callback events and device platforms for ad
/// priority.
/// </summary>
public enum AdNetworkName
{
    AdMob,
    Applovin
}

public enum AdType
{
    None,
    Banner,
    Interstitial,
    RewardVideo
}

public enum AdEvent
{
    OnAdOpening,
    OnAdLoaded,
    OnAdStarted,
    OnAdFailedToLoad,
    OnAdClosed,
    OnAdRewarded,
    OnAdLeavingApplication
}

public enum AdPriorityDevices
{
    Android,
    iOS
}
