/*
 * Spins the fortune wheel through the host from seeded data: whats_new 3 and a ruby balance. They
 * then check the printed result, the sound played and the balance saved in playerprefs.json.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The fortune wheel through the host.</summary>
public class WheelTests
{
    [Fact]
    public void SpinTakes100AndPaysTheSliceShownAsWon()
    {
        string dir = HostRun.NewDataDir("{\"whats_new\":3,\"soomla_balance_currency\":150}");
        string output = HostRun.Run("wait 2\nclick WheelButton\nwait 2.5\ncall FortuneWheelUi.SpinStart\nwait 17\nshow\nquit\n", dir);
        // The backreference makes the slice line after YouWonText repeat its own number, so group
        // 1 is the amount won.
        Match won = Regex.Match(output, "YouWonText: .*\n(25|50|100|200|500): \\1\n");
        Assert.True(won.Success, output);
        // Winning 200, for example, gives 150 - 100 + 200 = 250.
        int balance = 150 - 100 + int.Parse(won.Groups[1].Value);
        Assert.Contains("WheelBalance: " + balance, output);
        // The non-digit after the number keeps a balance of 75 from matching a saved 750.
        Assert.Matches("\"soomla_balance_currency\": " + balance + "\\D", File.ReadAllText(Path.Combine(dir, "playerprefs.json")));
        Assert.DoesNotContain("Exception", output);
    }

    [Fact]
    public void TooFewRubiesShowTheMessageAgainAfterTheWheelIsClosedAndOpened()
    {
        string open = "click WheelButton\nwait 2.5\ncall FortuneWheelUi.SpinStart\nwait 0.5\nback\nwait 3\n";
        string output = HostRun.Run("wait 2\n" + open + open, HostRun.NewDataDir("{\"whats_new\":3,\"soomla_balance_currency\":40}"));
        // Three parts mean the sound played exactly twice, once for each opening with 40 rubies.
        Assert.Equal(3, output.Split("Audio: NotEnoughCurrency plays").Length);
    }
}
