/*
 * Decides after each game whether to show an interstitial, offer a rewarded revival video, or show
 * nothing. Two static counters set the pace: seconds of active play, added in Update only while
 * playing, unpaused and outside the tutorial, and games since the last ad. Both reset when an
 * interstitial or video is shown and when the component starts. Owning the ".removead" item turns
 * off every ad path. The first ad on a device waits for 70 seconds of play, which is recorded in
 * PlayerPrefs.
 */
using System;
using Soomla.Store;
using UnityEngine;

/// <summary>
/// Show ads as per scores.
/// </summary>
public class AdScheme : MonoBehaviour
{

	/// <summary>
	/// Static instance.
	/// </summary>
	public static AdScheme Instance;

    /// <summary>
    /// Last ad game counter.
    /// </summary>
    static int LAST_AD_GAME_COUNTER = 0;
    /// <summary>
    /// Last ad time counter.
    /// </summary>
    static float LAST_AD_TIME_COUNTER = 0f;

    /// <summary>
    /// Expert revival needs a score above this and above CONST_REVIVAL_MIN_DISTANCE times the saved
    /// high score.
    /// </summary>
    static int CONST_REVIVAL_MIN_SCORE = 50;
    static int CONST_PERIODIC_MIN_SCORE = 30;
    static float CONST_REVIVAL_MIN_DISTANCE = 0.9f;
    /// <summary>
    /// Seconds of play required before the first ad ever, checked against LAST_AD_TIME_COUNTER.
    /// </summary>
    static int CONST_FIRST_AD_WAIT = 70;
    /// <summary>
    /// IsAdTime allows an interstitial after 30 seconds and 3 games, or after 60 seconds regardless
    /// of game count.
    /// </summary>
    static int CONST_MIN_TIME_WAIT = 30;
    static int CONST_MAX_TIME_WAIT = 60;
    static int CONST_MIN_GAME_WAIT = 3;

    /// <summary>
    /// Initialize.
    /// </summary>
    void Awake()
	{
		// Keeps one AdScheme; a duplicate destroys its whole GameObject, so nothing else should
		// share that object.
		if (Instance == null)
		{
			Instance = this;
		}
		else if (Instance != this)
		{
			Destroy(this.gameObject);
		}
	}

    /// <summary>
    /// Start event.
    /// </summary>
    void Start()
    {
        // Only incentive-bonus video completions trigger a reaction here.
        com.ralvetro.services.AdManager.AdManager.OnWatchedEntireVideo += OnWatchedEntireVideo;
        // The counters are static, so they are zeroed here to start pacing fresh for this
        // instance.
        this.ResetCounter();
        CheckToRemoveAd();
    }

    /// <summary>
    /// Destroy event.
    /// </summary>
    void OnDestroy()
    {
        com.ralvetro.services.AdManager.AdManager.OnWatchedEntireVideo -= OnWatchedEntireVideo;
    }

    /// <summary>
    /// Determines whether this instance has purchased ad remove.
    /// </summary>
    /// <returns><c>true</c> if this instance has purchased ad remove; otherwise, <c>false</c>.</returns>
    public static bool HasPurchasedAdRemove()
    {
        // Matches the item ID of NO_ADS_LTVG in IStoreCredits.
        return IStore.IsPurchased(".removead");
    }

    /// <summary>
    /// Checks to remove ad.
    /// </summary>
    public static void CheckToRemoveAd()
    {
        // Does nothing when the purchase is not owned; a hidden banner is never shown again from
        // here.
        if (HasPurchasedAdRemove())
        {
            com.ralvetro.services.AdManager.AdManager.HideBannerAd();
            PurchaseManager.Instance.CheckToHideRemoveAd();
        }
    }

