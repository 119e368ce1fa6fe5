// Stand-in for Google Play Games services, not the service (the sign-in service is not here): the
// player signs in at once unless RefuseSignIn is set (env GAME_SERVICES_REFUSE=1); scores and
// achievement progress are kept in memory and the service's UIs print what they would show.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        /// <summary>When true, every sign-in fails, as when the player cancels or has no account.</summary>
        public static bool RefuseSignIn = Environment.GetEnvironmentVariable("GAME_SERVICES_REFUSE") == "1";

        private static PlayGamesPlatform instance;

        private readonly LocalUser user = new LocalUser();
        // Best score per leaderboard id; a leaderboard keeps the player's highest.
        private readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        // Progress (percent) per achievement id.
        private readonly Dictionary<string, double> achievements = new Dictionary<string, double>();

        public static PlayGamesPlatform Instance
        {
            get { return instance ?? (instance = new PlayGamesPlatform()); }
        }

        public ILocalUser localUser
        {
            get { return user; }
        }

        /// <summary>Makes Play Games the platform behind UnityEngine.Social.</summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public void SignOut()
        {
            user.authenticated = false;
            Console.WriteLine("Play Games: signed out");
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (user.authenticated)
            {
                long best;
                if (!scores.TryGetValue(board, out best) || score > best)
                {
                    scores[board] = score;
                }
                Console.WriteLine("Play Games: score " + score + " reported to " + board);
            }
            callback?.Invoke(user.authenticated);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (user.authenticated)
            {
                double done;
                if (!achievements.TryGetValue(achievementID, out done) || progress > done)
                {
                    achievements[achievementID] = progress;
                }
                Console.WriteLine("Play Games: achievement " + achievementID + " at " + progress + "%");
            }
            callback?.Invoke(user.authenticated);
        }

        public void ShowLeaderboardUI()
        {
            Show("leaderboards", scores, "");
        }

        public void ShowAchievementsUI()
        {
            Show("achievements", achievements, "%");
        }

        private void Show<T>(string what, Dictionary<string, T> entries, string unit)
        {
            if (!user.authenticated)
            {
                Console.WriteLine("Play Games: " + what + " need sign-in");
                return;
            }
            Console.WriteLine("Play Games: " + what + (entries.Count == 0 ? ": none reported" : ":"));
            foreach (var entry in entries)
            {
                Console.WriteLine("  " + entry.Key + ": " + entry.Value + unit);
            }
        }

        private class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = !RefuseSignIn;
                Console.WriteLine(authenticated ? "Play Games: signed in" : "Play Games: sign-in refused");
                callback(authenticated);
            }
        }
    }
}
