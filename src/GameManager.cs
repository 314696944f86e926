/*
 * Runs the game's top-level state machine as a persistent singleton, creating the service managers
 * as its children in Awake and carrying them across scene loads. A state change is requested
 * through GotoState or ForceGotoState, which only record the target; LateUpdate then exits the old
 * state and starts the scene load, and the scene manager's loaded callback runs OnEnterState,
 * which wires the scene's controllers back to this class. Startup may wait for platform
 * authentication before the first transition. Pause and resume are timed, and a resume after too
 * long a pause is reported as a desync.
 */
using System;
using System.Collections;
using UnityEngine;

public class GameManager : MonoBehaviour
{
	/// <summary>
	/// States drive which scene OnStateChanged loads; None is the starting value of every state
	/// field, and Intro and None have no scene branch.
	/// </summary>
	public enum State
	{
		Intro = 0,
		LoginScreen = 1,
		HomeCastle = 2,
		HomeCastleBuilding = 3,
		WorldMap = 4,
		WorldMapFocusMission = 5,
		Battle = 6,
		TutorialBattle = 7,
		TutorialHomeCastle = 8,
		EventPresentation = 9,
		None = 10,
	}

	/// <summary>
	/// Chosen with SetPauseReason before the app is left; ApplicationUnpaused uses it to pick the
	/// allowed pause length, and ApplicationPaused logs a session end only for Regular.
	/// </summary>
	public enum PauseReason
	{
		Regular = 0,
		InApp = 1,
		Alert = 2,
		GameCenter = 3,
		Tapjoy = 4,
		FaceBook = 5,
		AdColony = 6,
	}

	private const float SLEEP_TIME_SECS = 30f;

	private const float _appPauseTimeLimit = 60f;

	private GameManager.State _initialState = GameManager.State.None;

	private GameManager.State _currentState = GameManager.State.None;

	private GameManager.State _previousState = GameManager.State.None;

	private GameManager.State _nextState = GameManager.State.None;

	/// <summary>
	/// Set by ForceStartGame so the Battle branch of OnStateChanged keeps the supplied team info;
	/// OnEnterState clears it.
	/// </summary>
	private bool _forcedInitialization;

	private bool _startedByIrregularFlow;

	/// <summary>
	/// Set by a transition request and consumed on the next LateUpdate; while set, GotoState
	/// ignores further requests.
	/// </summary>
	private bool _changeState;

	private bool _gameStarted;

	/// <summary>
	/// Gates OnApplicationPause so pause events arriving before Awake has built the managers do
	/// nothing.
	/// </summary>
	private bool _managersInitialized;

	public GfxQualitySettings.GfxQuality _qualitySettingsEditor = GfxQualitySettings.GfxQuality.Extreme;

	public Action<GameManager.State> EventBeforeEnterState;

	public Action<GameManager.State> EventOnEnterState;

	public Action<GameManager.State> EventOnExitState;

	public Action<string, string, LogType> EventHandleException;

	private GameManager.PauseReason _pauseReason;

	/// <summary>
	/// While set, GotoState and OnEnterState do nothing, and further ScheduleAppRestart calls do
	/// not start a second restart; Restart clears it.
	/// </summary>
	private bool _scheduledAppRestart;

	/// <summary>
	/// Measures how long the app stayed paused; reset and started on pause, read on resume.
	/// </summary>
	private StopWatch _appPauseTime;

	private bool _pluginsInitialized;

	public GameObject _sceneManagerPrefab;

	public GameObject _soundManagerPrefab;

	public GameObject _alertDialogManagerPrefab;

	public GameObject _inAppManagerPrefab;

	public GameObject _notificationManagerPrefab;

	public GameObject _gcManagerPrefab;

	public GameObject _activityManagerPrefab;

	public GameObject _analyticsManagerPrefab;

	public GameObject _tapjoyManagerPrefab;

	public GameObject _apsalarManagerPrefab;

	public GameObject _chartboostManagerPrefab;

	public GameObject _facebookManagerPrefab;

	public GameObject _growMobileManagerPrefab;

	public GameObject _appLovinManagerPrefab;

	public GameObject _iconBankManagerPrefab;

	public GameObject _adColonyManagerPrefab;

	public GameObject _chatPrefab;

	public GameObject _cacheManagerPrefab;

	private SceneManager _sceneManager;

	/// <summary>
	/// Where the home castle scene starts; replaced on every OnGotoHomeCastle call.
	/// </summary>
	private HomeCastleStartPoint _homeCastleStartPoint = new HomeCastleStartPoint(BuildingType.Invalid);

	public QualitySettingsData _qualitySettingsIphone;

	public QualitySettingsData _qualitySettingsAndroid;

	/// <summary>
	/// Team and mode descriptor handed to the level and additive scene loaders; set by the
	/// navigation handlers and ForceStartGame before the matching state is entered.
	/// </summary>
	private TeamInformation _teamInfo;

	private IngameModeDescriptor _imd;

	/// <summary>
	/// Static so it survives a restart of the flow; LoginFlow clears it after showing the event
	/// presentation once.
	/// </summary>
	private static bool _showEventPresentation;

	private static GameManager _instance = null;

	public GameManager.State CurrentState
	{
		get
		{
			return this._currentState;
		}
	}

