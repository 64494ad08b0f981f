/// <summary>
/// Default English texts, one public static string per key: the field name is the lookup key and
/// its value is the text. SaveDefaultLanguage reads these fields by reflection and writes them as
/// "name,value" lines, the format ChangeLanguage reads back.
/// </summary>
public class Messages {

	/// <summary>
	/// UILocalization looks up a Text's GameObject name, so a label object must be named exactly
	/// like a field here, e.g. game_over.
	/// </summary>
	public static string avg = "AVERAGE";
	public static string best_score = "BEST SCORE";
	public static string best = "BEST";
	public static string cancel = "CANCEL";

	public static string congratulation = "CONGRATULATION!";
	public static string currency = "Ruby";
	public static string challenge = "CHALLENGE";
	public static string connect = "CONNECT";

	public static string download_this_amazing_game = "#Qubely is so much FUN!!!" + "Download this amazing game! https://links.example/game-a";
	
  public static string fortune_wheel = "FORTUNE WHEEL";
	public static string friends = "FRIENDS";
	public static string game_over = "GAME OVER";
	public static string game_played = "GAME PLAYED";
	public static string invite_your_friends = "INVITE";

	/// <summary>
	/// This value holds a comma, which survives because ChangeLanguage splits each line only at its
	/// first comma.
	/// </summary>
	public static string if_you_like_this_game = "If you like the game, would you please leave a review?";
	public static string just_managed_a_score = "Just managed a score in #qubely of 100! Download the game at https://links.example/game-b";

	/// <summary>
	/// LanguagePage reads this key for its title after a language change.
	/// </summary>
	public static string language = "LANGUAGE";

	public static string more_games = "MORE GAMES";

	public static string name = "NAME";
	public static string no = "NO";
	public static string no_sufficient_vc = "NO SUFFICIENT GOLD";
	public static string new_record = "NEW RECORD!";
	public static string new_hs = "NEW";

	public static string oops = "OOPS!";
	public static string ok = "OK";

	public static string paused = "PAUSED";
	public static string purchase = "PURCHASE";

	public static string rank = "RANK";
	public static string rate = "RATE";
	public static string resume = "RESUME";
	public static string resume_game = "RESUME GAME?";
	public static string removed_all_ad = "Removed all ADS!!";
	public static string restored_all_items = "Restored all items!";

	public static string spin = "SPIN";
	public static string spin_again = "SPIN AGAIN";
	public static string shared_title = "#Tunnel";
	public static string successfully_purchased = "Successfully Purchased";
	public static string score = "SCORE";
	public static string stats = "STATS";
	public static string settings = "SETTINGS";
	public static string send_gift = "SEND GIFT";

	public static string tap = "TAP";
	public static string total_score = "TOTAL SCORE";
	public static string time_spent = "TIME SPENT";
	public static string tutorial = "TUTORIAL";
	public static string there_was_a_problem_connection_to_the_network = "There was a problem connecting to the network! Try again.";
	public static string there_was_a_problem_during_purchase = "There was a problem during purchase! Please try again.";
	public static string there_was_a_problem_during_restore_purchase = "There was a problem during restore purchase! Please try again.";
	public static string these_stars_are = "These stars are yours!";

	public static string video_stopped_by_user = "Video cancelled - No bonus life acquired";
  public static string video_stopped_by_user_in_incentive_bonus = "Video cancelled - No gold acquired!";
  public static string you = "You";
	public static string yes = "YES";
	/// <summary>
	/// Each value must stay on one line, since entries are read back one per line.
	/// </summary>
	public static string you_won = "YOU WON";
}
