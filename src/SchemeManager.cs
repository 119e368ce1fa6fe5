/*
 * Chooses which ad or prompt scheme to serve after a game round, using static state that
 * Initialize loads once from PlayerPrefs and from its SchemeConfig. PrepareAdScheme is the entry
 * point. It counts the round, checks a warm-up of accumulated play time, then tests wow-and-rate,
 * combined revive, first interstitial, expert revive, interstitial and periodic revive schemes in
 * a fixed order, returning the first that holds. Served flags, the interrupt flag and the next
 * rate point go to PlayerPrefs. The interstitial and warm-up counters live only in memory.
 * Initialize has to run first.
 */
using System;
using UnityEngine;
using static UnityEngine.Mathf;

public sealed class SchemeManager
{
    #region variables-and-constants

    /// <summary>
    /// These are PlayerPrefs keys. Each flag is stored as 1 when set and read back as true for any
    /// non-zero value; the rate key holds a gameplay count.
    /// </summary>
    const string FIRST_SCHEME_KEY = "first_interstitial";
    const string RATE_SCHEME_KEY = "was_shown_rate_app";
    const string WOW_SCHEME_KEY = "was_shown_wow";
    const string INTERRUPT_KEY = "no_interrupt";
    const string NEXT_GAMEPLAY_TO_SHOW_RATEAPP_KEY = "next_gameplay_to_show_rateapp";

    static bool _isInitialized;
    /// <summary>
    /// Holds the scheme passed to the latest SaveAndReturnAdScheme. GetLastAdSchemeType returns it
    /// and DebugLog prints it.
    /// </summary>
    static SchemeType _lastSchemeType;
    static SchemeConfig config = null;
    /// <summary>
    /// These mirror the stored flags. Once set they stay true for this and every later session,
    /// because nothing here writes 0 back.
    /// </summary>
    static bool wasFirstSchemeServed;
    static bool wasWowSchemeServed;
    static bool wasRateSchemeServed;
    /// <summary>
    /// Becomes true once the warm-up has been passed and SetInterruption has run. From then on,
    /// Interruption returns true without counting.
    /// </summary>
    static bool interrupt;
    /// <summary>
    /// A session-only sum of round lengths for the warm-up. Initialize sets it to 0, so each launch
    /// counts from zero until interrupt has been stored.
    /// </summary>
    static float noInterruptCounter;
    /// <summary>
    /// Rounds and summed seconds since the last scheme that SaveAndReturnAdScheme resets on. They
    /// are kept in memory only, so they start at 0 each launch.
    /// </summary>
    static int interstitialGameplayCounter;
    static float interstitialGameplayElapsedCounter;
    /// <summary>
    /// The total gameplay count at which the rate prompt is next due. It moves forward by
    /// rateThreshold each time RateScheme fires and is persisted.
    /// </summary>
    static int nextGameplayToShowRateApp;

    #endregion
    private SchemeManager() { }

    public static bool IsInitialized()
    {
        if (_isInitialized)
            return true;
        if (config != null && config.debugMode)
            Debug.Log("Ad Scheme Says : Initialized ad scheme first before using.");
        return false;
    }

    /// <summary>
    /// Gives None before Initialize, so that case looks the same as a round with no scheme.
    /// </summary>
    public static SchemeType GetLastAdSchemeType()
    {
        if (IsInitialized())
            return _lastSchemeType;
        return SchemeType.None;
    }

