/*
 * Runs the login sequence as a state machine whose steps follow one another. GotoState queues a
 * target, LateUpdate applies it, and OnEnterState sets the loading bar's target fill and starts
 * the coroutine or handler for that step. Each step queues the next one, so the usual path is
 * Intro, ServerPicker, CheckVersion, BattlePendingData for returning players, Login,
 * AccountConflict, CheckDailyReward, RefreshFacebookInfo and StartGame. A failure, or a
 * desynchronized cache at a transition, is redirected to GenericErrorHandling, which waits on the
 * shared alert popup and then restarts from Intro. Update eases the bar toward each state's
 * target, and Fade hands the screen off once login has completed.
 */
using System;
using System.Collections;
using UnityEngine;

public class LoginScreenController : MonoBehaviour
{
	public enum LoginScreenStates
	{
		None,
		Intro,
		GenericErrorHandling,
		ServerPicker,
		CheckVersion,
		AppUpdate,
		BattlePendingData,
		Login,
		AccountConflict,
		PlayerUnderAttack,
		CheckDailyReward,
		RefreshFacebookInfo,
		StartGame
	}

	/// <summary>
	/// Fill units per second that the displayed bar gains; at 1 the bar needs 0.15 s to climb from
	/// 0.05 to 0.2.
	/// </summary>
	private const float _barSpeed = 1f;
	
	public InformationPopup _informationPopupPrefab;
	public AccountConflictPopup _accountConflictPopup;
	public GenericBar _loadingBar;
	public FadeOutController _hudFade;
	public Camera _camera;

	/// <summary>
	/// Target fill set by each state; the displayed _currentBarPercentage only moves toward it and
	/// is clamped to it.
	/// </summary>
	private float _barPercentage;
	private float _currentBarPercentage;
	private bool _updateLoadingBar;

	public string _updatePopupTitle = "Update is available!";
	public string _updatePopupDesc = "Good news! A new version of the game is available.";

	/// <summary>
	/// Length in seconds of the under-attack countdown, measured against Time.realtimeSinceStartup.
	/// </summary>
	public float _underAttackWaitTime = 630f;
	
	/// <summary>
	/// _nextState and _changeState form a one-slot queue: GotoState fills it and LateUpdate drains
	/// it, so at most one state is entered per frame.
	/// </summary>
	private LoginScreenStates _currentState;
	private LoginScreenStates _nextState;
	private bool _changeState;

	public Action EventLoginCompleted;

	/// <summary>
	/// Static so that the static ShowReconnectAlertPopup can hand its popup to
	/// GenericErrorHandling; AppUpdate also stores its alert here.
	/// </summary>
	private static AlertPopup _popup = null;

