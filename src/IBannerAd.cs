/// <summary>
/// An ad network that shows banners.
/// </summary>
public interface IBannerAd
{
    void InitializeBanner();
    bool ShowBanner();
    void HideBanner();
}
