/*
 * Handlers for UI buttons, each forwarding a press to a singleton or static service: social,
 * navigation, store, ads, sound and the shared ContextMenu. Panel-opening handlers set the
 * ContextMenu title text from a localized Messages entry and then call Show with the target panel.
 * The share handlers defer the actual share through a short coroutine.
 */
using UnityEngine;
using System.Collections;

public class Buttons : MonoBehaviour {

  public void Achievement () {
    SocialService.ShowAchievement ();
  }

  public void Back () {
    Navigation.Instance.Back ();
  }

  public void FreeGift () {
    IncentiveService.Instance.DoCelebration();
  }

  public void FacebookWowShare () {
    FBActionHandler.Instance.ShareScoreOnFB (ScoreManager.highScore);
  }

  public void IncentiveWheel () {
    // The title text comes from Localize using the key built from the Messages member. The same
    // pattern is used for every panel this class opens.
    ContextMenu.Instance.UILabel.text = Localize.Instance.GetTextValue (Localize.GetMemberName (() => Messages.fortune_wheel));
    ContextMenu.Instance.Show (ContextMenu.Instance.fortuneWheelPanel);
  }

  public void Language () {
    ContextMenu.Instance.UILabel.text = Localize.Instance.GetTextValue (Localize.GetMemberName (() => Messages.language));
    ContextMenu.Instance.Show (ContextMenu.Instance.languagePanel);
  }

  public void LoginToFB () {
    FBActionHandler.Instance.FBLogin ();
  }

  public void LogOutFromFB () {
    FBActionHandler.Instance.FBLogout ();
  }

  public void Leaderboard () {
    SocialService.ShowLeaderBoard ();
  }

  public void Like () {
    // CURRENT_OFFER is set before DoCelebration so the celebration runs for the like offer.
    // FreeGift calls DoCelebration without setting it, so it uses whatever offer is already
    // current.
    IncentiveService.Instance.CURRENT_OFFER = IncentiveService.OFFERS.FACEBOOK_LIKE;
    IncentiveService.Instance.DoCelebration ();
    // The flag is stored first so that CheckLike, which reads it, hides the like button at once.
    // On later launches ContextMenu.Start repeats the check.
    ContextMenu.Instance.SetFlagToLikeButton ();
    ContextMenu.Instance.CheckLike();
    Application.OpenURL (CONSTANT.FB_PAGE_LINK);
    Notification.Notify.ClosePopUp ();
  }

  public void MoreGames () {
    AnalyticsService.ReportEventToFacebook (AnalyticsService.MORE_GAME_SCENE);
    ContextMenu.Instance.UILabel.text = Localize.Instance.GetTextValue (Localize.GetMemberName (() => Messages.more_games));
    ContextMenu.Instance.Show (ContextMenu.Instance.moreGamesPanel);
    MoreGamesUi.Init();
  }

  public void MoreMenuShow () {
    MoreMenuSlider.instance.ShowMoreMenu();
  }

  public void MoreMenuHide () {
    MoreMenuSlider.instance.HideMoreMenu();
  }

  public void PurchasePage () {
    Navigation.Instance.LoadLevel (Navigation.LEVEL.PURCHASE);
  }

  public void Play () {
    GameManager.Instance.DoPlay ();
  }

  public void PlaySound () {
    SoundManager.Instance.PlaySound (SoundManager.Instance.button);
  }

  public void Replay () {
    // Reloads the scene at build index 0 instead of calling GameManager.DoPlay.
    Application.LoadLevel (0);
  }

  public void ToggleSideBar () {
    ContextMenu.Instance.ToggleSideBar();
  }

  public void Rate () {
    AnalyticsService.ReportEventToFacebook (AnalyticsService.RATE_BUTTON_EVENT);
    RateApp.Rate();
  }

  public void RemoveAd () {
    IStore.Buy (".removead");
  }

  public void RestorePurchase () {
    IStore.Restore ();
  }

  public void Share (bool isScoreShare) {
    // The more menu is closed first, but only if it exists and is open. Share_Stat skips this
    // step.
    if (MoreMenuSlider.instance && MoreMenuSlider.isMoreMenuOpen) {
      MoreMenuSlider.instance.HideMoreMenu ();
    }
    StartCoroutine (Sharing (isScoreShare));
  }

  public void Share_Stat (bool isScoreShare) {
    StartCoroutine (Sharing (isScoreShare));
  }

  private IEnumerator Sharing (bool isScoreShare) {
    // WaitForSeconds runs on scaled time. While DoPause holds Time.timeScale at 0, the share does
    // not fire until time resumes.
    yield return new WaitForSeconds (0.2f);
    SocialService.Instance.Share (isScoreShare, false);
  }

  public void Stat () {
    ContextMenu.Instance.UILabel.text = Localize.Instance.GetTextValue (Localize.GetMemberName (() => Messages.stats));
    ContextMenu.Instance.Show (ContextMenu.Instance.statPanel);
  }

  public void ToggleSound () {
    // The callback receives isSound. Only turning sound on plays the click, and the ContextMenu
    // sound sprite is swapped to match either state.
    SoundManager.Instance.ToggleSound (delegate (bool isSound) {
      if (isSound) {
        SoundManager.Instance.PlaySound (SoundManager.Instance.button);
        ContextMenu.Instance.UISound.sprite = SoundManager.Instance.soundOnSprite;
      } else {
        ContextMenu.Instance.UISound.sprite = SoundManager.Instance.soundOffSprite;
      }
    });
  }

  public void WatchAd () {
    AdScheme.Instance.ShowVideoAd (VideoType.INCENTIVE_BONUS);
  }

  public void WatchRevivalAd () {
    // Revival goes through GameManager.DoRevive, which restores the last score and replays without
    // resetting it. WatchAd, by contrast, requests a video directly.
    GameManager.Instance.DoRevive ();
  }
}
