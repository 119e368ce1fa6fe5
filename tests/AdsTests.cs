/*
 * The ad rules are checked in two ways. AdsTests runs the host process with typed scripts and
 * looks for the lines it prints, splitting the output at an echoed command to tell rounds apart.
 * SchemeRuleTests calls SchemeManager directly inside the test process. It rebuilds a session from
 * chosen saved flags and then feeds PrepareAdScheme a sequence of round endings, checking the
 * scheme picked for each one. Those round numbers and second counts are traced in the comments
 * below.
 */
using System.IO;
using System.Reflection;
using MelvoVel.Foundation;
using UnityEngine;
using Xunit;
using static SchemeType;

/// <summary>The end-of-round offers and the ad networks through the host.</summary>
public class AdsTests
{
    /// <summary>
    /// One round's script: play level 0, wait 2.5 s, press for 0.3 s, then wait 5 s. The tests
    /// below expect an end-of-round offer or ad after it.
    /// </summary>
    const string Round = "call MenuUi.Play 0\nwait 2.5\nhold\nwait 0.3\nrelease\nwait 5\n";

    [Fact]
    public void BestOfFiftyOffersTheShareOnceThenTheFirstInterstitialShowsAndCloses()
    {
        string dir = HostRun.NewDataDir();
        // The best score is stored as JSON text inside the PlayerPrefs JSON, which is why it needs
        // the escaped quotes. With a best of 50 the first round gets the wow offer. tutorial_count
        // and no_interrupt are preset to 1.
        File.WriteAllText(Path.Combine(dir, "playerprefs.json"),
            "{\"tutorial_count\": 1, \"no_interrupt\": 1, \"level1_score_data\": \"{\\\"bestScore\\\":50}\"}");
        string output = HostRun.Run(Round + "show\nclick FbButton\nwait 2\n" + Round + "show\n", dir);
        // The host echoes each command prefixed with "> ". Everything before the last echoed Play
        // belongs to the first round, and everything from it on belongs to the second.
        int second = output.LastIndexOf("> call MenuUi.Play");
        string[] rounds = { output.Substring(0, second), output.Substring(second) };

        Assert.Contains("ModalBody: Wow! What a score!", rounds[0]);
        Assert.Contains("Facebook share dialog: shared", rounds[0]);
        Assert.Contains("score of 50", rounds[0]);
        Assert.DoesNotContain("interstitial shown", rounds[0]);
        // The wow modal appears only once, so the second round has no modal at all and gets the
        // interstitial instead.
        Assert.DoesNotContain("ModalBody", rounds[1]);
        Assert.Contains("AdMob: interstitial shown", rounds[1]);
        Assert.Contains("AdManager : AdMob interstitial closing..", rounds[1]);
    }

    [Fact]
    public void EachAdGoesToTheFirstNetworkInItsPriorityThatCanShowIt()
    {
        // Two requests in one frame: the first network's ad is used up, so the second falls through.
        string output = HostRun.Run("wait 1\ncall MenuUi.ShowInterstitial\ncall MenuUi.ShowInterstitial\n"
            + "call MenuUi.ShowRewardVideo\ncall MenuUi.ShowRewardVideo\nwait 0.5\ncall MenuUi.ShowInterstitial\nwait 0.5\n");
        int admobInterstitial = output.IndexOf("AdMob: interstitial shown");
        int applovinInterstitial = output.IndexOf("AppLovin: interstitial shown");
        int applovinVideo = output.IndexOf("AppLovin: rewarded video shown");
        int admobVideo = output.IndexOf("AdMob: reward video shown");

        Assert.True(admobInterstitial >= 0 && admobInterstitial < applovinInterstitial, output);
        Assert.True(applovinInterstitial < applovinVideo && applovinVideo < admobVideo, output);
        // Both videos' rewards reach AdManager: AppLovin's by SendMessage, AdMob's by its events.
        Assert.Equal(3, output.Split("Analytics: Video_Ad_Finished").Length);
        // The AdMob interstitial fetched again after the first reports its close too.
        Assert.Equal(3, output.Split("AdManager : AdMob interstitial closing..").Length);
    }
}

/// <summary>
/// Sharing the "Game statics" collection makes xUnit run these classes one after another. They read
/// and write the same static managers and PlayerPrefs, so they cannot run in parallel.
/// </summary>
[Collection("Game statics")]
public class SchemeRuleTests
{
    /// <summary>
    /// Session resets exactly these saved flags.
    /// </summary>
    static readonly string[] Keys = { "first_interstitial", "was_shown_rate_app", "was_shown_wow", "no_interrupt" };

