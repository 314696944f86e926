/*
 * Wraps the Tapjoy plugin as a scene-persistent singleton: Awake subscribes handlers to the
 * plugin's static events and Start requests a connection. Connection success sets a flag that
 * gates the offer wall and display ads, while a failure schedules one retry after a wait. Tap
 * point queries run as a coroutine that polls a status field the plugin callbacks set. Showing the
 * offer wall sets a Tapjoy pause reason, and closing or failing to show it restores the regular
 * reason, unlocks input and reloads resources.
 */
using System.Collections;
using UnityEngine;

public class TapjoyManager : MonoBehaviour
{
	/// <summary>
	/// Carries a coroutine's result back to the caller, since iterator methods cannot take ref or
	/// out parameters.
	/// </summary>
	public class IntContainer
	{
		public int v;

		public IntContainer()
		{
			v = 0;
		}
	}

	public enum TapjoyPointsStatus
	{
		NONE = 0,
		DONE = 1,
		ERROR = 2
	}

	/// <summary>
	/// The AppPauseTimeLimit getter returns its own literal, so changing this constant alone does
	/// not change it.
	/// </summary>
	private const float _appPauseTimeLimit = 300f;

	/// <summary>
	/// WaitAndTryToConnect waits a literal 15 seconds, so this constant does not control the retry
	/// delay.
	/// </summary>
	private const float _reconnectTryAgainTime = 15f;

	private static TapjoyManager _instance = null;

	/// <summary>
	/// Set while a plugin view is open, which stops a fetched display ad from being shown over it.
	/// </summary>
	private bool openingFullScreenAd;

	private bool querying;

	/// <summary>
	/// Written by the get-points handlers and polled by GetCoins.
	/// </summary>
	private TapjoyPointsStatus tapjoyPointsStatus;

	private bool tapjoyConnected;

	private bool tryingToReconnect;

	public float AppPauseTimeLimit
	{
		get
		{
			return 300f;
		}
	}

	public static TapjoyManager Instance
	{
		get
		{
			// Uses Unity's object check, so a destroyed instance counts as missing and is looked
			// up again; the result can still be null if none exists.
			if ((bool)_instance)
			{
				return _instance;
			}
			_instance = Object.FindObjectOfType(typeof(TapjoyManager)) as TapjoyManager;
			return _instance;
		}
	}

	public static bool IsTapjoySupported()
	{
		return !SystemInfo.operatingSystem.Contains("iPhone OS 4");
	}

	public void Awake()
	{
		base.gameObject.name = "TapjoyManager";
		_instance = Object.FindObjectOfType(typeof(TapjoyManager)) as TapjoyManager;
		// Kept across scene loads so the plugin callbacks keep a live receiver.
		Object.DontDestroyOnLoad(base.gameObject);
		RegisterCallBacks();
	}

