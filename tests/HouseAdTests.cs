using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using PelravelHouseAd;
using UnityEngine;
using Xunit;

/// <summary>House ads and the featured ad through the host; the games server is reached as HTTP_PROXY on 127.0.0.1.</summary>
public class HouseAdTests
{
    // The house-ad delay passes after the share flow's permission grant reaches AppController.
    const string Granted = "wait 3\ncall MenuUi.ShareScreen\nwait 8\n";

    static Dictionary<string, string> Proxy(int port)
    {
        return new Dictionary<string, string> { ["HTTP_PROXY"] = "http://127.0.0.1:" + port };
    }

    [Fact]
    public void WithNoServerTheFeaturedAdShowsAPreloadedGameThatOpensItsLinkAndCloses()
    {
        var closed = new TcpListener(IPAddress.Loopback, 0);
        closed.Start();
        closed.Stop();
        string output = HostRun.Run(Granted + "call FeaturedAdUi.OnClickAdImage\nwait 1\nclick FeaturedAdImage\ncall HouseAd.ShowFeaturedAdUi 18\n"
            + "wait 1\nclick FeaturedAdClose\nwait 1\nclick FeaturedAdImage\nquit\n", null, Proxy(((IPEndPoint)closed.LocalEndpoint).Port));
        Assert.Contains("HOUSE AD : JSON LOAD COMPLETE. SUCCESS - FALSE", output);
        Assert.Matches("OpenURL: https://play.google.com/store/apps/details\\?id=com.example.game[123]\n", output.Replace("\r", ""));
        // Closed by the tap on its link, and by the close button while it still fades in: both later taps miss.
        Assert.Equal(5, output.Split("no active clickable object FeaturedAdImage").Length);
    }

    [Fact]
    public void ImagesAreSavedThenLoadedFromDiskUntilUpdatedAndABrokenAdIsLeftOut()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var proxy = Proxy(((IPEndPoint)listener.LocalEndpoint).Port);
        var requests = new ConcurrentQueue<string>();
        string list = null;
        Task.Run(() => Serve(listener, requests, () => list));
        // gameA was the last featured ad shown: any other featured one in the list would be picked.
        string dir = HostRun.NewDataDir("{\"last_showed_ad_index\":100}");
        list = "[true, [" + Game("gameA", 100, "gameA", true) + "," + Game("gameB", 200, "broken", true) + "," + Game("gameC", 300, "gameC", false) + "]]";
        // A preloaded game shows first (the list came before its images); closed, the next show picks a loaded one.
        string first = HostRun.Run(Granted + "wait 2\nclick FeaturedAdClose\nwait 1\ncall HouseAd.ShowFeaturedAdUi 18\nwait 1.5\n"
            + "call FeaturedAdUi.OnClickAdImage\nquit\n", dir, proxy);
        Assert.Equal(new[] { "gameA.png", "gameA_featured.png", "gameB_featured.png", "gameC.png" },
            Directory.GetFiles(Path.Combine(dir, "Pelravel/HouseAd/HouseAd/DownloadedImages")).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));
        Assert.Contains("ERROR WHEN DOWNLOADING (GAMEB) | ERROR : 404", first);
        Assert.Contains("OpenURL: https://store.example/gameA\n", first.Replace("\r", ""));

        // Same entry for gameA, a newer one for gameC: only gameC's image (and broken gameB's) are fetched again.
        requests.Clear();
        list = list.Replace("300]", "301]");
        HostRun.Run(Granted + "wait 2\nquit\n", dir, proxy);
        listener.Stop();
        Assert.Equal(new[] { "/api", "/broken.png", "/gameB_featured.png", "/gameC.png" }, requests.OrderBy(r => r, StringComparer.Ordinal));
    }

    static string Game(string id, int updated, string image, bool featured)
    {
        return "[\"" + id + "\", \"ios\", \"https://store.example/" + id + "\", \"http://games.example/" + image + ".png\", \"http://games.example/"
            + id + "_featured.png\", " + (featured ? "true" : "false") + ", " + updated + "]";
    }

    /// <summary>Answers each proxied GET: the list at /api, a blank PNG at any other path but a "broken" one (404).</summary>
    static async Task Serve(TcpListener listener, ConcurrentQueue<string> requests, Func<string> list)
    {
        byte[] png = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Resources/PreloadedHouseAd/game1.png"));
        while (true)
        {
            using TcpClient client = await listener.AcceptTcpClientAsync();
            var reader = new StreamReader(client.GetStream());
            string path = new Uri((await reader.ReadLineAsync()).Split(' ')[1]).AbsolutePath;
            while ((await reader.ReadLineAsync()).Length > 0)
            {
            }
            requests.Enqueue(path);
            byte[] body = path == "/api" ? Encoding.UTF8.GetBytes(list()) : path.Contains("broken") ? new byte[0] : png;
            await client.GetStream().WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 " + (path.Contains("broken") ? "404 Not Found" : "200 OK")
                + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n").Concat(body).ToArray());
        }
    }
}

[Collection("Game statics")]
public class FeaturedAdChoiceTests
{
    [Fact]
    public void RandomFeaturedAdNeverRepeatsTheLastShownUnlessItIsTheOnlyOne()
    {
        GameObject go = new GameObject("HouseAd");
        go.AddComponent<HouseAd>();
        HouseAdInfo[] ads = Enumerable.Range(1, 3).Select(i => new HouseAdInfo { updated = i }).ToArray();
        Assert.True(HouseAd.GetRandomFeaturedAd(ads, out HouseAdInfo shown));
        for (int i = 0; i < 20; i++)
        {
            int last = shown.updated;
            Assert.True(HouseAd.GetRandomFeaturedAd(ads, out shown));
            Assert.NotEqual(last, shown.updated);
        }
        // Every ad shares the last shown epoch: one of them is still picked.
        Assert.True(HouseAd.GetRandomFeaturedAd(new[] { shown, shown }, out shown));
        Assert.True(HouseAd.GetRandomFeaturedAd(new[] { shown }, out shown));
        Assert.False(HouseAd.GetRandomFeaturedAd(new HouseAdInfo[0], out shown));
        UnityEngine.Object.Destroy(go);
    }
}
