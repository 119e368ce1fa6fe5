// Stand-in for the AppLovin SDK, not the SDK: ads load at once when asked; showing one prints it and the
// SDK's events go to the listener object by UnitySendMessage (onAppLovinEventReceived) in the next frame:
// displayed, then (rewarded) reward approved, then hidden.
using System;
using UnityEngine;

public static class AppLovin
{
    private const string Callback = "onAppLovinEventReceived";

    private static string sdkKey;
    private static string listener;
    private static bool interstitialLoaded;
    private static bool rewardedLoaded;

    public static void SetSdkKey(string sdkKey)
    {
        AppLovin.sdkKey = sdkKey;
    }

    public static void InitializeSdk()
    {
        Console.WriteLine("AppLovin: SDK initialized (key " + sdkKey + ")");
    }

    /// <summary>Object named gameObjectToNotify gets the SDK's events.</summary>
    public static void SetUnityAdListener(string gameObjectToNotify)
    {
        listener = gameObjectToNotify;
    }

    public static void PreloadInterstitial()
    {
        interstitialLoaded = true;
        Notify("LOADEDINTER");
    }

    public static bool HasPreloadedInterstitial()
    {
        return interstitialLoaded;
    }

    public static void ShowInterstitial()
    {
        interstitialLoaded = false;
        Console.WriteLine("AppLovin: interstitial shown");
        Notify("DISPLAYEDINTER");
        Notify("HIDDENINTER");
    }

    public static void LoadRewardedInterstitial()
    {
        rewardedLoaded = true;
        Notify("LOADEDREWARDED");
    }

    public static bool IsIncentInterstitialReady()
    {
        return rewardedLoaded;
    }

    /// <summary>The player watches the whole video, so the reward is approved.</summary>
    public static void ShowRewardedInterstitial()
    {
        rewardedLoaded = false;
        Console.WriteLine("AppLovin: rewarded video shown");
        Notify("DISPLAYEDREWARDED");
        Notify("REWARDAPPROVEDINFO");
        Notify("HIDDENREWARDED");
    }

    private static void Notify(string message)
    {
        if (listener != null)
        {
            NativeMessages.Send(listener, Callback, message);
        }
    }
}
