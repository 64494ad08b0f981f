/*
 * Shared modal popup and progress overlay. OpenPopUp records the popup type in CURRENT_ACTION,
 * sets the title, text, button layout and icon, and zooms the panel in. Submit carries out the
 * confirming action for that type once the popup has closed, while ClosePopUp() is the dismiss
 * path that Navigation.Back uses. Both routes go through ClosingPopUp, which animates out, clears
 * isOpened, hides the canvas and only then runs its callback. The first instance becomes Notify.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class Notification : MonoBehaviour {

	public static Notification Notify;

	public GameObject canvas;

	public enum TYPE
	{
		ERROR,
		SUCCESS,
		RATE,
		REVIVAL,
		ERROR_REVIVAL,
		PAUSE,
		WOW_SHARE,
		EXIT_WARNING,
		SHARE_WARNING
	}
	/// <summary>
	/// Set by OpenPopUp and read by Submit and ClosePopUp to decide what closing the popup does.
	/// </summary>
	public TYPE CURRENT_ACTION;

	// Popup
	// ->
	public Image NotificationPanel;
	public Text UIPopUpTitle, UIPopUpDescription;
	public GameObject UIParentPopUp;

	public GameObject UIRateImage, UIRevivalImage,UICoinRevivalImage, UISuccessImage, UIErrorImage, UIPAUSEImage, UIWOWShareImage, UIWarningImage;
	/// <summary>
	/// Layout by index: 0 and 1 form the two-choice row and 2 is the single button; buttonTexts
	/// uses the same indices.
	/// </summary>
	public GameObject[] buttons; 
	public Text[] buttonTexts; 

	// ProgressBar
	// ->
	public GameObject UIParentProgressBar, UIProgressBarLoading;
	public Image UIProgressBarPanel;

	/// <summary>
	/// Blocks repeated Submit presses until the close callback clears it.
	/// </summary>
	private bool isClicked;
	/// <summary>
	/// Read by Navigation.Back; it stays true from OpenPopUp until ClosingPopUp finishes.
	/// </summary>
	public bool isOpened;

	void Awake()
	{
		if (Notify == null)
		{
			Notify = this;	
		}
	}

	//
	// ProgressBar
	// ->

	public void ShowProgressBar(System.Action<bool> isShowing)
	{
		StartCoroutine(ShowingProgressBar(delegate(bool isShown) {
			// The callback runs after both the zoom-in and zoom-out steps of ShowingProgressBar
			// have finished.
			isShowing(isShown == true ? true : false);
		}));
	}

	public void HideProgressBar () {
		StartCoroutine(HidingProgressBar());
	}

	//
	// Popup
	// ->
	public void OpenPopUp(string title, string description, TYPE T)
	{
		isOpened = true;
		canvas.SetActive(true);
		Actions.FadeTo(this, NotificationPanel, 0.9f, 0.2f);
		UIPopUpTitle.text = title;
		UIPopUpDescription.text = description;

		// Types with a single answer use buttons[2], and types that ask a question use buttons[0]
		// and buttons[1]; each case stores its type and shows exactly one icon.
		switch(T)
		{
		case TYPE.SUCCESS:
			buttons[0].SetActive(false);
			buttons[1].SetActive(false);
			buttons[2].SetActive(true);
			buttonTexts[2].text = Localize.Instance.GetTextValue(Localize.GetMemberName(()=>Messages.ok));
			CURRENT_ACTION = TYPE.SUCCESS;
			ShowIconImage(UISuccessImage);
			StartCoroutine(ShowingPopUp());
			break;
		case TYPE.ERROR:
			buttons[0].SetActive(false);
			buttons[1].SetActive(false);
			buttons[2].SetActive(true);
			buttonTexts[2].text =Localize.Instance.GetTextValue(Localize.GetMemberName(()=>Messages.ok)); 
			CURRENT_ACTION = TYPE.ERROR;
			ShowIconImage(UIErrorImage);
			StartCoroutine(ShowingPopUp());
			break;
		case TYPE.ERROR_REVIVAL:
			buttons[0].SetActive(false);
			buttons[1].SetActive(false);
			buttons[2].SetActive(true);
			buttonTexts[2].text = Localize.Instance.GetTextValue(Localize.GetMemberName(()=>Messages.ok)); 
			CURRENT_ACTION = TYPE.ERROR_REVIVAL;
			ShowIconImage(UIErrorImage);
			StartCoroutine(ShowingPopUp());
			break;
		case TYPE.REVIVAL:
			buttons[0].SetActive(true);
			buttons[1].SetActive(true);
			buttons[2].SetActive(false);
			buttonTexts[0].text = Localize.Instance.GetTextValue(Localize.GetMemberName(()=>Messages.resume)); 
			buttonTexts[1].text = Localize.Instance.GetTextValue(Localize.GetMemberName(()=>Messages.no)); 
			CURRENT_ACTION = TYPE.REVIVAL;
			ShowIconImage(UIRevivalImage);
			StartCoroutine(ShowingPopUp());
			break;
		case TYPE.RATE:
			buttons[0].SetActive(true);
			buttons[1].SetActive(true);
			buttons[2].SetActive(false);
			buttonTexts[0].text = Localize.Instance.GetTextValue(Localize.GetMemberName(()=>Messages.yes)); 
			buttonTexts[1].text = Localize.Instance.GetTextValue(Localize.GetMemberName(()=>Messages.no)); 
			CURRENT_ACTION = TYPE.RATE;
			ShowIconImage(UIRateImage);
			StartCoroutine(ShowingPopUp());
			break;
		case TYPE.PAUSE:
			buttons[0].SetActive(false);
			buttons[1].SetActive(false);
			buttons[2].SetActive(true);
			buttonTexts[2].text = Localize.Instance.GetTextValue(Localize.GetMemberName(()=>Messages.resume)); 
			CURRENT_ACTION = TYPE.PAUSE;
			ShowIconImage(UIPAUSEImage);
			// PAUSE skips the zoom coroutine: ShowingPopUP sets full scale and a fixed panel alpha
			// at once.
			UIPAUSEImage.transform.localScale = PV.V_1_1_1;
			ShowingPopUP();
			break;
		case TYPE.WOW_SHARE:
			buttons[0].SetActive(true);
			buttons[1].SetActive(true);
			buttons[2].SetActive(false);
			buttonTexts[0].text = Localize.Instance.GetTextValue("share");
			buttonTexts[1].text = Localize.Instance.GetTextValue(Localize.GetMemberName(()=>Messages.no));
			CURRENT_ACTION = TYPE.WOW_SHARE;
			ShowIconImage(UIWOWShareImage);
			StartCoroutine(ShowingPopUp());
			break;
		case TYPE.EXIT_WARNING:
			buttons[0].SetActive(true);
			buttons[1].SetActive(true);
			buttons[2].SetActive(false);
			buttonTexts[0].text = Localize.Instance.GetTextValue(Localize.GetMemberName(()=>Messages.yes));
			buttonTexts[1].text = Localize.Instance.GetTextValue(Localize.GetMemberName(()=>Messages.no));
			CURRENT_ACTION = TYPE.EXIT_WARNING;
			ShowIconImage(UIWarningImage);
			StartCoroutine(ShowingPopUp());
			break;
		case TYPE.SHARE_WARNING:
			buttons[0].SetActive(true);
			buttons[1].SetActive(true);
			buttons[2].SetActive(false);
			// These two labels are fixed strings rather than localized ones.
			buttonTexts[0].text = "ACCEPT";
			buttonTexts[1].text = "SHARE ANYWAY";
			CURRENT_ACTION = TYPE.SHARE_WARNING;
			ShowIconImage(UIWarningImage);
			StartCoroutine(ShowingPopUp());
			break;
		}
	}

	private void ShowIconImage (GameObject UIImage)
	{
		// All eight icons are hidden first, so only the requested one stays visible whatever the
		// previous popup showed.
		UISuccessImage.SetActive(false);
		UIRevivalImage.SetActive(false);
		UIErrorImage.SetActive(false);
		UIRateImage.SetActive(false);
		UIPAUSEImage.SetActive(false);
		UICoinRevivalImage.SetActive(false);
		UIWOWShareImage.SetActive(false);
		UIWarningImage.SetActive(false);
		UIImage.SetActive(true);
	}

	public void ClosePopUp()
	{
		// A popup closed while time is stopped resumes the game first.
		if(Time.timeScale == 0)
		{
			GameManager.Instance.DoResume();
		}

		StartCoroutine(ClosingPopUp(delegate(bool isClosed) {
			GlobalData.isInPause = false;
			isClicked = false;
			
			// Dismissing the share warning still shares, passing true as the second argument where
			// Submit passes false.
			if(CURRENT_ACTION == TYPE.SHARE_WARNING)
			{
				SocialService.Instance.Share(false, true);
			}

			// Declining a revival, or closing a revival error, records the score.
			if(CURRENT_ACTION == TYPE.REVIVAL || CURRENT_ACTION == TYPE.ERROR_REVIVAL)
			{
				Stat.SetScore();
			}
		}));
	}

	public void ClosePopUp(System.Action<bool> done)
	{
		StartCoroutine(ClosingPopUp(delegate(bool isClosed) {
			done(isClosed == true ? true : false);
		}));
	}

	public void Submit()
	{
		// Every close callback clears the flag, so a second press during the close animation does
		// nothing.
		if(!isClicked)
		{
			isClicked = true;
			
			switch(CURRENT_ACTION)
			{
			case TYPE.SUCCESS:
				ClosePopUp(delegate(bool isClosed) {
					isClicked = false;
				});
				break;
			case TYPE.ERROR:
				ClosePopUp(delegate(bool isClosed) {
					isClicked = false;
				});
				break;
			case TYPE.ERROR_REVIVAL:
				ClosePopUp(delegate(bool isClosed) {
					isClicked = false;
	
					// After a revival error, confirming restarts the gameplay scene.
					Navigation.Instance.LoadLevel(Navigation.LEVEL.GAMEPLAY);
				});
				break;
			case TYPE.RATE:
				ClosePopUp(delegate(bool isClosed) {
					AnalyticsService.ReportEventToFacebook(AnalyticsService.RATE_POPUP_EVENT);
					isClicked = false;
					
					// Confirming the rate prompt stops it from showing again and then opens
					// CONSTANT.RATE_URL.
					RateApp.isNeedToShow = false;
					
					Application.OpenURL(CONSTANT.RATE_URL);
				});
				break;
			case TYPE.REVIVAL:
				ClosePopUp(delegate(bool isClosed) {
					GameManager.Instance.DoRevive();
					isClicked = false;
					
				});
				break;
			case TYPE.PAUSE:
				// Resume is called before the close starts, so the game is running during the
				// close animation.
				GameManager.Instance.DoResume();
				ClosePopUp(delegate(bool isClosed) {
					GlobalData.isInPause = false;
					isClicked = false;
				});
				break;
			case TYPE.WOW_SHARE:
				ClosePopUp(delegate(bool isClosed) {
					FBActionHandler.Instance.ShareScoreOnFB(ScoreManager.score);
					isClicked = false;
				});
				break;
			case TYPE.EXIT_WARNING:
				ClosePopUp(delegate(bool isClosed) {
					Application.Quit();
					isClicked = false;
				});
				break;
			case TYPE.SHARE_WARNING:
				ClosePopUp(delegate(bool isClosed) {
					SocialService.Instance.Share(false, false);
					isClicked = false;
				});
				break;
			}
		}
	}

	/// <summary>
	/// Shows the popup at once at full scale, with no waits.
	/// </summary>
	private void ShowingPopUP ()
	{
		canvas.SetActive(true);
		NotificationPanel.color = Colors.Alpha(NotificationPanel.color, 220);
		UIParentPopUp.transform.localScale = PV.V_1_1_1;
	}

	private IEnumerator ShowingProgressBar(System.Action<bool> isShown)
	{
		canvas.SetActive(true);
		Actions.FadeTo(this, NotificationPanel, 0.9f, 0.2f);
		UIParentProgressBar.SetActive(true);
		// Zooms the spinner past full size and back again, the same pop that popups use.
		Actions.ZoomTo(this, UIProgressBarLoading, PV.V_1P3_1P3_1P3, 0.2f);
		yield return PV.P2;
		Actions.ZoomTo(this, UIProgressBarLoading, PV.V_1_1_1, 0.2f);
		yield return PV.P2;
		isShown(true);
	}

	private IEnumerator HidingProgressBar() {
		Actions.ZoomTo(this, UIProgressBarLoading, PV.V_1P3_1P3_1P3, 0.2f);
		yield return PV.P2;
		Actions.ZoomTo(this, UIProgressBarLoading, Vector3.zero, 0.2f);
		Actions.FadeTo(this, UIProgressBarPanel, -0.1f, 0.2f);
		yield return PV.P2;
		// Only the progress parent is hidden; the shared canvas stays active.
		UIParentProgressBar.SetActive(false);
	}

	private IEnumerator ShowingPopUp()
	{
		Actions.ZoomTo(this, UIParentPopUp, PV.V_1P3_1P3_1P3, 0.2f);
		yield return PV.P2;
		Actions.ZoomTo(this, UIParentPopUp, PV.V_1_1_1, 0.2f);
	}

	private IEnumerator ClosingPopUp(System.Action<bool> isClosed)
	{
		// Every close, whatever its type, clears RateApp.isNeedToShow.
		RateApp.isNeedToShow = false;
		
		// The overshoot step is skipped when no popup is marked open, but the wait, the zoom-out
		// and the fade still run.
		if(isOpened) {
			Actions.ZoomTo(this, UIParentPopUp, PV.V_1P3_1P3_1P3, 0.2f);
		}
		yield return PV.P2;
		Actions.ZoomTo(this, UIParentPopUp, Vector3.zero, 0.2f);
		Actions.FadeTo(this, NotificationPanel, -0.1f, 0.2f);
		
		yield return PV.P2;
		
		isOpened = false;
		
		canvas.SetActive(false);
		// The callback runs only after isOpened is cleared and the canvas is hidden, so a callback
		// can open a new popup.
		isClosed(true);
		
		yield return null;
	}
}
