/*
 * Holds scene references for the menu canvas and switches which panels and header controls are
 * visible. Show is the entry point for panel changes: it turns off every known panel and header
 * control, then turns back on the requested panel, plus reload or back and the label for overlay
 * panels. Opening and closing the side bar, and dismissing the whole menu, are coroutine
 * animations built on Actions.FadeTo and MoveTo. HidingSideBarItems is shared by the toggle,
 * HideSideBarItemsMenu and HidingMenu.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ContextMenu : MonoBehaviour {
  public static ContextMenu Instance;
  public Canvas canvas;

  //BACKGROUND
  public Image menuPanel;
  public GameObject homeMenuParent;
  public GameObject gamePlayParent;
  public GameObject statPanel;
  public GameObject fortuneWheelPanel;
  public GameObject moreGamesPanel;
  public GameObject languagePanel;
  public GameObject topItems;
  public GameObject bottomItems;
  public Image sidebarPanel;

  public GameObject sideBar;
  public GameObject sideBarButton;//menu button
  public GameObject sideBarItems;
  public GameObject back;
  public GameObject reload;
  public GameObject label;
  public GameObject resumeVideoButton;
  public GameObject resumeRubyButton;
  public GameObject fbLoginButton;

  public Text UILabel;
  public Image UISound;
  public Text UIRubyBalance;
  public GameObject tutorialParent;
  public Text tutorialText;

  /// <summary>
  /// Only the first instance registers. Later copies keep running, but Instance still points to the
  /// first.
  /// </summary>
  void Awake () {
    if (Instance == null) {
      Instance = this;
    }
  }

  void Start () {
    CheckLike ();
    canvas.worldCamera = CameraService.mainCamera;
  }

  public void HideAllMenu () {
    StartCoroutine (HidingMenu ());
  }

  public void ToggleSideBar () {
    // The visibility of the menu button is the open/closed state: a visible button means the side
    // bar is closed.
    if (sideBarButton.activeSelf) {
      sideBarButton.SetActive (false);
      sideBarItems.SetActive (true);
      sidebarPanel.gameObject.SetActive(true);
      // Items are placed at y 600 and then moved to 0 over 0.2 seconds, so they slide down into
      // view while the backdrop fades toward 0.8.
      sideBarItems.transform.localPosition = new Vector3 (sideBarItems.transform.localPosition.x, 600.0f, 0.0f);
      StartCoroutine (Actions.FadeTo (sidebarPanel, 0.8f, 0.2f));
      StartCoroutine (Actions.MoveTo (sideBarItems, new Vector3 (sideBarItems.transform.localPosition.x, 0.0f, 0.0f), 0.2f));
    } else {
      StartCoroutine (HidingSideBarItems());
    }
  }

  public void CheckLike () {
    // GetInt returns 0 for a missing key, so the like button stays visible until
    // SetFlagToLikeButton stores 1.
    if (PlayerPrefs.GetInt ("incentive_service_is_liked") == 1) {
      MoreMenuSlider.instance.facebookLikeGO.SetActive (false);
    }
  }

  public void SetFlagToLikeButton () {
    PlayerPrefs.SetInt ("incentive_service_is_liked", 1);
  }

  private IEnumerator HidingMenu () {
    float duration = 0.5f;

    StartCoroutine (Actions.FadeTo (menuPanel, 0.0f, duration));
    StartCoroutine (HidingSideBarItems());
    StartCoroutine (Actions.MoveTo (sideBar, new Vector3 (sideBar.transform.position.x, 600, 0), duration));
    StartCoroutine (Actions.MoveTo (topItems, new Vector3 (topItems.transform.position.x, 600, 0), duration));
    StartCoroutine (Actions.MoveTo (bottomItems, new Vector3 (bottomItems.transform.position.x, -600, 0), duration));
    // Waits 0.5 seconds, the same duration as the animations above, before swapping the home menu
    // for the gameplay parent, so the slide-out stays visible.
    yield return PV.P5;
    FBActionHandler.Instance.fbParentFriendList.SetActive(false);
    gamePlayParent.SetActive(true);
    tutorialParent.transform.parent = this.transform;
    homeMenuParent.SetActive (false);
    yield return null;
  }

  public void HideSideBarItemsMenu () {
    StartCoroutine (HidingSideBarItems());
  }

  public IEnumerator HidingSideBarItems () {
    StartCoroutine (Actions.FadeTo(sidebarPanel, 0, 0.2f));
    // Only the move is awaited; the fade runs alongside it for the same 0.2 seconds. Afterwards
    // the menu button is restored, which ToggleSideBar reads as closed.
    yield return StartCoroutine (Actions.MoveTo(sideBarItems, new Vector3(sideBarItems.transform.localPosition.x, 600.0f, 0), 0.2f));
    sidebarPanel.gameObject.SetActive(false);
    sideBarItems.SetActive(false);
    sideBarButton.SetActive(true);
  }

  public void Show ( GameObject panelName ) {
    gamePlayParent.SetActive (false);
    statPanel.SetActive (false);
    homeMenuParent.SetActive(false);
    languagePanel.SetActive (false);
    moreGamesPanel.SetActive (false);
    fortuneWheelPanel.SetActive (false);
    back.SetActive (false);
    label.SetActive (false);
    reload.SetActive (false);

    // The friend list is hidden for every panel except the home menu. It is shown with the home
    // menu only while logged in; otherwise it is left as it was.
    if ( panelName != homeMenuParent ) {
      FBActionHandler.Instance.friendList.SetActive (false);
    } else if ( FBActionHandler.Instance.IsLoggedIn) {
      FBActionHandler.Instance.friendList.SetActive (true);
    }

    if ( panelName != homeMenuParent && panelName != gamePlayParent ) {
      // These four overlay panels get reload, and any other panel that is neither home nor
      // gameplay gets back. For example, Show(statPanel) leaves statPanel, reload and label as the
      // only ones active among those toggled above.
      if ( panelName == languagePanel || panelName == fortuneWheelPanel || panelName == moreGamesPanel || panelName == statPanel ) {
        reload.SetActive (true);
      } else {
        back.SetActive (true);
      }
      label.SetActive (true);
    }
    panelName.SetActive (true);
  }

  public void ActiveResumeButton ( GameObject button ) {
    // Both resume buttons are cleared first. Passing null hides both, and passing one of them
    // leaves exactly that one visible.
    resumeRubyButton.SetActive (false);
    resumeVideoButton.SetActive (false);
    if (button != null) {
      button.SetActive (true);
    }
  }
}
