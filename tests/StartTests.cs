using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;

/// <summary>What each `show` of a host transcript printed, in order.</summary>
static class Transcript
{
    public static string[] Shows(string output)
    {
        return output.Replace("\r", "").Split("\n> ").Where(b => b == "show" || b.StartsWith("show\n")).Select(b => b.Substring(4).TrimStart('\n')).ToArray();
    }

    public static JsonElement Prefs(string dataDir)
    {
        return JsonDocument.Parse(File.ReadAllText(Path.Combine(dataDir, "playerprefs.json"))).RootElement;
    }
}

public class StartTests
{
    [Fact]
    public void BootsToTheMenuKeepsItsDataAndQuitsThroughTheDialog()
    {
        // A preset balance of the market-bought remove-ads does not pass the purchase check: banner and video gift stay.
        string dir = HostRun.NewDataDir("{\"soomla_balance_com.ralvetro.jetfly.removead2\": 1}");
        string first = HostRun.Run("wait 2\nshow\nquit\n", dir);
        string menu = Transcript.Shows(first)[0];
        Assert.Contains("AdMob: banner shown", first);
        Assert.Contains("Audio: MenuMusic plays", first);
        Assert.StartsWith("view: Menu\n", menu);
        foreach (string line in new[] { "BestScore: Best / 0", "LastScore: Score / 0", "Balance: 0", "tap_to_play: Tap to play", "settings: Settings", "free: Free" })
        {
            Assert.Contains(line, menu);
        }

        // Same data: char1 stays a single copy, back asks before quitting.
        string second = HostRun.Run("wait 2\nback\nshow\nclick NegativeButton\nshow\nback\nclick PositiveButton\nshow\n", dir);
        Assert.Equal(1, Transcript.Prefs(dir).GetProperty("soomla_balance_char1").GetInt32());
        string[] shows = Transcript.Shows(second);
        foreach (string line in new[] { "ModalTitle: Exit", "ModalBody: Do you want to quit the game?", "PositiveText: Yes", "NegativeText: No" })
        {
            Assert.Contains(line, shows[0]);
        }
        Assert.DoesNotContain("ModalTitle", shows[1]);
        Assert.Equal(2, shows.Length);
        Assert.DoesNotContain("Exception", first + second);
    }
}
