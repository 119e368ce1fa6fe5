/*
 * Inspector-serializable thresholds that SchemeManager reads: score bars for the wow and revive
 * schemes, gameplay counts and elapsed sums for rate and interstitial timing, and the minimum coin
 * balance for coin revivals.
 */
using System;
using static UnityEngine.Mathf;

[Serializable]
public class SchemeConfig
{
    #region variables-and-constants
    public bool debugMode;
    public bool useCoinRevival;
    public int wowThreshold = 50;
    public int rateThreshold = 30;
    public int noInterruptThreshold = 70;
    public int interstitialGamplayThreshold = 3;
    public int interstitialGamplayElapsedThreshold = 30;
    public int interstitialMaxGamplayElapsedThreshold = 60;
    public int periodicReviveMinScore = 10;
    public int expertReviveMinScore = 30;
    public int expertBestScorePercent = 80;
    public int minBalance = 25;
    #endregion
}
