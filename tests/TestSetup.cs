using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

/// <summary>
/// Tests that call the game's code in this process get their own PlayerPrefs folder, and those that touch
/// the game's statics run one at a time in the "Game statics" collection.
/// </summary>
static class TestSetup
{
    [ModuleInitializer]
    internal static void Init()
    {
        System.Environment.SetEnvironmentVariable("GAME_DATA_DIR", HostRun.NewDataDir());
        System.Environment.SetEnvironmentVariable("GAME_SEED", "1");
    }
}

[CollectionDefinition("Game statics", DisableParallelization = true)]
public class GameStaticsCollection
{
}
