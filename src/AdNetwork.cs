using UnityEngine;

/// <summary>
/// Ad network.
/// </summary>
public abstract class AdNetwork : MonoBehaviour
{
    /// <summary>
    /// Initialize sdk.
    /// </summary>
    public abstract void InitializeSdk();

    /// <summary>
    /// Register events.
    /// </summary>
    public abstract void RegisterEvents();

    /// <summary>
    /// Deregister events.
    /// </summary>
    public abstract void DeregisterEvents();

    public abstract AdNetworkName NetworkName { get; }
}
