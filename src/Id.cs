using System;
using UnityEngine;
using static UnityEngine.Mathf;

/// <summary>
/// Per-platform id pair set in the inspector. AppLovinAd passes GetPlatformBasedId to SetSdkKey.
/// </summary>
[Serializable]
public class Id
{
    [SerializeField]
    string androidId;
    [SerializeField]
    string iOSId;

    public void SetAndroidId(string id)
    {
        androidId = id;
    }

    public string GetAndroidId()
    {
        return androidId;
    }

    public void SetiOSId(string id)
    {
        iOSId = id;
    }

    public string GetiOSId()
    {
        return iOSId;
    }

    /// <summary>
    /// Returns androidId regardless of the platform running.
    /// </summary>
    public string GetPlatformBasedId()
    {
        return androidId;
    }
}