	public GameManager.State InitialState
	{
		get
		{
			return this._initialState;
		}
	}

	public GameManager.State PreviousState
	{
		get
		{
			return this._previousState;
		}
	}

	public GameManager.State NextState
	{
		get
		{
			return this._nextState;
		}
	}

	public bool GameStarted
	{
		get
		{
			return this._gameStarted;
		}
	}

	public bool StartedByIrregularFlow
	{
		get
		{
			return this._startedByIrregularFlow;
		}
	}

	public bool ChangeStateCompleted
	{
		get;
		protected set;
	}

	public GameManager.PauseReason SetPauseReason
	{
		set
		{
			this._pauseReason = value;
		}
	}

	public bool IsLoadingFinished
	{
		get
		{
			return this._sceneManager.IsLoadingFinished;
		}
	}

	/// <summary>
	/// Falls back to a scene search when the cached reference is null or the Unity object behind it
	/// has been destroyed, which Unity's overloaded null check and bool conversion both report.
	/// </summary>
	public static GameManager Instance
	{
		get
		{
			if (GameManager._instance == null || !GameManager._instance)
			{
				GameManager._instance = (UnityEngine.Object.FindObjectOfType(typeof(GameManager)) as GameManager);
			}
			return GameManager._instance;
		}
	}

	public void OnDestroy()
	{
		// Only the live singleton clears the quality listeners and unregisters the log callback, so
		// destroying a duplicate leaves both in place.
		if (GameManager._instance == this)
		{
			GfxQualitySettings.ClearListeners();
			GameManager._instance = null;
			Application.RegisterLogCallback(null);
		}
	}

	/// <summary>
	/// Reads the starting state before the duplicate check; a second GameManager destroys its own
	/// object at once, so only the first builds the managers.
	/// </summary>
	public void Awake()
	{
		this._initialState = this.GetInitialState();
		if (GameManager._instance != null)
		{
			UnityEngine.Object.DestroyImmediate(base.gameObject);
		}
		else
		{
			Application.RegisterLogCallback(new Application.LogCallback(this.OnHandleException));
			GameManager._instance = (UnityEngine.Object.FindObjectOfType(typeof(GameManager)) as GameManager);
			// Each manager is parented under this object so that the DontDestroyOnLoad call at the
			// end keeps all of them alive across scene loads.
			GameObject sceneManagerObject = UnityEngine.Object.Instantiate(this._sceneManagerPrefab) as GameObject;
			sceneManagerObject.transform.parent = base.gameObject.transform;
			this._sceneManager = sceneManagerObject.GetComponent<SceneManager>();
			GameObject soundManagerObject = UnityEngine.Object.Instantiate(this._soundManagerPrefab) as GameObject;
			soundManagerObject.transform.parent = base.gameObject.transform;
			GameObject alertDialogManagerObject = UnityEngine.Object.Instantiate(this._alertDialogManagerPrefab) as GameObject;
			alertDialogManagerObject.transform.parent = base.gameObject.transform;
			GameObject inAppManagerObject = UnityEngine.Object.Instantiate(this._inAppManagerPrefab) as GameObject;
			inAppManagerObject.transform.parent = base.gameObject.transform;
			GameObject notificationManagerObject = UnityEngine.Object.Instantiate(this._notificationManagerPrefab) as GameObject;
			notificationManagerObject.transform.parent = base.gameObject.transform;
			GameObject gcManagerObject = UnityEngine.Object.Instantiate(this._gcManagerPrefab) as GameObject;
			gcManagerObject.transform.parent = base.gameObject.transform;
			GameObject activityManagerObject = UnityEngine.Object.Instantiate(this._activityManagerPrefab) as GameObject;
			activityManagerObject.transform.parent = base.gameObject.transform;
			GameObject analyticsManagerObject = UnityEngine.Object.Instantiate(this._analyticsManagerPrefab) as GameObject;
			analyticsManagerObject.transform.parent = base.gameObject.transform;
			// Two managers are created only when their support check passes, so code reaching them
			// through Instance must allow for them being absent.
			if (TapjoyManager.IsTapjoySupported())
			{
				GameObject tapjoyManagerObject = UnityEngine.Object.Instantiate(this._tapjoyManagerPrefab) as GameObject;
				tapjoyManagerObject.transform.parent = base.gameObject.transform;
			}
			GameObject apsalarManagerObject = UnityEngine.Object.Instantiate(this._apsalarManagerPrefab) as GameObject;
			apsalarManagerObject.transform.parent = base.gameObject.transform;
			GameObject cacheManagerObject = UnityEngine.Object.Instantiate(this._cacheManagerPrefab) as GameObject;
			cacheManagerObject.transform.parent = base.gameObject.transform;
			GameObject chartboostManagerObject = UnityEngine.Object.Instantiate(this._chartboostManagerPrefab) as GameObject;
			chartboostManagerObject.transform.parent = base.gameObject.transform;
			if (FBManager.IsFacebookSupported())
			{
				GameObject facebookManagerObject = UnityEngine.Object.Instantiate(this._facebookManagerPrefab) as GameObject;
				facebookManagerObject.transform.parent = base.gameObject.transform;
			}
			GameObject growMobileManagerObject = UnityEngine.Object.Instantiate(this._growMobileManagerPrefab) as GameObject;
			growMobileManagerObject.transform.parent = base.gameObject.transform;
			GameObject adColonyManagerObject = UnityEngine.Object.Instantiate(this._adColonyManagerPrefab) as GameObject;
			adColonyManagerObject.transform.parent = base.gameObject.transform;
			GameObject appLovinManagerObject = UnityEngine.Object.Instantiate(this._appLovinManagerPrefab) as GameObject;
			appLovinManagerObject.transform.parent = base.gameObject.transform;
			// The chat prefab is not parented here; it must exist before the next line subscribes
			// to ChatManager.Instance.
			UnityEngine.Object.Instantiate(this._chatPrefab);
			ChatManager.Instance.EventGoToWorldMap = new Action<string, Vector2>(this.OnGotoWorldMapPosition);
			PopupManager.CreateInstance();
			GameObject iconBankManagerObject = UnityEngine.Object.Instantiate(this._iconBankManagerPrefab) as GameObject;
			iconBankManagerObject.transform.parent = base.gameObject.transform;
			this._managersInitialized = true;
			this._appPauseTime = new StopWatch(false);
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		}
	}

