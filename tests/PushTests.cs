using System.IO;
using Xunit;

/// <summary>Push notifications that grant rubies, through the host.</summary>
public class PushTests
{
    [Fact]
    public void APushGrantsItsRubiesOnceInAPopupShownOnTheMenu()
    {
        string dir = HostRun.NewDataDir("{\"whats_new\":3}");
        string output = HostRun.Run("wait 3\npush Gift|Here are rubies|50\nwait 1\nshow\nback\nwait 2\nshow\n"
            + "click StatsButton\nwait 3\npush |Stats open|7\npush Hi|no rubies|\npush Bad|amount|abc\n"
            + "click StatsBackButton\nwait 3\nshow\nquit\n", dir);
        string[] runs = output.Split("> show");

        Assert.Contains("PushTitle: Gift", runs[1]);
        Assert.Contains("PushMessage: Here are rubies", runs[1]);
        Assert.Contains("PushAmount: 50", runs[1]);
        Assert.Contains("Balance: 50", runs[1]);
        // back closes the popup (not the quit dialog); the grant is not given again.
        Assert.DoesNotContain("PushTitle", runs[2]);
        Assert.DoesNotContain("ModalTitle", runs[2]);
        Assert.Contains("Balance: 50", runs[2]);
        // Pushed while the stats view was open: shown on the menu's return with the default title;
        // the push without rubies and the one with a bad amount change nothing and stop nothing.
        Assert.Contains("PushTitle: CONGRATULATIONS !", runs[3]);
        Assert.Contains("PushAmount: 7", runs[3]);
        Assert.Contains("Balance: 57", runs[3]);
    }
}
