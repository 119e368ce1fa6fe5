using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using MelvoVel.Foundation;
using UnityEngine;
using Xunit;

/// <summary>A round through the host, then the rules it rests on: scores, game states, platforms and their pool.</summary>
public class RoundTests
{
    /// <summary>What each `show` printed: "view" and every "label: text" line up to the next show.</summary>
    static List<Dictionary<string, string>> Shows(string output)
    {
        var shows = new List<Dictionary<string, string>>();
        foreach (string line in output.Split('\n'))
        {
            int colon = line.IndexOf(": ");
            if (line.StartsWith("view: "))
            {
                shows.Add(new Dictionary<string, string>());
            }
            if (shows.Count > 0 && colon > 0)
            {
                shows[^1].TryAdd(line.Substring(0, colon), line.Substring(colon + 2).Trim());
            }
        }
        return shows;
    }

    [Fact]
    public void SeededRoundScoresEachNewLandingPicksRubiesAndEndsAtTheMenuWhichKeepsItAfterRestart()
    {
        string dir = HostRun.NewDataDir("{\"tutorial_count\": 1}");
        var seed = new Dictionary<string, string> { ["GAME_SEED"] = "14" };
        // Seed 14: the first platform (with a ruby) is 0.4 s of flight away, the second (with a ruby) 0.4 s
        // further; a 0.08 s hop in between comes down on the first again.
        string round = HostRun.Run("wait 1\ncall MenuUi.Play 0\nwait 2.5\nhold\nwait 0.4\nrelease\nwait 0.6\nshow\n"
            + "hold\nwait 0.08\nrelease\nwait 0.4\nshow\nhold\nwait 0.4\nrelease\nwait 0.7\nshow\nwait 4\nshow\nquit\n", dir, seed);

        var shows = Shows(round);
        Assert.Equal(("Hud", "1", "1", "New record"), (shows[0]["view"], shows[0]["CurrentScore"], shows[0]["HudBalance"], shows[0]["NewRecordText"]));
        Assert.Equal("1", shows[1]["CurrentScore"]);
        Assert.Equal(("2", "2"), (shows[2]["CurrentScore"], shows[2]["HudBalance"]));
        // The second platform drops after the landing and takes the character into the kill zone: the menu.
        Assert.Equal(("Menu", "Score / 2", "Best / 2", "2"), (shows[3]["view"], shows[3]["LastScore"], shows[3]["BestScore"], shows[3]["Balance"]));

        var next = Shows(HostRun.Run("wait 1\nshow\nclick StatsButton\nwait 2.5\nshow\n", dir, seed));
        Assert.Equal(("Best / 2", "Games played / 1"), (next[0]["BestScore"], next[1]["GamesPlayed"]));
    }
}

[Collection("Game statics")]
public class RoundRuleTests
{
    [Fact]
    public void ScoreRecordIsBeatenOnlyAboveTheBestFlushEndsTheRoundAndSaveWritesOnlyChanges()
    {
        // The key's saved scores are loaded; SaveScores writes under the same key.
        ScoreManager.SetKey("round_tests");
        ScoreManager.Flush();
        int best = ScoreManager.GetBestScore();
        var exceeded = new List<int>();
        Action<int> onExceed = exceeded.Add;
        ScoreManager.OnBestScoreExceed += onExceed;
        try
        {
            ScoreManager.AddScore(best + 4);
            ScoreManager.AddScore(1);
            Assert.Equal((best + 5, 100), (ScoreManager.GetBestScore(), ScoreManager.bestScoreProgress));
            Assert.Equal(new[] { best + 4 }, exceeded);

            ScoreManager.Flush();
            Assert.Equal((0, best + 5, 0), (ScoreManager.GetCurrentScore(), ScoreManager.GetLastScore(), ScoreManager.bestScoreProgress));
            ScoreManager.SaveScores();
            Assert.Equal(best + 5, ScoreManager.LoadScore("round_tests").lastScore);

            // Next round: below the best the progress is a cut-off percent, equal is no record, above is one again.
            ScoreManager.AddScore(best + 4);
            Assert.Equal((int)((best + 4) * 100f / (best + 5)), ScoreManager.bestScoreProgress);
            ScoreManager.AddScore(1);
            Assert.Single(exceeded);
            ScoreManager.AddScore(1);
            Assert.Equal(new[] { best + 4, best + 6 }, exceeded);

            ScoreManager.SaveScores();
            ScoreData saved = ScoreManager.LoadScore("round_tests");
            Assert.Equal((best + 6, best + 6), (saved.bestScore, saved.lastScore));
            PlayerPrefs.SetString("round_tests_score_data", "unchanged");
            ScoreManager.SaveScores();
            Assert.Equal("unchanged", PlayerPrefs.GetString("round_tests_score_data"));
        }
        finally
        {
            ScoreManager.OnBestScoreExceed -= onExceed;
            ScoreManager.Flush();
        }
    }

