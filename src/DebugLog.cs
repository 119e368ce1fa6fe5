/*
 * Writes AdManager-prefixed messages to the Unity console only while AdManager.debugMode is true,
 * and holds the shared message strings that ad networks pass in.
 */
using UnityEngine;
using static UnityEngine.Mathf;

public class DebugLog
{
    const string adsManager = "AdManager : ";
    public const string VIDEO_SHOWN = "Video Ad Shown.";
    public const string VIDEO_NOT_AVAILABLE = "Video Ad Not Available.";
    public const string BANNER_SHOWN = "Banner Ad Shown.";
    public const string BANNER_NOT_AVAILABLE = "Banner Ad Not Available.";
    public const string INTERSTITIAL_SHOWN = "Interstitial Ad Shown.";
    public const string INTERSTITIAL_NOT_AVAILABLE = "Interstitial Ad Not Available.";
    public const string REVIVAL_ACCEPTED = "Revival accepted.";
    public const string REVIVAL_ACCEPT_ACTION = "Revival accept action.";
    public const string REVIVAL_DENY_ACTION = "Revival deny action.";
    /// <summary>
    /// Produces "AdManager : Network : X, AdType :  Y, msg", using the enum names from ToString.
    /// </summary>
    public static void Print(AdNetworkName adsNetworkName, AdType adType, string logMsg)
    {
        if (AdManager.debugMode)
            Debug.Log(adsManager + "Network : " + adsNetworkName.ToString() + ", AdType :  " + adType.ToString() + ", " + logMsg);
    }
    public static void Print(string logMsg)
    {
        if (AdManager.debugMode)
            Debug.Log(adsManager + logMsg);
    }
}