	private void Start()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			// Attaches the calling thread to the Java VM before plugin calls on Android.
			AndroidJNI.AttachCurrentThread();
		}
		TapjoyPlugin.EnableLogging(GameInfo.debugModeTapjoy);
		TapjoyConnect();
	}

	private void OnDestroy()
	{
		// Unsubscribing matters because the plugin events are static and would otherwise keep
		// calling this destroyed object.
		_instance = null;
		UnregisterCallBacks();
	}

	private void TapjoyConnect()
	{
		TapjoyDebugPrint("Connecting to Tapjoy...");
		TapjoyPlugin.RequestTapjoyConnect("YOUR_TAPJOY_APP_ID", "YOUR_TAPJOY_SECRET_KEY");
	}

	private IEnumerator WaitAndTryToConnect()
	{
		// While true, further connect failures are ignored, so only one retry waits at a time; the
		// flag clears after the new request is made.
		tryingToReconnect = true;
		yield return new WaitForSeconds(15f);
		TapjoyConnect();
		tryingToReconnect = false;
	}

	private bool IsTapjoyConnected()
	{
		if (!tapjoyConnected)
		{
			TapjoyDebugPrint("Tapjoy Not Connected");
		}
		return tapjoyConnected;
	}

	private void TapjoyDebugPrint(string msg)
	{
		if (GameInfo.debugModeTapjoy)
		{
			print(msg);
		}
	}

	private IEnumerator TrySetUserId()
	{
		while (true)
		{
			// Polls every frame with no limit until the connection is up and a real player id
			// exists, then sends the id and token joined by a colon once.
			if (tapjoyConnected && CentralCache.HasRealId())
			{
				string idToken = PlayerId.CoreUserId + ":" + PlayerId.Token;
				TapjoyDebugPrint("Tapjoy: Set userId to: " + idToken);
				TapjoyPlugin.SetUserID(idToken);
				break;
			}
			yield return null;
		}
	}

	public void SetUserId()
	{
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			StartCoroutine(TrySetUserId());
		}
	}

	public void ShowOffers()
	{
		if (!IsTapjoyConnected())
		{
			return;
		}
		// HandleOffersClosed and HandleShowOffersFailed set this back to Regular.
		GameManager.Instance.SetPauseReason = GameManager.PauseReason.Tapjoy;
		TapjoyPlugin.ShowOffers();
	}

	public void HideDisplayAd()
	{
		TapjoyPlugin.HideDisplayAd();
	}

	public void GetDisplayAd()
	{
		if (!IsTapjoyConnected())
		{
			return;
		}
		TapjoyPlugin.GetDisplayAd();
	}

	private void ShowDisplayAd()
	{
		if (!IsTapjoyConnected())
		{
			return;
		}
		TapjoyPlugin.ShowDisplayAd();
	}

	public IEnumerator GetCoins(IntContainer i)
	{
		// A second call while one is running gets -1 at once instead of starting a parallel query.
		if (querying)
		{
			i.v = -1;
			yield break;
		}
		TapjoyPlugin.GetTapPoints();
		querying = true;
		tapjoyPointsStatus = TapjoyPointsStatus.NONE;
		// Waits with no time limit until a get-points handler sets DONE or ERROR.
		while (tapjoyPointsStatus == TapjoyPointsStatus.NONE)
		{
			yield return null;
		}
		if (tapjoyPointsStatus == TapjoyPointsStatus.DONE)
		{
			// The whole balance is read and then spent, so 30 points yield 30 in i.v and leave
			// nothing for the next query; -1 marks failure.
			i.v = TapjoyPlugin.QueryTapPoints();
			TapjoyPlugin.SpendTapPoints(i.v);
		}
		else
		{
			i.v = -1;
		}
		querying = false;
	}

	public static void SetupBannerPositionAndWidth(int posX, int posY, int width)
	{
		TapjoyDisplayAdSize size = TapjoyDisplayAdSize.SIZE_320X50;
		// Width above 640 picks 768x90, 321 to 640 picks 640x100, and 320 or less keeps 320x50;
		// width 700 gives 768x90.
		if (width > 640)
		{
			size = TapjoyDisplayAdSize.SIZE_768X90;
		}
		else if (width > 320)
		{
			size = TapjoyDisplayAdSize.SIZE_640X100;
		}
		TapjoyPlugin.SetDisplayAdSize(size);
		TapjoyPlugin.MoveDisplayAd(posX, posY);
	}

	private void RegisterCallBacks()
	{
		TapjoyPlugin.connectCallSucceeded += HandleTapjoyConnectSuccess;
		TapjoyPlugin.connectCallFailed += HandleTapjoyConnectFailed;
		TapjoyPlugin.getTapPointsSucceeded += HandleGetTapPointsSucceeded;
		TapjoyPlugin.getTapPointsFailed += HandleGetTapPointsFailed;
		TapjoyPlugin.spendTapPointsSucceeded += HandleSpendTapPointsSucceeded;
		TapjoyPlugin.spendTapPointsFailed += HandleSpendTapPointsFailed;
		TapjoyPlugin.awardTapPointsSucceeded += HandleAwardTapPointsSucceeded;
		TapjoyPlugin.awardTapPointsFailed += HandleAwardTapPointsFailed;
		TapjoyPlugin.tapPointsEarned += HandleTapPointsEarned;
		TapjoyPlugin.getFullScreenAdSucceeded += HandleGetFullScreenAdSucceeded;
		TapjoyPlugin.getFullScreenAdFailed += HandleGetFullScreenAdFailed;
		TapjoyPlugin.getDisplayAdSucceeded += HandleGetDisplayAdSucceeded;
		TapjoyPlugin.getDisplayAdFailed += HandleGetDisplayAdFailed;
		TapjoyPlugin.videoAdStarted += HandleVideoAdStarted;
		TapjoyPlugin.videoAdFailed += HandleVideoAdFailed;
		TapjoyPlugin.videoAdCompleted += HandleVideoAdCompleted;
		TapjoyPlugin.viewOpened += HandleViewOpened;
		TapjoyPlugin.viewClosed += HandleViewClosed;
		TapjoyPlugin.showOffersFailed += HandleShowOffersFailed;
		TapjoyPlugin.offerWallClosed += HandleOffersClosed;
	}

	private void UnregisterCallBacks()
	{
		TapjoyPlugin.connectCallSucceeded -= HandleTapjoyConnectSuccess;
		TapjoyPlugin.connectCallFailed -= HandleTapjoyConnectFailed;
		TapjoyPlugin.getTapPointsSucceeded -= HandleGetTapPointsSucceeded;
		TapjoyPlugin.getTapPointsFailed -= HandleGetTapPointsFailed;
		TapjoyPlugin.spendTapPointsSucceeded -= HandleSpendTapPointsSucceeded;
		TapjoyPlugin.spendTapPointsFailed -= HandleSpendTapPointsFailed;
		TapjoyPlugin.awardTapPointsSucceeded -= HandleAwardTapPointsSucceeded;
		TapjoyPlugin.awardTapPointsFailed -= HandleAwardTapPointsFailed;
		TapjoyPlugin.tapPointsEarned -= HandleTapPointsEarned;
		TapjoyPlugin.getFullScreenAdSucceeded -= HandleGetFullScreenAdSucceeded;
		TapjoyPlugin.getFullScreenAdFailed -= HandleGetFullScreenAdFailed;
		TapjoyPlugin.getDisplayAdSucceeded -= HandleGetDisplayAdSucceeded;
		TapjoyPlugin.getDisplayAdFailed -= HandleGetDisplayAdFailed;
		TapjoyPlugin.videoAdStarted -= HandleVideoAdStarted;
		TapjoyPlugin.videoAdFailed -= HandleVideoAdFailed;
		TapjoyPlugin.videoAdCompleted -= HandleVideoAdCompleted;
		TapjoyPlugin.viewOpened -= HandleViewOpened;
		TapjoyPlugin.viewClosed -= HandleViewClosed;
		TapjoyPlugin.showOffersFailed -= HandleShowOffersFailed;
		TapjoyPlugin.offerWallClosed -= HandleOffersClosed;
	}

	public void HandleTapjoyConnectSuccess()
	{
		TapjoyDebugPrint("Tapjoy Connect Success!");
		tapjoyConnected = true;
		tryingToReconnect = false;
	}

	public void HandleTapjoyConnectFailed()
	{
		// Skipped while a retry is already waiting, so repeated failures do not stack coroutines.
		if (!tryingToReconnect)
		{
			TapjoyDebugPrint("Tapjoy Connect Failed.");
			tapjoyConnected = false;
			StartCoroutine(WaitAndTryToConnect());
		}
	}

	private void HandleGetTapPointsSucceeded(int points)
	{
		TapjoyDebugPrint("Tapjoy GetTapPoints Succeeded: " + points);
		tapjoyPointsStatus = TapjoyPointsStatus.DONE;
	}

	public void HandleGetTapPointsFailed()
	{
		TapjoyDebugPrint("Tapjoy  GetTapPoints Failed");
		tapjoyPointsStatus = TapjoyPointsStatus.ERROR;
	}

	public void HandleSpendTapPointsSucceeded(int points)
	{
		TapjoyDebugPrint("Tapjoy SpendTapPoints Succeeded: " + points);
	}

	public void HandleSpendTapPointsFailed()
	{
		TapjoyDebugPrint("Tapjoy SpendTapPoints Failed");
	}

	public void HandleAwardTapPointsSucceeded()
	{
		TapjoyDebugPrint("Tapjoy AwardTapPoints Succeeded");
	}

	public void HandleAwardTapPointsFailed()
	{
		TapjoyDebugPrint("Tapjoy AwardTapPoints Failed");
	}

	public void HandleTapPointsEarned(int points)
	{
		TapjoyDebugPrint("Tapjoy CurrencyEarned: " + points);
	}

	public void HandleGetFullScreenAdSucceeded()
	{
		TapjoyDebugPrint("Tapjoy GetFullScreenAd Succeeded");
	}

	public void HandleGetFullScreenAdFailed()
	{
		TapjoyDebugPrint("Tapjoy GetFullScreenAd Failed");
	}

	public void HandleGetDisplayAdSucceeded()
	{
		TapjoyDebugPrint("Tapjoy GetDisplayAd Succeeded");
		// Display ads fetched while a full-screen view is open are not shown.
		if (!openingFullScreenAd)
		{
			TapjoyPlugin.ShowDisplayAd();
		}
	}

	public void HandleGetDisplayAdFailed()
	{
		TapjoyDebugPrint("Tapjoy GetDisplayAd Failed");
	}

	public void HandleVideoAdStarted()
	{
		TapjoyDebugPrint("Tapjoy VideoAd Started");
	}

	public void HandleVideoAdFailed()
	{
		TapjoyDebugPrint("Tapjoy VideoAd Failed");
	}

	public void HandleVideoAdCompleted()
	{
		TapjoyDebugPrint("Tapjoy VideoAd Completed");
	}

	public void HandleViewOpened(TapjoyViewType viewType)
	{
		TapjoyDebugPrint("Tapjoy ViewOpened of view type " + viewType.ToString());
		openingFullScreenAd = true;
	}

	public void HandleViewClosed(TapjoyViewType viewType)
	{
		TapjoyDebugPrint("Tapjoy ViewClosed of view type " + viewType.ToString());
		openingFullScreenAd = false;
	}

	public void HandleShowOffersFailed()
	{
		GameManager.Instance.SetPauseReason = GameManager.PauseReason.Regular;
		UIManager.instance.UnlockInput();
		TapjoyDebugPrint("Tapjoy ShowOffersFailed");
	}

	public void HandleOffersClosed()
	{
		GameManager.Instance.SetPauseReason = GameManager.PauseReason.Regular;
		UIManager.instance.UnlockInput();
		// Starts a resource reload coroutine in the central cache once the wall closes.
		StartCoroutine(CentralCache.ForceLoadResources(1f));
		TapjoyDebugPrint("Tapjoy OffersClosed");
	}
}
