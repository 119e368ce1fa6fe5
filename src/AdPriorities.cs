/*
 * Exposes the network lists of the inspector-assigned android AdPriority: the networks for one ad
 * type, all networks together, and whether a given network appears at all. Every query reads the
 * android field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static UnityEngine.Mathf;

public sealed class AdPriorities : MonoBehaviour
{
    [SerializeField]
    AdPriority android;
    [SerializeField]
    AdPriority ios;

    static List<AdNetworkName> _allNetworkNames = new List<AdNetworkName>();
    static bool _init = false;

    public AdNetworkName[] GetNetworkNamesByAdType(AdType type)
    {
        return android.GetNetworksByAdType(type);
    }

    public AdPriority GetAdPriority()
    {
        return android;
    }

    public List<AdNetworkName> GetAllAdNetworkNames()
    {
        return android.GetAllNetworks();
    }

    /// <summary>
    /// This scans the combined list with Equals. A network listed under several ad types returns
    /// true at its first match.
    /// </summary>
    public bool IsNetworkNameAvailable(AdNetworkName adNetworkName)
    {
        var list = GetAllAdNetworkNames();

        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].Equals(adNetworkName))
                return true;
        }
        return false;
    }
}