	/// <summary>
	/// Guarded by a flag so repeated calls initialise the three plugins only once.
	/// </summary>
	public void InitPlugins()
	{
		if (!this._pluginsInitialized)
		{
			this._pluginsInitialized = true;
			AnalyticsManager.Instance.Init();
			GrowMobileManager.Instance.Init();
			CBManager.Instance.Init();
		}
	}

	/// <summary>
	/// Maps the scene open at launch to a starting state; a launch in the Battle scene starts as
	/// HomeCastle, and any unknown scene starts as Intro.
	/// </summary>
	private GameManager.State GetInitialState()
	{
		if (Application.loadedLevelName == "LoginScreen")
		{
			return GameManager.State.LoginScreen;
		}
		if (Application.loadedLevelName == "WorldMap")
		{
			return GameManager.State.WorldMap;
		}
		if (Application.loadedLevelName == "Battle")
		{
			return GameManager.State.HomeCastle;
		}
		return GameManager.State.Intro;
	}

	/// <summary>
	/// The scene-loaded callback is hooked before StartGameCenter can trigger the first transition,
	/// so the first load reaches OnEnterState.
	/// </summary>
	public void Start()
	{
		this.SetGfxSettings();
		this._sceneManager.EventSceneLoaded = new Action<int>(this.OnSceneLoaded);
		this.StartGameCenter();
	}

	/// <summary>
	/// On a phone or tablet with a connection and an available but unauthenticated service, the
	/// game start is deferred to the authentication callbacks; in all other cases it starts at
	/// once.
	/// </summary>
	private void StartGameCenter()
	{
		bool isMobilePlatform = Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android;
		if (isMobilePlatform)
		{
			if (Application.internetReachability != NetworkReachability.NotReachable && GCManager.Instance.IsGameCenterAvailable() && !GCManager.Instance.IsAuthenticated())
			{
				GCManager.Instance.PlayerAuthenticated += new Action<string>(this.PlayerAuthenticated);
				GCManager.Instance.PlayerFailedToAuthenticate += new Action<string>(this.PlayerFailedToAuthenticate);
				GCManager.Instance.Authenticate();
				return;
			}
			this.StartGame();
		}
		else
		{
			this.StartGame();
		}
	}

	public void PlayerAuthenticated(string error = "")
	{
		this.PlayerAuthenticationFinished();
	}

	public void PlayerFailedToAuthenticate(string error = "")
	{
		this.PlayerAuthenticationFinished();
	}

	/// <summary>
	/// Reached from success, failure or the login timeout; the _gameStarted check makes only the
	/// first of these start the game. The removals match the added handlers because delegates
	/// compare by target and method.
	/// </summary>
	public void PlayerAuthenticationFinished()
	{
		if (!this._gameStarted)
		{
			GCManager.Instance.RetrieveFriends();
			GCManager.Instance.PlayerAuthenticated -= new Action<string>(this.PlayerAuthenticated);
			GCManager.Instance.PlayerFailedToAuthenticate -= new Action<string>(this.PlayerFailedToAuthenticate);
			this.StartGame();
		}
	}

	/// <summary>
	/// Intro queues a normal move to LoginScreen; LoginScreen is already loaded, so the state is
	/// set directly and entered without a scene load; WorldMap goes through the irregular flow;
	/// HomeCastle and Battle start no transition here. Resetting _initialState to Intro afterwards
	/// means a later Restart begins from the login screen.
	/// </summary>
	private void StartGame()
	{
		this._gameStarted = true;
		this._pauseReason = GameManager.PauseReason.Regular;
		GCManager.Instance.PrintAuthenticationStatus();
		if (this._initialState == GameManager.State.Intro)
		{
			this.GotoState(GameManager.State.LoginScreen);
		}
		else if (this._initialState == GameManager.State.LoginScreen)
		{
			this._currentState = this._initialState;
			base.StartCoroutine(this.OnEnterState(this._initialState));
		}
		else if (this._initialState != GameManager.State.HomeCastle && this._initialState != GameManager.State.Battle)
		{
			this._startedByIrregularFlow = true;
			base.StartCoroutine(this.StartIrregularFlow());
		}
		this._initialState = GameManager.State.Intro;
	}

