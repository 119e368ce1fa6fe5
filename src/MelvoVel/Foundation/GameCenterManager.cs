/*
 * Static bridge from game code to Unity Social, with Google Play Games activated as its backend.
 * Initialize activates the platform and may sign in at once, depending on an auto-auth choice kept
 * in PlayerPrefs and rewritten after each sign-in reply. Score and achievement reports look up ids
 * by level key in AppConfig's GameCenterInfo list and send nothing when signed out. A successful
 * achievement report sets a PlayerPrefs flag under the achievement id, the same flag
 * Achievement.IsCompleted reads.
 */
using System;
using System.Xml.Serialization;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.SocialPlatforms;

namespace MelvoVel.Foundation
{
    /// <summary>
    /// Static wrapper over Unity Social, backed by Google Play Games. OnBusy(true) is raised at the
    /// start of each UI call and OnBusy(false) when it is done.
    /// </summary>
    public sealed class GameCenterManager
    {
        /// <summary>
        /// Set to empty lambdas so they can be invoked without null checks; being plain public
        /// fields, assigning instead of using += drops every earlier listener.
        /// </summary>
        public static Action<bool> OnBusy = (a) => { };
        public static Action<bool> OnTryAutoAuth = (a) => { };
        public static Action<bool> OnCompleteAuth = (a) => { };
        
        private const string AUTO_AUTH = "auto_auth";

        private static GameCenterConfig config;
        
        private static bool isInitialized = false;
        
        private GameCenterManager() { }

        /// <summary>
        /// Runs once per process; later calls, even with another config, are ignored.
        /// </summary>
        public static void Initialize(GameCenterConfig _config)
        {
            if (!IsInitialized())
            {
                config = _config;
                isInitialized = true;
                
                // Activate points Social at Google Play Games, so it must come before
                // TryAutoAuthenticate, which goes through Social.localUser.
                GooglePlayGames.PlayGamesPlatform.Activate();

                TryAutoAuthenticate();
            }
        }

        public static bool IsInitialized()
        {
            return isInitialized;
        }

        public static bool authenticated
        {
            get { return Social.localUser.authenticated; }
        }

        /// <summary>
        /// Linear scan of AppConfig's list; the first entry with a matching key wins, and no match
        /// logs an error and returns null, which ReportScore treats as nothing to send.
        /// </summary>
        public static string GetLeaderboardIdByLevelKey(LevelKey key)
        {
            int count = AppConfig.GetGameCenterInfo().Count;
            for (int i = 0; i < count; i++)
            {
                if (AppConfig.GetGameCenterInfo()[i].GetLevelKey() == key)
                {
                    return AppConfig.GetGameCenterInfo()[i].GetLeaderboardId();
                }
            }
            Debug.LogError("GameCentetManager : Leaderboard not found!");
            return null;
        }

        /// <summary>
        /// Same scan as above, but null comes back both when the level has no entry and when its
        /// entry has no pending achievement for this score; only a debug log marks the first case.
        /// </summary>
        public static string GetAchievementIdByLevelKey(LevelKey key, int score)
        {
            int count = AppConfig.GetGameCenterInfo().Count;
            for (int i = 0; i < count; i++)
            {
                if (AppConfig.GetGameCenterInfo()[i].GetLevelKey() == key)
                {
                    return AppConfig.GetGameCenterInfo()[i].GetAchievementId(score);
                }
            }
            Debug.Log("GameCentetManager : Achievement not found!");
            return null;
        }

        /// <summary>
        /// When sign-in is needed, the reply runs the caller's callback, saves the auto-auth
        /// choice, raises OnBusy(false), then OnCompleteAuth; when already signed in, the callback
        /// gets true and OnCompleteAuth is not raised.
        /// </summary>
        public static void Authenticate(Action<bool> callback = null)
        {
            OnBusy.Invoke(true);
            if (!Social.localUser.authenticated)
            {
                Social.localUser.Authenticate((bool success) => {
                    Debug.Log("Authenticate Inner success - " + success);
                    if (callback != null)
                    {
                        callback(success);
                    }
                    OnAuthComplete(success);
                    OnBusy.Invoke(false);
                    OnCompleteAuth(success);
                });
            }
            else
            {
                if (callback != null)
                {
                    callback(true);
                }
                OnBusy.Invoke(false);
            }
        }

        /// <summary>
        /// Leaves the auto-auth preference untouched, so a user whose last sign-in succeeded is
        /// signed in again on the next Initialize.
        /// </summary>
        public static void Signout()
        {
            OnBusy.Invoke(true);
            if (Social.localUser.authenticated)
            {
                GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
            }
            OnBusy.Invoke(false);
        }

        /// <summary>
        /// When signed in, the callback runs before the board opens; otherwise it gets the sign-in
        /// result and the board opens only on success. On the sign-in path OnBusy(true) and
        /// OnBusy(false) are each raised twice, here and in Authenticate.
        /// </summary>
        public static void ShowLeaderboardUi(Action<bool> callback = null)
        {
            OnBusy.Invoke(true);
            if (Social.localUser.authenticated)
            {
                if (callback != null)
                {
                    callback(true);
                }
                Social.ShowLeaderboardUI();
                OnBusy.Invoke(false);
            }
            else
            {
                Authenticate((bool success) => {
                    if (callback != null)
                    {
                        callback(success);
                    }
                    OnBusy.Invoke(false);
                    if (success)
                    {
                        Social.ShowLeaderboardUI();
                    }
                });
            }
        }
        
