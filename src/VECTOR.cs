using UnityEngine;

/// <summary>
/// Shared vector values, so they are not built again on each use.
/// </summary>
public static class VECTOR
{
    public static readonly Vector2 V2_0 = new Vector2(0f, 0f);
    public static readonly Vector2 V2_1 = new Vector2(1f, 1f);
    public static readonly Vector3 V3_0 = new Vector3(0f, 0f, 0f);
}
