/*
 * Holds three inspector-set arrays of AdNetworkName, one each for banner, interstitial and
 * rewarded video, and answers lookups over them. GetNetworksByAdType picks the array for a type.
 * IsNetworkAvailable and CheckNetworkAvailability scan arrays with ==. GetAllNetworks builds a
 * combined list and keeps it in the instance field.
 */
using System;
using UnityEngine;
using static UnityEngine.Mathf;

[Serializable]
public class AdPriority
{
    /// <summary>
    /// Returns the serialized array itself rather than a copy, so writes by a caller change this
    /// priority. Any AdType other than the three cases gives null.
    /// </summary>
    public AdNetworkName[] GetNetworksByAdType(AdType type)
    {
        switch (type)
        {
            case AdType.Banner:
                return banner;

            case AdType.Interstitial:
                return interstitial;

            case AdType.RewardVideo:
                return rewardVideo;
        }
        return null;
    }

    public System.Collections.Generic.List<AdNetworkName> GetAllNetworks()
    {
        // The list is filled only while it is empty, so later changes to the arrays are not picked
        // up. It concatenates banner, interstitial and then rewardVideo and keeps duplicates: [A],
        // [A,B] and [B] give A, A, B, B. If all three arrays are empty, the fill runs again on the
        // next call. The returned list is the cached field.
        if (_allNetworkNames == null || (_allNetworkNames != null && _allNetworkNames.Count <= 0))
        {
            _allNetworkNames.AddRange(banner);
            _allNetworkNames.AddRange(interstitial);
            _allNetworkNames.AddRange(rewardVideo);
        }
        return _allNetworkNames;
    }

    /// <summary>
    /// Each out flag starts false and turns true at the first match in its own array. The three
    /// scans are independent, so one name can set several flags.
    /// </summary>
    public void CheckNetworkAvailability(out bool isBannerNetworkAvailable, out bool isInterstitialNetworkAvailable,
                                           out bool isRewardNetworkAvailable, AdNetworkName networkName)
    {
        isBannerNetworkAvailable = false;
        isInterstitialNetworkAvailable = false;
        isRewardNetworkAvailable = false;

        for (int i = 0; i < banner.Length; i++)
        {
            if (banner[i] == networkName)
            {
                isBannerNetworkAvailable = true;
                break;
            }
        }

        for (int i = 0; i < interstitial.Length; i++)
        {
            if (interstitial[i] == networkName)
            {
                isInterstitialNetworkAvailable = true;
                break;
            }
        }

        for (int i = 0; i < rewardVideo.Length; i++)
        {
            if (rewardVideo[i] == networkName)
            {
                isRewardNetworkAvailable = true;
                break;
            }
        }
    }

    /// <summary>
    /// Does the same scan as CheckNetworkAvailability, but for one type only, and returns at the
    /// first match.
    /// </summary>
    public bool IsNetworkAvailable(AdType type, AdNetworkName name)
    {
        var adNetworkNames = GetNetworksByAdType(type);
        for (int i = 0; i < adNetworkNames.Length; i++)
        {
            if (adNetworkNames[i] == name)
            {
                return true;
            }
        }
        return false;
    }

    #region Variables

    [SerializeField]
    AdNetworkName[] banner;
    [SerializeField]
    AdNetworkName[] interstitial;
    [SerializeField]
    AdNetworkName[] rewardVideo;

    System.Collections.Generic.List<AdNetworkName> _allNetworkNames = new System.Collections.Generic.List<AdNetworkName>();

    #endregion Variables
}
