/*
 * Holds a gift popup's sender name, picture and star-count fields, and destroys its own popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftPopup : MonoBehaviour {

	public static GiftPopup Instance;
	public Text userName;
	public Image userPic;
	public Text giftStar;

	void Awake(){
		Instance = this;
	}

	public void DeleteSelf ()
	{
		Destroy (gameObject);
	}
}
