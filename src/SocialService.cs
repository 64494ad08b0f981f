using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using static Notification;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using Services.API;

public class SocialService : MonoBehaviour {
	const string IS_LOGGED_IN = "CS_IS_LOGGED_IN";
	public static SocialService Instance;
	bool isScoreShareAsked;

	Dictionary<int, string> ACHIEVEMENT_IDS = new Dictionary<int, string>(){
		{5, "YOUR_ACHIEVEMENT_ID_5"},
		{10, "YOUR_ACHIEVEMENT_ID_10"},
		{25, "YOUR_ACHIEVEMENT_ID_25"},
		{50, "YOUR_ACHIEVEMENT_ID_50"},
		{100, "YOUR_ACHIEVEMENT_ID_100"},
		{200, "YOUR_ACHIEVEMENT_ID_200"},
		{500, "YOUR_ACHIEVEMENT_ID_500"}
	};

	void Awake() {
		Init();
	}

	void Start() {
		NativeActivity.OnPermissionGranted += OnPermissionGranted;
		NativeActivity.OnPermissionDeniedOnce += OnPermissionDeniedOnce;
		NativeActivity.OnPermissionDeniedForever += OnPermissionDeniedForever;
		PlayGamesPlatform.Activate();

		CheckLogin();
	}

	void Init() {
		if (Instance == null)
			Instance = this;
	}

	void Update() {
		if (ACHIEVEMENT_IDS.ContainsKey(ScoreManager.score))
			UnlockAchievement(ACHIEVEMENT_IDS[ScoreManager.score]);
	}

	public void InitFacebook() {
		if (!FB.IsInitialized)
			FB.Init(InitCallback, OnHideUnity);
		else
			FB.ActivateApp();
	}

	void InitCallback() {
		if (FB.IsInitialized)
			FB.ActivateApp();
		else {
		}
	}

	void OnHideUnity(bool isGameShown) { }
	
	public static void ShareOnFacebook(System.Action<bool> success) {
		FB.ShareLink(
			new System.Uri("https://fb.me/YOUR_APP_LINK_ID"),
			Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.shared_title)),
			Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.download_this_amazing_game)),
			new System.Uri("https://www.ralvetro.com/common/fb/icon.png"),
			result => {
				if (!result.Cancelled && (result.Error == null || result.Error == string.Empty))					
					success(true);
				else
					success(false);
			});
	}

	public static void InviteOnFacebook(System.Action<bool> success) {
		FB.Mobile.AppInvite(
			new System.Uri("https://fb.me/YOUR_APP_LINK_ID"),
			new System.Uri("https://www.ralvetro.com/common/fb/icon.png"),
			result => {
				if(!result.Cancelled && (result.Error == null || result.Error == string.Empty))
					success(true);
				else
					success(false);
			});
	}

	void CheckLogin() {
		if (IsAlreadyLoggedIn()) {
			Login((bool success) => { });
		}
	}

	public static void Login(System.Action<bool> success) {
		if (!Social.localUser.authenticated) {
			Social.localUser.Authenticate((bool done) => {
				if (done) {
					SetLoginStatus(true);
					success(true);
					SetScore(ScoreManager.highScore);
				} else {
					SetLoginStatus(false);
					success(false);
				}
			});
		} else {
			success(true);
		}
	}

	public static void UnlockAchievement(string id) {
		if (Social.localUser.authenticated) {
			Social.ReportProgress(id, 100, (bool success) => { });
		}
	}

	public static void SetScore(int score) {
		if (Social.localUser.authenticated) {
			Social.ReportScore(score, CONSTANT.LEADERBOARD_ID, (bool success) => { });
		}
	}

	public static void ShowLeaderBoard() {
		if (Social.localUser.authenticated)
			Social.ShowLeaderboardUI();
		else {
			Login((bool success) => {
				if (success)
					Social.ShowLeaderboardUI();
				else
					Notify.OpenPopUp(Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.oops)), Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.there_was_a_problem_connection_to_the_network)), TYPE.ERROR);
			});
		}
	}

	public static void ShowAchievement() {
		if (Social.localUser.authenticated)
			Social.ShowAchievementsUI();
		else {
			Login((bool success) => {
				if (success)
					Social.ShowAchievementsUI();
				else
					Notify.OpenPopUp(Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.oops)), Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.there_was_a_problem_connection_to_the_network)), TYPE.ERROR);
			});
		}
	}

	public static void LogOut() {
		SetLoginStatus(false);
		PlayGamesPlatform.Instance.SignOut();
	}

	static bool IsAlreadyLoggedIn() { //bypass loggin checker
		return PlayerPrefs.GetInt(IS_LOGGED_IN) == 0 ? true : false;
	}

	static void SetLoginStatus(bool loggedIn) {
		PlayerPrefs.SetInt(IS_LOGGED_IN, loggedIn ? 0 : 1);
	}

	static bool IsAchievementAlreadyUnlocked(string id) {
		return PlayerPrefs.GetInt(id) == 1 ? true : false;
	}

	public void Share(bool isScoreShare = false, bool ignorePermission = false) {
		isScoreShareAsked = isScoreShare;
		string message = string.Empty;
		if (isScoreShare) {
			message = Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.just_managed_a_score));
			message = FacebookManager.Instance.Replace100(message, message.IndexOf("100"), 3, ScoreManager.highScore.ToString());
			if (ScoreManager.highScore == 0)
				message = Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.download_this_amazing_game));
		} else {
			message = Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.download_this_amazing_game));
		}
		Share(Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.shared_title)), message, ignorePermission);
	}

	public void Share(string title, string message, bool ignorePermission = false) {
		if (!ignorePermission && !NativeActivity.IsPermitted(AndroidPermission.WRITE_EXTERNAL_STORAGE)) {
			NativeActivity.RequestPermission(AndroidPermission.WRITE_EXTERNAL_STORAGE);
		} else {
			StartCoroutine(Sharing(title, message));
		}
	}

	public IEnumerator Sharing(string title, string message) {
		yield return new WaitForEndOfFrame();				
		int width = Screen.width;
		int height = Screen.height;
		var tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();
		ShareAPI.ShareImage(title, message, tex);
		Destroy(tex);
	}

	private void OnPermissionGranted(string permission) {
		if (permission == NativeActivity.GetPermissionString(AndroidPermission.WRITE_EXTERNAL_STORAGE))
			Share(isScoreShareAsked, false);
	}

	private void OnPermissionDeniedOnce(string permission) {
		if (permission == NativeActivity.GetPermissionString(AndroidPermission.WRITE_EXTERNAL_STORAGE)) {
#if UNITY_ANDROID
			Notify.OpenPopUp("Access Permission", "Qubely needs read and write permission to include screenshot in your share message.", TYPE.SHARE_WARNING);
#endif
		}
	}

	private void OnPermissionDeniedForever(string permission) {
		if (permission == NativeActivity.GetPermissionString(AndroidPermission.WRITE_EXTERNAL_STORAGE))
			Share(false, true); //bypass permssion		
	}
}
