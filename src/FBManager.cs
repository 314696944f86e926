using System;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// Facebook session through the plug-in: login links the Facebook id to the account on the server and
/// reports the outcome through EventGetFacebookInfo (null or empty on success, else a FailureReason
/// name). Also loads the invitable friends, sends the friends who play to the server and shows the
/// invite dialog.
/// </summary>
public class FBManager : MonoBehaviour
{
	public enum FailureReason
	{
		NoFailure,
		Unknown,
		LoginError,
		FacebookIdAlreadyUsed,
		PlayerAccountUsingOtherFacebookId
	}

	private static readonly string[] _readPermissions = new string[] { "public_profile", "user_friends" };

	private static FBManager _instance = null;

	public Action<string> EventGetFacebookInfo;
	public Action<string> EventCloseDialog;

	public static string FacebookPlayerId { get; private set; }
	public static string FacebookName { get; private set; }

	public List<FacebookFriendInfo> InvitableFriends { get; private set; }

	public static FBManager Instance
	{
		get
		{
			if (!_instance)
			{
				_instance = FindObjectOfType(typeof(FBManager)) as FBManager;
			}
			return _instance;
		}
	}

	public static bool IsFacebookSupported()
	{
		return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
	}

	public static bool IsSessionValid
	{
		get
		{
			return IsFacebookSupported() && FacebookAndroid.isSessionValid();
		}
	}

	public static bool IsLoggedAndAuthenticated
	{
		get
		{
			return IsSessionValid && !string.IsNullOrEmpty(FacebookPlayerId);
		}
	}

	private void Awake()
	{
		gameObject.name = "FacebookManager";
		_instance = this;
		InvitableFriends = new List<FacebookFriendInfo>();
		DontDestroyOnLoad(gameObject);
		FacebookManager.sessionOpenedEvent += OnSessionOpened;
		FacebookManager.loginFailedEvent += OnLoginFailed;
		FacebookManager.dialogCompletedWithUrlEvent += OnDialogCompleted;
		FacebookManager.dialogFailedEvent += OnDialogFailed;
		FacebookAndroid.init();
	}

	private void OnDestroy()
	{
		FacebookManager.sessionOpenedEvent -= OnSessionOpened;
		FacebookManager.loginFailedEvent -= OnLoginFailed;
		FacebookManager.dialogCompletedWithUrlEvent -= OnDialogCompleted;
		FacebookManager.dialogFailedEvent -= OnDialogFailed;
		_instance = null;
	}

	public void Login()
	{
		FacebookAndroid.loginWithReadPermissions(_readPermissions);
	}

	public void Logout()
	{
		FacebookAndroid.logout();
		FacebookPlayerId = null;
		FacebookName = null;
		InvitableFriends.Clear();
	}

	/// <summary>
	/// Reads the player's id and name, then the friends who can be invited.
	/// </summary>
	public IEnumerator ExecuteGetAllMainInfo()
	{
		yield return StartCoroutine(GraphRequest("me", result => {
			Dictionary<string, object> me = result as Dictionary<string, object>;
			FacebookPlayerId = me["id"] as string;
			FacebookName = me["name"] as string;
		}));
		yield return StartCoroutine(GraphRequest("me/invitable_friends", result => {
			InvitableFriends = new List<FacebookFriendInfo>(ReadFriends(result));
		}));
	}

	/// <summary>
	/// Sends the ids of the friends who play to the server, which answers with their castles.
	/// </summary>
	public IEnumerator LoadFacebookFriends()
	{
		List<string> ids = new List<string>();
		yield return StartCoroutine(GraphRequest("me/friends", result => {
			foreach (FacebookFriendInfo friend in ReadFriends(result))
			{
				ids.Add(friend.id);
			}
		}));
		FacebookFriendsRequest request = new FacebookFriendsRequest(ids.ToArray());
		RequestQueue.Instance.Add(request);
		yield return StartCoroutine(request.WaitForCompletion());
	}

	public void InviteFriends(List<string> friendIds, string message)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("message", message);
		parameters.Add("to", string.Join(",", friendIds.ToArray()));
		FacebookAndroid.showDialog("apprequests", parameters);
	}

	private void OnSessionOpened()
	{
		StartCoroutine(LinkAccount());
	}

	private void OnLoginFailed(string error)
	{
		Report(FailureReason.LoginError.ToString());
	}

	/// <summary>
	/// An account already linked to this Facebook id needs nothing more; one linked to another id
	/// keeps it.
	/// </summary>
	private IEnumerator LinkAccount()
	{
		yield return StartCoroutine(ExecuteGetAllMainInfo());
		string linkedId = CentralCache.info != null ? CentralCache.info.facebookId : null;
		if (string.IsNullOrEmpty(FacebookPlayerId))
		{
			Report(FailureReason.LoginError.ToString());
		}
		else if (linkedId == FacebookPlayerId)
		{
			Report(null);
		}
		else if (!string.IsNullOrEmpty(linkedId))
		{
			Report(FailureReason.PlayerAccountUsingOtherFacebookId.ToString());
		}
		else
		{
			RegisterFacebookRequest request = new RegisterFacebookRequest(FacebookPlayerId);
			RequestQueue.Instance.Add(request);
			yield return StartCoroutine(request.WaitForCompletion());
			Report(request.WasSuccessful() ? null : request.FailureReason.ToString());
		}
	}

	private void Report(string error)
	{
		if (EventGetFacebookInfo != null)
		{
			EventGetFacebookInfo(error);
		}
	}

	private void OnDialogCompleted(string url)
	{
		if (EventCloseDialog != null)
		{
			EventCloseDialog(null);
		}
	}

	private void OnDialogFailed(string error)
	{
		if (EventCloseDialog != null)
		{
			EventCloseDialog(error);
		}
	}

	/// <summary>
	/// Waits for the plug-in's answer; onResult runs only when there was no error.
	/// </summary>
	private IEnumerator GraphRequest(string path, Action<object> onResult)
	{
		bool done = false;
		Facebook.instance.graphRequest(path, (error, result) => {
			if (string.IsNullOrEmpty(error))
			{
				onResult(result);
			}
			done = true;
		});
		while (!done)
		{
			yield return null;
		}
	}

	/// <summary>
	/// The "data" list of a friends answer, read into the same shape as the Graph JSON.
	/// </summary>
	private static FacebookFriendInfo[] ReadFriends(object result)
	{
		Dictionary<string, object> answer = result as Dictionary<string, object>;
		object data;
		if (answer == null || !answer.TryGetValue("data", out data))
		{
			return new FacebookFriendInfo[0];
		}
		return JsonReader.Deserialize<FacebookFriendInfo[]>(JsonWriter.Serialize(data));
	}
}