        /// <summary>
        /// Same flow as ShowLeaderboardUi, opening the achievements screen instead.
        /// </summary>
        public static void ShowAchievementsUi(Action<bool> callback = null)
        {
            OnBusy.Invoke(true);
            if (Social.localUser.authenticated)
            {
                if (callback != null)
                {
                    callback(true);
                }
                Social.ShowAchievementsUI();
                OnBusy.Invoke(false);
            }
            else
            {
                Authenticate((bool success) => {
                    if (callback != null)
                    {
                        callback(success);
                    }
                    OnBusy.Invoke(false);
                    if (success)
                    {
                        Social.ShowAchievementsUI();
                    }
                });
            }
        }

        /// <summary>
        /// A failed attempt stores Manual, so auto sign-in on boot stops until a later attempt
        /// succeeds.
        /// </summary>
        private static void OnAuthComplete(bool success)
        {
            PlayerPrefs.SetInt(AUTO_AUTH, success ? (int)AutoAuth.OnBoot : (int)AutoAuth.Manual);	// create an int preference for convenience
        }

        /// <summary>
        /// Example: level 2 at score 50 whose entry has an unflagged milestone-50 achievement
        /// reports that id; after success the flag is 1, so the same call later finds no id and the
        /// callback gets false. Signed out, the callback is never called.
        /// </summary>
        public static void ReportProgress(int levelIndex, int score, Action<bool> callback = null)
        {
            if (Social.localUser.authenticated)
            {
                string achievementId =  GetAchievementIdByLevelKey((LevelKey)levelIndex, score);
                if (achievementId != null)
                {
                    ReportProgress(
                        achievementId                     
                        , (bool success) => {
                            if (success)
                            {
                                CompleteAchievement(achievementId);
                            }
                            if (callback != null)
                            {
                                callback(success); 
                            }
                        });
                }
                else
                {
                    if (callback != null)
                    {
                        callback(false); 
                    }
                }
            }
        }

        /// <summary>
        /// Reports 100 percent in one step, so the achievement completes at once. A null or empty
        /// id answers false straight away; a signed-out user gets no callback at all.
        /// </summary>
        public static void ReportProgress(string achievementId, Action<bool> callback)
        {
            if (String.IsNullOrEmpty(achievementId))
            {
                callback(false);
                return;
            }
            
            if (Social.localUser.authenticated)
            {
                Social.ReportProgress(achievementId, 100.0D,
                    callback);
            }
        }
        
        /// <summary>
        /// Writes the same PlayerPrefs key that Achievement.Complete writes, since both use the
        /// platform-based id.
        /// </summary>
        public static void CompleteAchievement(string achievementId)
        {
            PlayerPrefs.SetInt(achievementId, 1);
        }

        /// <summary>
        /// levelIndex is cast to LevelKey for the lookup; when signed out or no leaderboard
        /// matches, nothing is sent and the callback is not invoked.
        /// </summary>
        public static void ReportScore(int levelIndex, long score, Action<bool> callback = null)
        {
            if (Social.localUser.authenticated)
            {
                string leaderboardId = GetLeaderboardIdByLevelKey((LevelKey)levelIndex);
                if (leaderboardId != null)
                {
                    Social.ReportScore(score, leaderboardId,
                        (bool success) => {
                            if (callback != null)
                            {
                                callback(success); 
                            }
                        });
                }
            }
        }

        /// <summary>
        /// Sends straight to Social with the given id and no lookup; when signed out, the callback
        /// is never invoked.
        /// </summary>
        public static void ReportScore(long score, string leaderboardId, Action<bool> callback)
        {
            if (Social.localUser.authenticated)
            {
                Social.ReportScore(score, leaderboardId, callback);
            }
        }
        
        /// <summary>
        /// A stored preference wins over config.autoAuth, so the config default only applies before
        /// the first sign-in reply. With OnBoot, the matching OnBusy(false) comes from Authenticate
        /// once it finishes.
        /// </summary>
        private static void TryAutoAuthenticate(Action<bool> callback = null)
        {
            OnBusy(true);
            AutoAuth state = (AutoAuth)(PlayerPrefs.HasKey(AUTO_AUTH) ? PlayerPrefs.GetInt(AUTO_AUTH) : (int)config.autoAuth);
            if (state == AutoAuth.OnBoot)
            {
                Authenticate(callback);
            }
            else
            {
                OnBusy(false);
            }
        }
    }
    
    [Serializable]
    public class GameCenterConfig
    {
        /// <summary>
        /// Used only while no auto-auth preference has been saved in PlayerPrefs.
        /// </summary>
        public AutoAuth autoAuth;
        public bool achievementCompletionBanner = true;
    }
}
