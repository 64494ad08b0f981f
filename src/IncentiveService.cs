/*
 * Decides which free-currency offer the rewards panel shows, and grants currency when the player
 * claims one. Start hides every button. CheckToShowOffer then picks an offer from saved player
 * preferences and ad availability, records it in CURRENT_OFFER and shows one button. DoCelebration
 * later reads CURRENT_OFFER to pay out, save the claim and show a banner. Claim state persists in
 * PlayerPrefs as a flag for the one-time gift and a timestamp string for the recurring one,
 * written by SaveCurrentTime and parsed back by GetTime.
 */
using com.ralvetro.services.AdManager;
using UnityEngine;
using UnityEngine.UI;

public class IncentiveService : MonoBehaviour
{
    public static IncentiveService Instance;
    public enum OFFERS
    {
        FIRST_TIME,
        DAILY,
        WATCH_AD,
        FACEBOOK_LIKE,
        FACEBOOK_SHARE,
        FACEBOOK_INVITE
    }

    private static int MAX_FIRST_TIME_OFFER_COUNTER = 3;
    private const int MAX_HOURS_TO_SHOW_DAILY_OFFER = 6;
    private const string DAILY_OFFER_TIME = "DAILY_OFFER_TIME";
    private const string FIRST_TIME_OFFER = "IS_BONUS_FIRST_TIME";

    public const string FB_LIKED = "FB_LIKED";
    public const string FB_INVITED = "FB_INVITED";
    public const string FB_SHARED = "FB_SHARED";
    public const string FB_FIRST_TIME_LOGIN = "FB_FIRST_TIME_LOGIN";

    public GameObject watchAdButton;
    public GameObject freeOfferButton;

    public GameObject success;
    public GameObject success80;
    public ParticleSystem starParticle;

    public OFFERS CURRENT_OFFER;

    /// <summary>
    /// Only the first instance becomes Instance; later ones leave it unchanged.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    private void Start()
    {
        // Hiding everything first means the panel shows nothing when no offer qualifies.
        ActiveOfferButton(null);
        CheckToShowOffer();
        CheckToUnlockCharacter();
    }

    public void CheckToUnlockCharacter()
    {
    }

    public void CheckToShowOffer()
    {
        if (IsToShowFirstTimeFreeOffer())
        {
            CURRENT_OFFER = OFFERS.FIRST_TIME;
            ActiveOfferButton(freeOfferButton);
        }
        else if (IsToShowDailyOffer())
        {
            CURRENT_OFFER = OFFERS.DAILY;
            ActiveOfferButton(freeOfferButton);
        }

        // This check runs whatever the branch above chose; when an ad is available, its
        // ActiveOfferButton call hides that button, so the video offer wins.
        if (IsToShowVideoAdOffer())
        {
            CURRENT_OFFER = OFFERS.WATCH_AD;
            ActiveOfferButton(watchAdButton);

        }
    }

    /// <summary>
    /// Pays out the offer chosen by the last CheckToShowOffer. FACEBOOK_SHARE and FACEBOOK_INVITE
    /// match no case, so they grant nothing but still play the stars.
    /// </summary>
    public void DoCelebration()
    {
        switch (CURRENT_OFFER)
        {
            case OFFERS.FIRST_TIME:
                CurrencyManager.instance.GiveVirtualCurrency(80);
                SetFlagToFirstTimeOffer();
                ActiveOfferButton(success80);
                break;

            case OFFERS.DAILY:
                CurrencyManager.instance.GiveVirtualCurrency(25);
                SaveCurrentTime(DAILY_OFFER_TIME);
                ActiveOfferButton(success);
                break;

            case OFFERS.WATCH_AD:
                CurrencyManager.instance.GiveVirtualCurrency(25);
                ActiveOfferButton(success);
                SoundManager.Instance.PlaySound(SoundManager.Instance.videoWatched);
                break;

            case OFFERS.FACEBOOK_LIKE:
                CurrencyManager.instance.GiveVirtualCurrency(25);
                ActiveOfferButton(success);
                break;
        }

        // Stopping before playing restarts the effect even if it is still running from an earlier
        // claim.
        starParticle.Stop();
        starParticle.Play();
    }

