/*
 * Drives the menu's gift, stats, sound and share features through HostRun scripts, then checks the
 * printed output and the saved playerprefs.json. A data directory from NewDataDir is reused across
 * runs, so each later run starts from what the earlier one granted or saved. The rule tests call
 * GiftButton and LocaleManager directly instead. They set PlayerPrefs before each
 * ShowFreeGiftButton call, because that call decides which offer to show from those prefs.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using MelvoVel.Foundation;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Menu extras through the host: free gifts, stats, sound and share.</summary>
public class MenuExtrasTests
{
    /// <summary>
    /// Local-time ticks from hoursAgo hours before now, as a string, the form the
    /// periodic_free_gift pref is written in (the rule tests below write it the same way).
    /// </summary>
    static string Ticks(double hoursAgo)
    {
        return DateTime.Now.AddHours(-hoursAgo).Ticks.ToString();
    }

    [Fact]
    public void EachGiftAddsItsAmountOnceAndIsNotOfferedAgain()
    {
        // The score data is a JSON string nested inside the prefs JSON, hence the escaped quotes;
        // the periodic gift was last given 7 hours ago.
        string dir = HostRun.NewDataDir("{\"whats_new\":3,\"periodic_free_gift\":\"" + Ticks(7)
            + "\",\"level1_score_data\":\"{\\\"totalPlayed\\\":3}\"}");
        string once = HostRun.Run("wait 3\ncall MenuUi.GiveOneTimeGift\nwait 2\ncall MenuUi.GiveOneTimeGift\nwait 2\nshow\nquit\n", dir);
        // Two calls give one grant: the balance reads 80, not twice the gift.
        Assert.Contains("Balance: 80", once);

        // Next start: the periodic gift (its hours passed), then the random character for 25.
        string periodic = HostRun.Run("wait 3\nclick OneTimeGiftButton\ncall MenuUi.GivePeriodicCoinGift\n"
            + "call MenuUi.GivePeriodicCoinGift\nwait 1\nshow\ncall MenuUi.GiveRandomChar\nwait 1\nshow\nquit\n", dir);
        // The one-time gift given in the previous run is not offered again on a new start.
        Assert.Contains("no active clickable object OneTimeGiftButton", periodic);
        Assert.Contains("Balance: 105", periodic);
        // Searching only after 105 proves the order: the periodic gift adds 25 (80 to 105) once
        // despite two calls, then the character costs 25 (105 to 80).
        Assert.Contains("Balance: 80", periodic.Substring(periodic.IndexOf("Balance: 105")));
        // The random character is saved as char2 or char3.
        Assert.Matches("\"type_0_last_item\": \"char[23]\"", File.ReadAllText(Path.Combine(dir, "playerprefs.json")));

        // Then the video gift, with the periodic one not due again.
        string video = HostRun.Run("wait 3\nclick PeriodicGiftButton\ncall MenuUi.GiveVideoCoinGift\nwait 3\n"
            + "call MenuUi.GiveVideoCoinGift\nwait 3\nshow\nquit\n", dir);
        Assert.Contains("no active clickable object PeriodicGiftButton", video);
        // Two calls, one video: the balance goes from 80 to 105, a single grant of 25.
        Assert.Single(Regex.Matches(video, "rewarded video shown"));
        Assert.Contains("Balance: 105", video);
    }

    [Fact]
    public void StatsAfterTwoRoundsShowTotalsAndAverage()
    {
        // One round: start level 0, hold 0.4 s for a jump, then wait 6 s for the round to end.
        string round = "call MenuUi.Play 0\nwait 3\nhold\nwait 0.4\nrelease\nwait 6\n";
        // Seeded stats: best 4, one game, total 4, 3720 s spent (1h 2m 0s).
        string output = HostRun.Run("wait 2\n" + round + round + "click StatsButton\nwait 2.5\nshow\nquit\n",
            HostRun.NewDataDir("{\"whats_new\":3,\"tutorial_count\":1,\"level1_score_data\":"
                + "\"{\\\"bestScore\\\":4,\\\"totalPlayed\\\":1,\\\"totalScore\\\":4,\\\"totalTimespent\\\":3720}\"}"));
        int[] scores = Regex.Matches(output, "Analytics: Score (\\d+)").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
        Assert.Equal(2, scores.Length);
        // Two new rounds on top of the seeded one: played 1 + 2 = 3, total 4 plus both scores.
        int total = 4 + scores.Sum();
        Assert.Contains("Best score / " + Math.Max(4, scores.Max()), output);
        Assert.Contains("Games played / 3", output);
        Assert.Contains("Total score / " + total, output);
        // Integer division: a total of 10 shows as an average of 3.
        Assert.Contains("Average / " + total / 3, output);
        // The two short rounds add only seconds to 3720, so hours and minutes stay 1h 2m.
        Assert.Matches("Time spent / 1h 2m \\d+s \\r?\\n", output);
    }

    [Fact]
    public void MuteIsKeptAcrossStartsAndMutedSoundsDoNotPlay()
    {
        string dir = HostRun.NewDataDir("{\"whats_new\":3}");
        string first = HostRun.Run("wait 3\ncall MenuUi.ToggleSound\nquit\n", dir);
        Assert.Contains("Audio: MenuMusic stops", first);

        // Muted: no music at the start, the rate button's sound is silent but its callback runs.
        string second = HostRun.Run("wait 3\ncall MenuUi.Rate\nwait 1\ncall MenuUi.ToggleSound\nwait 1\nquit\n", dir);
        // Cut at the host's echo of the second toggle, so the text before it covers only the muted
        // start.
        string muted = second.Substring(0, second.IndexOf("> call MenuUi.ToggleSound"));
        Assert.DoesNotContain("Audio:", muted);
        // Muting silences the button but still runs its callback.
        Assert.Contains("OpenURL:", muted);
        string unmuted = second.Substring(muted.Length);
        Assert.Contains("Audio: Button plays", unmuted);
        Assert.Contains("Audio: MenuMusic plays", unmuted);
    }

    [Fact]
    public void ShareAsksPermissionOnceAndFillsTheBestScore()
    {
        string output = HostRun.Run("wait 3\ncall MenuUi.ShareScreen\nwait 2\ncall MenuUi.ShareScreen\nwait 2\nquit\n",
            HostRun.NewDataDir("{\"whats_new\":3,\"level1_score_data\":\"{\\\"bestScore\\\":42}\"}"));
        // Two shares, but the storage permission is asked only once.
        Assert.Single(Regex.Matches(output, "permission android.permission.WRITE_EXTERNAL_STORAGE asked"));
        Assert.Equal(2, Regex.Matches(output, "share \"My score\": I just managed a score of 42!").Count);

        // A best of 0 shares the download text, from the stats view too.
        string none = HostRun.Run("wait 3\nclick StatsButton\nwait 2.5\ncall StatsUi.ShareScreen\nwait 2\nquit\n");
        Assert.Contains("share \"My score\": Download this amazing game!", none);
    }
}

/// <summary>The rules the menu extras rest on: GiftButton's offers and LocaleManager's words.</summary>
[Collection("Game statics")]
public class MenuExtrasRuleTests
{
    static Image Button(string name)
    {
        // A bare UI object, enough for GiftButton to toggle its active state.
        return new GameObject(name, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
    }

    static GiftButton Gifts()
    {
        // GiftButton reads the games played from the score data under this key.
        ScoreManager.SetKey("level1", true);
        return new GiftButton
        {
            freeGiftBtnBg = new GameObject("bg"),
            freeGiftParticle = new GameObject("particle").AddComponent<ParticleSystem>(),
            oneTimeGiftButton = Button("once"),
            periodicGiftButton = Button("periodic"),
            videoGiftButton = Button("video"),
            periodicFreeGiftThreshold = 6,
        };
    }

    [Fact]
    public void OneTimeGiftNeedsMoreThanTheThresholdAndShowsOnce()
    {
        GiftButton gift = Gifts();
        int played = ScoreManager.GetTotalPlayed();
        PlayerPrefs.SetInt("once_free_gift", 0);
        // A threshold equal to the games played is not enough; one below it is.
        gift.oneTimeFreeGiftThreshold = played;
        gift.ShowFreeGiftButton();
        Assert.False(gift.oneTimeGiftButton.gameObject.activeSelf);

        gift.oneTimeFreeGiftThreshold = played - 1;
        gift.ShowFreeGiftButton();
        Assert.True(gift.oneTimeGiftButton.gameObject.activeSelf);
        // While the one-time gift shows, the periodic one stays hidden.
        Assert.False(gift.periodicGiftButton.gameObject.activeSelf);
        // once_free_gift is not reset, so the earlier showing keeps the button hidden now.
        gift.ShowFreeGiftButton();
        Assert.False(gift.oneTimeGiftButton.gameObject.activeSelf);
    }

    [Fact]
    public void PeriodicGiftComesOnceTheHoursHavePassedSinceTheLastOne()
    {
        GiftButton gift = Gifts();
        // Marks the one-time gift as given, so only the periodic one is in play.
        PlayerPrefs.SetInt("once_free_gift", 1);
        // With no stored time, no periodic gift is offered.
        PlayerPrefs.SetString("periodic_free_gift", "");
        gift.ShowFreeGiftButton();
        Assert.False(gift.periodicGiftButton.gameObject.activeSelf);

        // 5.9 hours is under the 6-hour threshold; 6.1 hours at 261 is over it.
        PlayerPrefs.SetString("periodic_free_gift", DateTime.Now.AddHours(-5.9).Ticks.ToString());
        gift.ShowFreeGiftButton();
        Assert.False(gift.periodicGiftButton.gameObject.activeSelf);

        PlayerPrefs.SetString("periodic_free_gift", DateTime.Now.AddHours(-6.1).Ticks.ToString());
        gift.ShowFreeGiftButton();
        Assert.True(gift.periodicGiftButton.gameObject.activeSelf);
        // The test leaves the pref as it was, yet the second call hides the button again.
        gift.ShowFreeGiftButton();
        Assert.False(gift.periodicGiftButton.gameObject.activeSelf);
    }

    [Fact]
    public void TranslateFillsPlaceholdersInOrderAndFallsBackToTheKey()
    {
        LocaleManager.Initialize();
        LocaleManager.Change(Language.English);
        // The extra "7" has no placeholder and is dropped; with no arguments at all (274) the {0}
        // stays.
        Assert.Equal("I just managed a score of 42!", LocaleManager.Translate("just_managed_a_score", "42", "7"));
        Assert.Equal("I just managed a score of {0}!", LocaleManager.Translate("just_managed_a_score"));
        // An unknown key comes back as the key itself.
        Assert.Equal("no_such_key", LocaleManager.Translate("no_such_key", "42"));

        // A word file with Windows line endings.
        string crlf = Path.Combine(AppContext.BaseDirectory, "Resources", "Csv", "98.csv");
        File.WriteAllText(crlf, "ok,OK\r\nbest_score,Best score\r\n");
        LocaleManager.Change((Language)98);
        // Deleted right after Change, so the words must be read during Change.
        File.Delete(crlf);
        // The trailing \r is stripped, so the word is "OK", not "OK\r".
        Assert.Equal("OK", LocaleManager.Translate("ok"));

        // A language without a file leaves the words as they are.
        LocaleManager.Change((Language)99);
        // best_score keeps the text loaded from 98.csv.
        Assert.Equal("Best score", LocaleManager.Translate("best_score"));
        // Restores English for the other tests sharing these statics.
        LocaleManager.Change(Language.English);
    }
}
