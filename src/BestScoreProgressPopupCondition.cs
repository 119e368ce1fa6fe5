using System;

/// <summary>
/// A best-score progress range in percent (min and max inclusive) whose popup shows once until
/// the flag is cleared; used marks it as shown.
/// </summary>
[Serializable]
public class BestScoreProgressPopupCondition : Condition
{
    public bool IsConditionMeetWithValue(int value)
    {
        return IsInRange(value);
    }

    public bool WasPoppedUp()
    {
        return used;
    }

    public void SetPoppedUp(bool value)
    {
        used = value;
    }
}
