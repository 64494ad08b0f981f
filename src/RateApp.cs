/*
 * Decides when to offer a review and opens the rating popup or store page, marking the review key
 * in PlayerPrefs once either is used.
 */
using UnityEngine;
using static Notification;

public class RateApp : MonoBehaviour {
	public const string REVIEW_KEY = "reviewKey";
	public static bool isNeedToShow;

	public static bool CheckForReviewApp() {
		// Offers only while the key is 0, at game over, after 30 or more games played.
		if (PlayerPrefs.GetInt(REVIEW_KEY) == 0 && GlobalData.isInGameOver) {
			int totalGamePlay = int.Parse(Stat.GetTotalGamePlayed());
			if (totalGamePlay >= 30) {
				isNeedToShow = true;
				return true;
			}
		}
		return false;
	}

	public static void ShowReview() {
		PlayerPrefs.SetInt(REVIEW_KEY, 1);
		Notify.OpenPopUp(Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.rate)), Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.if_you_like_this_game)), TYPE.RATE);
	}

	public static void Rate() {
		PlayerPrefs.SetInt(REVIEW_KEY, 1);
		Application.OpenURL(CONSTANT.RATE_URL);  
	}
}
