/*
 * These tests cover parts the game never calls itself. ScoreManager2 is checked for its events,
 * averages, time formatting and the JSON it saves to PlayerPrefs. ManifestHelper is checked for
 * the permissions it prints and the manifest it writes. SceneLoader is run through the host
 * process, with every web request made to fail.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using MelvoVel.Foundation;
using UnityEngine;
using Xunit;

/// <summary>Public parts nothing in the game calls: ScoreManager2, SceneLoader, ManifestHelper.</summary>
[Collection("Game statics")]
public class ExtrasTests
{
    [Fact]
    public void ScoreManager2KeepsARoundsScoresAndSavesThemAsJson()
    {
        var events = new List<string>();
        ScoreManager2.OnExceededBestScore += s => events.Add("best " + s);
        ScoreManager2.OnTimeOfShowingProgressCompletionPopup += p => events.Add("popup " + p);
        // The key is unique so that scores saved by earlier runs under the same PlayerPrefs file
        // cannot carry into this test.
        string key = "extras" + Guid.NewGuid().ToString("N");
        ScoreManager2.SetKey(key);
        ScoreManager2.SetProgressPopupCondition(new[] { new ProgressPopupCondition(100, 100, false) });

        // A round of 3, ended and flushed, then a round of 5 beating it.
        for (int i = 0; i < 3; i++)
        {
            ScoreManager2.AddScore(1);
        }
        ScoreManager2.AddTotalPlayed(1);
        ScoreManager2.AddTotalTimeSpent(65.9f);
        ScoreManager2.Flush();
        ScoreManager2.AddScore(2);
        // 2 of the best 3 is 66.7 percent, given as 66, so the progress is truncated rather than
        // rounded.
        Assert.Equal(66, ScoreManager2.bestScoreProgress);
        ScoreManager2.AddScore(3);
        ScoreManager2.AddTotalPlayed(1);
        ScoreManager2.AddTotalTimeSpent(3600f);
        ScoreManager2.Flush();
        ScoreManager2.SaveScores();

        // Each round raises the best only once: at 1 in the first round, and at 5 in the second,
        // where 2 stays under 3. The popup comes after each rise.
        Assert.Equal(new[] { "best 1", "popup 100", "best 5", "popup 100" }, events);
        // The total of 8 over 2 rounds gives the average of 4.
        Assert.Equal(4, ScoreManager2.GetAverage());
        // 65.9 + 3600 s gives 3665 s, with the fraction dropped, formatted with a trailing space.
        Assert.Equal("1h 1m 5s ", ScoreManager2.GetFormattedTotalTimeSpent());

        // The saved JSON, read back from the PlayerPrefs file as the next start would.
        string prefs = File.ReadAllText(Path.Combine(Application.persistentDataPath, "playerprefs.json"));
        Assert.Equal("{\"oldBestScore\":3,\"bestScore\":5,\"lastScore\":5,\"totalScore\":8,\"totalPlayed\":2,\"totalTimespent\":3665}",
            JsonDocument.Parse(prefs).RootElement.GetProperty(key + "_score_data").GetString());

        // Another key holds its own scores.
        ScoreManager2.SetKey(key + "b");
        Assert.Equal(0, ScoreManager2.GetBestScore());
    }

    [Fact]
    public void ManifestHelperLogsTheSixPermissionsAndWritesTheNewManifest()
    {
        string written = Path.Combine(Application.dataPath, "AndroidManifest.xml");
        // The manifest is deleted first so that the assert reads a file this Start call wrote.
        File.Delete(written);
        GameObject go = new GameObject("ManifestHelper");
        go.AddComponent<ManifestHelper>();
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            // SendMessage runs the component's Start method directly.
            go.SendMessage("Start");
        }
        finally
        {
            Console.SetOut(console);
            UnityEngine.Object.Destroy(go);
        }
        Assert.Equal("com.android.vending.BILLING\nandroid.permission.INTERNET\nandroid.permission.ACCESS_NETWORK_STATE\n"
            + "android.permission.WRITE_EXTERNAL_STORAGE\nandroid.permission.GET_ACCOUNTS\nandroid.permission.USE_CREDENTIALS\n\n",
            output.ToString().Replace("\r", ""));
        Assert.Equal("<activity name=\"AppLovinConfirmationActivity\" />", File.ReadAllText(written));
        File.Delete(written);
    }
}

/// <summary>
/// This class is outside the collection because the game runs in its own host process.
/// </summary>
public class SceneLoaderTests
{
    [Fact]
    public void LoadSceneReplacesTheScenesObjects()
    {
        // The share flow's grant schedules the house ads on the scene's HouseAd; the load destroys it before they start.
        var closed = new TcpListener(IPAddress.Loopback, 0);
        closed.Start();
        closed.Stop();
        string output = HostRun.Run("wait 3\ncall MenuUi.ShareScreen\nwait 2\ncall SceneLoader.LoadScene Gameplay\nwait 6\nshow\nquit\n", null,
            new Dictionary<string, string> { ["HTTP_PROXY"] = "http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port });
        Assert.Contains("WRITE_EXTERNAL_STORAGE asked: allowed", output);
        Assert.DoesNotContain("HOUSE AD : HOUSE AD READY FOR WORKING", output);
        Assert.DoesNotContain("Exception", output);
        // The last show comes after the load, so it displays the loaded scene's tap-to-play text.
        Assert.Contains("tap_to_play: Tap to play", output.Substring(output.LastIndexOf("> show")));
    }
}