	public void Awake()
	{
		// Runs before DontDestroyOnLoad, so any earlier screen kept across loads is removed and
		// only this instance remains.
		DestroyPreviousLoginScreens();
		
		// On a 4:3 screen the login camera gets a different orthographic size; other aspects keep
		// the camera's own value.
		if (Camera.mainCamera.aspect == 4f / 3f)
		{
			_camera.orthographicSize = 1.2016f;
		}
		
		_loadingBar.SetText("CONNECTING");
		_loadingBar.SetSubText("waiting for GameCenter");
		_updateLoadingBar = true;
		_barPercentage = 0;
		
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Starting point of the sequence; nothing advances until this queues Intro.
	/// </summary>
	public void Init()
	{
		GotoState(LoginScreenStates.Intro);
	}

	void Update()
	{
		if (_updateLoadingBar)
		{
			UpdateLoadingBar();
		}
	}

	private void DestroyPreviousLoginScreens()
	{
		GameObject[] loginScreens = GameObject.FindGameObjectsWithTag("LoginScreen");
		// Acts only when more than one tagged object exists, and skips this instance so it
		// survives.
		if (loginScreens != null && loginScreens.Length > 1)
		{
			for (int i = 0; i < loginScreens.Length; i++)
			{
				if (loginScreens[i] != null && loginScreens[i] != gameObject)
				{
					Destroy(loginScreens[i]);
				}
			}
		}	
	}

	void LateUpdate()
	{
		// Applying the change here means a state queued from inside another state's handler, as
		// Intro queues ServerPicker, is entered on a later LateUpdate instead of recursing.
		if (_changeState)
		{
			_changeState = false;
			_currentState = _nextState;
			OnEnterState(_currentState);
		}
	}

	public void GotoState(LoginScreenStates state)
	{
		// Requests for the current state, or made while another transition is pending, are
		// dropped: if a step queues Login and then StartGame in one frame, only Login is entered.
		// A desynchronized cache overrides whatever state was requested.
		if (_currentState != state && !_changeState)
		{
			if (CentralCache.IsDesynchronized())
			{
				_nextState = LoginScreenStates.GenericErrorHandling;
			}
			else
			{
				_nextState = state;
			}

			_changeState = true;
		}
	}

	private void OnEnterState(LoginScreenStates state)
	{
		switch (state)
		{
			case LoginScreenStates.Intro:
				PlayerId.ConvertIdToNewFormat();
				
				if (CentralCache.IsDesynchronized())
				{
					GotoState(LoginScreenStates.GenericErrorHandling);
				}
				else
				{
					CentralCache.SetDirty();
					// A new user skips BattlePendingData and finishes in Login without the
					// account-conflict step.
					CentralCache.newUser = PlayerId.CoreUserId == string.Empty;
					GotoState(LoginScreenStates.ServerPicker);
				}

				_updateLoadingBar = true;
				_barPercentage = 0;
				break;

			case LoginScreenStates.ServerPicker:
				_barPercentage = 0.05f;
				StartCoroutine(ServerPicker());
				break;
			
			case LoginScreenStates.CheckVersion:
				_barPercentage = 0.2f;
				StartCoroutine(CheckVersion());
				break;

			case LoginScreenStates.AppUpdate:
				_barPercentage = 0.3f;
				StartCoroutine(AppUpdate());
				break;

			case LoginScreenStates.BattlePendingData:
				_barPercentage = 0.4f;
				StartCoroutine(BattlePendingData());
				break;

			case LoginScreenStates.Login:
				_barPercentage = 0.5f;
				StartCoroutine(Login());
				break;

			case LoginScreenStates.AccountConflict:
				AccountConflict();
				break;
			
			case LoginScreenStates.CheckDailyReward:
				StartCoroutine(CheckDailyReward());
				_barPercentage = 0.6f;
				break;

			case LoginScreenStates.RefreshFacebookInfo:
				_barPercentage = 0.8f;
				StartCoroutine(RefreshFacebookInfo());
				break;

			case LoginScreenStates.StartGame:
				_barPercentage = 0.9f;
				OnStartGame();
				break;

			case LoginScreenStates.GenericErrorHandling:
				// Stops every coroutine on this component, including a Login loop that is still
				// retrying, before the error flow starts.
				StopAllCoroutines();
				StartCoroutine(GenericErrorHandling());
				break;
		}
	}
	
	private IEnumerator ServerPicker()
	{
		_loadingBar.SetText("CONNECTING");
		_loadingBar.SetSubText("contacting server...");
		
		S3ServerPickerDownload request = new S3ServerPickerDownload(this);
		yield return StartCoroutine(request.Execute());
		
		if (request.WasSuccessful())
		{
			if (ChatManager.Instance != null)
			{
				// Chat availability comes from the same download that updates the server URL.
				ChatManager.Instance.SetChatAvailability(request.IsChatAvaliable());
			}
			
			request.UpdateServerUrl();
			
			GotoState(LoginScreenStates.CheckVersion);
		}
		else
		{
			GotoState(LoginScreenStates.GenericErrorHandling);
		}
	}
	
	private IEnumerator CheckVersion()
	{
		_loadingBar.SetText("CONNECTING");
		_loadingBar.SetSubText("checking Version...");

		yield return StartCoroutine(CacheVersion.ForceInitialLoad());

		if (!CacheVersion.IsDirty)
		{
			// Any server version other than this exact string, newer or older, sends the player to
			// the update popup.
			if (CacheVersion.Info.gameVersion != "1.1.3")
			{
				GotoState(LoginScreenStates.AppUpdate);
			}
			else
			{
				if (CentralCache.newUser)
				{
					GotoState(LoginScreenStates.Login);
				}
				else
				{
					GotoState(LoginScreenStates.BattlePendingData);
				}
			}
		}
		else
		{
			GotoState(LoginScreenStates.GenericErrorHandling);
		}
	}

	private IEnumerator AppUpdate()
	{
		// Loops with no exit: after each OK the download link opens and the popup is shown again,
		// so login never proceeds past this state.
		while (true)
		{
			_popup = AlertDialogManager.Instance.OpenAlert1(_updatePopupTitle, _updatePopupDesc, "OK");
			yield return StartCoroutine(_popup.WaitForClick());
			Application.OpenURL(CacheVersion.Info.downloadLink);
			yield return null;
		}
	}

	private IEnumerator BattlePendingData()
	{
		BattlePendingData battlePendingData = new BattlePendingData();
		// Interrupted battle data is sent to the server only when it exists and is not marked as
		// unpenalized; otherwise it is discarded.
		if (!battlePendingData.GetPVPNotPenalizePlayer() && battlePendingData.IsPendingLifeData())
		{
			BattleInterruptRequest request = new BattleInterruptRequest(battlePendingData.GetHeroesData(), battlePendingData.GetMercenaryId(), battlePendingData.GetMercenaryLife());
			RequestQueue.Instance.Add(request);
			yield return StartCoroutine(request.WaitForCompletion());

			if (request.WasSuccessful())
			{
				// Data is cleared only after the server accepts it; on failure it stays stored for
				// the next attempt.
				battlePendingData.ClearLifeData();
				GotoState(LoginScreenStates.Login);
			}
			else
			{
				GotoState(LoginScreenStates.GenericErrorHandling);
			}
		}
		else
		{
			battlePendingData.ClearLifeData();
			GotoState(LoginScreenStates.Login);
		}
	}

	private IEnumerator CheckDailyReward()
	{
		if (CentralCache.info.HasDailyReward())
		{
			UseDailyRewardRequest request = new UseDailyRewardRequest();
			RequestQueue.Instance.Add(request);
			yield return StartCoroutine(request.WaitForCompletion());
			
			if (request.WasSuccessful())
			{
				GotoState(LoginScreenStates.RefreshFacebookInfo);
			}
			else
			{
				GotoState(LoginScreenStates.GenericErrorHandling);
			}
		}
		else
		{
			GotoState(LoginScreenStates.RefreshFacebookInfo);
		}
	}

	private IEnumerator RefreshFacebookInfo()
	{
		// Without a valid session the Facebook refresh is skipped and the game still starts.
		if (FBManager.IsSessionValid)
		{
			yield return StartCoroutine(FBManager.Instance.ExecuteGetAllMainInfo());
		}

		GotoState(LoginScreenStates.StartGame);
	}
	
	private IEnumerator Login()
	{
		// Repeats the login wait until the cache loads. After an under-attack countdown the loop
		// tries again, while other desync errors queue the error state, whose StopAllCoroutines
		// ends this loop.
		while (!CentralCache.HasLoaded())
		{
			_loadingBar.SetText("CONNECTING");
			_loadingBar.SetSubText("logging account...");
			
			yield return StartCoroutine(CentralCache.WaitForLogin(this));
			
			if (CentralCache.newUser)
			{
				OnLoginComplete();
				yield break;
			}

			if (CentralCache.HasLoaded())
			{
				_loadingBar.SetText("CONNECTING");
				_loadingBar.SetSubText("login successful!");
				
				GotoState(LoginScreenStates.AccountConflict);
			}
			else if (CentralCache.IsDesynchronized())
			{
				if (CentralCache.GetDesyncErrorType() == DesyncErrorType.PlayerUnderAttack)
				{
					yield return StartCoroutine(PlayerIsUnderAttack());
				}
				else
				{
					GotoState(LoginScreenStates.GenericErrorHandling);
				}
			}
		}
	}

	private void AccountConflict()
	{
		// Conflict lets the player keep or switch accounts and Newgame lets them start over; the
		// popup's callbacks resume the sequence. For a value not listed here nothing is queued.
		CentralCache.AccConflictType conflictType = CentralCache.AccConflict;
		
		switch (conflictType)
		{
			case CentralCache.AccConflictType.None:
				OnLoginComplete();
				break;

			case CentralCache.AccConflictType.Conflict:
				_accountConflictPopup.Show(CentralCache.AccRemote, conflictType);
				_accountConflictPopup.EventConflictSolved = OnLoginComplete;
				_accountConflictPopup.EventChangeAcc = OnChangeAcc;
				break;

			case CentralCache.AccConflictType.Newgame:
				_accountConflictPopup.Show(CentralCache.AccRemote, conflictType);
				_accountConflictPopup.EventConflictSolved = OnLoginComplete;
				_accountConflictPopup.EventNewGame = OnNewGame;
				break;
		}
	}
	
	private IEnumerator GenericErrorHandling()
	{
		// Setting the target to 0 also clamps the eased value down to 0 on the next Update.
		_barPercentage = 0;
		_loadingBar.SetPercentage(0);
		_loadingBar.SetText("LOST CONNECTION");
		_loadingBar.SetSubText("trying to reconnect...");

		yield return StartCoroutine(_popup.WaitForClick());

		// Option 1 matches "Support", the second label in the array built by
		// ShowReconnectAlertPopup.
		if (_popup.GetOptionClicked() == 1)
		{
			yield return StartCoroutine(GoToSupportPage(CentralCache.GetDesyncError()));
		}

		Destroy(_popup.gameObject);
		_popup = null;

		// The error is cleared before Intro is queued; otherwise GotoState would redirect straight
		// back to this state and loop.
		CentralCache.ResetDesyncError();

		GotoState(LoginScreenStates.Intro);
	}
	
	private IEnumerator PlayerIsUnderAttack()
	{
		// Stops Update from easing the bar so the countdown can drive the fill directly.
		_updateLoadingBar = false;
		
		_loadingBar.SetText("YOU'RE UNDER ATTACK!");
		
		float waitStartTime = Time.realtimeSinceStartup;
		float waitEndTime = waitStartTime + _underAttackWaitTime;
		float countDown = _underAttackWaitTime;
		
		while (countDown > 0f)
		{
			int countDownRounded = Mathf.RoundToInt(countDown);
			string countDownString = "starting game in " + countDownRounded + "s";
			_loadingBar.SetSubText(countDownString);
			// Fill grows with elapsed time: with 630 s to wait and 315 s left it is (630 - 315) /
			// 630 = 0.5.
			_loadingBar.SetPercentage((_underAttackWaitTime - countDown) / _underAttackWaitTime);

			// Real time is used so the countdown ignores Time.timeScale.
			countDown = waitEndTime - Time.realtimeSinceStartup;
			yield return null;
		}

		// Only an under-attack error is cleared, so a different error raised meanwhile is kept for
		// Login to handle.
		if (CentralCache.GetDesyncErrorType() == DesyncErrorType.PlayerUnderAttack)
		{
			CentralCache.ResetDesyncError();
		}

		_updateLoadingBar = true;
	}

	public static void ShowReconnectAlertPopup(DesyncError error)
	{
		// No popup opens for the under-attack case, because Login handles it with a countdown
		// rather than the error state.
		if (CentralCache.GetDesyncErrorType() != DesyncErrorType.PlayerUnderAttack)
		{
			_popup = AlertDialogManager.Instance.OpenAlertN(error.GetPopupTitle(), error.GetPopupText(), new string[] { error.GetPopupButtonText(), "Support" });
		}
	}
	
	private IEnumerator ShowReconnectPopup(DesyncError error)
	{
		InformationPopup popup = Instantiate(_informationPopupPrefab) as InformationPopup;
		popup.Init(error.GetPopupTitle(), error.GetPopupText(), error.GetPopupButtonText(), true, CollisionLayers.IgnoreRaycast);
		yield return StartCoroutine(popup.WaitForOk());

		if (popup.SupportButtonPressed)
		{
			yield return StartCoroutine(GoToSupportPage(error));
		}

		Destroy(popup.gameObject);
	}
	
	private IEnumerator ShowUpdatePopup()
	{
		InformationPopup popup = Instantiate(_informationPopupPrefab) as InformationPopup;
		popup.Init(_updatePopupTitle, _updatePopupDesc, "OK", true, CollisionLayers.IgnoreRaycast);
		yield return StartCoroutine(popup.WaitForOk());

		Destroy(popup.gameObject);
	}

	private void UpdateLoadingBar()
	{
		_currentBarPercentage += _barSpeed * Time.deltaTime;
		// Clamping to the target also pulls the shown value down when a state lowers the target,
		// as Intro and the error state do.
		_currentBarPercentage = Mathf.Clamp(_currentBarPercentage, 0, _barPercentage);
		_loadingBar.SetPercentage(_currentBarPercentage);
	}
	
	private IEnumerator InitMessage()
	{
		// Waits 1.5 s before filling the bar and switching to the loading text.
		yield return new WaitForSeconds(1.5f);
		_barPercentage = 1f;
		_loadingBar.SetText("LOADING");
		_loadingBar.SetSubText("Initiating Game");
	}

	public void Fade()
	{
		// Starts the hand-off chain: fade out, then OnFadeOutFinished hides this screen and fades
		// in, then OnFadeInFinished disables the fade camera and destroys this object.
		_hudFade.camera.enabled = true;
		_hudFade.EventFadeOutFinished = OnFadeOutFinished;
		_hudFade.FadeOut();
	}

	private void OnFadeOutFinished()
	{
		_hudFade.EventFadeInFinished = OnFadeInFinished;
		gameObject.SetActiveRecursively(false);
		_hudFade.gameObject.SetActiveRecursively(true);
		_hudFade.FadeIn();
	}

	private void OnFadeInFinished()
	{
		_hudFade.camera.enabled = false;
		Destroy(gameObject);
	}
	
	private void OnNewGame()
	{	
		CentralCache.Wipe();
		ValteRixPlayerPrefs.Wipe();
		// The popup's new user flag is set again after the wipe so the wipe cannot clear it.
		CentralCache.newUser = true;
		GotoState(LoginScreenStates.Login);
	}

	private void OnChangeAcc(string newId)
	{
		// Switching accounts wipes local data and stores the new id before Login runs again with
		// it.
		CentralCache.Wipe();
		ValteRixPlayerPrefs.Wipe();
		PlayerId.CoreUserId = newId;
		GotoState(LoginScreenStates.Login);
	}
	
	private void OnLoginComplete()
	{
		// Chat starts only once login is complete, whichever path reached it.
		if (ChatManager.Instance != null)
		{
			ChatManager.Instance.Init();
		}

		GotoState(LoginScreenStates.CheckDailyReward);
	}
	
	private void OnStartGame()
	{
		StartCoroutine(InitMessage());
		
		// Listeners are notified at once, while InitMessage fills the bar after its delay.
		if (EventLoginCompleted != null)
		{
			EventLoginCompleted();
		}
	}
	
	private IEnumerator GoToSupportPage(DesyncError error)
	{
		// The support link from version info comes first; GameInfo.SupportUrl is used when version
		// info is missing or its link is empty.
		string link = string.Empty;
		if (CacheVersion.Info != null)
		{
			link = CacheVersion.Info.supportLink;
		}
		
		if (string.IsNullOrEmpty(link))
		{
			link = GameInfo.SupportUrl;
		}
		
		WebBrowser.OpenBrowser(link);
		// The caller resumes only after the IsBrowserOpen coroutine ends.
		yield return StartCoroutine(WebBrowser.IsBrowserOpen());
	}
}
