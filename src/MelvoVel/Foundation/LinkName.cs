namespace MelvoVel.Foundation
{
    /// <summary>
    /// Index into AppConfig.GetLinks(), so the order must equal the link list order.
    /// </summary>
    public enum LinkName
    {
        RateAppShort,
        CyravanFBPage,
        FBApp,
        FBShareImage
    }
}
