/*
 * Each getter builds its settings object lazily: it checks a static field, creates and fills the
 * object on the first call, and caches it. The configs do not depend on each other. Three lists
 * are tied to enum order: levels and game-center entries follow LevelKey, and each link is named
 * by casting its index to LinkName.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelvoVel.Foundation
{
    /// <summary>
    /// The app's settings, built once in code as the config asset holds them. Every getter hands out
    /// the same objects, so values set on them (fadeOverlay, sourceToRecycle) reach every later
    /// caller.
    /// </summary>
    public static class AppConfig
    {
        /// <summary>
        /// The same store link fills the first and third LinkName slots.
        /// </summary>
        private const string STORE_LINK = "https://store.example/game";

        private static UiConfig uiConfig;
        private static SoundConfig soundConfig;
        private static LocaleConfig localeConfig;
        private static GameCenterConfig gameCenterConfig;
        private static SchemeConfig schemeConfig;
        private static List<Level> levels;
        private static List<Links> links;
        private static List<GameCenterInfo> gameCenterInfo;

        public static UiConfig GetUiConfig()
        {
            if (uiConfig == null)
            {
                // The default view is the menu in the Gameplay scene.
                uiConfig = new UiConfig
                {
                    defaultView = new UiSceneView { scene = UiSceneName.Gameplay, view = UiViewName.Menu }
                };
            }
            return uiConfig;
        }

        /// <summary>
        /// One blank one-second clip per SoundName, in its order.
        /// </summary>
        public static SoundConfig GetSoundConfig()
        {
            if (soundConfig == null)
            {
                soundConfig = new SoundConfig { defaultMode = SoundMode.Sound, clips = new List<SoundClip>() };
                // Enum.GetNames returns members by value, so the clips follow SoundName's order,
                // and a new SoundName gets a clip with no change here.
                foreach (string name in Enum.GetNames(typeof(SoundName)))
                {
                    // 44100 samples at 44100 Hz, one channel, gives one second of mono audio. The
                    // false means the clip is not streamed.
                    soundConfig.clips.Add(new SoundClip { name = name, clip = AudioClip.Create(name, 44100, 1, 44100, false) });
                }
            }
            return soundConfig;
        }

        public static LocaleConfig GetLocaleConfig()
        {
            if (localeConfig == null)
            {
                localeConfig = new LocaleConfig
                {
                    placeholder = "{0}",
                    defaultLocale = Language.English,
                    detectSystemLocale = false,
                    debug = false
                };
            }
            return localeConfig;
        }

        public static GameCenterConfig GetGameCenterConfig()
        {
            if (gameCenterConfig == null)
            {
                gameCenterConfig = new GameCenterConfig { autoAuth = AutoAuth.OnBoot };
            }
            return gameCenterConfig;
        }

        public static SchemeConfig GetAdSchemeConfig()
        {
            if (schemeConfig == null)
            {
                schemeConfig = new SchemeConfig
                {
                    debugMode = false,
                    useCoinRevival = true,
                    wowThreshold = 50,
                    rateThreshold = 30,
                    noInterruptThreshold = 70,
                    interstitialGamplayThreshold = 3,
                    interstitialGamplayElapsedThreshold = 30,
                    interstitialMaxGamplayElapsedThreshold = 60,
                    periodicReviveMinScore = 10,
                    expertReviveMinScore = 30,
                    expertBestScorePercent = 80,
                    minBalance = 25
                };
            }
            return schemeConfig;
        }

        /// <summary>
        /// In LevelKey order; the key names the level's saved scores.
        /// </summary>
        public static List<Level> GetLevels()
        {
            if (levels == null)
            {
                // The single level matches LevelKey's single member, so
                // GetLevels()[(int)LevelKey.Level1] is this level.
                Level level = new Level();
                level.SetKey("level1");
                levels = new List<Level> { level };
            }
            return levels;
        }

        /// <summary>
        /// In LinkName order.
        /// </summary>
        public static List<Links> GetLinks()
        {
            if (links == null)
            {
                // Entry i becomes the link for LinkName value i, so this array must stay in
                // LinkName order. An index past LinkName's members still casts, but its name
                // becomes the number itself, e.g. "4".
                string[] androidLinks =
                {
                    STORE_LINK,
                    "https://www.facebook.com/cyravan.example",
                    STORE_LINK,
                    "https://games.example/game/share.png"
                };
                links = new List<Links>();
                for (int i = 0; i < androidLinks.Length; i++)
                {
                    links.Add(new Links { name = ((LinkName)i).ToString(), androidLink = androidLinks[i] });
                }
            }
            return links;
        }

        /// <summary>
        /// One entry per level, in LevelKey order: a best-score leaderboard and achievements for
        /// reaching a score.
        /// </summary>
        public static List<GameCenterInfo> GetGameCenterInfo()
        {
            if (gameCenterInfo == null)
            {
                GameCenterInfo info = new GameCenterInfo();
                info.SetLevelKey(LevelKey.Level1);
                info.GetLeaderboard().GetID().SetAndroidId("best_score");
                // There are three score achievements, at 10, 25 and 50, each id naming its
                // milestone.
                info.SetAchievement(NewAchievement(10, "score_10"));
                info.SetAchievement(NewAchievement(25, "score_25"));
                info.SetAchievement(NewAchievement(50, "score_50"));
                gameCenterInfo = new List<GameCenterInfo> { info };
            }
            return gameCenterInfo;
        }

        /// <summary>
        /// Achievement has no id setter, so it is filled the way its serialized asset data fills it.
        /// </summary>
        private static Achievement NewAchievement(int milestone, string id)
        {
            // The id goes between quotes unescaped, so it must contain no quote or backslash. For
            // example, 10 and "score_10" give {"milestone":10,"id":{"androidId":"score_10"}}.
            return JsonUtility.FromJson<Achievement>("{\"milestone\":" + milestone + ",\"id\":{\"androidId\":\"" + id + "\"}}");
        }
    }
}
