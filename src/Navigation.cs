/*
 * Handles scene changes and the Back key. LoadLevel fades the loading panel in, waits fadeDuration
 * and then loads the scene by build index; after the load, OnLevelWasLoaded fades the panel out
 * again. Back closes the topmost overlay first and otherwise steps toward the home menu or an exit
 * prompt. The first instance becomes Instance.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class Navigation : MonoBehaviour {

	public static Navigation Instance;

	public GameObject canvasParent;
	public Image loadingPanel;

	/// <summary>
	/// The values are scene build indices passed to SceneManager.LoadScene.
	/// </summary>
	public enum LEVEL
	{
		GAMEPLAY = 0,
		STAT = 1,
		INCENTIVE_WHEEL = 2,
		MORE = 3,
		LANGUAGE = 4,
		PURCHASE = 5,
	}

	public bool isInLoading;
	private WaitForSeconds waitForSeconds;
	public float fadeDuration = 0.8f;

	// Awake is called when the script instance is being loaded
	void Awake()
	{
		if (Instance == null)
		{
			Init();
		}
	}

	void Init ()
	{
		// The wait is built once from fadeDuration, so a later change to fadeDuration alters the
		// fade but not the wait.
		waitForSeconds = new WaitForSeconds(fadeDuration);
		Instance = this;
	}

	// Methods
	// * * * * * *
	public void LoadLevel (LEVEL levelNo)
	{
		StartLoading((int)levelNo);
	}

	public void LoadLevel (int levelNo)
	{
		StartLoading(levelNo);
	}

	// Methods
	// * * * * * * * * * * * * * * * * * * * * * * * * * * * * * *
	void Update ()
	{
		// for android support
		if (Input.GetKeyUp (KeyCode.Escape))
		{
			// While time runs normally in gameplay, Escape closes a featured ad or pauses; when
			// time is stopped or the player is outside gameplay, it acts as Back.
			if(Time.timeScale == 1)
			{
				if(GlobalData.isInGamePlay)
				{
					if(FeaturedAdUi.self.isOpenFeaturedAd) {
						FeaturedAdUi.self.OnClickCloseButton();
					} else {
						GameManager.Instance.DoPause();
					}
				}
				else
				{
					Back();
				}
			}
			else
			{
				Back();
			}
		}
	}

	public void Back()
	{
		// Checked in priority order: the more menu, then the featured ad, then the popup; each of
		// these returns early and skips hiding the side bar.
		if(MoreMenuSlider.instance && MoreMenuSlider.isMoreMenuOpen && MoreMenuSlider.instance.gameObject.activeInHierarchy)
		{
			MoreMenuSlider.instance.HideMoreMenu();
			return;
		}

		if(FeaturedAdUi.self.isOpenFeaturedAd)
		{
			FeaturedAdUi.self.OnClickCloseButton();
			return;
		}

		if(Notification.Notify.isOpened)
		{
			Notification.Notify.ClosePopUp();
			return;
		}
		else 
		{
			if(ContextMenu.Instance.homeMenuParent.activeSelf && !ContextMenu.Instance.sideBarItems.activeSelf)
			{
				// On the home menu with the side bar hidden, Back asks before quitting.
				Notification.Notify.OpenPopUp("EXIT", "EXIT THE GAME?", Notification.TYPE.EXIT_WARNING);
			}
			else if(ContextMenu.Instance.statPanel.activeSelf || ContextMenu.Instance.languagePanel.activeSelf || ContextMenu.Instance.fortuneWheelPanel.activeSelf || ContextMenu.Instance.moreGamesPanel.activeSelf) 
			{
				// From any of these panels, Back loads scene 0, the gameplay scene.
				LoadLevel(0);
			}
			else
			{
				ContextMenu.Instance.Show(ContextMenu.Instance.homeMenuParent);
			}
		}

		StartCoroutine(ContextMenu.Instance.HidingSideBarItems());
	}

	void OnApplicationPause ()
	{
		if (GlobalData.isInGamePlay)
		{
			GameManager.Instance.DoPause();
		}
	}

	// Methods
	// * * * * * * * * * * * * * * * * * * * * * * * * * * * * * *

	private void StartLoading(int levelNo)
	{
		// A request made while a load is in progress is ignored.
		if (!isInLoading)
		{
			canvasParent.SetActive(true);
			isInLoading = true;
			StartCoroutine(OnStartLoading(levelNo));
		}
	}

	private IEnumerator OnStartLoading (int levelNo)
	{
		StartCoroutine(Actions.FadeTo(loadingPanel, 1.0f, fadeDuration));
		yield return waitForSeconds;
		SceneManager.LoadScene(levelNo);
		yield return null;
	}

	private void EndLoading ()
	{
		StartCoroutine(OnEndLoading());
	}

	private IEnumerator OnEndLoading ()
	{
		canvasParent.SetActive(true);
		StartCoroutine(Actions.FadeTo(loadingPanel, 0f, fadeDuration));
		yield return waitForSeconds;
		isInLoading = false;
		canvasParent.SetActive(false);
		yield return null;
	}

	void OnLevelWasLoaded ()
	{
		isInLoading = false;
		canvasParent.SetActive(false);
		EndLoading();		
	}
}