    /// <summary>
    /// Only the first call has an effect. Later calls, with any config, are ignored and the first
    /// config stays.
    /// </summary>
    public static void Initialize(SchemeConfig _config)
    {
        if (!_isInitialized)
        {
            config = _config;
            _isInitialized = true;

            // PlayerPrefs.GetInt gives 0 for a missing key, so on a first launch the rate prompt
            // is first due at config.rateThreshold games, for example 30. A stored 60 is used as
            // is.
            int nextGame = PlayerPrefs.GetInt(NEXT_GAMEPLAY_TO_SHOW_RATEAPP_KEY);
            nextGameplayToShowRateApp = (nextGame == 0) ? config.rateThreshold : nextGame;

            wasFirstSchemeServed = (PlayerPrefs.GetInt(FIRST_SCHEME_KEY) == 0) ? false : true;
            wasWowSchemeServed = (PlayerPrefs.GetInt(WOW_SCHEME_KEY) == 0) ? false : true;
            wasRateSchemeServed = (PlayerPrefs.GetInt(RATE_SCHEME_KEY) == 0) ? false : true;
            interrupt = (PlayerPrefs.GetInt(INTERRUPT_KEY) == 0) ? false : true;
            noInterruptCounter = 0;
        }
    }

    /// <summary>
    /// Meant to run once per finished round. Each initialized call adds one round and its elapsed
    /// seconds to the interstitial counters before any test, so the current round counts toward
    /// InterstitialScheme.
    /// </summary>
    public static SchemeType PrepareAdScheme(int totalGameplayed, float currentGameplayElapsed,
                                int currentScore, int bestScore, int balance,
                                bool isAdRevomed, bool isVideoAvailable, bool isInterstitialAvailable,
                                bool revivalWasShowedCurrentGame)
    {
        if (IsInitialized())
        {
            interstitialGameplayCounter++;
            interstitialGameplayElapsedCounter += currentGameplayElapsed;
            SchemeType forRevival = SchemeType.None;
            // Evaluated once per call because Interruption adds this round's time to
            // noInterruptCounter. A second call would count the round twice.
            bool interruption = Interruption(currentGameplayElapsed);

            // WowRateScheme calls RateScheme only after the wow check passes. When both hold, the
            // rate point has already moved forward, yet the result is WowScheme.
            if (WowRateScheme(bestScore, totalGameplayed))
            {
                SetWowScheme();
                return SaveAndReturnAdScheme(SchemeType.WowScheme);
            }
            else
            {
                // Combined revive schemes are tried only with ads enabled and the warm-up passed.
                // The first check that returns true wins and later ones are not evaluated.
                if (!isAdRevomed)
                {
                    if (interruption)
                    {
                        // Persisting the flag here means later launches skip the warm-up.
                        SetInterruption();

                        // forRevival receives the expert or periodic type that matched. The four
                        // wow combinations mark wow as served and return its Wow* counterpart.
                        if (WowRateExpertReviveScheme(totalGameplayed, currentScore, bestScore, balance, isVideoAvailable, revivalWasShowedCurrentGame, out forRevival))
                        {
                            SetWowScheme();
                            return SaveAndReturnWowExpertPeriodicScheme(forRevival);
                        }
                        else if (WowRatePeriodicReviveScheme(totalGameplayed, balance, currentScore, bestScore, isVideoAvailable, revivalWasShowedCurrentGame, out forRevival))
                        {
                            SetWowScheme();
                            return SaveAndReturnWowExpertPeriodicScheme(forRevival);
                        }
                        else if (WowExpertReviveScheme(currentScore, bestScore, balance, isVideoAvailable, revivalWasShowedCurrentGame, out forRevival))
                        {
                            SetWowScheme();
                            return SaveAndReturnWowExpertPeriodicScheme(forRevival);
                        }
                        else if (WowPeriodicReviveScheme(balance, currentScore, bestScore, isVideoAvailable, revivalWasShowedCurrentGame, out forRevival))
                        {
                            SetWowScheme();
                            return SaveAndReturnWowExpertPeriodicScheme(forRevival);
                        }
                        else if (RateExpertReviveScheme(totalGameplayed, currentScore, bestScore, balance, isVideoAvailable, revivalWasShowedCurrentGame, out forRevival))
                        {
                            // The rate combinations return the plain revive type. RateScheme has
                            // already moved the next rate point, but no RateAppScheme is reported
                            // for this round.
                            return SaveAndReturnAdScheme(forRevival);
                        }
                        else if (RatePeriodicReviveScheme(totalGameplayed, balance, currentScore, bestScore, isVideoAvailable, revivalWasShowedCurrentGame, out forRevival))
                        {
                            return SaveAndReturnAdScheme(forRevival);
                        }
                    }
                }
            }

            // This point is reached with ads removed, before the warm-up is passed, or when no
            // combination matched. A standalone wow or rate prompt is still served in those cases.
            SchemeType wowScheme = WowScheme(bestScore);
            if (wowScheme != SchemeType.None)
            {
                SetWowScheme();
                return SaveAndReturnAdScheme(wowScheme);
            }

            // A returned RateAppScheme does not set wasRateSchemeServed. The prompt returns every
            // rateThreshold games until SetRateScheme is called.
            SchemeType rateScheme = RateScheme(totalGameplayed);
            if (rateScheme != SchemeType.None)
            {
                return SaveAndReturnAdScheme(rateScheme);
            }

            // With ads removed, only wow and rate can be served.
            if (isAdRevomed)
            {
                return SaveAndReturnAdScheme(SchemeType.None);
            }
            else
            {
                // Single schemes are tried in priority order: first interstitial, expert revive,
                // regular interstitial, periodic revive. Each match logs the inputs before saving,
                // so the logged last scheme is the previous round's.
                if (interruption)
                {
                    SetInterruption();

                    // Served as soon as an interstitial is loaded, without waiting for the
                    // interstitial counters. It is never served again once SetFirstScheme stores
                    // the flag.
                    SchemeType firstScheme = FirstScheme(isInterstitialAvailable);
                    if (firstScheme != SchemeType.None)
                    {
                        DebugLog(config.debugMode, "FIRST SCHEME", firstScheme, totalGameplayed, interstitialGameplayCounter, interstitialGameplayElapsedCounter, currentGameplayElapsed, currentScore, bestScore,
                                        isVideoAvailable, isInterstitialAvailable, revivalWasShowedCurrentGame);

                        SetFirstScheme();
                        return SaveAndReturnAdScheme(firstScheme);
                    }

                    SchemeType expertScheme = ExpertScheme(currentScore, bestScore, balance,
                                        isVideoAvailable, revivalWasShowedCurrentGame);
                    if (expertScheme != SchemeType.None)
                    {
                        DebugLog(config.debugMode, "EXPERT SCHEME", expertScheme, totalGameplayed, interstitialGameplayCounter, interstitialGameplayElapsedCounter, currentGameplayElapsed, currentScore, bestScore,
                                        isVideoAvailable, isInterstitialAvailable, revivalWasShowedCurrentGame);

                        return SaveAndReturnAdScheme(expertScheme);
                    }

                    SchemeType interstitialScheme = InterstitialScheme(currentGameplayElapsed);
                    if (interstitialScheme != SchemeType.None)
                    {
                        DebugLog(config.debugMode, "INTERSTITIAL SCHEME", interstitialScheme, totalGameplayed, interstitialGameplayCounter, interstitialGameplayElapsedCounter, currentGameplayElapsed, currentScore, bestScore,
                                        isVideoAvailable, isInterstitialAvailable, revivalWasShowedCurrentGame);

                        return SaveAndReturnAdScheme(interstitialScheme);
                    }

                    SchemeType periodicScheme = PeriodicReviveScheme(balance, currentScore, bestScore, isVideoAvailable, revivalWasShowedCurrentGame);
                    if (periodicScheme != SchemeType.None)
                    {
                        DebugLog(config.debugMode, "PERIODIC REVIVAL SCHEME", periodicScheme, totalGameplayed, interstitialGameplayCounter, interstitialGameplayElapsedCounter, currentGameplayElapsed, currentScore, bestScore,
                                        isVideoAvailable, isInterstitialAvailable, revivalWasShowedCurrentGame);

                        return SaveAndReturnAdScheme(periodicScheme);
                    }

                    DebugLog(config.debugMode, "NO SCHEME", SchemeType.None, totalGameplayed, interstitialGameplayCounter, interstitialGameplayElapsedCounter, currentGameplayElapsed, currentScore, bestScore,
                                        isVideoAvailable, isInterstitialAvailable, revivalWasShowedCurrentGame);

                    return SaveAndReturnAdScheme(SchemeType.None);
                }
                else
                {
                    // The warm-up has not yet been passed: nothing is served, and the interstitial
                    // counters keep growing.
                    if (config.debugMode)
                    {
                        Debug.Log("AdManager : NO INTERRUPTION");
                    }
                    return SaveAndReturnAdScheme(SchemeType.None);
                }
            }
        }
        // Reached only when Initialize has not run. The round is not counted and None is recorded
        // as the last scheme.
        DebugLog(config.debugMode, "NO SCHEME", SchemeType.None, totalGameplayed, interstitialGameplayCounter, interstitialGameplayElapsedCounter, currentGameplayElapsed, currentScore, bestScore,
                                        isVideoAvailable, isInterstitialAvailable, revivalWasShowedCurrentGame);

        return SaveAndReturnAdScheme(SchemeType.None);
    }

