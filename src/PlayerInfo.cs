/*
 * Data for a selectable item; Select passes this component to PurchaseManager.Instance.Select.
 */
using UnityEngine;

public class PlayerInfo : MonoBehaviour {

	public GameObject locker;
	public GameObject meshObject;
	public bool isCharacter;
	public Color destroyColor;

	// Methods
	// * * * * * * * * * * * * * * * * * * * * * * * * * * * * * *
	public void Select ()
	{
		PurchaseManager.Instance.Select(this);
	}
}
