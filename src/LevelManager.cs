using UnityEngine;

/// <summary>
/// The selection lives in static fields for this session and is also saved to PlayerPrefs for the
/// next launch.
/// </summary>
public sealed class LevelManager
{
    private const string SELECTED_LEVEL_KEY = "current_level";
    private static int currentLevelIndex = 0;
    private static bool levelWasSelected = false;

    private LevelManager()
    {

    }

    public static bool IsLevelWasSelected()
    {
        return levelWasSelected;
    }

    /// <summary>
    /// Select current level
    /// </summary>
    /// <param name="key">Level key</param>
    /// <returns>Return the key of the selected level</returns>
    public static string SelectLevel(LevelKey key)
    {
        // Only checks that levels exist, not that the key's value is in range; a value past the
        // last index throws in the indexer below.
        if (MelvoVel.Foundation.AppConfig.GetLevels().Count > 0)
        {
            // The enum value is used directly as the list index, so LevelKey order must match the
            // configured level order.
            currentLevelIndex = (int)key;
            levelWasSelected = true;
            // Saved before the lookup below, so an out-of-range key is stored even though the call
            // throws.
            PlayerPrefs.SetInt(SELECTED_LEVEL_KEY, (int)key);
            return MelvoVel.Foundation.AppConfig.GetLevels()[currentLevelIndex].GetKey();
        }
        Debug.LogError("LevelManager : Level not found!");
        return null;
    }

    /// <summary>
    /// Returns the current selected level index
    /// </summary>
    public static int GetSelectedLevelIndex()
    {
        if (IsLevelWasSelected())
        {
            return currentLevelIndex;
        }
        Debug.LogError("LevelManager : Level not selected!");
        // Returns 0 after logging, so callers cannot tell "not selected" apart from the first
        // level.
        return 0;
    }

    /// <summary>
    /// Return the last selected level index of previous game session
    /// </summary>
    /// <returns></returns>
    public static int GetLastSelectedLevelIndex()
    {
        // Returns 0 when no level was ever saved.
        return PlayerPrefs.GetInt(SELECTED_LEVEL_KEY);
    }

    /// <summary>
    /// Returns the current selected level
    /// </summary>
    /// <returns></returns>
    public static Level GetSelectedLevel()
    {
        if (IsLevelWasSelected())
        {
            return MelvoVel.Foundation.AppConfig.GetLevels()[currentLevelIndex];
        }
        Debug.LogError("LevelManager : Level not selected!");
        return null;
    }

    /// <summary>
    /// Returns the selected level key
    /// </summary>
    /// <returns>return current selected level key.</returns>
    public static string GetSelectedLevelKey()
    {
        if (IsLevelWasSelected())
        {
            return MelvoVel.Foundation.AppConfig.GetLevels()[currentLevelIndex].GetKey();
        }
        Debug.LogError("LevelManager : Level not selected!");
        return null;
    }

    /// <summary>
    /// Returns all levels
    /// </summary>
    public static System.Collections.Generic.List<Level> GetLevels()
    {
        return MelvoVel.Foundation.AppConfig.GetLevels();
    }
}

[System.Serializable]
public class Level
{
    [UnityEngine.SerializeField]
    private string key;
    public bool expanded;

    public string GetKey()
    {
        return key;
    }

    public void SetKey(string key)
    {
        this.key = key;
    }
}
