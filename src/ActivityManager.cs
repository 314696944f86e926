/*
 * Watches player activity while the central cache is loaded and no battle is running. After 300
 * seconds without touch, key or Fire1 input it reports an input-idle desync. After 60 seconds with
 * an empty queue and no request sent, it queues a ping. One instance survives scene loads. The
 * request-sent callback registered in Start resets the request timer, so any outgoing request
 * delays the ping.
 */
using UnityEngine;

public enum ActivityStatus
{
	Inactive,
	Active,
	Idle,
	Desync
}

public class ActivityManager : MonoBehaviour
{
	private const float _timeInputIdleForDesync = 300.0f;
	private const float _timeRequestIdleForPing = 60.0f;	// 1 minuto
	
	private float _timeInputIdle;
	private float _timeRequestIdle;
	
	private static ActivityManager _instance = null;
	
	public static ActivityManager Instance {
		get { return _instance; }
	}
	
	private void Awake()
	{
		gameObject.name = "ActivityManager";
		
		// The !_instance test uses Unity's object null check, so an instance that was destroyed
		// but not yet cleared is replaced.
		if(_instance == null || !_instance) {
			_instance = this;
		} else if(_instance != this) {
			Destroy(this.gameObject);
			return;
		}
		
		DontDestroyOnLoad(this.gameObject);
	}
	
	private void Start()
	{
		_timeInputIdle = 0;
		_timeRequestIdle = 0;
		
		RequestQueue.Instance.RegisterRequestSentListener( new BaseRequestQueue.RequestSentDelegate(OnRequestSent) );
	}
	
	private void OnDestroy() {
		if(_instance == this)
			_instance = null;
	}
	
	private void Update()
	{
		if( CentralCache.HasLoaded() ) {
			UpdateConnected();
		} else {
			UpdateDisconnected();
		}
	}
	
	private bool IsOnCombat()
	{
		return LevelManager.IsOnBattle();
	}
	
	private void UpdateConnected()
	{
		// New users and battles pause both timers; only the request timer is cleared, so the input
		// timer resumes from its old value afterwards.
		if(!CentralCache.newUser && !IsOnCombat())
		{
			UpdateInputIdle();
			UpdateRequestIdle();
		}
		else
			_timeRequestIdle = 0;
	}
	
	private void UpdateInputIdle()
	{
		if(Input.touchCount > 0 || Input.anyKey || Input.GetButton("Fire1"))
			_timeInputIdle = 0;
		else
			_timeInputIdle += Time.deltaTime;
		
		// The timer restarts after reporting, so continued idling reports again every 300 seconds.
		if(_timeInputIdle > _timeInputIdleForDesync)
		{
			CentralCache.NotifyDesync( new DesyncError(DesyncErrorType.InputIdle) );
			
			_timeInputIdle = 0;
		}
	}
	
	private void UpdateRequestIdle()
	{
		_timeRequestIdle += Time.deltaTime;
		
		if(RequestQueue.Instance.IsEmpty() && _timeRequestIdle > _timeRequestIdleForPing)
		{
			// Send Ping
			PingRequest request = new PingRequest(false);
			RequestQueue.Instance.Add(request);
			
			// Clearing here means one ping per idle minute, even before the queue reports the
			// send.
			_timeRequestIdle = 0;
		}
	}

	public void OnRequestSent(ServerRequest request)
	{
		_timeRequestIdle = 0;
	}
	
	private void UpdateDisconnected()
	{
		_timeInputIdle = 0;
	}
}
