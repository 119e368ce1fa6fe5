/*
 * Game services are checked in three ways. Host runs check the Play Games lines printed at boot
 * sign-in, after a seeded round, and when the leaderboard and achievement screens are opened,
 * including a refused sign-in and what is saved for the next boot. Direct calls check
 * GameCenterManager's lookups by level key. They also check its sign-in and UI calls, which must
 * leave busy false.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using MelvoVel.Foundation;
using UnityEngine;
using Xunit;

/// <summary>Leaderboards and achievements: sign-in at boot, a round's reports, the services' UIs from the menu.</summary>
public class GameServicesTests
{
    [Fact]
    public void BootSignsInAndARoundReportsItsMilestoneAndScore()
    {
        // Seed 2: these waits and holds land on ten platforms, the first achievement's milestone.
        string round = "";
        foreach (var (pause, hold) in new[] { (0.2, 0.3), (0.2, 0.4), (0.8, 0.45), (0.2, 0.6), (0.2, 0.45), (0.2, 0.45), (0.2, 0.6), (0.2, 0.8), (0.2, 0.8), (0.2, 0.2) })
        {
            // Each pair becomes a pause and then a press held for that many seconds.
            round += $"wait {pause}\nhold\nwait {hold}\nrelease\n";
        }
        string dir = HostRun.NewDataDir("{\"whats_new\":3,\"tutorial_count\":1}");
        string script = "wait 3\ncall MenuUi.Play 0\nwait 3\n" + round + "wait 6\n"
            + "call MenuUi.ShowLeaderboardUi\nwait 2\ncall MenuUi.ShowAchievementUi\nwait 2\nquit\n";
        // This overrides the seed of 1 that HostRun sets by default.
        var seed = new Dictionary<string, string> { ["GAME_SEED"] = "2" };
        string output = HostRun.Run(script, dir, seed);
        // The text before the first "> wait 3" is boot output, so the sign-in happens before any
        // command runs.
        Assert.Contains("Play Games: signed in", output.Substring(0, output.IndexOf("> wait 3")));
        Assert.Contains("Play Games: achievement score_10 at 100%", output);
        Assert.Contains("Play Games: score 10 reported to best_score", output);
        // The carriage returns are removed so the multi-line listing matches on any platform.
        Assert.Contains("Play Games: leaderboards:\n  best_score: 10\n", output.Replace("\r", ""));
        Assert.Contains("Play Games: achievements:\n  score_10: 100%", output.Replace("\r", ""));

        // The same round on the same data: the completed achievement is not reported again, the score is.
        string again = HostRun.Run(script, dir, seed);
        Assert.DoesNotContain("Play Games: achievement ", again);
        Assert.Contains("Play Games: score 10 reported to best_score", again);
    }

    [Fact]
    public void RefusedSignInShowsTheNetworkDialogAndNextBootWaitsForThePlayer()
    {
        string dir = HostRun.NewDataDir();
        // GAME_SERVICES_REFUSE makes every sign-in in this run fail.
        string refused = HostRun.Run("wait 3\ncall MenuUi.ShowLeaderboardUi\nwait 2\nshow\nclick PositiveButton\nwait 1\n"
            + "call MenuUi.ShowAchievementUi\nwait 2\nquit\n", dir, new Dictionary<string, string> { ["GAME_SERVICES_REFUSE"] = "1" });
        Assert.Equal(3, Regex.Matches(refused, "Play Games: sign-in refused").Count);
        Assert.Contains("ModalBody: There was a problem connecting to the network.", refused);
        Assert.DoesNotContain("Play Games: achievements", refused);

        // The saved failure stops the boot sign-in; the menu's button signs in.
        string next = HostRun.Run("wait 3\ncall MenuUi.ShowAchievementUi\nwait 2\nquit\n", dir);
        int call = next.IndexOf("> call MenuUi.ShowAchievementUi");
        Assert.DoesNotContain("Play Games: signed in", next.Substring(0, call));
        Assert.Contains("Play Games: signed in", next.Substring(call));
        Assert.Contains("Play Games: achievements: none reported", next);
    }
}

[Collection("Game statics")]
public class GameCenterLookupTests
{
    [Fact]
    public void LookupsByLevelKeyFindTheLevelsLeaderboardAndTheOpenAchievementOfAScore()
    {
        Assert.Equal("best_score", GameCenterManager.GetLeaderboardIdByLevelKey(LevelKey.Level1));
        // A LevelKey value with no entry gives null.
        Assert.Null(GameCenterManager.GetLeaderboardIdByLevelKey((LevelKey)1));

        // A score of 24 matches no achievement.
        Assert.Null(GameCenterManager.GetAchievementIdByLevelKey(LevelKey.Level1, 24));
        Assert.Null(GameCenterManager.GetAchievementIdByLevelKey((LevelKey)1, 10));
        // With the score_10 flag saved as 1 the achievement counts as done and is not returned.
        // The finally block clears the flag again.
        PlayerPrefs.SetInt("score_10", 1);
        try
        {
            Assert.Null(GameCenterManager.GetAchievementIdByLevelKey(LevelKey.Level1, 10));
        }
        finally
        {
            PlayerPrefs.SetInt("score_10", 0);
        }
        Assert.Equal("score_10", GameCenterManager.GetAchievementIdByLevelKey(LevelKey.Level1, 10));

        // An entry is found by its key, whatever the number of entries.
        AppConfig.GetGameCenterInfo()[0].SetLevelKey((LevelKey)1);
        try
        {
            Assert.Equal("best_score", GameCenterManager.GetLeaderboardIdByLevelKey((LevelKey)1));
        }
        finally
        {
            AppConfig.GetGameCenterInfo()[0].SetLevelKey(LevelKey.Level1);
        }
    }

    [Fact]
    public void SignInAndTheUisWhileSignedInAnswerAndEndBusy()
    {
        GooglePlayGames.PlayGamesPlatform.Activate();
        bool busy = false, answer = false;
        Action<bool> onBusy = b => busy = b;
        GameCenterManager.OnBusy += onBusy;
        try
        {
            GameCenterManager.Authenticate();
            GameCenterManager.Authenticate(success => answer = success);
            // The second call, made while already signed in, answers true and leaves busy false.
            Assert.Equal((true, false), (answer, busy));
            GameCenterManager.ShowLeaderboardUi();
            Assert.False(busy);
            GameCenterManager.ShowAchievementsUi();
            Assert.False(busy);
        }
        finally
        {
            GameCenterManager.OnBusy -= onBusy;
            // Signing out in finally stops the signed-in state from leaking into other tests in
            // the collection.
            GameCenterManager.Signout();
        }
    }
}
