/*
 * Each Report* helper builds a "Name value" string and passes it to Report, which adds the
 * "Analytics: " prefix. For example, ReportScore(12) logs "Analytics: Score 12".
 */
using UnityEngine;

/// <summary>
/// Reports game events; this build writes each one to the log.
/// </summary>
public static class AnalyticsService
{
    public static void Report(string eventName)
    {
        Debug.Log("Analytics: " + eventName);
    }

    public static void ReportScore(int score)
    {
        Report("Score " + score);
    }

    public static void ReportCharacterPurchase(string itemId)
    {
        Report("Character_Purchased " + itemId);
    }

    public static void ReportPlayWithCharacter(string characterName)
    {
        Report("Play_With_Character " + characterName);
    }

    public static void ReportFortuneWheelWon(int amount)
    {
        Report("Fortune_Wheel_Won " + amount);
    }
}
