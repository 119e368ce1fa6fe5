/// <summary>
/// An ad network that shows interstitials.
/// </summary>
public interface IInterstitialAd
{
    bool IsAvailableInterstitial { get; }
    void FetchInterstitial();
    bool ShowInterstitial();
}
