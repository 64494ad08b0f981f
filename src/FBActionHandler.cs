/*
 * Connects the game's UI to the Facebook SDK through FacebookManager. A single persistent instance
 * starts the SDK, forwards login, logout, share, invite and score calls, and builds a horizontally
 * scrolled leaderboard of friend rows. LoadScore clears the cached score and friend lists and
 * queries them again; LoadScorePanel turns scoresList into rows, records each shown user id in
 * scorePresent and sets userRank, and LoadFriends appends friends not already listed. Other
 * components learn of outcomes through the static fbEventHandler event raised by FireFBEvent.
 * RequestResponse fetches incoming app requests, deletes them and shows them as gift
 * notifications.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using Facebook;
using Facebook.Unity;
using Facebook.MiniJSON;
using System.Linq;
using FBIntegration;
using static Notification;
using UnityEngine.Analytics;

public class FBActionHandler : MonoBehaviour
{
	/// <summary>
	/// Set by the first instance to wake; any later copy destroys itself in Awake.
	/// </summary>
	public static FBActionHandler Instance;
	/// <summary>
	/// Keys are the user ids that LoadScorePanel has already given a row, so LoadFriends skips
	/// them; cleared each time the panel is rebuilt.
	/// </summary>
	Dictionary<string,bool> scorePresent = new Dictionary<string, bool>();

	public delegate void FBEventHandler (FB_EVENTS events);
	public delegate void TapInFightUI ();
	/// <summary>
	/// Static, so subscribers such as FBEventReceiver attach without holding a reference to the
	/// instance.
	/// </summary>
	public static event FBEventHandler fbEventHandler;
	public static event TapInFightUI tapInFightUI;

	public bool IsLoggedIn
	{
		get { return FacebookManager.Instance.IsLoggedIn; }
	}

	/// <summary>
	/// 1-based position of the local user's row in the last built leaderboard; stays 0 until
	/// LoadScorePanel finds the user's id.
	/// </summary>
	private int userRank = 0;
	/// <summary>
	/// Holds the score between PublishPermission and PublishAuthCallBack so the callback can send
	/// it.
	/// </summary>
	private int myScore = 0;

	/// <summary>
	/// Number of rows currently in FBScrollViewList; LoadScorePanel resets it and LoadFriends
	/// increases it.
	/// </summary>
	private int userCount = 0;
	private int friendLoadedCount = 0;
	
	public Canvas canvas;
	public GameObject FBScrollRow;
	public GameObject FBScrollViewList;
	public GameObject fbParentFriendList;
	public GameObject friendList;

	public FightPopup fightPopup;

	public int UserCount
	{
		get { return userCount; }
	}

	public static void FireFBEvent (FB_EVENTS events)
	{
		// Raising an event that has no subscribers would throw, hence the null check.
		if(fbEventHandler!=null)
			fbEventHandler(events);
	}

	void Awake ()
	{
		// Keeps one instance across scene loads; a duplicate created by reloading a scene is
		// destroyed before it can initialise the SDK again.
		if (Instance == null)
		{
			Instance = this;
			DontDestroyOnLoad (this.gameObject);
			FacebookManager.Instance.InitFB("YOUR_FACEBOOK_APP_ID");
		}
		else
		{
			Destroy (this.gameObject);
		}
	}
	
	void OnLevelWasLoaded ( )
	{
		// The main camera changes with each scene, so the persistent canvas must be pointed at the
		// new one.
		canvas.worldCamera = CameraService.mainCamera;
	}

	public void UpdateScoreLocalization()
	{
		for(int i=0;i<FBScrollViewList.transform.childCount;i++)
		{
			DataFB temp = FBScrollViewList.transform.GetChild(i).GetComponent<DataFB>();
			// Rows whose score text was blanked (zero scores and friend rows) stay blank; the
			// others get the score label re-read in the current language.
			if(temp.scoreText.text.ToString() != string.Empty)
				temp.scoreText.text = Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.score)) +"    "+ temp.score;

			if(temp.ID == FacebookManager.Instance.ID)
			{
				temp.userName.text = Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.you));
			}
		}
	}

	public void StartPlay()
	{
		if(tapInFightUI != null)
			tapInFightUI();
	}

	public void GetFriends ()
	{
		FacebookManager.Instance.GetFriends ();
		GetInvitableFriends ();
	}

	public void GetRequests()
	{
		// The reply is handled by RequestResponse.
		FB.API("/me/apprequests?fields=data,from,to,id,object", HttpMethod.GET, RequestResponse, null);
	}

	public void CheckFBConnection ()
	{
		FacebookManager.Instance.CheckNetConnection ();
	}

	public void RequestResponse(IGraphResult result)
	{
		if(result.Error == null)
		{
			var dict = FBIntegration.Util.DeserializeJSONRequest (result.RawResult);
			var resultData = dict ["data"] as List<object>;
			for (int i=0;i<resultData.Count;i++)
			{
				var data = resultData[i] as Dictionary<string, object>;
				var fromData = data["from"] as Dictionary<string, object>;
				var toData = data["to"] as Dictionary<string, object>;
				
				string fromName = fromData["name"] as string;
				string fromID = fromData["id"] as string;
				string objectID = data["id"] as string;
				if (data.ContainsKey("message"))
				{
				    string msg = data["message"] as string;
				}
				
				string toName = toData["name"] as string;
				string toID = toData["id"] as string;

				// Fetches the object attached to each request: a request whose object has a type
				// is treated as a gift, and any other request is only deleted.
				FB.API(objectID+"?fields=object,from", HttpMethod.GET, delegate(IGraphResult graphResult) {
					if(graphResult.ResultDictionary.ContainsKey("object")){
						var requestObject = graphResult.ResultDictionary["object"] as Dictionary<string, object>;
						if (requestObject.ContainsKey("type"))
						{
							// starCount ends as 25 whether or not the object id matches
							// FacebookManager.giftID.
							int starCount = 25;
							if(requestObject["id"].ToString()==FacebookManager.giftID)
							{
								starCount=25;
							}
							// The request is deleted first, so the next GetRequests does not
							// return it again; the sender's picture is loaded only after the
							// delete answers, and the notification is shown with or without that
							// picture.
							FB.API(objectID, HttpMethod.DELETE, delegate(IGraphResult myGraphresult) {
								FB.API(FBIntegration.Util.GetPictureURL(fromID.ToString(), 128, 128), HttpMethod.GET, delegate(IGraphResult pictureResult)
								{
									if(pictureResult.Error != null)
									{
										GiftNotification.Instance.ShowGiftNotif(fromName,null,starCount);
									}
									else
									{
										// The 128 by 128 rect matches the picture size asked for
										// in GetPictureURL.
										Sprite spriteRender = Sprite.Create(pictureResult.Texture,new Rect(0, 0, 128, 128), new Vector2(0,0));
										GiftNotification.Instance.ShowGiftNotif(fromName,spriteRender,starCount);
									}
								}, null);
							}, null);
						}
					}
					else
					{
						FB.API(objectID, HttpMethod.DELETE, delegate(IGraphResult myGraphresult) {
						}, null);
					}
				}, null);
			}
		}
		else
		{
			
		}
	}

	public static void GetInvitableFriends()
	{
		string query = "/me/invitable_friends?fields=id,first_name";
		FB.API(query, HttpMethod.GET, GetInvitableFriendsCallback, null);
	}	
	
	private static void GetInvitableFriendsCallback(IGraphResult result) {
		if (result.Error != null) {
				Debug.LogError(result.Error);
				return;
		}
		
		object friendsH;
		// The cached invitable list is replaced only when the reply has a data entry; on an error
		// the old list is kept.
		if (result.ResultDictionary.TryGetValue("data", out friendsH)) {
			FacebookManager.Instance.invitableFriendList = (List<object>)friendsH;
		}
	}


	void OnApplicationPause (bool pauseStatus)
	{
		// pauseStatus is false when the app resumes, so the SDK is initialised again at that
		// point.
		if(!pauseStatus)
		{
			FacebookManager.Instance.InitFB("YOUR_FACEBOOK_APP_ID");
		}
	}
	
	public void FBLogin ()
	{
		// Stored in PlayerPrefs before login starts, so the flag survives a restart.
		PlayerPrefs.SetInt("FBLoginPressed",1);
		FacebookManager.Instance.LogInFB ();
	}

	public void FBLogout()
	{
		FB.LogOut();
		// The local flag is cleared directly, then the LOGOUT event lets FBEventReceiver hide the
		// friend UI.
		FacebookManager.Instance.IsLoggedIn = false;
		FireFBEvent(FB_EVENTS.LOGOUT);
	}

	public void ShareScoreOnFB(int score)
	{
		FacebookManager.Instance.ShareScoreOnFB((bool success) =>
		{
			if (success)
				AnalyticsService.Report(AnalyticsService.NORMAL_SCORE_SHARED);
		}, score);
	}

	public void Invite()
	{
		FacebookManager.Instance.InviteAppUsers();
	}

	public void InviteAppUsers ()
	{
		FacebookManager.Instance.InviteAppUsers();
	}
	
	public void LoadScore ()
	{
		// WaitForLoadScorePanel polls scoresList, so setting it to null makes that coroutine wait
		// until the list is set again.
		FacebookManager.Instance.scoresList = null;
		FacebookManager.Instance.friendList = null;
		FacebookManager.Instance.QueryScores ();
		GetInvitableFriends();
	}

	public void SendScore (int score)
	{
		PublishPermission(score);
	}

	IEnumerator WaitForLoadScorePanel ()
	{
		// Checks once per frame; if scoresList is never set, the coroutine never finishes.
		while (FacebookManager.Instance.scoresList == null) 
		{
			yield return null;
		}
		LoadScorePanel ();
	}

	public bool isFightAvailable()
	{
		// A fight needs a row above the local user, so rank 1 and the unknown rank 0 are refused.
		if(Facebook.Unity.FB.IsLoggedIn && userRank>1)
			return true;
		else
			return false;
	}

	public void ShowFightUI(bool value)
	{
		fightPopup.gameObject.SetActive(value);
		
		// Child indices are 0-based and ranks are 1-based: for userRank 3, upper is child 1 (rank
		// 2) and lower is child 2 (the local user).
		DataFB upper = FBScrollViewList.transform.GetChild(userRank-2).GetComponent<DataFB>();
		DataFB lower = FBScrollViewList.transform.GetChild(userRank-1).GetComponent<DataFB>();

		fightPopup.SetData(upper,lower);
	}

	public void ShowFriendListUI(bool value)
	{
		if(userCount>0)
			friendList.SetActive(value);
	}
	
	public void RepositionFriendList()
	{
		// Centres the local user's row, with rows 492 units apart (246 * 2) measured from the
		// middle of the list. For example, with 5 rows and rank 2, count = 2 and requiredPos = (2
		// - 1) * 492 = 492.
		float count = ((float)userCount-1) / 2;
		float requiredPos = (count - ((float)userRank-1)) * (246) * 2;
		FBScrollViewList.transform.localPosition = new Vector3(requiredPos,FBScrollViewList.transform.localPosition.y,0);
	}
	
	public void LoadFriends ()
	{
		foreach (object dylist in FacebookManager.Instance.friendList)
		{

			var di = (Dictionary<string, object>)dylist;
			
			var score = "0";
			string username = string.Empty;
			string userid = string.Empty;
			
			Image UserAvatar;
			
			username = di["name"].ToString();
			userid = di["id"].ToString();			
			
			// Users already shown with a score are skipped, so each id gets one row.
			if(scorePresent.ContainsKey(userid)) continue;
			
			userCount++;
				
			GameObject newObject = (GameObject)GameObject.Instantiate(FBScrollRow);
			newObject.transform.SetParent(FBScrollViewList.transform);
			newObject.transform.localScale = Vector3.one;
			newObject.transform.localPosition = new Vector3(newObject.transform.localPosition.x,newObject.transform.localPosition.y,0);
			newObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
			DataFB t = newObject.GetComponent<DataFB>();
			t.userName.text = username;
			t.rank.text = userCount.ToString();
			
			// Friend rows end up with empty score text, and UpdateScoreLocalization leaves that
			// text empty.
			t.scoreText.text = Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.score)) +"    "+ score;
			t.scoreText.text = string.Empty;
			
			t.ID = userid;
			t.score = score;
			
			// Captured in each iteration, so each picture callback writes into its own row.
			UserAvatar = t.userPic;

			#region FOCUS_POSITION
			// Recomputed after each row is added, because userCount grows while userRank stays
			// fixed.
			float count = ((float)userCount-1) / 2;
			float requiredPos = (count - ((float)userRank-1)) * (246) * 2;
			
			FBScrollViewList.transform.localPosition = new Vector3(requiredPos,FBScrollViewList.transform.localPosition.y,0);
			#endregion

			FB.API(FBIntegration.Util.GetPictureURL(userid.ToString(), 128, 128), HttpMethod.GET, delegate(IGraphResult pictureResult)
			{
				if(pictureResult.Error != null)
				{
				}
				else
				{
					// The row may be destroyed by a rebuild before the picture arrives; Unity's
					// equality check reports a destroyed Image as null.
					if(UserAvatar != null)
						UserAvatar.sprite = Sprite.Create(pictureResult.Texture,new Rect(0, 0, 128, 128), new Vector2(0,0));
				}
			}, null);
		}
	}
	
	public void LoadScorePanel ()
	{
		// Old rows are removed first; Destroy takes effect at the end of the frame.
		foreach(Transform child in FBScrollViewList.transform)
			Destroy(child.gameObject);

		userCount = 0;
		scorePresent.Clear();

		foreach (object dylist in FacebookManager.Instance.scoresList) 
		{
			// A row's rank is its position in scoresList, counted from 1.
			userCount++;
			
			var entry = (Dictionary<string, object>) dylist;
			string score = string.Empty;
			string username = string.Empty;
			string userid = string.Empty;
			
			var user = (Dictionary<string, object>)entry["user"];
			score = entry ["score"].ToString ();
			username = user ["name"].ToString();
			userid = user ["id"].ToString();
			
			GameObject newObject = (GameObject)GameObject.Instantiate(FBScrollRow);
			newObject.transform.SetParent(FBScrollViewList.transform);
			newObject.transform.localPosition = new Vector3(newObject.transform.localPosition.x,newObject.transform.localPosition.y,0);
			newObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
			newObject.transform.localScale = Vector3.one;
			DataFB t = newObject.GetComponent<DataFB>();
			t.userName.text = username;
			t.rank.text = userCount.ToString();
			t.ID = userid;
			
			t.scoreText.text = Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.score)) +"    "+ score;
			// A score of 0 is shown with no score text.
			if(int.Parse(score)==0 || score == string.Empty)
				t.scoreText.text = string.Empty;
			
			t.score = score;

			// Marks the id so LoadFriends does not add a second row for it.
			scorePresent[userid] = true;

			Image UserAvatar = t.userPic;
			// On the local user's row, the gift and challenge buttons are hidden and invite and
			// logout are shown. The list is scrolled to centre this row using the same spacing as
			// RepositionFriendList.
			if(t.ID == FacebookManager.Instance.ID)
			{
				userRank = userCount;
				t.sendGiftButton.SetActive(false);
				t.challengeButton.SetActive(false);
				t.userName.text = Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.you));
				t.inviteButton.SetActive(true);
				t.logoutButton.SetActive(true);
				
				float count = ((float)FacebookManager.Instance.scoresList.Count-1) / 2;
				float requiredPos = (count - ((float)userRank-1)) * (246) * 2;
				
				FBScrollViewList.transform.localPosition = new Vector3(requiredPos,FBScrollViewList.transform.localPosition.y,0);
			}
			FB.API(FBIntegration.Util.GetPictureURL(userid.ToString(), 128, 128), HttpMethod.GET, delegate(IGraphResult pictureResult)
			{
				if(pictureResult.Error != null)
				{
				}
				else
				{
					if(UserAvatar != null)
						UserAvatar.sprite = Sprite.Create(pictureResult.Texture,new Rect(0, 0, 128, 128), new Vector2(0,0));
				}
			}, null);
		}
	}

	public void Challenges()
	{
		FacebookManager.Instance.RequestChallenge(null,ScoreManager.highScore);
	}

	public void PublishPermission(int score)
	{
		// Nothing is sent while logged out or for a zero score.
		if(!IsLoggedIn || score == 0)
			return;

		myScore = score;

		// The score is sent only when the token already holds publish_actions; otherwise it is
		// just kept in myScore.
		if(AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions"))
		{
			FacebookManager.Instance.SendScore(score);
		}
	}

	private void PublishAuthCallBack(ILoginResult result)
	{
		if(result.Error != null)
		{
		}
		else
		{
			// Sends the score stored by PublishPermission once the login succeeds.
			FacebookManager.Instance.SendScore(myScore);
		}
	}
}
