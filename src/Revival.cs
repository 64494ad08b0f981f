/*
 * Drains the image over five seconds once enabled and closes the popup when it runs out; disabling
 * refills it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Revival : MonoBehaviour {
	public Image full;
	bool isOpened;
	float fillAmount = 1;

	void OnEnable() {
		isOpened = true;
	}

	void Update() {
		if (isOpened) {
			fillAmount -= Time.deltaTime / 5;
		}
		full.fillAmount = fillAmount;
		if (fillAmount < 0 && isOpened) {
			isOpened = false;
			Notification.Notify.ClosePopUp();
		}
	}

	void OnDisable() {
		isOpened = false;
		full.fillAmount = 1;
		fillAmount = 1;
	}
}
