/// <summary>
/// Compile-time string constants for Facebook sharing and page links, app rating, the leaderboard,
/// a UI tag and PlayerPrefs key names, read by other classes such as Buttons.
/// </summary>
public class CONSTANT {
  public const string FB_APP_LINK = "https://fb.me/YOUR_FB_APP_LINK_ID";
  public const string FB_IMAGE = "https://www.ralvetro.example/common/fb/icon.png";
  public const string FB_PAGE_LINK = "https://www.facebook.com/RalveTro/";
  public const string KEY_HS = "key_hs";
  public const string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";
  public const string RATE_URL = "https://play.google.com/store/apps/details?id=com.ralvetro.qubely";
  public const string TAG_MENU_UI = "UIMenu";

  /** PLAYER PREF KEYS **/
  public const string KEY_FIRST_AD_SERVED = "FirstAdServed";
}
