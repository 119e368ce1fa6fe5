/*
 * Drives the game host with scripted input and checks four things: the first Play opens the
 * tutorial and a later one starts a round; back pauses a round behind a modal that the positive
 * button, the icon or another back dismisses; and going to the background mid-round keeps that
 * round in the stats. Each test reads the printed screens through Transcript.Shows, and rounds
 * that must skip the tutorial start from a folder seeded with tutorial_count 1.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class TutorialPauseTests
{
    /// <summary>A data folder where the tutorial was seen once, so Play starts a round.</summary>
    static string TutorialSeen()
    {
        return HostRun.NewDataDir("{\"tutorial_count\": 1}");
    }

    static string Character(string show)
    {
        // The dot stops at the newline, so this yields the character's whole status line, which
        // the tests compare to see whether it moved.
        return Regex.Match(show, "character: .*").Value;
    }

    [Fact]
    public void FirstPlayOpensTheTutorialAndTheNextPlayARound()
    {
        string[] shows = Transcript.Shows(HostRun.Run("wait 1\ncall MenuUi.Play 0\nwait 3\nshow\nback\nwait 3\nshow\ncall MenuUi.Play 0\nwait 3\nshow\n"));
        Assert.StartsWith("view: Tutorial\n", shows[0]);
        Assert.Contains("TutorialText: Tutorial", shows[0]);
        Assert.Contains("OkText: OK", shows[0]);
        Assert.StartsWith("view: Menu\n", shows[1]);
        Assert.StartsWith("view: Hud\n", shows[2]);
    }

    [Fact]
    public void BackPausesTheRoundAndTheButtonTheIconOrBackResumesIt()
    {
        // The seven shows are: just after back, two seconds later, after Resume, 0.2 seconds on,
        // after back and the icon, after back twice, and 0.2 seconds on.
        string output = HostRun.Run("call MenuUi.Play 0\nwait 3\nhold\nwait 0.3\nback\nrelease\nshow\nwait 2\nshow\n"
            + "click PositiveButton\nshow\nwait 0.2\nshow\nback\nclick ModalIcon\nshow\nback\nback\nshow\nwait 0.2\nshow\n", TutorialSeen());
        string[] shows = Transcript.Shows(output);
        foreach (string line in new[] { "ModalTitle: Paused", "ModalBody: Resume the game?", "PositiveText: Resume", "character: char1 at" })
        {
            Assert.Contains(line, shows[0]);
        }
        // Two seconds in the pause change nothing, not even the character's position.
        Assert.Equal(shows[0], shows[1]);
        // Resumed where it was, then the round goes on.
        Assert.DoesNotContain("ModalTitle", shows[2]);
        Assert.Equal(Character(shows[0]), Character(shows[2]));
        // Once resumed, 0.2 seconds are enough for the character to move.
        Assert.NotEqual(Character(shows[2]), Character(shows[3]));
        Assert.DoesNotContain("ModalTitle", shows[4]);
        Assert.DoesNotContain("ModalTitle", shows[5]);
        Assert.NotEqual(Character(shows[5]), Character(shows[6]));
        Assert.DoesNotContain("Exception", output);
    }

    [Fact]
    public void GoingToTheBackgroundInARoundSavesItsPoints()
    {
        string dir = TutorialSeen();
        // The input ends in the background, as when the system kills the app there: no quit.
        string round = HostRun.Run("call MenuUi.Play 0\nwait 3\nhold\nwait 0.4\nrelease\nwait 2\nshow\npause\nshow\n", dir);
        Assert.Contains("CurrentScore: 1", Transcript.Shows(round)[0]);
        Assert.Contains("ModalTitle: Paused", Transcript.Shows(round)[1]);

        // A second run on the same folder opens the stats, proving the round was saved without a
        // quit.
        string stats = Transcript.Shows(HostRun.Run("wait 2\nclick StatsButton\nwait 3\nshow\n", dir))[0];
        Assert.Contains("GamesPlayed: Games played / 1", stats);
        Assert.Contains("TotalScore: Total score / 1", stats);
    }
}
