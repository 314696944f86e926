using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sign-in to the platform's game service (Game Center / Play Games) through the plug-in, and the
/// signed-in player's friends.
/// </summary>
public class GCManager : MonoBehaviour
{
	private static GCManager _instance = null;

	public Action<string> PlayerAuthenticated;
	public Action<string> PlayerFailedToAuthenticate;

	public List<GameCenterPlayer> FriendsList { get; private set; }

	public static GCManager Instance
	{
		get
		{
			if (!_instance)
			{
				_instance = FindObjectOfType(typeof(GCManager)) as GCManager;
			}
			return _instance;
		}
	}

	/// <summary>
	/// Seconds the game waits for a sign-in answer after coming back from the sign-in screen.
	/// </summary>
	public float LoginTimeOut
	{
		get
		{
			return 10f;
		}
	}

	public string LocalPlayerId
	{
		get
		{
			return IsAuthenticated() ? GameCenterBinding.playerIdentifier() : string.Empty;
		}
	}

	public string LocalPlayerAlias
	{
		get
		{
			return IsAuthenticated() ? GameCenterBinding.playerAlias() : string.Empty;
		}
	}

	public int TotalFriendsCount
	{
		get
		{
			return FriendsList.Count;
		}
	}

	private void Awake()
	{
		gameObject.name = "GCManager";
		_instance = this;
		FriendsList = new List<GameCenterPlayer>();
		DontDestroyOnLoad(gameObject);
		GameCenterManager.playerAuthenticatedEvent += OnPlayerAuthenticated;
		GameCenterManager.playerFailedToAuthenticateEvent += OnPlayerFailedToAuthenticate;
		GameCenterManager.playerDataLoadedEvent += OnFriendsLoaded;
	}

	private void OnDestroy()
	{
		GameCenterManager.playerAuthenticatedEvent -= OnPlayerAuthenticated;
		GameCenterManager.playerFailedToAuthenticateEvent -= OnPlayerFailedToAuthenticate;
		GameCenterManager.playerDataLoadedEvent -= OnFriendsLoaded;
		_instance = null;
	}

	public bool IsGameCenterAvailable()
	{
		return GameCenterBinding.isGameCenterAvailable();
	}

	public bool IsAuthenticated()
	{
		return GameCenterBinding.isPlayerAuthenticated();
	}

	/// <summary>
	/// The sign-in screen pauses the game, so the pause is marked as a sign-in one.
	/// </summary>
	public void Authenticate()
	{
		GameManager.Instance.SetPauseReason = GameManager.PauseReason.GameCenter;
		GameCenterBinding.authenticateLocalPlayer();
	}

	public void RetrieveFriends()
	{
		if (IsAuthenticated())
		{
			GameCenterBinding.retrieveFriends(false);
		}
	}

	public void PrintAuthenticationStatus()
	{
		Debug.Log("Game service player authenticated: " + IsAuthenticated() + " id: " + LocalPlayerId + " alias: " + LocalPlayerAlias);
	}

	private void OnPlayerAuthenticated()
	{
		if (PlayerAuthenticated != null)
		{
			PlayerAuthenticated(string.Empty);
		}
	}

	private void OnPlayerFailedToAuthenticate(string error)
	{
		if (PlayerFailedToAuthenticate != null)
		{
			PlayerFailedToAuthenticate(error);
		}
	}

	private void OnFriendsLoaded(List<GameCenterPlayer> friends)
	{
		FriendsList = friends;
	}
}