    /// <summary>
    /// Raises the watched entire video event.
    /// </summary>
    /// <param name="isFinished">If set to <c>true</c> is finished.</param>
    /// <param name="CURRENT_TYPE">Current type.</param>
    void OnWatchedEntireVideo(bool isFinished, VideoType CURRENT_TYPE)
    {
        // isFinished is not checked; any incentive-bonus video callback triggers the celebration.
        if (CURRENT_TYPE == VideoType.INCENTIVE_BONUS)
        {
            IncentiveService.Instance.DoCelebration();
        }
    }

    /// <summary>
    /// Update every frame.
    /// </summary>
    void Update()
    {
        // Only active, unpaused, non-tutorial play time counts toward ad pacing.
        if (GlobalData.isInGamePlay && !GlobalData.isInPause && !GlobalData.isInTutorial)
        {
            AdScheme.LAST_AD_TIME_COUNTER += Time.deltaTime;
        }
    }

    /// <summary>
    /// Show Interstitial Ad.
    /// </summary>
    public FullScreenAdType ShowFullScreenAdIfAppropriate()
    {
		// Purchasers return before the game counter is incremented, so their counters never
		// advance here.
		if (HasPurchasedAdRemove ()) {
			return FullScreenAdType.NONE;
		}

        // Determine which type of incentive or full screen ad we should show.

        LAST_AD_GAME_COUNTER++;
        
        int score = ScoreManager.score;
		// The game counter has already been incremented, so the current game counts toward
		// CONST_MIN_GAME_WAIT.
		FullScreenAdType fullScreenType = DetermineAdTypeToShow(score);

		if (fullScreenType.Equals(FullScreenAdType.NONE))
        {
            return fullScreenType;
        }
        
		// Only interstitials are shown and reset here; revival types are returned for the caller
		// to offer, and ShowVideoAd resets the counters if one is played.
		if (fullScreenType.Equals(FullScreenAdType.INTERSTITIAL))
        {
			com.ralvetro.services.AdManager.AdManager.Show(com.ralvetro.services.AdManager.AdType.Interstitial);
            this.ResetCounter();
        }

        return fullScreenType;
    }

    /// <summary>
    /// Determines whether this instance CanShowRevivalAd.
    /// </summary>
    /// <returns><c>true</c> if this instance CanShowRevivalAd; otherwise, <c>false</c>.</returns>
    public bool IsRevivalResourceAvailable()
    {
		return IsVideoAvailable ();
    }

    /// <summary>
    /// Determines which type of ad to show for a given score
    /// </summary>
    /// <returns>The ad type to show.</returns>
    /// <param name="score">Score.</param>
    public FullScreenAdType DetermineAdTypeToShow(int score)
    {
		// Example: before the key exists, 50 seconds of play returns NONE; at 71 seconds the key
		// is written and the normal checks follow, even if none of them returns an ad.
		bool IS_FIRST_AD_SERVED = PlayerPrefs.HasKey (CONSTANT.KEY_FIRST_AD_SERVED);
		if (!IS_FIRST_AD_SERVED) {
			if (LAST_AD_TIME_COUNTER < CONST_FIRST_AD_WAIT) {
				return FullScreenAdType.NONE;
			}
			PlayerPrefs.SetInt(CONSTANT.KEY_FIRST_AD_SERVED, 1);
		}

		// Check if the player is close to breaking one's considerable high score with at least a certain threshold.
        if (DoesMeetExpertRevivalCondition(score) && this.IsRevivalResourceAvailable())
        {
            // Priority order: expert revival first, then interstitial, then periodic revival.
            return FullScreenAdType.REWARDED_EXPERT_REVIVAL;
        }

        if (DoesMeetInterstitialCondition())
        {
            return FullScreenAdType.INTERSTITIAL;
        }


        // Check if the player has scored more than a certain threshold and show revival video ad.
        if (DoesMeetPeriodicRevivalCondition(score))
        {
            return FullScreenAdType.REWARDED_PERIODIC_REVIVAL;
        }

        return FullScreenAdType.NONE;
    }

