/*
 * Holds one friend score row: its labels, picture, score and ID strings, and four buttons, which
 * Scene's FriendRow fills.
 */
using UnityEngine;
using UnityEngine.UI;

public class DataFB : MonoBehaviour {

	public Text userName;
	public Text rank;
	public Text scoreText;
	public Image userPic;

	public string score;
	public string ID;

	public GameObject sendGiftButton;
	public GameObject challengeButton;
	public GameObject inviteButton;
	public GameObject logoutButton;
}
