/*
 * Wraps the Facebook SDK in one persistent object that signs the player in, keeps their name, ID
 * and app link, and sends gifts, challenges, invites, shares and leaderboard scores. Every request
 * is asynchronous, and each callback reports its outcome by firing an FB_EVENTS value through
 * FBActionHandler. Sign-in runs InitFB, then SetInit or AuthCallBack, then GetProfile, which fills
 * ProfileName, ID and AppLinkURL. Share and Invite build a Uri from AppLinkURL, so they need
 * GetProfile's app-link callback to have run first. Gifts, challenges and non-user invites first
 * make a cheap Graph call through CheckFBNet and send only if it succeeds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Linq;
using Facebook.Unity;

public class FacebookManager : MonoBehaviour
{
	#region Singleton

	private static FacebookManager _instance;
	public static FacebookManager Instance {
		// AddComponent runs Awake at once, and Awake assigns _instance, so the new object is
		// already in place when this returns.
		get { 					
			if (_instance == null) {
				GameObject go = new GameObject ("FBManager");
				go.AddComponent<FacebookManager> ();
			}
			return _instance;
		}
	}

	#endregion

	public static bool fbInitCalled = false;

	public static string giftID = "YOUR_GIFT_OBJECT_ID";

	public bool IsLoggedIn { get; set; }

	public string ProfileName { get; set; }

	public string ID { get; set; }

	public string Score {get;set;}

	public Sprite ProfilePic { get; set; }

	public string AppLinkURL { get; set; }

	public List<object> scoresList { get; set; }

	public List<object> friendList { get; set; }

	public List<object> invitableFriendList { get; set; }

	void Awake ()
	{
		// The object survives scene loads, so the login state and cached profile last for the
		// whole session.
		DontDestroyOnLoad (gameObject);
		_instance = this;
	}

	public void InitFB (string appID="")
	{
		// On the first call the SDK is initialized and SetInit later syncs the login state. On
		// later calls only IsLoggedIn is refreshed and an app activation is logged.
		if (!FB.IsInitialized) {
			// Initialize the Facebook SDK
			if (appID == string.Empty) {
				FB.Init (SetInit, OnHideUnity);
			} else {
				FB.Init (appID, true, true, true, false, false, null, "en_US", OnHideUnity, SetInit);
			}
		} else {
			// Already initialized, signal an app activation App Event
			IsLoggedIn = FB.IsLoggedIn;
			FB.ActivateApp ();
		}
	}

	bool isFBChecking = false;
	public void CheckFBNet (Action<bool> success)
	{
		// Only one check runs at a time. A call made while one is pending returns and never
		// invokes its callback.
		if (isFBChecking) {
			return;
		}
		isFBChecking = true;

		FB.API ("/me?fields=first_name", HttpMethod.GET, delegate(IGraphResult result) {
			// The flag is cleared before the callback runs, so the callback can start a new check
			// itself.
			isFBChecking = false;
			if (result.Cancelled || !string.IsNullOrEmpty(result.Error)) {
				success (false);
			} else {
				success (true);
			}
		});
	}

	#region Login / Logout


	public void LogInFB ()
	{
		List<string> permissions = new List<string> ();
		permissions.Add ("public_profile");
		permissions.Add ("user_friends");
		FB.LogInWithReadPermissions (permissions, AuthCallBack);
	}

	#endregion

	private void AuthCallBack (ILoginResult result)
	{
		if (result.Error != null) {
			// A network error fires CONNECTION_FAILURE and then also LOGIN_FAILED, so listeners
			// see both events.
			if (result.Error.Contains ("CONNECTION_FAILURE") || result.Error.Contains ("ERR_NAME_NOT_RESOLVED") || result.Error.Contains ("ERR_INTERNET_DISCONNECTED")) {
				FBActionHandler.FireFBEvent (FB_EVENTS.CONNECTION_FAILURE);
			}

			FBActionHandler.FireFBEvent (FB_EVENTS.LOGIN_FAILED);
			Instance.IsLoggedIn = false;
		} else if (FB.IsLoggedIn) {
			// GetInt returns 0 when the key is missing, so this analytics report is sent once per
			// install.
			if (PlayerPrefs.GetInt (AnalyticsService.FB_LOGIN_ONCE) == 0) {
				AnalyticsService.Report (AnalyticsService.FB_LOGIN_ONCE);
				PlayerPrefs.SetInt (AnalyticsService.FB_LOGIN_ONCE, 1);
			
			}
			IsLoggedIn = true;
			GetProfile ();
			// A second login asks for publish permission after the read login. Its result is not
			// examined.
			if (!AccessToken.CurrentAccessToken.Permissions.Contains ("publish_actions")) {
				FB.LogInWithPublishPermissions (new List<string> () { "publish_actions" }, (ILoginResult lresult) => {
				});
			}
		} else {
			Instance.IsLoggedIn = false;
			FBActionHandler.FireFBEvent (FB_EVENTS.LOGIN_FAILED);
		}
	}

	private void SetInit ()
	{
		// This covers a session restored from an earlier login, which fetches the profile without
		// showing a login dialog.
		if (FB.IsLoggedIn) {
			GetProfile ();
			FB.ActivateApp ();
		} else {
		}

		IsLoggedIn = FB.IsLoggedIn;
	}

	/// <summary>
	/// The SDK calls this when its dialogs cover or reveal the game. Setting timeScale to 0 pauses
	/// time-based play until the game is shown again.
	/// </summary>
	private void OnHideUnity (bool isGameShown)
	{
		if (!isGameShown) {
			Time.timeScale = 0;
		} else {
			Time.timeScale = 1;
		}
	}

	/// <summary>
	/// Starts two independent requests. DisplayUsername fires LOGIN_SUCCESS and DealWithAppLink
	/// sets AppLinkURL, and either can finish first.
	/// </summary>
	public void GetProfile ()
	{
		FB.API ("/me?fields=first_name", HttpMethod.GET, DisplayUsername);
		FB.GetAppLink (DealWithAppLink);
	}

	public void CheckNetConnection ()
	{
		FB.API ("/me?fields=first_name", HttpMethod.GET, GetUserInfo);
	}

	void GetUserInfo (IResult result)
	{
		if (result.Error == null) {
			FBActionHandler.FireFBEvent(FB_EVENTS.HOST_FOUND);
		} else {
			if (result.Error.Contains("UnknownHostException")) {
				FBActionHandler.FireFBEvent(FB_EVENTS.UNKNOWN_HOST);
				return;
			}
		}
	}


	private void DealWithAppLink (IAppLinkResult result)
	{
		// An empty link result falls back to the fixed app link, so AppLinkURL is never left empty
		// once this has run.
		if (!string.IsNullOrEmpty (result.Url)) {
			AppLinkURL = string.Empty + result.Url + string.Empty;
		}
		else {
			AppLinkURL = "https://fb.me/YOUR_APP_LINK_ID";
		}
	}

	private void DisplayUsername (IResult result)
	{
		if (result.Error == null) {
			// Concatenating with string.Empty turns the dictionary object into a string.
			ProfileName = string.Empty + result.ResultDictionary ["first_name"];
			ID = string.Empty + result.ResultDictionary ["id"];
			FBActionHandler.FireFBEvent (FB_EVENTS.LOGIN_SUCCESS);
		} else {
			Instance.IsLoggedIn = false;
			FBActionHandler.FireFBEvent (FB_EVENTS.LOGIN_FAILED);
		}
	}

	private void DisplayProfilePic (IGraphResult result)
	{
		if (result.Texture != null) {
			// The fixed 128×128 rect needs a texture at least that large. The default Vector2 puts
			// the pivot at the bottom-left corner.
			ProfilePic = Sprite.Create (result.Texture, new Rect (0, 0, 128, 128), new Vector2 ());
		}
	}

	#region Feed

	public void Share ()
	{
		FB.FeedShare (
			toId: string.Empty,
			link: new Uri (AppLinkURL),
			linkName: "Hello this is the title",
			linkCaption: "This is the caption",
			linkDescription: "Check out this game",
			picture: new Uri ("https://www.studio.example/common/fb/icon.png"),
			mediaSource: string.Empty,
			callback: ShareCallback
		);
	}

	private void ShareCallback (IResult result)
	{
		if (result.Cancelled) {
		} else if (!string.IsNullOrEmpty (result.Error)) {
		} else if (!string.IsNullOrEmpty (result.RawResult)) {
		}
	}

	#endregion

	#region Invite

	public void Invite ()
	{
		FB.Mobile.AppInvite (
			new Uri (AppLinkURL),
			new Uri ("https://www.studio.example/common/fb/icon.png"),
			callback: InviteCallback);
	}
		
	#endregion

	#region Scores

	/// <summary>
	/// Gifts the this friend.
	/// </summary>
	/// <param name="IDs">player ids for gifts</param>
	public void SendGift (List<string> IDs = null)
	{
		Instance.CheckFBNet(delegate(bool success) {
			if (success) {
				// The request text is "25 " followed by the localized currency name.
				FB.AppRequest ("25 " + Localize.Instance.GetTextValue (Localize.GetMemberName (() => Messages.currency)),
					OGActionType.SEND,
					giftID,
					IDs,
					string.Empty,
					Localize.Instance.GetTextValue (Localize.GetMemberName (() => Messages.send_gift)),
					SendGiftCallback
				);

			} else {
				FBActionHandler.FireFBEvent(FB_EVENTS.GIFT_SEND_FAILED);
				return;
			}
		});
	}

	private void SendGiftCallback (IAppRequestResult result)
	{
		object obj = new object ();
		// The keys are checked in the order cancelled, error, request. A result with none of them
		// fires no event.
		if (result.ResultDictionary.TryGetValue ("cancelled", out obj)) {
			FBActionHandler.FireFBEvent (FB_EVENTS.GIFT_SEND_CANCELLED);
		} else if (result.ResultDictionary.TryGetValue ("error", out obj)) {
			FBActionHandler.FireFBEvent (FB_EVENTS.GIFT_SEND_FAILED);
		} else if (result.ResultDictionary.TryGetValue ("request", out obj)) {
			AnalyticsService.Report (AnalyticsService.FB_STAR_GIVEN);
			FBActionHandler.FireFBEvent (FB_EVENTS.GIFT_SEND_SUCCESS);
		}
	}

	public string Replace100(string str, int index, int length, string replace)
		   {
			   return str.Remove(index, Math.Min(length, str.Length - index))
				   .Insert(index, replace);
		   }

	public void ShareScoreOnFB (Action<bool> success, int score)
	{
		string shareMessage = Localize.Instance.GetTextValue (Localize.GetMemberName (() => Messages.just_managed_a_score));
		// The localized message must contain "100", because its first occurrence is where the
		// score is placed.
		shareMessage = Replace100(shareMessage, shareMessage.IndexOf("100"), "100".Length, score.ToString());
		// A score of 0 drops the score message and uses the download message instead.
		if (score == 0) {
			shareMessage = Localize.Instance.GetTextValue (Localize.GetMemberName (() => Messages.download_this_amazing_game));
		}
		FB.ShareLink (new Uri ("https://fb.me/YOUR_APP_LINK_ID"), Localize.Instance.GetTextValue (Localize.GetMemberName (() => Messages.shared_title)),
			shareMessage, new Uri ("https://www.studio.example/common/fb/icon.png"), delegate(IShareResult result) {
				if (result.Cancelled) {
					FBActionHandler.FireFBEvent (FB_EVENTS.SHARE_CANCELLED);
				} else if (!string.IsNullOrEmpty (result.Error)) {
					FBActionHandler.FireFBEvent (FB_EVENTS.SHARE_FAILED);
				}
				if (result.Cancelled || !string.IsNullOrEmpty (result.Error)) {
					// cancel share
					success (false);

				} else {
					success (true);
					FBActionHandler.FireFBEvent (FB_EVENTS.SHARE_SUCCESS);
					AnalyticsService.Report (AnalyticsService.FB_POST);
				}
			});
	}

	public void RequestChallenge (List<string> IDs = null, int highScore = 0)
	{
		string data = string.Empty;
		string message = Localize.Instance.GetTextValue (Localize.GetMemberName (() => Messages.just_managed_a_score));
		message = Replace100(message, message.IndexOf("100"), "100".Length, highScore.ToString());
		string title = Localize.Instance.GetTextValue (Localize.GetMemberName (() => Messages.challenge));
		// The score travels with the request as JSON. For example, 250 gives
		// {"challenge_score":250}.
		data = "{\"challenge_score\":" + highScore + "}";
		Instance.CheckFBNet (delegate(bool success) {
			if (success) {
				FB.AppRequest (
					message: message,
					to: IDs,
					excludeIds: null,
					maxRecipients: null,
					data: data,
					title: title,
					callback: AppRequestCallback
				);
			} else {
				FBActionHandler.FireFBEvent (FB_EVENTS.CHALLENGE_FAILED);
				return;
			}
		});
	}

	private void AppRequestCallback (IAppRequestResult result)
	{
		// An error returns early, before the result dictionary is read.
		if (result.Error != null) {
			Debug.LogError (result.Error);
			FBActionHandler.FireFBEvent (FB_EVENTS.CHALLENGE_FAILED);
			return;
		}

		object obj = new object ();
		if (result.ResultDictionary.TryGetValue ("cancelled", out obj)) {
			FBActionHandler.FireFBEvent (FB_EVENTS.CHALLENGE_CANCELLED);
		} else if (result.ResultDictionary.TryGetValue ("request", out obj)) {
			AnalyticsService.Report (AnalyticsService.FB_CHALLENGE);

			FBActionHandler.FireFBEvent (FB_EVENTS.CHALLENGE_SUCCESS);
		}
	}

	private void InviteCallback (IResult result)
	{
		if (result.Cancelled) {
		} else if (!string.IsNullOrEmpty (result.Error)) {
		} else if (!string.IsNullOrEmpty (result.RawResult)) {
			AnalyticsService.Report (AnalyticsService.FB_FRIEND_INVITE);
		}
	}

	/// <summary>
	/// Invites friends who have not installed the app
	/// </summary>
	public void InviteNonAppUsers ()
	{
		Instance.CheckFBNet(delegate(bool success) {
			if (success) {
				string message = Localize.Instance.GetTextValue (Localize.GetMemberName (() => Messages.download_this_amazing_game));
				List<object> filters = new List<object> ();
				// The app_non_users filter limits the picker to friends who do not have the app.
				// At most 30 can be picked.
				filters.Add ("app_non_users");
				FB.AppRequest (message: message,
					to: null,
					filters: filters,
					maxRecipients: 30,
					data: null,
					title: Localize.Instance.GetTextValue (Localize.GetMemberName (() => Messages.invite_your_friends)),
					callback: InviteAppUsersCallback
				);
			} else {
				FBActionHandler.FireFBEvent(FB_EVENTS.INVITE_FAILED);
				return;
			}
		});
	}

	/// <summary>
	/// Invites friends who already use the app
	/// </summary>
	public void InviteAppUsers ()
	{

		string message = Localize.Instance.GetTextValue (Localize.GetMemberName (() => Messages.invite_your_friends));
		List<object> filters = new List<object> ();
		filters.Add ("app_users");



		// Unlike InviteNonAppUsers, this skips the CheckFBNet check and the recipient limit, and
		// sends no title.
		FB.AppRequest (message: message,
			to: null,
			filters: filters,
			maxRecipients: null,
			data: null,
			title: null,
			callback: InviteAppUsersCallback
		);


	}

	private void InviteAppUsersCallback (IAppRequestResult result)
	{
		if (result.Cancelled) {
			FBActionHandler.FireFBEvent (FB_EVENTS.INVITE_CANCELLED);
		} else if (!string.IsNullOrEmpty (result.Error)) {
			FBActionHandler.FireFBEvent (FB_EVENTS.INVITE_FAILED);
		} else if (!string.IsNullOrEmpty (result.RawResult)) {
			FBActionHandler.FireFBEvent (FB_EVENTS.INVITE_SUCCESS);
		}
	}

	#endregion

	#region Scores

	public void QueryScores ()
	{
		FB.API ("/app/scores?fields=score", HttpMethod.GET, ScoresCallback);
	}

	private void ScoresCallback (IResult result)
	{
		// On failure the chained friend-list request never starts.
		if (result.Error != null) {
			Debug.LogError (result.Error);
			FBActionHandler.FireFBEvent (FB_EVENTS.FRIEND_SCORE_FAILED);
			return;
		}

		// scoresList is set before LoadScorePanel runs, so the panel reads the new scores.
		scoresList = FBIntegration.Util.DeserializeScores (result.RawResult);

		FBActionHandler.Instance.LoadScorePanel ();


		FBActionHandler.FireFBEvent (FB_EVENTS.FRIEND_SCORE_SUCCESS);

		// The friend list is fetched only after the scores arrive, so the two lists load in a
		// fixed order.
		FB.API ("/me/friends", HttpMethod.GET, FriendListCallback);
	}

	private void FriendListCallback (IResult result)
	{
		if (result.Error != null) {
			Debug.LogError (result.Error);
			FBActionHandler.FireFBEvent (FB_EVENTS.FRIEND_LIST_FAILED);
			return;
		}

		// The success event fires before friendList is assigned, so its listeners still see the
		// previous list. LoadFriends runs after the assignment.
		FBActionHandler.FireFBEvent (FB_EVENTS.FRIEND_LIST_SUCCESS);

		friendList = FBIntegration.Util.DeserializeScores (result.RawResult);
		FBActionHandler.Instance.LoadFriends ();
	}

	public void GetFriends ()
	{
		string api = "/me/friends?fields=id,first_name,picture.width(128).height(128)&limit=10";
		FB.API (api, HttpMethod.GET, GetFriendsCallback);
	}

	private void GetFriendsCallback (IGraphResult result)
	{
		if (result.Error != null) {
			Debug.LogError (result.Error);
			return;
		}
	}

	void checkSendScorePermission ()
	{
		if (!AccessToken.CurrentAccessToken.Permissions.Contains ("publish_actions")) {

		} else {
		}
	}

	public void SendScore (int score)
	{
		// The player's current score is read first, and a new one is posted only if it is strictly
		// higher.
		FB.API ("/me/scores?fields=score", HttpMethod.GET, delegate(IGraphResult result) {
			if (result.Error != null) {
				FBActionHandler.FireFBEvent (FB_EVENTS.SCORE_SEND_FAILED);
				Debug.LogError (result.Error);
			} else {
				SimpleJSON.JSONNode node = SimpleJSON.JSON.Parse (result.RawResult);
				// This overwrites ProfileName and ID with the user entry of the first score
				// record. A player who never posted a score has none, and keeps them.
				if (node ["data"].Count > 0) {
					ProfileName = string.Empty + (string)node ["data"] [0] ["user"] ["name"];
					ID = string.Empty + (string)node ["data"] [0] ["user"] ["id"];
				}
				int currentScore = node ["data"] [0] ["score"].AsInt;
				// Example: if 300 is stored, posting 300 fires SCORE_SEND_FAILED without a
				// request, while 350 is posted.
				if (currentScore >= score) {
					FBActionHandler.FireFBEvent (FB_EVENTS.SCORE_SEND_FAILED);
					return;
				}
				Dictionary<string, string> scoreDict = new Dictionary<string, string> ();
				// The Graph POST takes form fields as strings, so the score is sent as text.
				scoreDict ["score"] = string.Empty + score;

				FB.API ("/me/scores", HttpMethod.POST, delegate(IGraphResult postResult) {
					if (postResult.Error != null) {
						FBActionHandler.FireFBEvent (FB_EVENTS.SCORE_SEND_FAILED);
						Debug.LogError (postResult.Error);
					} else {
						FBActionHandler.FireFBEvent (FB_EVENTS.SCORE_SEND_SUCCESS);
					}
				}, scoreDict);
			}
		});
	}

	#endregion




}
