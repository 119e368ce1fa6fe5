/*
 * A Range that matches a value within inclusive min..max only while used is false; Reset clears
 * the flag.
 */
using System;
using static UnityEngine.Mathf;

[Serializable]
public class Condition : Range
{
    public bool used;

    public virtual Condition IsMeetFor(int value)
    {
        if (value >= min && value <= max && !used)
            return this;
        else
            return null;
    }

    public virtual void Reset()
    {
        used = false;
    }
}
