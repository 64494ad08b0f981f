/*
 * Keeps the current score as a static counter, shows it on the gameplay and game-over texts, and
 * stores the high score and last score in PlayerPrefs. While the best-score bar is visible, Update
 * measures progress toward beating the high score and shows a popup at each new 25% milestone, or
 * a new-record popup at 100%. It also grants currency through IStore and tracks a one-time flag
 * for first reaching 50 points.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ScoreManager : MonoBehaviour {
	public static ScoreManager Instance = null;
	public static int score = 0;
	public GameObject UIBestScoreCelebration, UIBestScorePercentageParent;
	public Image UIBestScoreLoadingBar, UIBestScoreBG;
	public Text UIBestScore;
	public GameObject UIPopUpPercentageParent;
	public Image UIPopUpPercentageBG;
	public Text UIPopUpPercentageText;
	public GameObject UIPopUpNewRecordParent;
	public Image UIPopUpNewRecordBG;
	public Text UIPopUpNewRecordText;
	public Text UIGamePlayScore, UIGameOverScore, UIGameOverHighScore;
	int lastPercentage = 0;
	public static int highScore {
		get { return PlayerPrefs.GetInt(CONSTANT.KEY_HS); }
	}

	public static bool isToShow50PlusOffer;

	void Awake() {
		if (Instance == null)
			Instance = this;
	}

	void Start() {
		// The progress bar appears only when the stored high score exceeds 25.
		if (highScore > 25) {
			UIBestScorePercentageParent.SetActive(true);
		} else {
			UIBestScorePercentageParent.SetActive(false);
		}
		ContextMenu.Instance.UIRubyBalance.text = IStore.GetBalance("vc").ToString();
	}

	public void IncreaseScore() {
		score += 1;
		UIGamePlayScore.text = score.ToString();
	}

	void Update() {
		if (UIBestScorePercentageParent.activeSelf) {
			// Compared with highScore + 1, the score that would beat the record.
			int percentage = (int)CMath.GetPercentage(score,highScore + 1);
			UIBestScoreLoadingBar.fillAmount = (float)percentage / 100;
			// Integer division rounds down to a multiple of 25: 74 gives 50, and 130 is capped to
			// 100.
			int milestone = Mathf.Min(percentage, 100) / 25 * 25;
			if (milestone > 0) {
				// lastPercentage is only ever raised, so each milestone pops up once.
				if (milestone > lastPercentage) {
					lastPercentage = milestone;
					if (milestone >= 100) {
						StartCoroutine(ShowPercentagePopUp(Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.new_record)), UIPopUpNewRecordParent, UIPopUpNewRecordText, UIPopUpNewRecordBG));
					} else {
						StartCoroutine(ShowPercentagePopUp(milestone.ToString() + "%", UIPopUpPercentageParent, UIPopUpPercentageText, UIPopUpPercentageBG));
					}
				}
			}
		}
	}

	/// <summary>
	/// Slides the popup in, holds, slides it out and fades its background, then hides all three
	/// objects; the new-record popup also moves the best-score bar away.
	/// </summary>
	IEnumerator ShowPercentagePopUp(string text, GameObject parent, Text t, Image i) {
		parent.SetActive(true);
		t.gameObject.SetActive(true);
		i.gameObject.SetActive(true);
		t.text = text;
		StartCoroutine(Actions.MoveTo(parent, new Vector2(0, -20), 0.2f));
		StartCoroutine(Actions.FadeTo(i, 1.5f, 0.2f));
		yield return PV.P2;
		StartCoroutine(Actions.MoveTo(parent, Vector2.zero, 0.2f));
		yield return PV.S1;
		StartCoroutine(Actions.MoveTo(parent, new Vector2(0, 20), 0.2f));
		yield return PV.P2;
		StartCoroutine(Actions.MoveTo(parent, new Vector2(0, 100), 0.2f));
		if (parent == UIPopUpNewRecordParent)
			StartCoroutine(Actions.MoveTo(UIBestScorePercentageParent, new Vector2(0, 200), 0.2f));
		StartCoroutine(Actions.FadeTo(i, 0, 0.2f));
		yield return PV.P2;
		t.gameObject.SetActive(false);
		i.gameObject.SetActive(false);
		parent.SetActive(false);
	}

	public void SaveHighScore() {
		FBActionHandler.Instance.SendScore(score);
		int hs = PlayerPrefs.GetInt(CONSTANT.KEY_HS);
		// Only a strictly higher score is saved and reported; hs then takes its value so both
		// texts show the new best.
		if (score > hs) {
			PlayerPrefs.SetInt(CONSTANT.KEY_HS, score);
			if (hs > 0) // new record don't show celebration if its for the first time
				UIBestScoreCelebration.SetActive(true);
			SocialService.SetScore(score);
			hs = score;
		}
		UIGameOverHighScore.text = hs.ToString();
		UIBestScore.text = hs.ToString();
	}

	public void SetScoreToGameOverUI() {
		UIGameOverScore.text = GetLastScore().ToString();
	}

	public void ResetCurrentScore() {
		score = 0;
		UIGamePlayScore.text = score.ToString();
	}

	public static void SaveLastScore() {
		PlayerPrefs.SetInt("lastScore", score);
	}

	public static int GetLastScore() {
		return PlayerPrefs.GetInt("lastScore");
	}

	public static void GiveCurrency() {
		IStore.Give("vc", 1);
		ContextMenu.Instance.UIRubyBalance.text = IStore.GetBalance("vc").ToString();
	}

	/// <summary>
	/// True only while the stored flag is 0 and the score is at least 50; SetFlagTo50 writes 1, so
	/// afterwards it stays false.
	/// </summary>
	public static bool IsScored50FirstTime() {
		int count = PlayerPrefs.GetInt("score_manager_is_scored");
		if (count == 0 && score >= 50) {
			isToShow50PlusOffer = true;
			return true;
		}
		return false;
	}

	public static void SetFlagTo50() {
		isToShow50PlusOffer = false;
		PlayerPrefs.SetInt("score_manager_is_scored", 1);
	}
}
