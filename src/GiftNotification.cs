/*
 * Keeps one persistent spawner that creates a gift popup per received gift, sets its sender,
 * picture and count, and shows each one 3 seconds after the one before.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GiftNotification : MonoBehaviour
{
	public static GiftNotification Instance;

	public GameObject GiftPopup;

	int count = 0;
	/// <summary>
	/// The first instance is kept across scenes and any later duplicate destroys itself.
	/// </summary>
	void Awake(){
		if (Instance == null) {
			Instance = this;
			DontDestroyOnLoad (gameObject);
		} else {
			Destroy (gameObject);
		}

    }

	public void ShowGiftNotif(string name,Sprite image,int giftCount){
      count++;
		GiftPopup obj = Instantiate (GiftPopup).GetComponent<GiftPopup> ();
		obj.transform.SetParent (Instance.transform);
		obj.transform.localScale = new Vector3 (0.5f, 0.5f, 1);
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localEulerAngles = Vector3.zero;
		obj.userName.text = name;
		obj.userPic.sprite = image;
		obj.giftStar.text = giftCount + string.Empty;

		StartCoroutine (EnableGiftPopup (obj.gameObject));
	}

	IEnumerator EnableGiftPopup (GameObject go)
	{		
		// count is the number of popups still waiting, this one included, so the nth of them waits
		// n×3 seconds. For example, the third of three gifts received together waits 9 seconds.
		yield return new WaitForSeconds (count * 3);
		count--;
		FBActionHandler.FireFBEvent (FB_EVENTS.GIFT_RECEIVE_SUCCESS);
		if (go) {
			go.SetActive (true);
		}
	}

}