	/// <summary>
	/// Used when the app was launched straight into a game scene: waits for the login through
	/// CentralCache, gives up if the cache never loaded, then starts the services a normal login
	/// would start.
	/// </summary>
	private IEnumerator StartIrregularFlow()
	{
		yield return base.StartCoroutine(CentralCache.WaitForLogin(this));
		if (!CentralCache.HasLoaded())
		{
			yield break;
		}
		if (Application.loadedLevelName == "WorldMap")
		{
			this._initialState = GameManager.State.WorldMap;
		}
		else if (Application.loadedLevelName == "LoginScreen")
		{
			this._initialState = GameManager.State.LoginScreen;
		}
		else
		{
			this._initialState = GameManager.State.HomeCastle;
		}
		ChatManager.Instance.SetChatAvailability(true);
		ChatManager.Instance.Init();
		GuildManager.Instance.StartManager();
		// Forced because GotoState could refuse while another change is pending.
		this.ForceGotoState(this._initialState);
		yield break;
	}

	/// <summary>
	/// Clears the restart flag before queuing the move, and forces it so a pending transition
	/// cannot block it.
	/// </summary>
	private void Restart()
	{
		UnityEngine.Debug.LogWarning("Restarting App...");
		GameManager.Instance.SetPauseReason = GameManager.PauseReason.Regular;
		this._scheduledAppRestart = false;
		this._initialState = GameManager.State.Intro;
		this.ForceGotoState(GameManager.State.LoginScreen);
	}

	/// <summary>
	/// Any mode other than HomeCastle or TutorialBattle becomes Battle. GotoState still ignores the
	/// request if the game is already in that state or another change is pending.
	/// </summary>
	public void ForceStartGame(IngameMode mode, IngameModeDescriptor imd, TeamInformation teamInfo)
	{
		this._imd = imd;
		this._teamInfo = teamInfo;
		switch (mode)
		{
		case IngameMode.HomeCastle:
			this._initialState = GameManager.State.HomeCastle;
			break;
		case IngameMode.TutorialBattle:
			this._initialState = GameManager.State.TutorialBattle;
			break;
		default:
			this._initialState = GameManager.State.Battle;
			break;
		}
		this._forcedInitialization = true;
		this.GotoState(this._initialState);
	}

	/// <summary>
	/// Caps the frame rate at 30 and picks the quality level per platform: iPhone keeps the current
	/// level, Android uses total memory in MB (e.g. 1024 gives Extreme, 512 gives Low, with 700 as
	/// the cut-off), and every other platform uses the inspector value.
	/// </summary>
	private void SetGfxSettings()
	{
		Console.WriteLine("GPU NAME: " + SystemInfo.graphicsDeviceName);
		Application.targetFrameRate = 30;
		GfxQualitySettings.RegisterGfxQualityListener(new GfxShaderLod());
		GfxQualitySettings.RegisterGfxQualityListener(new GfxGeneralSettings());
		switch (Application.platform)
		{
		case RuntimePlatform.IPhonePlayer:
			break;
		case RuntimePlatform.Android:
			UnityEngine.Debug.Log("[GAME_MANAGER] System Memory Size:" + SystemInfo.systemMemorySize);
			if (SystemInfo.systemMemorySize >= 700)
			{
				GfxQualitySettings.Quality = GfxQualitySettings.GfxQuality.Extreme;
			}
			else
			{
				GfxQualitySettings.Quality = GfxQualitySettings.GfxQuality.Low;
			}
			break;
		default:
			GfxQualitySettings.Quality = this._qualitySettingsEditor;
			break;
		}
		UnityEngine.Debug.Log("[GAME_MANAGER] GFXQuality: " + GfxQualitySettings.Quality.ToString());
	}

	/// <summary>
	/// The level index is ignored; LateUpdate has already made the target the current state before
	/// the load began.
	/// </summary>
	public void OnSceneLoaded(int level)
	{
		base.StartCoroutine(this.OnEnterState(this._currentState));
	}

	/// <summary>
	/// The only place the current state changes for a transition: exit hooks run while
	/// _currentState still holds the old state, then the states shift and OnStateChanged starts the
	/// load.
	/// </summary>
	private void LateUpdate()
	{
		if (this._changeState)
		{
			this._changeState = false;
			this.OnExitState(this._currentState);
			this._previousState = this._currentState;
			this._currentState = this._nextState;
			this.OnStateChanged(this._currentState);
		}
	}

