/*
 * Holds push-service IDs set in the Inspector; Start does nothing.
 */
using UnityEngine;

public class PushNotification : MonoBehaviour {
	public string oneSignalAndroidAppID, oneSignalIOSAppID, googleProjectNumber;

	void Start() {
	}
}