    public void Give25RubyForFirstTimeFBLogin()
    {
        // GetInt yields 0 for a key never set, so the grant happens once per saved preferences.
        if (PlayerPrefs.GetInt(FB_FIRST_TIME_LOGIN) == 0)
        {
            IStore.Give("vc", 25);
            PlayerPrefs.SetInt(FB_FIRST_TIME_LOGIN, 1);
        }
    }

    private bool IsAlreadyDoneInFB(string key)
    {
        return PlayerPrefs.GetInt(key) == 1 ? true : false;
    }

    private bool IsToShowFirstTimeFreeOffer()
    {
        // int.Parse throws if the returned text is not a whole number. With the counter at 3, the
        // gift is offered from the third game played onward until its flag is set.
        if (int.Parse(Stat.GetTotalGamePlayed()) >= MAX_FIRST_TIME_OFFER_COUNTER)
        {
            return PlayerPrefs.GetInt(FIRST_TIME_OFFER) == 0 ? true : false;
        }
        return false;
    }

    private bool IsToShowDailyOffer()
    {
        string s = PlayerPrefs.GetString(DAILY_OFFER_TIME);
        // When no time has been saved yet, the clock starts now and the offer is not shown on this
        // first check.
        if (s == string.Empty)
        {
            SaveCurrentTime(DAILY_OFFER_TIME);
        }
        else
        {
            System.DateTime TimeSaved = GetTime(s);
            System.DateTime CurrentTime = System.DateTime.Now;

            // Compares elapsed local time in hours: saved at 9:00:00 and checked at 14:59:00 gives
            // 5.98, so false; at 15:00:00 it gives 6.0 and returns true.
            if ((CurrentTime - TimeSaved).TotalHours >= MAX_HOURS_TO_SHOW_DAILY_OFFER)
            {
                return true;
            }
        }

        return false;
    }

    private bool IsToShowVideoAdOffer()
    {
        return AdManager.IsAvailableRewardVideo();
    }

    private void DisableButton(GameObject button)
    {
        button.transform.Find("Image").gameObject.GetComponent<Image>().color = Colors.Alpha(button.transform.Find("Image").gameObject.GetComponent<Image>().color, 100);
        button.GetComponent<Button>().enabled = false;
    }

    private System.DateTime GetTime(string timeString)
    {
        // Expects six underscore-separated integers in year, month, day, hour, minute, second
        // order, as SaveCurrentTime writes them; fewer parts throw an index error.
        string[] split = timeString.Split('_');

        System.DateTime newDateTime = new System.DateTime(int.Parse(split[0]), int.Parse(split[1]), int.Parse(split[2]), int.Parse(split[3]), int.Parse(split[4]), int.Parse(split[5]));
        return newDateTime;
    }

    private void SetFlagToFB(string key)
    {
        PlayerPrefs.SetInt(key, 1);
    }

    private void SetFlagToFirstTimeOffer()
    {
        PlayerPrefs.SetInt(FIRST_TIME_OFFER, 1);
    }

    private void SaveCurrentTime(string key)
    {
        // Numbers are not zero-padded, which GetTime accepts because it splits on underscores
        // rather than reading fixed positions.
        string dateString = System.DateTime.Now.Year + "_" + System.DateTime.Now.Month + "_" + System.DateTime.Now.Day + "_" + System.DateTime.Now.Hour + "_" + System.DateTime.Now.Minute + "_" + System.DateTime.Now.Second;
        PlayerPrefs.SetString(key, dateString);
    }

    /// <summary>
    /// Passing null just hides all four panel objects.
    /// </summary>
    public void ActiveOfferButton(GameObject button)
    {
        watchAdButton.SetActive(false);
        freeOfferButton.SetActive(false);
        success.SetActive(false);
        success80.SetActive(false);

        if (button != null)
        {
            button.SetActive(true);
        }
    }

    /// <summary>
    /// Unlike ActiveOfferButton, this hides nothing else before showing the button.
    /// </summary>
    public void ActiveUnlockCharacterButton(GameObject button)
    {
        if (button != null)
        {
            button.SetActive(true);
        }
    }
}
