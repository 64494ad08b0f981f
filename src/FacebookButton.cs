/*
 * Hides the first-login reward badge and moves the connect label once a stored key exists. The
 * check runs on enable and again after login or logout events, and the handler is subscribed only
 * while the component is enabled.
 */
using UnityEngine;

public class FacebookButton : MonoBehaviour {

	const string KEY_FIRST_TIME_FB_LOG_IN   =  "keyFirstTimeFBLogIn";

	public GameObject ruby25;

	public RectTransform connect;


	void OnEnable() {
		CheckToHide25Ruby();

		FBActionHandler.fbEventHandler += FBEventReceived;
	}

	void OnDisable (){
		FBActionHandler.fbEventHandler -= FBEventReceived;
	}

	void FBEventReceived(FB_EVENTS events) {
		switch (events) {
		case FB_EVENTS.LOGIN_SUCCESS:
			PlayerPrefs.SetInt(KEY_FIRST_TIME_FB_LOG_IN, 1);
			CheckToHide25Ruby();
			break;
		case FB_EVENTS.LOGOUT:
			PlayerPrefs.SetInt(KEY_FIRST_TIME_FB_LOG_IN, 1);
			CheckToHide25Ruby();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Only the key's presence matters, not its value, so once it is set the badge stays hidden on
	/// every later enable.
	/// </summary>
	void CheckToHide25Ruby() {
		if(PlayerPrefs.HasKey(KEY_FIRST_TIME_FB_LOG_IN)) {
			ruby25.SetActive(false);
			connect.anchoredPosition = new Vector3(15, 0, 0);
		}
	}
}
