/// <summary>
/// Holds the lookup keys that LocaleManager.Translate matches against the first column of each row
/// in the language CSV files. Each constant's value, not its name, is the key, and lookups are case
/// sensitive because the word table uses the default string comparer. A key with no row in the
/// loaded file comes back from Translate unchanged, so a typo here shows the raw key on screen
/// instead of failing. The class name and extension match LocaleConfig's LOCALE_STRING_FILE_NAME
/// and LOCALE_STRING_FILE_EXTENSION.
/// </summary>
public class LocaleString
{
	/// <summary>
	/// The value is "avg", not "average", so the CSV row must start with avg.
	/// </summary>
	public const string AVERAGE = "avg";
	public const string BEST_SCORE = "best_score";
	public const string BEST = "best";
	public const string CANCEL = "cancel";
	public const string CHALLENGE = "challenge";
	public const string CONGRATULATION = "congratulation";
	public const string CONNECT = "connect";
	public const string CURRENCY = "currency";
	public const string DOWNLOAD_THIS_AMAZING_GAME = "download_this_amazing_game";
	public const string DISCONNECT = "disconnect";
	public const string ENJOYING_THE_GAME = "enjoying_the_game";
	public const string FORTUNE_WHEEL = "fortune_wheel";
	public const string FRIENDS = "friends";
	public const string GAME_OVER = "game_over";
	public const string GAME_PLAYED = "game_played";
	public const string INVITE_YOUR_FRIENDS = "invite_your_friends";
	/// <summary>
	/// Text for keys like this may hold LocaleConfig.placeholder; pass the replacement strings to
	/// Translate in the order the placeholders appear.
	/// </summary>
	public const string JUST_MANAGED_A_SCORE = "just_managed_a_score";
	public const string LANGUAGE = "language";
	public const string MORE_GAMES = "more_games";
	public const string NAME = "name";
	public const string NEW_RECORD = "new_record";
	public const string NO = "no";
	public const string NO_SUFFICIENT_VC = "no_sufficient_vc";
	public const string OOPS = "oops";
	public const string OK = "ok";
	public const string PAUSED = "paused";
	public const string PURCHASE = "purchase";
	public const string RATE = "rate";
	public const string RANK = "rank";
	public const string RESUME = "resume";
	public const string RESUME_GAME = "resume_game";
	public const string REMOVED_ALL_AD = "removed_all_ad";
	public const string RESTORED_ALL_ITEMS = "restored_all_items";
	public const string SHARED_TITLE = "shared_title";
	public const string SEND_GIFT = "send_gift";
	public const string SUCCESSFULLY_PURCHASED = "successfully_purchased";
	public const string SCORE = "score";
	public const string SHARE = "share";
	public const string SPIN = "spin";
	public const string STATS = "stats";
	public const string SETTINGS = "settings";
	public const string TAP = "tap";
	public const string TOTAL_SCORE = "total_score";
	public const string TIME_SPENT = "time_spent";
	public const string TUTORIAL = "tutorial";
	/// <summary>
	/// Long keys are matched in full; the CSV row must repeat the whole value before the first
	/// comma.
	/// </summary>
	public const string THERE_WAS_A_PROBLEM_CONNECTION_TO_THE_NETWORK = "there_was_a_problem_connection_to_the_network";
	public const string THERE_WAS_A_PROBLEM_DURING_PURCHASE = "there_was_a_problem_during_purchase";
	public const string THERE_WAS_A_PROBLEM_DURING_RESTORE_PURCHASE = "there_was_a_problem_during_restore_purchase";
	public const string THESE_RUBIES_ARE = "these_rubies_are";
	public const string VIDEO_STOPPED_BY_USER = "video_stopped_by_user";
	public const string VIDEO_STOPPED_BY_USER_IN_INCENTIVE_BONUS = "video_stopped_by_user_in_incentive_bonus";
	public const string YES = "yes";
	public const string YOU = "you";
	public const string YOU_WON = "you_won";
	public const string NEEDS_READ_WRITE = "needs_read_write";
	public const string ACCESS_PERMISSION = "access_permission";
	public const string SHARE_ANYWAY = "share_anyway";
	public const string WOW_PANDA = "wow_panda";
	public const string LIKE = "like";
	public const string TAP_TO_PLAY = "tap_to_play";
	public const string TAP_TO_START = "tap_to_start";
	public const string ACCEPT = "accept";
	public const string EXIT = "exit";
	public const string QUIT_GAME = "quit_game";
	public const string NEW_CHAR = "new_char";
	public const string FREE = "free";
	public const string NEW = "new";
	public const string CHAR_NAMES = "char_names";
	/// <summary>
	/// Unlike the other keys, this value has no underscore between its words.
	/// </summary>
	public const string NEWUPDATE = "newupdate";
}
