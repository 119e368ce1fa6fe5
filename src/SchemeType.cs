/// <summary>
/// What SchemeManager picks to follow a round.
/// </summary>
public enum SchemeType
{
    None,
    WowScheme,
    RateAppScheme,
    InterstitialScheme,
    ExpertCoinReviveScheme,
    ExpertVideoReviveScheme,
    PeriodicCoinReviveScheme,
    PeriodicVideoReviveScheme,
    WowExpertCoinReviveScheme,
    WowExpertVideoReviveScheme,
    WowPeriodicCoinReviveScheme,
    WowPeriodicVideoReviveScheme
}
