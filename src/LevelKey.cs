/// <summary>
/// Index into AppConfig.GetLevels() and saved under "current_level", so the first member is the
/// first level.
/// </summary>
public enum LevelKey
{
    Level1
}
