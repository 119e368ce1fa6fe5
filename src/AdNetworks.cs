using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AdNetworks : MonoBehaviour
{
    [SerializeField]
    private List<AdNetwork> adNetworks = new List<AdNetwork>();

    private AdPriorities adPriorities;
    private bool adRemoved;
    private bool isRemovedDuplicate;

    /// <summary>
    /// Returns whether if any AdNetwork can show an reward video ad. 
    /// </summary>
    public bool IsAvailableRewardVideo
    {
        get
        {
            // The priority order decides which network is asked first. The first available network
            // wins.
            AdNetworkName[] networks = adPriorities.GetNetworkNamesByAdType(AdType.RewardVideo);

            // list exist and has at least one network
            if (networks.Length > 0)
            {
                for (int i = 0; i < networks.Length; i++)
                {
                    AdNetwork adsNetwork = GetAdNetworkByName(networks[i]);

                    if (adsNetwork != null && adsNetwork is IRewardVideoAd && ((IRewardVideoAd)adsNetwork).IsAvailableRewardVideo)
                    {
                        return true;
                    }
                }
                // reward video isn't available
                return false;
            }
            // there is no prioritized network for rewardvideo
            return false; 
        }
    }


    /// <summary>
    /// Returns whether if any AdNetwork can show an interstitial ad. 
    /// </summary>
    public bool IsAvailableInterstitial
    {
        get
        {
            AdNetworkName[] networks = adPriorities.GetNetworkNamesByAdType(AdType.Interstitial);

            // list exist and has atleast one network
            if (networks.Length > 0)
            {
                for (int i = 0; i < networks.Length; i++)
                {
                    AdNetwork adsNetwork = GetAdNetworkByName(networks[i]);

                    if (adsNetwork != null && adsNetwork is IInterstitialAd && ((IInterstitialAd)adsNetwork).IsAvailableInterstitial)
                    {
                        return true;
                    }
                }
                // interstitial isn't available
                return false;
            }
            // there is no prioritized network for interstitial
            return false; 
        }
    }

    /// <summary>
    /// Find AdNetwork by name.
    /// </summary>
    /// <returns>The ad network by name.</returns>
    /// <param name="name">AdNetwork name.</param>
    private AdNetwork GetAdNetworkByName(AdNetworkName name)
    {
        // This deduplicates lazily on the first lookup, so the list is distinct before any name
        // search.
        RemoveDuplicateNetworks();

        for (int i = 0; i < adNetworks.Count; i++)
        {
            // With two networks of the same name, the first in the list always wins.
            if (adNetworks[i].NetworkName.Equals(name))
            {
                return adNetworks[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Initialize the specified ad priorities and ad removed.
    /// </summary>
    /// <param name="adPriorities">Ad priorities.</param>
    /// <param name="adRemoved">If set to <c>true</c> ad removed.</param>
    public void Initialize(AdPriorities adPriorities, bool adRemoved)
    {
        // Deduplication must happen first, or a network listed twice would be initialised and
        // registered twice.
        RemoveDuplicateNetworks();

        this.adPriorities = adPriorities;
        this.adRemoved = adRemoved;

        for (int i = 0; i < adNetworks.Count; i++)
        {
            bool bannerAvailable = false;
            bool interstitialAvailable = false;
            bool rewardAvailable = false;

            // Availability comes from the priority configuration, not from the network. A network
            // not listed for any type is skipped.
            adPriorities.GetAdPriority().CheckNetworkAvailability(out bannerAvailable, out interstitialAvailable, out rewardAvailable, adNetworks[i].NetworkName);

            bool canUseThisNetwork = bannerAvailable || interstitialAvailable || rewardAvailable;

            if (canUseThisNetwork)
            {
                adNetworks[i].InitializeSdk();

                // With ads removed, banner and interstitial are not loaded, but reward video still
                // is.
                if (!adRemoved)
                {
                    if (adNetworks[i] is IBannerAd && bannerAvailable)
                        ((IBannerAd)adNetworks[i]).InitializeBanner();

                    if (adNetworks[i] is IInterstitialAd && interstitialAvailable)
                        ((IInterstitialAd)adNetworks[i]).FetchInterstitial();
                }

                if (adNetworks[i] is IRewardVideoAd && rewardAvailable)
                    ((IRewardVideoAd)adNetworks[i]).InitializeRewardVideo();

                // This runs after the fetches so the ad objects exist when handlers attach.
                adNetworks[i].RegisterEvents();
            }
        }
    }

    /// <summary>
    /// Shows the ads.
    /// </summary>
    /// <returns><c>true</c>, if ads was shown, <c>false</c> otherwise.</returns>
    /// <param name="type">Type.</param>
    public bool ShowAds(AdType type)
    {
        AdNetworkName[] networks = adPriorities.GetNetworkNamesByAdType(type);
        
        if (networks.Length > 0)
        {
            for (int i = 0; i < networks.Length; i++)
            {
                // A null network, meaning the name is not in the list, simply fails the type check
                // in Show and the loop moves on.
                AdNetwork adsNetwork = GetAdNetworkByName(networks[i]);

                // This stops at the first network that reports a successful show. Failures fall
                // through to the next priority.
                if (Show(type, adsNetwork))
                    return true;
            }
        } 

        return false;
    }

    /// <summary>
    /// Show ads by type.
    /// </summary>
    /// <param name="type">Type.</param>
    /// <param name="adsNetwork">Netwwork.</param>
    private bool Show(AdType type, AdNetwork adsNetwork)
    {
        switch (type)
        {
            case AdType.Banner:
                if (adsNetwork is IBannerAd)
                    return ((IBannerAd)adsNetwork).ShowBanner();
                break;

            case AdType.Interstitial:
                if (adsNetwork is IInterstitialAd)
                    return ((IInterstitialAd)adsNetwork).ShowInterstitial();
                break;

            case AdType.RewardVideo:
                if (adsNetwork is IRewardVideoAd)
                    return ((IRewardVideoAd)adsNetwork).ShowRewardVideo();
                break;

            default:
                return false;
        }

        return false;
    }

    /// <summary>
    /// Hide all banner ads.
    /// </summary>
    public void HideBannerAd()
    {
        // Hiding goes to every banner-capable network, not just the one that showed.
        for (int i = 0; i < adNetworks.Count; i++)
            if (adNetworks[i] is IBannerAd)
                ((IBannerAd)adNetworks[i]).HideBanner();
    }

    public List<AdNetwork> RemoveDuplicateNetworks()
    {
        if (!isRemovedDuplicate)
        {
            isRemovedDuplicate = true;
            // Distinct removes only repeated references to the same component, compared by
            // reference. It runs once per instance.
            adNetworks = adNetworks.Distinct().ToList();
        }

        return adNetworks;
    }
        
    /// <summary>
    /// Deregister events.
    /// </summary>
    public void DeregisterEvents()
    {
        for (int i = 0; i < adNetworks.Count; i++)
        {
            adNetworks[i].DeregisterEvents();
        }
    }
}