    /// <summary>
    /// Maps a matched revive type to its Wow* type. Callers pass only a non-None expert or periodic
    /// result, so one mapping always applies. The Wow* types are not in SaveAndReturnAdScheme's
    /// reset list, so the interstitial counters are kept.
    /// </summary>
    static SchemeType SaveAndReturnWowExpertPeriodicScheme(SchemeType reviveScheme)
    {
        if (reviveScheme == SchemeType.ExpertVideoReviveScheme)
            return SaveAndReturnAdScheme(SchemeType.WowExpertVideoReviveScheme);
        else if (reviveScheme == SchemeType.ExpertCoinReviveScheme)
            return SaveAndReturnAdScheme(SchemeType.WowExpertCoinReviveScheme);
        else if (reviveScheme == SchemeType.PeriodicVideoReviveScheme)
            return SaveAndReturnAdScheme(SchemeType.WowPeriodicVideoReviveScheme);
        else if (reviveScheme == SchemeType.PeriodicCoinReviveScheme)
            return SaveAndReturnAdScheme(SchemeType.WowPeriodicCoinReviveScheme);
        else
            return SchemeType.None;
    }

    /// <summary>
    /// WowScheme has no side effect, but RateScheme moves the next rate point when it fires. The
    /// &amp;&amp; skips RateScheme when wow does not hold.
    /// </summary>
    public static bool WowRateScheme(int bestScore, int totalGameplayed)
    {
        if (WowScheme(bestScore) != SchemeType.None
            && RateScheme(totalGameplayed) != SchemeType.None)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Each combined check computes the revive type first and pairs it with a wow or rate check.
    /// The out value is set even when the method returns false, and the wow or rate test runs only
    /// if a revive type matched.
    /// </summary>
    static bool WowExpertReviveScheme(int currentScore, int bestScore, int balance,
                                            bool isVideoAvailable, bool revivalWasShowedCurrentGame,
                                             out SchemeType expertScheme)
    {
        expertScheme = ExpertScheme(currentScore, bestScore, balance,
                                                isVideoAvailable, revivalWasShowedCurrentGame);
        if (expertScheme != SchemeType.None
            && WowScheme(bestScore) != SchemeType.None)
        {
            return true;
        }
        return false;
    }

    static bool RateExpertReviveScheme(int totalGameplayed, int currentScore, int bestScore,
                                                    int balance, bool isVideoAvailable, bool revivalWasShowedCurrentGame,
                                                        out SchemeType expertScheme)
    {
        expertScheme = ExpertScheme(currentScore, bestScore, balance,
                            isVideoAvailable, revivalWasShowedCurrentGame);

        if (expertScheme != SchemeType.None
            && RateScheme(totalGameplayed) != SchemeType.None)
        {
            return true;
        }

        return false;
    }

    static bool WowPeriodicReviveScheme(int balance, int currentScore, int bestScore,
                                   bool isVideoAvailable, bool revivalWasShowedCurrentGame,
                                   out SchemeType periodicScheme)
    {
        periodicScheme = PeriodicReviveScheme(balance, currentScore, bestScore,
                                                      isVideoAvailable, revivalWasShowedCurrentGame);
        if (periodicScheme != SchemeType.None
            && WowScheme(bestScore) != SchemeType.None)
        {
            return true;
        }
        return false;
    }

    static bool RatePeriodicReviveScheme(int totalGameplayed, int balance, int currentScore, int bestScore,
                                            bool isVideoAvailable, bool revivalWasShowedCurrentGame,
                                            out SchemeType periodicScheme)
    {
        periodicScheme = PeriodicReviveScheme(balance, currentScore, bestScore,
                                                            isVideoAvailable, revivalWasShowedCurrentGame);
        if (periodicScheme != SchemeType.None
            && RateScheme(totalGameplayed) != SchemeType.None)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Adds a rate check on top of WowExpertReviveScheme. RateScheme runs only when the wow-expert
    /// part holds; WowRatePeriodicReviveScheme does the same with the periodic part.
    /// </summary>
    public static bool WowRateExpertReviveScheme(int totalGameplayed, int currentScore, int bestScore,
                                            int balance, bool isVideoAvailable, bool revivalWasShowedCurrentGame,
                                            out SchemeType expertScheme)
    {
        if (WowExpertReviveScheme(currentScore, bestScore, balance,
                                                isVideoAvailable, revivalWasShowedCurrentGame,
                                                 out expertScheme)
                               && RateScheme(totalGameplayed) != SchemeType.None)
        {
            return true;
        }
        return false;
    }

    public static bool WowRatePeriodicReviveScheme(int totalGameplayed, int balance, int currentScore, int bestScore,
                                    bool isVideoAvailable, bool revivalWasShowedCurrentGame,
                                    out SchemeType periodicScheme)
    {
        if (WowPeriodicReviveScheme(balance, currentScore, bestScore,
                                                isVideoAvailable, revivalWasShowedCurrentGame,
                                                 out periodicScheme)
                               && RateScheme(totalGameplayed) != SchemeType.None)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A pure check. With wowThreshold 50, a bestScore of 50 qualifies and 49 does not. It stops
    /// matching once wasWowSchemeServed is set.
    /// </summary>
    public static SchemeType WowScheme(int bestScore)
    {
        if (!wasWowSchemeServed && bestScore >= config.wowThreshold)
        {
            return SchemeType.WowScheme;
        }
        return SchemeType.None;
    }

    /// <summary>
    /// The flag is stored only on the first change, so repeated calls write nothing.
    /// </summary>
    public static void SetWowScheme()
    {
        if (!wasWowSchemeServed)
        {
            wasWowSchemeServed = true;
            PlayerPrefs.SetInt(WOW_SCHEME_KEY, 1);
        }
    }

    /// <summary>
    /// Each hit has a side effect. With rateThreshold 30 and the next point at 30, a total of 30
    /// returns RateAppScheme and moves the point to 60; a total of 45 then returns None, and 60
    /// fires again. Every caller that tests it advances the point, including the combined checks.
    /// </summary>
    public static SchemeType RateScheme(int totalGameplayed)
    {
        if (!wasRateSchemeServed && totalGameplayed >= nextGameplayToShowRateApp)
        {
            nextGameplayToShowRateApp += config.rateThreshold;
            PlayerPrefs.SetInt(NEXT_GAMEPLAY_TO_SHOW_RATEAPP_KEY, nextGameplayToShowRateApp);
            return SchemeType.RateAppScheme;
        }
        return SchemeType.None;
    }

    /// <summary>
    /// The only place wasRateSchemeServed is set. After this call, RateScheme always returns None.
    /// </summary>
    public static void SetRateScheme()
    {
        if (!wasRateSchemeServed)
        {
            wasRateSchemeServed = true;
            PlayerPrefs.SetInt(RATE_SCHEME_KEY, 1);
        }
    }

    /// <summary>
    /// This is the warm-up. Until interrupt is set, each call adds the round's seconds and returns
    /// true once the sum reaches noInterruptThreshold. With a threshold of 70, rounds of 30, 30 and
    /// 20 give sums of 30 and 60 (false), then 80 (true).
    /// </summary>
    static bool Interruption(float currentGameplayElapsed)
    {
        if (!interrupt)
        {
            noInterruptCounter += currentGameplayElapsed;

            if (noInterruptCounter < config.noInterruptThreshold)

                return false;
            else
                return true;
        }
        else
        {
            return true;
        }
    }

    public static void SetInterruption()
    {
        if (!interrupt)
        {
            interrupt = true;
            PlayerPrefs.SetInt(INTERRUPT_KEY, 1);
        }
    }

    /// <summary>
    /// A pure check. SetFirstScheme stores the flag after the interstitial has been chosen.
    /// </summary>
    static SchemeType FirstScheme(bool isInterstitialAvailable)
    {
        if (!wasFirstSchemeServed && isInterstitialAvailable)
        {
            return SchemeType.InterstitialScheme;
        }
        return SchemeType.None;
    }

    static void SetFirstScheme()
    {
        if (!wasFirstSchemeServed)
        {
            wasFirstSchemeServed = true;
            PlayerPrefs.SetInt(FIRST_SCHEME_KEY, 1);
        }
    }

    /// <summary>
    /// Coin revival comes first and needs no video. Both paths need currentScore of at least
    /// expertReviveMinScore and at least expertBestScorePercent of bestScore. With a best of 50, 80
    /// percent and a minimum of 30, a score of 40 qualifies and 39 does not. A best of 20 leaves
    /// the bar at 30.
    /// </summary>
    static SchemeType ExpertScheme(int currentScore, int bestScore, int balance, bool isVideoAvailable, bool revivalWasShowedCurrentGame)
    {
        if (config.useCoinRevival
            && balance >= config.minBalance
            && currentScore >= config.expertReviveMinScore
            && currentScore >= (bestScore * (config.expertBestScorePercent / 100f))
            && !revivalWasShowedCurrentGame)
        {
            return SchemeType.ExpertCoinReviveScheme;
        }
        else if (currentScore >= config.expertReviveMinScore
            && currentScore >= (bestScore * (config.expertBestScorePercent / 100f))
            && !revivalWasShowedCurrentGame
            && isVideoAvailable)
        {
            return SchemeType.ExpertVideoReviveScheme;
        }
        return SchemeType.None;
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||. A single round of at least
    /// interstitialMaxGamplayElapsedThreshold seconds is enough; otherwise both counters must reach
    /// their thresholds. With 3 rounds and 30 seconds, three rounds of 12 give 3 rounds and 36
    /// seconds and pass. Two rounds of 40 do not.
    /// </summary>
    static SchemeType InterstitialScheme(float currentGameplayElapsed)
    {
        if (currentGameplayElapsed >= config.interstitialMaxGamplayElapsedThreshold
            || interstitialGameplayCounter >= config.interstitialGamplayThreshold
            && interstitialGameplayElapsedCounter >= config.interstitialGamplayElapsedThreshold)
        {
            return SchemeType.InterstitialScheme;
        }
        return SchemeType.None;
    }

    /// <summary>
    /// Works like ExpertScheme without the best-score test. Coin comes first when enabled and the
    /// balance reaches minBalance; otherwise video when available. Both need currentScore of at
    /// least periodicReviveMinScore and no revival yet this game.
    /// </summary>
    static SchemeType PeriodicReviveScheme(int balance, int currentScore, int bestScore, bool isVideoAvailable, bool revivalWasShowedCurrentGame)
    {
        if (config.useCoinRevival
            && balance >= config.minBalance
            && currentScore >= config.periodicReviveMinScore
            && !revivalWasShowedCurrentGame)
        {
            return SchemeType.PeriodicCoinReviveScheme;
        }
        else if (isVideoAvailable
            && currentScore >= config.periodicReviveMinScore
            && !revivalWasShowedCurrentGame)
        {
            return SchemeType.PeriodicVideoReviveScheme;
        }
        return SchemeType.None;
    }

    /// <summary>
    /// Clears the interstitial counters only for interstitial and non-wow revive types; wow, rate,
    /// Wow* and None leave them running. It always records the type as the last scheme.
    /// </summary>
    static SchemeType SaveAndReturnAdScheme(SchemeType schemeType)
    {
        if (schemeType == SchemeType.ExpertCoinReviveScheme
           || schemeType == SchemeType.ExpertVideoReviveScheme
           || schemeType == SchemeType.InterstitialScheme
           || schemeType == SchemeType.PeriodicCoinReviveScheme
           || schemeType == SchemeType.PeriodicVideoReviveScheme)
        {
            ResetInterstitialSchemeCounter();
        }
        _lastSchemeType = schemeType;
        return schemeType;
    }

    /// <summary>
    /// Public, so callers can also clear the counters directly. Its log depends on
    /// AdManager.debugMode rather than config.debugMode.
    /// </summary>
    public static void ResetInterstitialSchemeCounter()
    {
        interstitialGameplayCounter = 0;
        interstitialGameplayElapsedCounter = 0;
        if (AdManager.debugMode)
            Debug.Log("AdManager : Interstitial Scheme Counter Was Reset");
    }

    /// <summary>
    /// Prints the state before the scheme is saved, so the last-scheme line shows the previous
    /// result. The interstitialGameplayCounter parameter hides the static field, while the elapsed
    /// line reads the static field. Callers pass that same field, so both values match.
    /// </summary>
    public static void DebugLog(bool debugMode, string msg, SchemeType adSchemeType, int totalGameplay,
                                int interstitialGameplayCounter, float interstitialGameplayCounterElapsed,
                                float currentGameplayElapsed, int currentScore, int bestScore,
                                bool isVideoAvailable, bool isInterstitialAvailable, bool revivalWasShownCurrentGame)
    {
        if (debugMode)
        {
            Debug.Log("AdManager : " + msg.ToUpper() + ", AdSchemeType - " + adSchemeType.ToString());

            Debug.Log("AdManager : Total Gameplay - " + totalGameplay.ToString());

            Debug.Log("AdManager : Interstitial Gameplay Counter - " + interstitialGameplayCounter.ToString());

            Debug.Log("AdManager : Interstitial Gameplay Elapsed Counter - " + interstitialGameplayElapsedCounter.ToString());

            Debug.Log("AdManager : Current Gameplay Elapsed : " + currentGameplayElapsed.ToString());

            Debug.Log("AdManager : Current Score - " + currentScore.ToString());

            Debug.Log("AdManager : Best Score - " + bestScore.ToString());

            Debug.Log("AdManager : Is Video Available - " + isVideoAvailable.ToString());

            Debug.Log("AdManager : Is Interstitial Available - " + isInterstitialAvailable.ToString());

            Debug.Log("AdManager : Revival Was Shown Current Game - " + revivalWasShownCurrentGame.ToString());

            Debug.Log("AdManager : Last Ad Scheme Type - " + _lastSchemeType.ToString());
        }
    }
}
