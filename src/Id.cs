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
    /// Returns the id of the platform running: iOSId on iOS, androidId otherwise.
    /// </summary>
    public string GetPlatformBasedId()
    {
#if UNITY_IOS
        return iOSId;
#else
        return androidId;
#endif
    }
}
