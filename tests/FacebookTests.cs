/*
 * Facebook behaviour is checked in two ways. A host run reads a fake graph file named by FB_GRAPH,
 * logs in, fills the friends panel, takes a gift request and logs out, and the panel's printed
 * lines are checked. A direct test calls FBManager.SendScore and records the events
 * FBActionHandler raises.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.Unity;
using Xunit;

/// <summary>Facebook friends: login and the score panel through the host; SendScore's rule.</summary>
[Collection("Game statics")]
public class FacebookTests
{
    [Fact]
    public void LoginFillsTheRankedPanelAndTakesTheGiftRequest()
    {
        string graph = Path.Combine(HostRun.NewDataDir(), "graph.json");
        File.WriteAllText(graph, @"{""me"": {""id"": ""10"", ""name"": ""Pat Doe"", ""score"": 30},
            ""friends"": [{""id"": ""12"", ""name"": ""Bo Chan"", ""score"": 12}, {""id"": ""11"", ""name"": ""Ann Lee"", ""score"": 40}],
            ""requests"": [{""id"": ""r1"", ""from"": {""id"": ""11"", ""name"": ""Ann Lee""},
                ""object"": {""id"": ""1392415254105513"", ""type"": ""gift""}}]}");
        string dir = HostRun.NewDataDir("{\"whats_new\":3}");
        string output = HostRun.Run("wait 3\ncall FBActionHandler.FBLogin\nclick FBButton\nwait 3.5\nshow\n"
            + "call FBActionHandler.GetRequests\nclick LogoutButton\nwait 1\nshow\nquit\n", dir,
            new Dictionary<string, string> { { "FB_GRAPH", graph } });
        // The panel is the text from the first show up to the logout click, one entry per line.
        string[] panel = output.Substring(output.IndexOf("> show")).Split("> click LogoutButton")[0].Split('\n');

        // The entries are ranked by score: the friend's 40, the player's 30, then 12.
        Assert.Equal(new[] { "Rank: 1", "Rank: 2", "Rank: 3" }, panel.Where(l => l.StartsWith("Rank:")).Select(l => l.Trim()));
        // Substring(10) drops the "UserName: " prefix. The player is listed as "You".
        Assert.Equal(new[] { "Ann Lee", "You", "Bo Chan" }, panel.Where(l => l.StartsWith("UserName:")).Select(l => l.Substring(10).Trim()));
        Assert.Equal(new[] { "40", "30", "12" }, panel.Where(l => l.StartsWith("ScoreText:")).Select(l => l.Split(' ').Last().Trim()));
        Assert.Single(panel, l => l.StartsWith("disconnect:"));
        Assert.Equal(2, panel.Count(l => l.StartsWith("send_gift:")));
        Assert.DoesNotContain(panel, l => l.StartsWith("connect:"));
        // The request was deleted once and its gift (25) shown and granted after its delay.
        Assert.Single(output.Split('\n'), l => l.Trim() == "Facebook Graph: DELETE /r1");
        Assert.Contains("GiftStars: 25", panel);
        Assert.Contains("Balance: 25", panel);

        string logout = output.Substring(output.IndexOf("> click LogoutButton"));
        Assert.Contains("connect: Connect", logout);
        // After logout the connect button is back and no ranked rows are shown.
        Assert.DoesNotContain("Rank:", logout);
    }

    [Fact]
    public void SendScorePostsOnlyAHigherScoreAndKeepsThePlayersId()
    {
        var events = new List<FB_EVENTS>();
        FBActionHandler.FBEventHandler listener = e => events.Add(e);
        FBActionHandler.fbEventHandler += listener;
        try
        {
            FB.LogInWithPublishPermissions(new[] { "publish_actions" });
            FBManager.Instance.ID = "1";
            int stored = 20;
            // Before a first score /me/scores holds no entry: it is posted and the player's id stays.
            FBManager.Instance.SendScore(stored);
            Assert.Equal("1", FBManager.Instance.ID);
            // Sending 20 again is not higher, so it fails. Sending 21 then succeeds.
            foreach (int score in new[] { stored, stored + 1 })
            {
                FBManager.Instance.SendScore(score);
            }
            Assert.Equal(new[] { FB_EVENTS.SCORE_SEND_SUCCESS, FB_EVENTS.SCORE_SEND_FAILED, FB_EVENTS.SCORE_SEND_SUCCESS }, events);
        }
        finally
        {
            FBActionHandler.fbEventHandler -= listener;
            // The player is logged out in finally so that later tests in the collection do not
            // start logged in.
            FB.LogOut();
        }
    }
}
