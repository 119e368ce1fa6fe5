using System;

/// <summary>
/// This is a sample code for integer range
/// </summary>
[Serializable]
public class Range
{
    /// <summary>
    /// Set minimum value
    /// </summary>
    public int min;

    /// <summary>
    /// Set maximum value
    /// </summary>
    public int max;

    /// <summary>
    /// Check if the value is in range
    /// </summary>
    /// <param name="value">The value to be checked</param>
    public virtual bool IsInRange(int value)
    {
        // Both bounds are inclusive. If min is greater than max, no value is in range.
        return value <= max && value >= min;
    }
}