    public bool DoesMeetInterstitialCondition()
    {
		return IsAdTime() && 
			!IStore.IsPurchased(".removead")
        	&& com.ralvetro.services.AdManager.AdManager.IsAvailableInterstitial();
    }

    /// <summary>
    /// Determines if the player is close to breaking his high score
    /// </summary>
    /// <returns><c>true</c> if this instance does meet expert revival condition; otherwise, <c>false</c>.</returns>
    /// <param name="score">Score.</param>
    public bool DoesMeetExpertRevivalCondition(int score)
    {
		// Example: a high score of 200 gives a threshold of 180, so a score of 185 qualifies and
		// 170 does not; any score of 50 or less fails.
		bool IsCloseToHighScoreLap = score > CONST_REVIVAL_MIN_SCORE && score > PlayerPrefs.GetInt(CONSTANT.KEY_HS) * CONST_REVIVAL_MIN_DISTANCE;
		return IsCloseToHighScoreLap && DoesMeetGeneralRequirementsForRevival();
    }

    /// <summary>
    /// Determines if the player has broken the threshold score.
    /// </summary>
    /// <returns><c>true</c> if this instance does meet periodic revival condition the specified score; otherwise, <c>false</c>.</returns>
    /// <param name="score">Score.</param>
    public bool DoesMeetPeriodicRevivalCondition(int score)
    {
		// A score of exactly 30 qualifies, and a rewarded video must be available.
		bool IsMinimumScoreLap = score >= CONST_PERIODIC_MIN_SCORE && DoesMeetGeneralRequirementsForRevival();
		return IsMinimumScoreLap && this.DoesMeetGeneralRequirementsForRevival();
    }

    /// <summary>
    /// Determines if the player meets general requirements for revival
    /// </summary>
    /// <returns><c>true</c> if this instance does meet general requirements; otherwise, <c>false</c>.</returns>
	public bool DoesMeetGeneralRequirementsForRevival()
    {
		return IsRevivalResourceAvailable ();
    }

    /// <summary>
    /// Determines whether this instance is ad time.
    /// </summary>
    /// <returns><c>true</c> if this instance is ad time; otherwise, <c>false</c>.</returns>
    public bool IsAdTime()
    {
        // Example: 35 seconds with 3 games returns true; 35 seconds with 2 games returns false; 61
        // seconds returns true with any game count.
        bool isFullScreenAdTime = ((AdScheme.LAST_AD_TIME_COUNTER > CONST_MIN_TIME_WAIT && LAST_AD_GAME_COUNTER >= CONST_MIN_GAME_WAIT) || AdScheme.LAST_AD_TIME_COUNTER > CONST_MAX_TIME_WAIT);
        return isFullScreenAdTime;
    }

    /// <summary>
    /// Resets the counter.
    /// </summary>
    public void ResetCounter()
    {
        AdScheme.LAST_AD_TIME_COUNTER = 0;
        AdScheme.LAST_AD_GAME_COUNTER = 0;
    }

    /// <summary>
    /// Determines whether this instance is ad available.
    /// </summary>
    /// <returns><c>true</c> if this instance is ad available; otherwise, <c>false</c>.</returns>
    public bool IsVideoAvailable()
    {
		// Ad removal also turns off rewarded videos, so revivals are never offered to purchasers.
		if (IStore.IsPurchased (".removead")) {
			return false;
		}
		bool CURRENT_VIDEO_AD_AVAILABLE = com.ralvetro.services.AdManager.AdManager.IsAvailableRewardVideo();
        return CURRENT_VIDEO_AD_AVAILABLE;
    }

    /// <summary>
    /// Shows the video ad.
    /// </summary>
    public void ShowVideoAd(VideoType TYPE)
    {
        // Playing a video restarts pacing, so the next interstitial needs a full interval of play
        // after it.
        ResetCounter();
        IncentiveService.Instance.ActiveOfferButton(null);

		com.ralvetro.services.AdManager.AdManager.Show (com.ralvetro.services.AdManager.AdType.RewardVideo, TYPE);
    }
}