    [Fact]
    public void GameStatesPlayPauseResumeEndRaiseStopBeforeEndAndIgnoreRepeats()
    {
        GameManager.End(false);
        var seen = new List<GameState>();
        Action<GameState> onChange = seen.Add;
        GameManager.OnGameStateChange += onChange;
        try
        {
            GameManager.Play();
            GameManager.Play();
            Assert.Equal((true, false), (GameManager.isPlay, GameManager.isEnd));
            GameManager.Pause();
            Assert.Equal((false, true), (GameManager.isPlay, GameManager.isPause));
            GameManager.Resume();
            Assert.Equal((true, false), (GameManager.isPlay, GameManager.isPause));
            GameManager.End();
            GameManager.End();
            Assert.Equal((false, true, true), (GameManager.isPlay, GameManager.isEnd, GameManager.didEnd));
            Assert.Equal(new[] { GameState.Play, GameState.Pause, GameState.Resume, GameState.Stop, GameState.End }, seen);

            // A revived game stops and ends again.
            GameManager.Revive(SchemeType.None, false);
            GameManager.End();
            Assert.Equal(new[] { GameState.Stop, GameState.End }, seen.Skip(5));
        }
        finally
        {
            GameManager.UsePendingRevive();
            GameManager.OnGameStateChange -= onChange;
        }
    }

    /// <summary>A platform as the scene holds it: a 4 x 1 sprite at the large scale (extents 1 x 0.35), its body, box and ruby.</summary>
    static Platform MakePlatform(Transform parent)
    {
        var go = new GameObject("TestPlatform");
        go.SetActive(false);
        go.transform.SetParent(parent, false);
        go.transform.localScale = new Vector3(0.5f, 0.7f, 0.5f);
        var renderer = go.AddComponent<SpriteRenderer>();
        renderer.size = new Vector2(4, 1);
        Platform platform = go.AddComponent<Platform>();
        typeof(RendererObject).GetField("spriteRenderer", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(platform, renderer);
        platform.platform = go.transform;
        platform.rb = go.AddComponent<Rigidbody2D>();
        platform.collider = go.AddComponent<BoxCollider2D>();
        platform.particles = new GameObject[0];
        var ruby = new GameObject("TestRuby");
        ruby.transform.SetParent(go.transform, false);
        platform.ruby = ruby.AddComponent<Ruby>();
        platform.ruby.rb = ruby.AddComponent<Rigidbody2D>();
        go.SetActive(true);
        return platform;
    }

    [Fact]
    public void PlatformsLineUpAheadOfTheBaseAndTheKillZoneRecyclesThemToTheFront()
    {
        GameManager.EndTutorial(false);
        var root = new GameObject("PlatformsTest");
        try
        {
            Platforms platforms = root.AddComponent<Platforms>();
            typeof(Platforms).GetField("self", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, platforms);
            platforms.platformParent = root;
            platforms.basePlatfrom = MakePlatform(root.transform);
            platforms.basePlatfrom.transform.position = new Vector3(-2.3f, -2.25f, 0);
            platforms.ResetPlatforms();

            var chain = new List<Platform> { platforms.basePlatfrom };
            for (int i = 0; i < 3; i++)
            {
                chain.Add(chain[i].nextplatform);
            }
            Assert.Equal(3, platforms.platfromRecycler.GetObjectList().Count);
            Assert.DoesNotContain(platforms.basePlatfrom, platforms.platfromRecycler.GetObjectList());
            var sizes = new[] { 0.5f, 0.4f, 0.3f };
            for (int i = 1; i < chain.Count; i++)
            {
                // Edge to edge (extents taken when the copy was made, at the large scale) plus an x offset;
                // height from the base plus a y offset.
                Assert.Contains((float)Math.Round(chain[i].transform.position.x - chain[i - 1].transform.position.x - 2f, 2), new[] { 1.8f, 1f, 2.2f, 2.4f });
                Assert.Contains((float)Math.Round(chain[i].transform.position.y + 2.25f, 2), new[] { 1.5f, 1f, 0.5f, 1.8f });
                Assert.Contains(chain[i].transform.localScale.x, sizes);
                Assert.True(chain[i].gameObject.activeSelf && chain[i].rb.isKinematic);
            }

            // The kill zone takes the first one: the same copy comes back after the last.
            var killZone = new GameObject("TestKillZone") { layer = 8 };
            killZone.transform.SetParent(root.transform, false);
            chain[1].gameObject.SendMessage("OnTriggerEnter2D", killZone.AddComponent<BoxCollider2D>());
            Assert.Same(chain[1], chain[3].nextplatform);
            Assert.True(chain[1].gameObject.activeSelf && chain[1].transform.position.x > chain[3].transform.position.x);
            Assert.Equal(3, platforms.platfromRecycler.GetObjectList().Count);

            // A new round reuses the pool; about one platform in four (26 of 100) carries a ruby.
            platforms.ResetPlatforms();
            Assert.Equal(3, platforms.platfromRecycler.GetObjectList().Count);
            int rubies = Enumerable.Range(0, 4000).Count(i => platforms.IsRubyTime());
            Assert.InRange(rubies, 880, 1200);
        }
        finally
        {
            root.SetActive(false);
        }
    }
}