    /// <summary>A new session with these saved flags (the others cleared): Initialize reads them again.</summary>
    static void Session(int nextRateRound, params string[] savedFlags)
    {
        // Resetting the interstitial counters reads AdManager.debugMode from the scene's AdManager.
        if (Object.FindObjectOfType<AdManager>() == null)
        {
            new GameObject("AdManager").AddComponent<AdManager>();
        }
        foreach (string key in Keys)
        {
            // A flag is saved as 1 when it is listed in savedFlags and as 0 when it is not.
            PlayerPrefs.SetInt(key, System.Array.IndexOf(savedFlags, key) >= 0 ? 1 : 0);
        }
        PlayerPrefs.SetInt("next_gameplay_to_show_rateapp", nextRateRound);
        // The private static flag is cleared by reflection so that the Initialize call below is
        // not skipped as already done.
        typeof(SchemeManager).GetField("_isInitialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        SchemeManager.Initialize(AppConfig.GetAdSchemeConfig());
        SchemeManager.ResetInterstitialSchemeCounter();
    }

    /// <summary>
    /// The eighth argument of PrepareAdScheme is always true here. Only the named values change
    /// from call to call.
    /// </summary>
    static SchemeType End(int played, float seconds, int score = 0, int best = 0, int coins = 0,
        bool removed = false, bool video = false, bool revived = false)
    {
        return SchemeManager.PrepareAdScheme(played, seconds, score, best, coins, removed, video, true, revived);
    }

    [Fact]
    public void ThresholdsOfferEachOnceAndTheSavedFlagsHoldInTheNextSession()
    {
        Session(0);
        // With a best of 49 no wow is offered. Round 3 gets it at a best of exactly 50, and round
        // 4, at 80, gets nothing because the wow has already been offered.
        Assert.Equal(None, End(1, 40, best: 49));
        Assert.Equal(InterstitialScheme, End(2, 35, best: 49));
        Assert.Equal(WowScheme, End(3, 1, best: 50));
        Assert.Equal(None, End(4, 1, best: 80));
        // Rate every 30 rounds until rated.
        Assert.Equal(RateAppScheme, End(30, 1, removed: true));
        Assert.Equal(None, End(31, 1, removed: true));
        Assert.Equal(RateAppScheme, End(60, 1, removed: true));
        // Once the rating is recorded, round 90 no longer gets the rate offer.
        SchemeManager.SetRateScheme();
        Assert.Equal(None, End(90, 1, removed: true));
        // The same four keys as Keys, all of which the rounds above have saved as 1.
        foreach (string key in new[] { "first_interstitial", "was_shown_rate_app", "was_shown_wow", "no_interrupt" })
        {
            Assert.Equal(1, PlayerPrefs.GetInt(key));
        }

        // In the next session the rate flag is cleared and the next rate round is 60. Round 30
        // therefore gets nothing, and the saved wow flag blocks the offer that a best of 99 would
        // otherwise get.
        Session(60, "was_shown_wow", "first_interstitial", "no_interrupt");
        Assert.Equal(None, End(30, 1, best: 99));
        Assert.Equal(RateAppScheme, End(60, 1, best: 99));
    }

    [Fact]
    public void WowAndRateComeFirstThenFirstInterstitialExpertInterstitialPeriodic()
    {
        Session(0, "no_interrupt");
        // With only no_interrupt saved, the very first round gets the interstitial, even though it
        // has a score of 40 and 25 coins.
        Assert.Equal(InterstitialScheme, End(1, 1, score: 40, best: 45, coins: 25));
        Assert.Equal(WowScheme, End(30, 1, best: 50, removed: true));

        // From here first_interstitial is saved too. The rounds show which scheme wins when the
        // score, best, coins, time, video and revive values compete.
        Session(0, "no_interrupt", "first_interstitial");
        Assert.Equal(WowPeriodicCoinReviveScheme, End(2, 1, score: 10, best: 50, coins: 25));
        Assert.Equal(ExpertCoinReviveScheme, End(3, 60, score: 40, best: 45, coins: 25));
        Assert.Equal(ExpertVideoReviveScheme, End(4, 60, score: 40, best: 45, coins: 24, video: true));
        Assert.Equal(PeriodicCoinReviveScheme, End(5, 1, score: 35, best: 45, coins: 25));
        Assert.Equal(InterstitialScheme, End(6, 60, score: 10, best: 45, coins: 25));
        Assert.Equal(PeriodicVideoReviveScheme, End(7, 1, score: 10, best: 45, video: true));
        // A revived round or removed ads give None, even with 25 coins.
        Assert.Equal(None, End(8, 1, score: 10, coins: 25, revived: true));
        Assert.Equal(None, End(9, 1, score: 10, coins: 25, removed: true));
    }

    [Fact]
    public void InterstitialWaitsForThreeRoundsAndThirtySecondsOrOneMinuteRoundAndRevivesRestartTheCount()
    {
        Session(0, "no_interrupt", "first_interstitial");
        // Rounds 1 to 3 take 12 + 10 + 9 = 31 s, which reaches three rounds and thirty seconds, so
        // round 3 gets the interstitial.
        Assert.Equal(None, End(1, 12));
        Assert.Equal(None, End(2, 10));
        Assert.Equal(InterstitialScheme, End(3, 9));
        // A 59 s round two rounds later gets nothing, but a round of a full 60 s gets the
        // interstitial on its own.
        Assert.Equal(None, End(4, 59));
        Assert.Equal(InterstitialScheme, End(5, 60));
        // The share dialog leaves the count running, a revive offer restarts it.
        Assert.Equal(WowScheme, End(6, 20, best: 50));
        // The count restarted after round 5 and runs through the wow round. Rounds 6, 7 and 8 take
        // 20 + 9 + 1 = 30 s, so round 8 gets the interstitial.
        Assert.Equal(None, End(7, 9));
        Assert.Equal(InterstitialScheme, End(8, 1));
        Assert.Equal(PeriodicCoinReviveScheme, End(9, 29, score: 10, coins: 25));
        // The revive offer at round 9 restarts the count, so rounds 10 and 11 are only two rounds
        // and get nothing.
        Assert.Equal(None, End(10, 1));
        Assert.Equal(None, End(11, 1));
    }
}