	/// <summary>
	/// Before the game starts, only a resume with the GameCenter reason matters: it starts the
	/// login timeout so the startup does not wait forever for the authentication callbacks.
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		if (this._managersInitialized)
		{
			if (!this._gameStarted)
			{
				if (!pause && this._pauseReason == GameManager.PauseReason.GameCenter)
				{
					base.StartCoroutine(this.GameCenterLoginTimeOut());
					this._pauseReason = GameManager.PauseReason.Regular;
				}
			}
			else
			{
				if (this._appPauseTime == null)
				{
					this._appPauseTime = new StopWatch(false);
				}
				if (pause)
				{
					this.ApplicationPaused();
				}
				else
				{
					this.ApplicationUnpaused();
				}
			}
		}
	}

	/// <summary>
	/// Notifications are scheduled only outside Intro and LoginScreen, and the session end is
	/// logged only for a Regular pause so trips to purchase or dialog screens do not end the
	/// session.
	/// </summary>
	private void ApplicationPaused()
	{
		this._appPauseTime.Reset();
		this._appPauseTime.Start();
		this.ScheduleNotifications();
		if (this._pauseReason == GameManager.PauseReason.Regular)
		{
			AnalyticsManager.Instance.Logger.LogEndSession();
		}
	}

	/// <summary>
	/// The limit defaults to 60 seconds and three reasons take their manager's limit. For example,
	/// a Regular pause of 75 seconds reaches the limit and reports an AppSuspended desync; a
	/// shorter pause during Battle only clears the level's pending data.
	/// </summary>
	private void ApplicationUnpaused()
	{
		float pauseTimeLimit = 60f;
		this.UnregisterNotifications();
		switch (this._pauseReason)
		{
		case GameManager.PauseReason.Alert:
			pauseTimeLimit = AlertDialogManager.Instance.AppPauseTimeLimit;
			break;
		case GameManager.PauseReason.InApp:
			pauseTimeLimit = InAppManager.Instance.AppPauseTimeLimit;
			break;
		case GameManager.PauseReason.Tapjoy:
			pauseTimeLimit = TapjoyManager.Instance.AppPauseTimeLimit;
			break;
		}
		if (this._appPauseTime != null && this._appPauseTime.Duration >= pauseTimeLimit)
		{
			this._appPauseTime.Reset();
			CentralCache.NotifyDesync(new DesyncError(DesyncErrorType.AppSuspended));
		}
		else if (this._currentState == GameManager.State.Battle && LevelManager.GetInstance() != null)
		{
			LevelManager.GetInstance().ClearPendingData();
		}
		// An InApp reason is kept after resuming, so the next pause is still measured against
		// InAppManager's limit until SetPauseReason changes it.
		if (this._pauseReason != GameManager.PauseReason.InApp)
		{
			this._pauseReason = GameManager.PauseReason.Regular;
		}
	}

	/// <summary>
	/// Adds frame time until the service's timeout is passed, then finishes authentication itself;
	/// the loop ends on the next frame because that call sets _gameStarted.
	/// </summary>
	private IEnumerator GameCenterLoginTimeOut()
	{
		float curTime = 0f;
		while (!this._gameStarted)
		{
			curTime += Time.deltaTime;
			if (curTime > GCManager.Instance.LoginTimeOut)
			{
				this.PlayerAuthenticationFinished();
			}
			yield return null;
		}
		yield break;
	}

	public void ScheduleNotifications()
	{
		if (NotificationManager.Instance != null && this._currentState != GameManager.State.Intro && this._currentState != GameManager.State.LoginScreen)
		{
			NotificationManager.Instance.ScheduleAllNotifications();
		}
	}

	public void UnregisterNotifications()
	{
		if (NotificationManager.Instance != null && this._currentState != GameManager.State.Intro && this._currentState != GameManager.State.LoginScreen)
		{
			NotificationManager.Instance.UnregisterAllNotifications();
		}
	}

	/// <summary>
	/// On the login screen a desync is reported instead of restarting, since Restart would force
	/// another login-screen load.
	/// </summary>
	public void ScheduleAppRestart()
	{
		if (this.CurrentState == GameManager.State.LoginScreen)
		{
			CentralCache.NotifyDesync(new DesyncError(DesyncErrorType.AppSuspended));
		}
		else
		{
			base.StartCoroutine(this.AppRestart());
		}
	}

	/// <summary>
	/// The flag lets only the first call restart. It waits while a scene is still loading, but does
	/// not wait if no transition has happened yet (previous state None).
	/// </summary>
	private IEnumerator AppRestart()
	{
		if (!this._scheduledAppRestart)
		{
			this._scheduledAppRestart = true;
			while (!this._sceneManager.IsLoadingFinished && this._previousState != GameManager.State.None)
			{
				yield return null;
			}
			this.Restart();
		}
		yield return null;
		yield break;
	}

	/// <summary>
	/// Bypasses the same-state and pending checks of GotoState, so the current scene is exited and
	/// loaded again.
	/// </summary>
	public void ReloadState()
	{
		this._nextState = this._currentState;
		this._changeState = true;
	}

	/// <summary>
	/// Ignored when already in that state, during a scheduled restart, or while a change is
	/// pending; of two requests in one frame, the first wins.
	/// </summary>
	public void GotoState(GameManager.State state)
	{
		if (this._currentState != state && !this._scheduledAppRestart && !this._changeState)
		{
			this._nextState = state;
			this._changeState = true;
			this.ChangeStateCompleted = false;
		}
	}

	/// <summary>
	/// No guards: overwrites any pending target, and works even during a scheduled restart or for
	/// the current state.
	/// </summary>
	private void ForceGotoState(GameManager.State state)
	{
		this._nextState = state;
		this._changeState = true;
	}

	/// <summary>
	/// Resources are not unloaded when leaving the login screen. The home castle states load the
	/// Battle scene with additive scenes for the current team and descriptor; map and battle states
	/// refresh team info first unless a forced start supplied it.
	/// </summary>
	private void OnStateChanged(GameManager.State state)
	{
		ChatManager.Instance.HideFromInteraction();
		CacheGuildInternal.UpdateSeasonInfo();
		SoundManager.Instance.StopAllSFX();
		bool unloadUselessResources = this.PreviousState != GameManager.State.LoginScreen;
		switch (state)
		{
		case GameManager.State.LoginScreen:
			this.DisableDeviceSleep();
			this._sceneManager.GotoScene(SceneManager.LoadingMode.NO_UI_LOAD, "LoginScreen", unloadUselessResources, new string[0]);
			break;
		case GameManager.State.EventPresentation:
			this._sceneManager.GotoScene(SceneManager.LoadingMode.FULL_LOAD, "EventPresentation", unloadUselessResources, new string[0]);
			break;
		case GameManager.State.HomeCastle:
		case GameManager.State.HomeCastleBuilding:
		case GameManager.State.TutorialHomeCastle:
		{
			SceneManager.LoadingMode mode = SceneManager.LoadingMode.FULL_LOAD;
			this._sceneManager.GotoScene(mode, "Battle", unloadUselessResources, AdditiveSceneLoader.GetAdditiveScenes(this._teamInfo, "Battle", this._imd));
			break;
		}
		case GameManager.State.WorldMap:
		case GameManager.State.WorldMapFocusMission:
			this._teamInfo = CacheTeamInfo.GetTeamInformation();
			this._sceneManager.GotoScene(SceneManager.LoadingMode.FULL_LOAD, "WorldMap", unloadUselessResources, AdditiveSceneLoader.GetAdditiveScenes(this._teamInfo, "WorldMap", null));
			break;
		case GameManager.State.Battle:
			if (!this._forcedInitialization)
			{
				this._teamInfo = CacheTeamInfo.GetTeamInformation();
			}
			this._sceneManager.GotoScene(SceneManager.LoadingMode.FULL_LOAD, "Battle", unloadUselessResources, AdditiveSceneLoader.GetAdditiveScenes(this._teamInfo, "Battle", this._imd));
			break;
		case GameManager.State.TutorialBattle:
			this._teamInfo = CacheTutorial.GetTeamInformationForTutorial();
			this._sceneManager.GotoScene(SceneManager.LoadingMode.FULL_LOAD, "Battle", unloadUselessResources, AdditiveSceneLoader.GetAdditiveScenes(this._teamInfo, "Battle", this._imd));
			break;
		}
	}

	/// <summary>
	/// Runs only if the loaded state is still current and no restart is scheduled, so a load that
	/// finishes after a newer request is ignored. EventBeforeEnterState fires before any scene
	/// wiring.
	/// </summary>
	private IEnumerator OnEnterState(GameManager.State state)
	{
		if (state == this._currentState && !this._scheduledAppRestart)
		{
			if (this.EventBeforeEnterState != null)
			{
				this.EventBeforeEnterState(state);
			}
			PopupManager.Instance.Clear();
			switch (state)
			{
			case GameManager.State.LoginScreen:
				InputInfo.MultiTouchEnabled = false;
				GameObject loginScreen = null;
				// The tagged object may not exist in the frame the load reports done, so it is
				// polled once per frame.
				while (loginScreen == null)
				{
					loginScreen = GameObject.FindGameObjectWithTag("LoginScreen");
					yield return null;
				}
				LoginScreenController loginScreenController = loginScreen.GetComponent<LoginScreenController>();
				loginScreenController.EventLoginCompleted = new Action(this.OnLoginCompleted);
				loginScreenController.Init();
				this.OnStateInitFinished();
				ChatManager.Instance.HideFromInteraction();
				break;
			case GameManager.State.EventPresentation:
			{
				EventPresentationController eventController = GameObject.Find("EventPresentationController").GetComponent<EventPresentationController>();
				// In this state and the world map states OnStateInitFinished is passed to the
				// scene controller, which calls it when its own setup ends, instead of being
				// called here.
				eventController.EventLoginFlow = new Action(this.LoginFlow);
				eventController.EventInitFinished = new Action(this.OnStateInitFinished);
				InputInfo.MultiTouchEnabled = false;
				break;
			}
			case GameManager.State.HomeCastle:
			case GameManager.State.HomeCastleBuilding:
			case GameManager.State.TutorialHomeCastle:
			{
				InputInfo.MultiTouchEnabled = true;
				LevelManager levelManager = LevelManager.GetInstance();
				levelManager.Init(this._teamInfo, this._imd);
				IngameModeHomeCastleGeneric controller = levelManager.modeController as IngameModeHomeCastleGeneric;
				controller.EventGotoWorldMap = new Action(this.OnGotoWorldMap);
				controller.EventGoToWorldMapWithFocusOn = new Action<Mission>(this.OnGotoWorldMapWithFocusOn);
				// A player without a server id must finish registering before the state counts as
				// ready.
				if (!CentralCache.HasRealId())
				{
					yield return base.StartCoroutine(CentralCache.WaitForRegister(this));
				}
				this.OnStateInitFinished();
				ChatManager.Instance.HideFromInteraction();
				break;
			}
			case GameManager.State.WorldMap:
			case GameManager.State.WorldMapFocusMission:
			{
				InputInfo.MultiTouchEnabled = true;
				MapController mapController = GameObject.Find("MapController").GetComponent<MapController>();
				mapController.EventInitFinished = new Action(this.OnStateInitFinished);
				mapController.EventGotoHomeCastle = new Action<HomeCastleStartPoint, BuildingType>(this.OnGotoHomeCastle);
				mapController.EventGotoQuest = new Action<IngameModeDescriptor>(this.OnGotoQuest);
				MainTutorialType tutorialType = CacheTutorial.GetNextMainTutorialToDo();
				if (tutorialType == MainTutorialType.Map1 || tutorialType == MainTutorialType.Map2)
				{
					ChatManager.Instance.HideFromInteraction();
				}
				else
				{
					ChatManager.Instance.Hide(1f);
				}
				break;
			}
			case GameManager.State.Battle:
			case GameManager.State.TutorialBattle:
			{
				InputInfo.MultiTouchEnabled = true;
				LevelManager levelManager = LevelManager.GetInstance();
				levelManager.Init(this._teamInfo, this._imd);
				levelManager.EventGotoWorldMap = new Action(this.OnGotoWorldMap);
				levelManager.EventGotoHomeCastle = new Action<HomeCastleStartPoint, BuildingType>(this.OnGotoHomeCastle);
				this.OnStateInitFinished();
				ChatManager.Instance.HideFromInteraction();
				break;
			}
			}
			// Reached for every state entered after its branch finishes, including waits; this is
			// what sets ChangeStateCompleted and re-enables input.
			this._forcedInitialization = false;
			this.ChangeStateCompleted = true;
			if (InputInfo.Instance != null)
			{
				InputInfo.Instance.EnableInput = true;
			}
			if (this.EventOnEnterState != null)
			{
				this.EventOnEnterState(state);
			}
		}
		yield break;
	}

	/// <summary>
	/// When leaving the login screen its controller fades it out and device sleep is restored after
	/// a delay; every other state tells the scene manager its setup is done.
	/// </summary>
	private void OnStateInitFinished()
	{
		if (this._previousState == GameManager.State.LoginScreen)
		{
			GameObject loginScreen = GameObject.FindGameObjectWithTag("LoginScreen");
			(loginScreen.GetComponent(typeof(LoginScreenController)) as LoginScreenController).Fade();
			base.StartCoroutine(this.EnableDeviceSleep());
		}
		else
		{
			this._sceneManager.OnInitFinished();
		}
	}

	/// <summary>
	/// Leaving the focus-mission state drops every EventBeforeEnterState subscriber, including any
	/// focus handler that has not fired yet.
	/// </summary>
	private void OnExitState(GameManager.State state)
	{
		if (state == GameManager.State.WorldMapFocusMission)
		{
			this.EventBeforeEnterState = null;
		}
		if (this.EventOnExitState != null)
		{
			this.EventOnExitState(state);
		}
		PrefabBankChar.Instance.RemoveUnusedChars();
	}

	private void OnEnterStateBuilding(BuildingType building)
	{
	}

	/// <summary>
	/// Only exceptions are forwarded to listeners and analytics; errors, warnings and plain logs
	/// are ignored.
	/// </summary>
	private void OnHandleException(string condition, string stackTrace, LogType type)
	{
		if (type == LogType.Exception)
		{
			if (this.EventHandleException != null)
			{
				this.EventHandleException(condition, stackTrace, type);
			}
			AnalyticsManager.Instance.Logger.LogException(condition, stackTrace);
		}
	}

	private void OnGotoLoginScreen()
	{
		this.GotoState(GameManager.State.LoginScreen);
	}

	/// <summary>
	/// Starts per-session services and analytics, then routes the player with LoginFlow.
	/// </summary>
	private void OnLoginCompleted()
	{
		GuildManager.Instance.StartManager();
		AnalyticsManager.Instance.Logger.LogFirstPlay();
		AnalyticsManager.Instance.Logger.LogStartSession();
		if (TapjoyManager.Instance != null)
		{
			TapjoyManager.Instance.SetUserId();
		}
		IngameModeHomeCastle.IsFirstTimeInSession = true;
		this.LoginFlow();
	}

	/// <summary>
	/// Routes by the next main tutorial: castle-side steps go to the home castle, map steps to the
	/// world map, the battle step to the tutorial battle; any other value queues nothing. When the
	/// presentation flag is set it is shown first and the flag cleared, and the presentation
	/// controller calls LoginFlow again, which then takes the normal route.
	/// </summary>
	private void LoginFlow()
	{
		bool showEventPresentation = GameManager._showEventPresentation;
		MainTutorialType nextMainTutorialToDo = CacheTutorial.GetNextMainTutorialToDo();
		switch (nextMainTutorialToDo)
		{
		case MainTutorialType.None:
		case MainTutorialType.PeaceTreaty:
		case MainTutorialType.HomeCastle1:
		case MainTutorialType.Armory:
		case MainTutorialType.HeraldBStart:
		case MainTutorialType.HomeCastle2:
		case MainTutorialType.FirstQuestDone:
		case MainTutorialType.Blacksmith:
		case MainTutorialType.HeraldBComplete:
		case MainTutorialType.Herald:
		case MainTutorialType.End:
			if (!showEventPresentation)
			{
				this.OnGotoHomeCastle(new HomeCastleStartPoint(BuildingType.Invalid), BuildingType.Invalid);
			}
			else
			{
				this.GotoState(GameManager.State.EventPresentation);
				GameManager._showEventPresentation = false;
			}
			break;
		case MainTutorialType.Map1:
		case MainTutorialType.Map2:
			if (!showEventPresentation)
			{
				this.OnGotoWorldMap();
			}
			else
			{
				this.GotoState(GameManager.State.EventPresentation);
				GameManager._showEventPresentation = false;
			}
			break;
		case MainTutorialType.Battle:
			this.OnGotoTutorialBattle();
			break;
		}
	}

	/// <summary>
	/// The start point and building build a fresh home castle descriptor, and team info is reread
	/// from the cache before the move is queued.
	/// </summary>
	private void OnGotoHomeCastle(HomeCastleStartPoint startPoint, BuildingType building)
	{
		this._homeCastleStartPoint = startPoint;
		this._imd = ServerQuestCreator.InitHomeCastle(this._homeCastleStartPoint, building);
		this._teamInfo = CacheTeamInfo.GetTeamInformation();
		this.GotoState(GameManager.State.HomeCastle);
	}

	/// <summary>
	/// Centres the map on the player's own group; the empty id targets no other player.
	/// </summary>
	private void OnGotoWorldMap()
	{
		this.OnGotoWorldMapPosition(string.Empty, CacheMap.GetPlayerGroupXY());
	}

	private void OnGotoWorldMapPosition(string playerId, Vector2 targetPos)
	{
		CacheMap.SetMapTarget(playerId, targetPos);
		this.GotoState(GameManager.State.WorldMap);
	}

	/// <summary>
	/// Objectives other than the four named add no handler and only centre the map on the player's
	/// group. Each handler is attached to EventBeforeEnterState so it runs when the focus-mission
	/// state is entered.
	/// </summary>
	private void OnGotoWorldMapWithFocusOn(Mission mission)
	{
		if (mission.Objective.Equals("JoinGuild"))
		{
			this.EventBeforeEnterState += new Action<GameManager.State>(this.FocusJoinGuildMission);
		}
		else if (mission.Objective.Equals("Catapult"))
		{
			this.EventBeforeEnterState += new Action<GameManager.State>(this.FocusBombardMission);
		}
		else if (mission.Objective.Equals("Bookmark"))
		{
			this.EventBeforeEnterState += new Action<GameManager.State>(this.FocusBookmarkMission);
		}
		else if (mission.Objective.Equals("Revenge"))
		{
			this.EventBeforeEnterState += new Action<GameManager.State>(this.FocusRevengeMission);
		}
		CacheMap.SetMapTarget(string.Empty, CacheMap.GetPlayerGroupXY());
		this.GotoState(GameManager.State.WorldMapFocusMission);
	}

	private void OnGotoQuest(IngameModeDescriptor imd)
	{
		this._imd = imd;
		this.GotoState(GameManager.State.Battle);
	}

	private void OnGotoTutorialBattle()
	{
		this._imd = ServerQuestCreator.InitTutorialBattle();
		this.GotoState(GameManager.State.TutorialBattle);
	}

	/// <summary>
	/// Runs once: the handler removes itself after starting the suggestion, which is allowed during
	/// invocation because the multicast list is fixed when the event is raised.
	/// </summary>
	private void FocusJoinGuildMission(GameManager.State state)
	{
		base.StartCoroutine(WorldMapHUD.Instance.ShowJoinGuildSuggestion());
		this.EventBeforeEnterState -= new Action<GameManager.State>(this.FocusJoinGuildMission);
	}

	private void FocusBombardMission(GameManager.State state)
	{
		base.StartCoroutine(WorldMapHUD.Instance.ShowCastleSuggestion(false));
		this.EventBeforeEnterState -= new Action<GameManager.State>(this.FocusBombardMission);
	}

	private void FocusBookmarkMission(GameManager.State state)
	{
		base.StartCoroutine(WorldMapHUD.Instance.ShowCastleSuggestion(true));
		this.EventBeforeEnterState -= new Action<GameManager.State>(this.FocusBookmarkMission);
	}

	private void FocusRevengeMission(GameManager.State state)
	{
		base.StartCoroutine(WorldMapHUD.Instance.ShowRevengeSuggestion());
		this.EventBeforeEnterState -= new Action<GameManager.State>(this.FocusRevengeMission);
	}

	private void onAppLovinEventReceived(string evt)
	{
		AppLovinManager.Instance.HandleEvent(evt);
	}

	/// <summary>
	/// After 30 seconds (the value of SLEEP_TIME_SECS) gives sleep timing back to the system
	/// setting (-2); skipped if that is already in effect.
	/// </summary>
	private IEnumerator EnableDeviceSleep()
	{
		if (Screen.sleepTimeout != -2)
		{
			yield return new WaitForSeconds(30f);
			Screen.sleepTimeout = -2;
		}
		yield break;
	}

	/// <summary>
	/// Keeps the screen awake (-1) during the login screen; EnableDeviceSleep undoes this after
	/// login.
	/// </summary>
	private void DisableDeviceSleep()
	{
		if (Screen.sleepTimeout != -1)
		{
			Screen.sleepTimeout = -1;
		}
	}
}
