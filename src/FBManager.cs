/*
 * Wraps the Facebook Unity SDK in one persistent MonoBehaviour that initializes the SDK, logs the
 * player in, caches their first name, ID and app link, and runs sharing, invites, gift and
 * challenge requests, score reads and writes, and friend queries. Almost every operation is an
 * asynchronous Graph API or dialog call whose callback reports its outcome by firing an FB_EVENTS
 * value through FBActionHandler. Login state is kept in IsLoggedIn, which InitFB, SetInit,
 * AuthCallBack and DisplayUsername update. Share and Invite build a Uri from AppLinkURL, which
 * GetProfile's app-link callback fills, so a login has to finish first. SendGift, RequestChallenge
 * and InviteNonAppUsers first run CheckFBNet, a probe request that gates the real call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MelvoVel;
using MelvoVel.Foundation;
using Facebook.Unity;
using SimpleJSON;
using FBIntegration;

public class FBManager : MonoBehaviour
{
	public static bool fbInitCalled;
	public bool IsLoggedIn { get; set; }
	public string ProfileName { get; set; }
	public string ID { get; set; }
	public string Score { get; set; }

	public Sprite ProfilePic { get; set; }

	public string AppLinkURL { get; set; }

	/// <summary>
	/// Filled by ScoresCallback from the app scores response.
	/// </summary>
	public List<object> scoresList { get; set; }

	/// <summary>
	/// Filled by FriendListCallback after the scores query succeeds.
	/// </summary>
	public List<object> friendList { get; set; }

	public List<object> invitableFriendList { get; set; }

	private static FBManager _instance = null;

	/// <summary>
	/// True while a CheckFBNet probe is pending; the probe's callback clears it.
	/// </summary>
	bool isFBChecking;

	/// <summary>
	/// When no instance exists, a new GameObject is created; AddComponent runs Awake at once, which
	/// sets _instance, so the getter returns the new component.
	/// </summary>
	public static FBManager Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("FBManager");
				go.AddComponent<FBManager>();
			}

			return _instance;

		}
	}

	/// <summary>
	/// Each FBManager that wakes replaces _instance unconditionally and is kept across scene loads.
	/// </summary>
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		_instance = this;
	}

	/// <summary>
	/// An empty appID uses the SDK's Init overload without an explicit ID. If the SDK is already
	/// initialized, SetInit is not called again, so only IsLoggedIn is refreshed and the app
	/// activation logged; the profile is not refetched.
	/// </summary>
	public	void	InitFB(string appID = "")
	{
		if(!FB.IsInitialized)
		{
			if(appID == string.Empty)
			{
				FB.Init(SetInit, OnHideUnity);
			}
			else
			{
				FB.Init(appID, true, true,true,false,false,null, "en_US", OnHideUnity, SetInit);
			}
		}
		else
		{
			IsLoggedIn = FB.IsLoggedIn;

			FB.ActivateApp();
		}
	}

	/// <summary>
	/// Probes the Graph API with a small request and reports true unless it was cancelled or
	/// errored. A second call made while one is pending returns at once and its callback is never
	/// invoked.
	/// </summary>
	public void CheckFBNet(Action<bool> success)
	{
		if (isFBChecking)
		{
			return;
		}
		isFBChecking = true;
		FB.API("/me?fields=first_name", HttpMethod.GET, (result) =>
			{
				isFBChecking = false;
				if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
				{
					success(false);
				}
				else
				{
					success(true);
				}
			});
	}

	/// <summary>
	/// Only read permissions are requested here; publish_actions is asked for separately in
	/// AuthCallBack once this login succeeds.
	/// </summary>
	public	void	LogInFB()
	{
		List<string> permissions = new List<string>();

		permissions.Add("public_profile");

		permissions.Add("user_friends");

		FB.LogInWithReadPermissions (permissions, AuthCallBack);
	}

	void	AuthCallBack (ILoginResult result)
	{
		if (result.Error != null)
		{
			// A connection-type error fires CONNECTION_FAILURE and then also LOGIN_FAILED below,
			// so listeners receive both events.
			if(result.Error.Contains("CONNECTION_FAILURE") ||
				result.Error.Contains("ERR_NAME_NOT_RESOLVED") ||
				result.Error.Contains("ERR_INTERNET_DISCONNECTED"))
			{
				FBActionHandler.FireFBEvent(FB_EVENTS.CONNECTION_FAILURE);
			}

			FBActionHandler.FireFBEvent(FB_EVENTS.LOGIN_FAILED);

			FBManager.Instance.IsLoggedIn = false;
		}
		else if(FB.IsLoggedIn)
		{
			IsLoggedIn = true;

			GetProfile ();

			// The publish request's result is only logged; IsLoggedIn and the events already fired
			// are not affected by it.
			if(!AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions")){

				Debug.Log("publish action not found");

				FB.LogInWithPublishPermissions(new List<string>() { "publish_actions" }, delegate(ILoginResult publishResult){
					Debug.Log("publish " + (string.IsNullOrEmpty(publishResult.Error) ? "ok" : publishResult.Error));
				});

			}
		}
		else
		{
			Debug.Log("FB is not logged in");

			FBManager.Instance.IsLoggedIn = false;

			FBActionHandler.FireFBEvent(FB_EVENTS.LOGIN_FAILED);
		}
	}

	/// <summary>
	/// Init callback: when a session already exists it fetches the profile, which in turn fires
	/// LOGIN_SUCCESS or LOGIN_FAILED.
	/// </summary>
	private	void	SetInit()
	{
		if(FB.IsLoggedIn)
		{
			Debug.Log("FB is logged in");

			GetProfile();

			FB.ActivateApp();
		}
		else
		{
			Debug.Log("FB is not logged in");
		}

		IsLoggedIn = FB.IsLoggedIn;
	}

	/// <summary>
	/// Freezes game time while the SDK covers the game and restores normal speed when it returns.
	/// </summary>
	void    OnHideUnity(bool isGameShown)
	{
		if (!isGameShown)
		{
			Time.timeScale = 0;
		}
		else
		{
			Time.timeScale = 1;
		}
	}

	public	void	FetchUserID()
	{
		FB.API("/me?fields=first_name", HttpMethod.GET, InsertUserID);
	}

	/// <summary>
	/// Same fields as DisplayUsername but fires no event and leaves state unchanged on error.
	/// </summary>
	public void	InsertUserID(IResult result)
	{
		if(result.Error == null){
			ProfileName = "" + result.ResultDictionary["first_name"];
			ID = "" + result.ResultDictionary["id"];
		}
	}

	/// <summary>
	/// Issues two independent requests: the name lookup ends in DisplayUsername and the app link in
	/// DealWithAppLink, in whichever order they return.
	/// </summary>
	public	void	GetProfile()
	{
		FB.API ("/me?fields=first_name", HttpMethod.GET, DisplayUsername);

		FB.GetAppLink(DealWithAppLink);
	}

	public	void	CheckNetConnection()
	{
		FB.API("/me?fields=first_name", HttpMethod.GET, GetUserInfo);
	}

	/// <summary>
	/// Errors other than UnknownHostException fire no event.
	/// </summary>
	private void GetUserInfo(IResult result)
	{
		if (result.Error == null){
			FBActionHandler.FireFBEvent(FB_EVENTS.HOST_FOUND);
		}
		else if(result.Error.Contains("UnknownHostException"))
		{
			FBActionHandler.FireFBEvent(FB_EVENTS.UNKNOWN_HOST);
		}
	}

	/// <summary>
	/// An empty link from the SDK falls back to the configured FBApp link, so AppLinkURL is set
	/// either way.
	/// </summary>
	void DealWithAppLink (IAppLinkResult result) {
		if (!string.IsNullOrEmpty(result.Url)) {
			AppLinkURL = "" + result.Url + "";
			Debug.Log(AppLinkURL);
		}else{
			AppLinkURL = LinkManager.GetLink(LinkName.FBApp);
		}
	}

	/// <summary>
	/// Success is the point where LOGIN_SUCCESS is fired for both the fresh-login and the
	/// restored-session paths.
	/// </summary>
	private void DisplayUsername(IResult result){
		if (result.Error == null) {
			ProfileName = "" + result.ResultDictionary ["first_name"];
			ID = "" + result.ResultDictionary ["id"];

			FBActionHandler.FireFBEvent(FB_EVENTS.LOGIN_SUCCESS);
		} else {
			FBManager.Instance.IsLoggedIn = false;

			FBActionHandler.FireFBEvent(FB_EVENTS.LOGIN_FAILED);

			Debug.Log ("user name error " + result.Error);
		}
	}

	/// <summary>
	/// Cuts a 128 by 128 region from the texture's bottom-left corner, with the sprite pivot at
	/// that corner.
	/// </summary>
	private	void	DisplayProfilePic(IGraphResult result)
	{
		if(result.Texture != null){
			ProfilePic = Sprite.Create(result.Texture, new Rect(0,0,128,128), new Vector2());
		}
	}

	public	void	Share()
	{
		FB.FeedShare(
			string.Empty,
			new Uri(AppLinkURL),
			"Hello this is the title",
			"This is the caption",
			"Check out this game",
			new Uri(LinkManager.GetLink(LinkName.FBShareImage)),
			string.Empty,
			ShareCallback);
	}

	/// <summary>
	/// Checked in order cancelled, error, non-empty raw result; anything else is silently ignored.
	/// </summary>
	private void ShareCallback (IResult result) {
		if (result.Cancelled) {
			Debug.Log("Share Cancelled");
		}
		else if (!string.IsNullOrEmpty(result.Error)) {
			Debug.Log("Error on share!");
		}
		else if (!string.IsNullOrEmpty(result.RawResult)) {
			Debug.Log("Success on share");
		}
	}

	public	void 	Invite()
	{
		FB.Mobile.AppInvite(
			new Uri(AppLinkURL),
			new Uri(LinkManager.GetLink(LinkName.FBShareImage)),
			InviteCallback);
	}

	/// <summary>
	/// Runs CheckFBNet first; a failed probe fires GIFT_SEND_FAILED without opening the request
	/// dialog.
	/// </summary>
	public	void	SendGift(List<string> IDs = null)
	{
		Instance.CheckFBNet((success) =>{
			if(success)
			{
				FB.AppRequest(
					"25 " + LocaleManager.Translate("currency"),
					OGActionType.SEND,
					"YOUR_GIFT_OBJECT_ID",
					IDs,
					string.Empty,
					LocaleManager.Translate("send_gift"),
					SendGiftCallback
				);
			}else{
				FBActionHandler.FireFBEvent(FB_EVENTS.GIFT_SEND_FAILED);
			}

		});
	}

	/// <summary>
	/// Keys are tested in order cancelled, error, request, so only the first present one decides
	/// the event; with none of them, no event fires.
	/// </summary>
	private	void	SendGiftCallback(IAppRequestResult result)
	{
		object value = null;
		if (result.ResultDictionary.TryGetValue ("cancelled", out value))
		{
			Debug.Log("Request cancelled");
			FBActionHandler.FireFBEvent(FB_EVENTS.GIFT_SEND_CANCELLED);
		}
		else if (result.ResultDictionary.TryGetValue ("error", out value))
		{
			Debug.Log("Request error");
			FBActionHandler.FireFBEvent(FB_EVENTS.GIFT_SEND_FAILED);
		}
		else if (result.ResultDictionary.TryGetValue ("request", out value))
		{
			Debug.Log("Request sent");
			FBActionHandler.FireFBEvent(FB_EVENTS.GIFT_SEND_SUCCESS);

		}
	}

	/// <summary>
	/// Removes up to length characters from index, clamped to the string's end, then inserts
	/// replace there. For "abcdef", index 4, length 5 and "XY": Min(5, 2) removes "ef", leaving
	/// "abcd", which becomes "abcdXY".
	/// </summary>
	public	string	Replace100(string str, int index, int length, string replace)
	{
		return str.Remove(index, Math.Min(length, str.Length - index))
			.Insert(index, replace);
	}

	/// <summary>
	/// A score of 0 swaps the score message for a general download message.
	/// </summary>
	public void	ShareScoreOnFB(Action<bool> success, int score)
	{
		string message = LocaleManager.Translate("just_managed_a_score", score.ToString());


		if(score == 0){
			message = LocaleManager.Translate("download_this_amazing_game");
		}
		FB.ShareLink(
			new Uri(LinkManager.GetLink(LinkName.FBApp)),
			LocaleManager.Translate("shared_title"),
			message,
			new Uri(LinkManager.GetLink(LinkName.FBShareImage)),
			(result)=>{
				if (result.Cancelled)
				{
					FBActionHandler.FireFBEvent(FB_EVENTS.SHARE_CANCELLED);
				}
				else if (!string.IsNullOrEmpty(result.Error))
				{
					FBActionHandler.FireFBEvent(FB_EVENTS.SHARE_FAILED);
				}
				// The callback gets false for cancel or error; on success it is invoked before
				// SHARE_SUCCESS is fired.
				if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
				{
					success(false);
				}
				else
				{
					success(true);
					FBActionHandler.FireFBEvent(FB_EVENTS.SHARE_SUCCESS);
				}
			});
	}

	public	void	RequestChallenge(List<string> IDs = null, int highScore = 0)
	{
		string data = string.Empty;

		string message = LocaleManager.Translate("just_managed_a_score", highScore.ToString());

		string title = LocaleManager.Translate("challenge");

		// Carries the score as JSON in the request data, so 1200 becomes {"challenge_score":1200}.
		data = "{\"challenge_score\":" + highScore + "}";

		Instance.CheckFBNet((success) =>{
			if(success)
			{
				FB.AppRequest(
					message,
					IDs,
					null,
					null,
					null,
					data,
					title,
					AppRequestCallback
				);
			}else{
				FBActionHandler.FireFBEvent(FB_EVENTS.CHALLENGE_FAILED);
			}
		});
	}

	/// <summary>
	/// Any error returns after CHALLENGE_FAILED; otherwise a result with neither cancelled nor
	/// request keys fires no event.
	/// </summary>
	private	void	AppRequestCallback(IAppRequestResult result)
	{
		Debug.Log("AppRequestCallback");

		if(result.Error != null)
		{
			Debug.LogError(result.Error);
			FBActionHandler.FireFBEvent(FB_EVENTS.CHALLENGE_FAILED);
			return;
		}

		object value = null;
		if (result.ResultDictionary.TryGetValue ("cancelled", out value))
		{
			Debug.Log("Request cancelled");
			FBActionHandler.FireFBEvent(FB_EVENTS.CHALLENGE_CANCELLED);
		}
		else if(result.ResultDictionary.TryGetValue ("request", out value))
		{
			Debug.Log("Request sent");
			FBActionHandler.FireFBEvent(FB_EVENTS.CHALLENGE_SUCCESS);
		}
	}

	private	void	InviteCallback(IResult result)
	{
		if (result.Cancelled) {
			Debug.Log("Invite Cancelled");
		}
		else if (!string.IsNullOrEmpty(result.Error)) {
			Debug.Log("Error on invite!");
		}
		else if (!string.IsNullOrEmpty(result.RawResult)) {

			Debug.Log("Success on Invite");
		}
	}

	public	void	InviteNonAppUsers()
	{
		Instance.CheckFBNet((success) =>{
			if(success)
			{
				string message = LocaleManager.Translate("download_this_amazing_game");
				// Limits the selector to friends who are not app users and caps the request at 30
				// recipients.
				FB.AppRequest(
					message,
					null,
					new List<object>(){"app_non_users"},
					null,
					30,
					null,
					LocaleManager.Translate("invite_your_friends"),
					InviteAppUsersCallback
				);
			}else{
				FBActionHandler.FireFBEvent(FB_EVENTS.INVITE_FAILED);
			}
		});
	}

	/// <summary>
	/// Unlike InviteNonAppUsers, sends without a CheckFBNet probe, uses the title as the message
	/// and shows no dialog title.
	/// </summary>
	public	void	InviteAppUsers()
	{
		string title = LocaleManager.Translate("invite_your_friends");
		FB.AppRequest(
			title,
			null,
			new List<object>(){"app_users"},
			null,
			null,
			null,
			null,
			InviteAppUsersCallback
		);
	}

	/// <summary>
	/// Shared by both invite methods; cancel is checked before error, and an empty raw result fires
	/// no event.
	/// </summary>
	private	void 	InviteAppUsersCallback(IAppRequestResult result)
	{
		if (result.Cancelled) {
			Debug.Log("Invite Cancelled");
			FBActionHandler.FireFBEvent(FB_EVENTS.INVITE_CANCELLED);
		}
		else if (!string.IsNullOrEmpty(result.Error)) {
			Debug.Log("Error on Invite!");
			FBActionHandler.FireFBEvent(FB_EVENTS.INVITE_FAILED);
		}
		else if (!string.IsNullOrEmpty(result.RawResult)) {
			FBActionHandler.FireFBEvent(FB_EVENTS.INVITE_SUCCESS);
			Debug.Log("Success on Invite");
		}
	}

	/// <summary>
	/// Starts a chain: ScoresCallback stores scores, loads the score panel, then requests the
	/// friend list handled by FriendListCallback.
	/// </summary>
	public	void	QueryScores()
	{
		FB.API("/app/scores?fields=score", HttpMethod.GET, ScoresCallback);
	}

	private void ScoresCallback(IResult result)
	{
		if (result.Error != null)
		{
			Debug.LogError(result.Error);

			FBActionHandler.FireFBEvent(FB_EVENTS.FRIEND_SCORE_FAILED);

			return;
		}

		// Friend scores and the friend list are both parsed through Util.DeserializeScores.
		scoresList = Util.DeserializeScores(result.RawResult);

		FBActionHandler.Instance.LoadScorePanel();

		FBActionHandler.FireFBEvent(FB_EVENTS.FRIEND_SCORE_SUCCESS);
		FB.API("/me/friends", HttpMethod.GET, FriendListCallback, null);
	}

	/// <summary>
	/// FRIEND_LIST_SUCCESS is fired before friendList is replaced and LoadFriends is called.
	/// </summary>
	void FriendListCallback(IResult result)
	{
		if (result.Error != null)
		{
			Debug.LogError(result.Error);

			FBActionHandler.FireFBEvent(FB_EVENTS.FRIEND_LIST_FAILED);

			return;
		}

		FBActionHandler.FireFBEvent(FB_EVENTS.FRIEND_LIST_SUCCESS);

		friendList = Util.DeserializeScores(result.RawResult);


		FBActionHandler.Instance.LoadFriends();

	}

	/// <summary>
	/// Requests up to ten friends with ID, first name and a 128 by 128 picture; the callback only
	/// logs errors and keeps no data.
	/// </summary>
	public	void	GetFriends()
	{
		string url = "/me/friends?fields=id,first_name,picture.width(128).height(128)&limit=10";

		FB.API(url, HttpMethod.GET, GetFriendsCallback);
	}

	private void GetFriendsCallback(IGraphResult result)
	{
		Debug.Log("GetFriendsCallback");

		if (result.Error != null)
		{
			Debug.LogError(result.Error);
			return;
		}

	}

	/// <summary>
	/// Only logs whether the current token has publish_actions.
	/// </summary>
	void	checkSendScorePermission(){

		if(AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions"))
			Debug.Log("have publish actions");
		else{
			Debug.Log("no publish actions");
		}

	}

	/// <summary>
	/// Reads the player's stored score first and posts the new one only when it is strictly higher.
	/// With 500 stored, sending 500 fires SCORE_SEND_FAILED and posts nothing, while 501 posts
	/// "501".
	/// </summary>
	public	void 	SendScore(int score)
	{
		FB.API("/me/scores?fields=score", HttpMethod.GET, delegate (IGraphResult result){
			if (result.Error != null)
			{
				FBActionHandler.FireFBEvent(FB_EVENTS.SCORE_SEND_FAILED);

				Debug.LogError(result.Error);
				return;
			}
			JSONNode data = JSON.Parse(result.RawResult);

			// The first entry is taken as the player's own, and ProfileName and ID are overwritten
			// from it when there is one.
			ProfileName = data["data"].Count > 0 ? (string)data["data"][0]["user"]["name"] : ProfileName;
			ID = data["data"].Count > 0 ? (string)data["data"][0]["user"]["id"] : ID;

			// SCORE_SEND_FAILED also stands for "not a new high score", so listeners cannot tell
			// it from a request error.
			if(data["data"][0]["score"].AsInt >= score)
			{
				FBActionHandler.FireFBEvent(FB_EVENTS.SCORE_SEND_FAILED);

				return;
			}

			var scoreData = new Dictionary<string, string>();

			scoreData["score"] = "" + score;

			FB.API("/me/scores", HttpMethod.POST, delegate (IGraphResult postResult){

				if (postResult.Error != null)
				{
					FBActionHandler.FireFBEvent(FB_EVENTS.SCORE_SEND_FAILED);
					Debug.LogError(postResult.Error);
					return;
				}

				FBActionHandler.FireFBEvent(FB_EVENTS.SCORE_SEND_SUCCESS);
			}, scoreData);

		});

	}
}
