/// <summary>
/// An ad network that shows reward videos.
/// </summary>
public interface IRewardVideoAd
{
    bool IsAvailableRewardVideo { get; }
    void InitializeRewardVideo();
    bool ShowRewardVideo();
}
