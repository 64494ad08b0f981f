/*
 * Runs the round lifecycle. DoPlay starts a round; DoGameOver ends it and picks a full-screen ad
 * type; DoReset rebuilds the menu and decides which pop-up or resume button to show; DoRevive
 * replays using the saved score. State that must last between these calls is kept in static fields
 * alongside the GlobalData flags: whether the house ad ran, the chosen ad type, the revival video
 * status and whether the revival pop-up was shown. DoPause and DoResume stop and restart play
 * through Time.timeScale.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {
  public static GameManager Instance;
  public ScrollRectSnap scrollRectSnap;

  /// <summary>
  /// Static fields outlive scene loads, so the house ad check passes at most once per app run.
  /// </summary>
  private static bool isHouseAdShown = false;

  private static FullScreenAdType currentFullScreenAdType = FullScreenAdType.NONE;
  private static VideoStatus videoStatus;
  private static bool REVIVAL_POP_UP_SHOWN = false;

  void Awake () {
    if (Instance == null) {
      Instance = this;
    }
  }

  void Start () {
    DoReset();
  }

  public void DoPlay (bool ignoreResetScore = false) {
		REVIVAL_POP_UP_SHOWN = false;  // reset this flag before playing a new one
    // Returns early while a round is already running, after the revival pop-up flag above has been
    // cleared.
    if ( GlobalData.isInGamePlay ) {
      return;
    }
    // With no selected character mesh, the call ends after Retry.
    if ( PurchaseManager.Instance.selectedPlayerMeshObject == null) {
      PurchaseManager.Instance.Retry();
      return;
    }
    // DoRevive passes true so the restored score and its isToMove setting are kept.
    if ( !ignoreResetScore ) {
      GlobalData.isToMove = true;
      ScoreManager.Instance.ResetCurrentScore();
    }

    if (!isHouseAdShown) {
      isHouseAdShown = true;
      if (!IStore.IsPurchased (".removead")){
        FeaturedAdUi.Show (0, true, 0f);
        // DoPause runs one second later, so the round starts paused with the pause pop-up.
        Invoke ("DoPause", 1.0f);
      }
    }

    AnalyticsService.Report (AnalyticsService.GAME_PLAY_SCENE);
    Stat.Instance.CountSeconds();
    Stat.SetGamePlayCounts();
    GlobalData.isInGamePlay = true;
    CameraService.Instance.FocusToPlayer ();
    StartCoroutine (Player.Instance.SetPlayer ());
    ContextMenu.Instance.HideAllMenu();
    FBActionHandler.Instance.friendList.SetActive (false);
  }

  public void DoTutorial () {
    AnalyticsService.Report (AnalyticsService.TUTORIAL_SCENE);
    GlobalData.isInTutorial = true;
  }

  public void DoGameOver () {
    Stat.SetScore();
    Stat.Instance.StopCountingSeconds();
    GlobalData.isInGameOver = true;
    GlobalData.isInGamePlay = false;
    ScoreManager.SaveLastScore();
    currentFullScreenAdType = FullScreenAdType.NONE; //reset right here before the Rate Popup is showing else the other ui option will not be available
    RateApp.CheckForReviewApp();
    ScoreManager.IsScored50FirstTime();
    // Example: after DoRevive sets TO_PLAY, that round's game over skips ad selection. DoReset
    // then plays the video and marks it COMPLETE, and the next game over returns the status to
    // NONE.
    if (videoStatus.Equals(VideoStatus.COMPLETE)) {
      videoStatus = VideoStatus.NONE;
    }

    if (videoStatus.Equals(VideoStatus.NONE) && GlobalData.isInGameOver
      && !RateApp.CheckForReviewApp()) {
      FullScreenAdType fullScreenAdType = AdScheme.Instance.ShowFullScreenAdIfAppropriate();
      // An expert revival offer is downgraded to the periodic one when the 50-point share or the
      // rate prompt applies. DoReset then shows the resume button instead of the revival pop-up.
      if (fullScreenAdType.Equals (FullScreenAdType.REWARDED_EXPERT_REVIVAL)) {
        if (ScoreManager.IsScored50FirstTime() || RateApp.CheckForReviewApp()) {
          fullScreenAdType = FullScreenAdType.REWARDED_PERIODIC_REVIVAL;
        }
      }
			currentFullScreenAdType = fullScreenAdType;
    }
    Navigation.Instance.LoadLevel (Navigation.LEVEL.GAMEPLAY);
    AnalyticsService.Report (AnalyticsService.GAME_OVER_SCENE);
  }

  public void DoReset() {
    AnalyticsService.Report (AnalyticsService.MENU_SCENE);
		if (videoStatus.Equals(VideoStatus.TO_PLAY)) {
			AdScheme.Instance.ShowVideoAd(VideoType.REVIVAL_OFFER);
			videoStatus = VideoStatus.COMPLETE;
		}
		ContextMenu.Instance.ActiveResumeButton(null);
		// At most one pop-up opens per reset, in this priority: 50-point share offer, rate prompt,
		// then the expert revival pop-up, which opens only once per round.
		if (ScoreManager.isToShow50PlusOffer) {
			ScoreManager.SetFlagTo50();
			Notification.Notify.OpenPopUp (Localize.Instance.GetTextValue ("share"), "Great score! Let your buddies know about it by sharing now!", Notification.TYPE.WOW_SHARE);
      Stat.SetScore();
		} else if (RateApp.isNeedToShow) {
			RateApp.ShowReview();
		} else if (currentFullScreenAdType.Equals(FullScreenAdType.REWARDED_EXPERT_REVIVAL)
			&& videoStatus.Equals(VideoStatus.NONE) && !REVIVAL_POP_UP_SHOWN) {
			Notification.Notify.OpenPopUp (
				Localize.Instance.GetTextValue(Localize.GetMemberName (() => Messages.resume)),
				Localize.Instance.GetTextValue (Localize.GetMemberName (() => Messages.resume_game)),
				Notification.TYPE.REVIVAL
			);
			REVIVAL_POP_UP_SHOWN = true;
		}
		// The periodic revival shows the video resume button instead of a pop-up, and it can
		// appear alongside any of the pop-ups above.
		if (currentFullScreenAdType.Equals(FullScreenAdType.REWARDED_PERIODIC_REVIVAL)
 			&& videoStatus.Equals(VideoStatus.NONE)) {
			ContextMenu.Instance.ActiveResumeButton(ContextMenu.Instance.resumeVideoButton);
		}

    ScoreManager.Instance.SaveHighScore();
    ScoreManager.Instance.SetScoreToGameOverUI();

    PurchaseManager.Instance.InitCharacters(scrollRectSnap);
    GlobalData.isInGameOver = false;
    GlobalData.isInGamePlay = false;
    // Login state decides whether the login button is shown or the friend list is shown and loads
    // scores and requests.
    if (FBActionHandler.Instance.IsLoggedIn) {
      FBActionHandler.Instance.UpdateScoreLocalization();
      ContextMenu.Instance.fbLoginButton.SetActive(false);
      FBActionHandler.Instance.fbParentFriendList.SetActive(true);
      FBActionHandler.Instance.ShowFriendListUI(true);
			FBActionHandler.Instance.LoadScore();
			FBActionHandler.Instance.GetRequests();
    } else {
      ContextMenu.Instance.fbLoginButton.SetActive(true);
      FBActionHandler.Instance.ShowFriendListUI(false);
    }
  }

  public void DoPause() {
    AnalyticsService.Report (AnalyticsService.PAUSE_SCENE);
    Notification.Notify.OpenPopUp (
      Localize.Instance.GetTextValue (Localize.GetMemberName (() => Messages.paused)),
      Localize.Instance.GetTextValue (Localize.GetMemberName (() => Messages.resume_game)),
      Notification.TYPE.PAUSE
      );
    GlobalData.isInPause = true;
    // A timeScale of 0 freezes scaled time, including WaitForSeconds coroutines; DoResume restores
    // it to 1.
    Time.timeScale = 0;
  }

  public void DoResume() {
    AnalyticsService.Report (AnalyticsService.GAME_PLAY_SCENE);
    Time.timeScale = 1;
  }

  public void DoRevive() {
    GlobalData.isToMove = false;
    AnalyticsService.Report (AnalyticsService.REVIVAL_SCENE);
    // The last saved score is restored and displayed before DoPlay(true) skips the reset, so the
    // revived round continues from it.
    ScoreManager.score = ScoreManager.GetLastScore();
    ScoreManager.Instance.UIGamePlayScore.text = ScoreManager.score.ToString();
    videoStatus = VideoStatus.TO_PLAY;
    DoPlay(true);
  }

}
