/*
 * Keeps one analytics object alive across scene loads. Init starts a Flurry session and spawns the
 * Apsalar helper under it. Update attaches the player's id to Flurry once a real id exists. Events
 * are sent to Flurry with a fixed prefix.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnalyticsManager : MonoBehaviour {

	private const string _eventPrefix = "MJ_";

	private static AnalyticsManager _instance = null;
	/// <summary>
	/// A null or destroyed reference fails Unity's bool test, so the getter then searches the scene
	/// for the component.
	/// </summary>
	public static AnalyticsManager Instance {
		get {
			if(!_instance)
				_instance = GameObject.FindObjectOfType(typeof(AnalyticsManager)) as AnalyticsManager;
			return _instance;
		}
	}

	//HANDLES FLURRY AND APSALAR

	public GameObject _apsalarPrefab;

	private bool _started;

	public AnalyticsLogger Logger { get; set; }
	
	/// <summary>
	/// Other code looks this object up by the name "AnalyticsManager", as FlurryAdsManager.Instance
	/// does. DontDestroyOnLoad keeps it across scene loads.
	/// </summary>
	public void Awake(){
		gameObject.name = "AnalyticsManager";
		_instance = GameObject.FindObjectOfType(typeof(AnalyticsManager)) as AnalyticsManager;
		
		Logger = new AnalyticsLogger();
		Logger.Init();

		GameObject.DontDestroyOnLoad(gameObject);
	}
		
	public void Init(){
		Debug.Log("Analytics initialized!");

		FlurryAndroid.onStartSession(GameInfo.flurryApiKey, true, GameInfo.debugModeFlurry);

		var apsalar = Instantiate(_apsalarPrefab) as GameObject;
		apsalar.transform.parent = gameObject.transform;
		Apsalar.Init(GameInfo.apsalarKey, GameInfo.apsalarSecret);
	
	}
	
	/// <summary>
	/// Checks every frame until CentralCache reports a real id, then sets the Flurry user id once;
	/// _started stops it from being set again.
	/// </summary>
	void Update(){
		if (!_started && CentralCache.HasRealId()) {
			_started = true;
			FlurryAndroid.setUserID (PlayerId.CoreUserId);
			
		}
	}
	
	void OnDestroy(){
		_instance = null;
	}
	
	/// <summary>
	/// Returns an empty dictionary while no real id is known, otherwise one that holds "UserID".
	/// </summary>
	public Dictionary<string, string> CreateEventDictionary(){
		Dictionary<string, string> eventParams = new Dictionary<string, string>();
		
		if(CentralCache.HasRealId()){
			eventParams.Add("UserID", PlayerId.CoreUserId);
		}
		
		return eventParams;
	}
	
	void PrintDictionary(Dictionary<string, string> parameters){
		string dictionaryString = string.Empty;
		foreach (KeyValuePair<string, string> entry in parameters) {
			dictionaryString = dictionaryString.Insert(dictionaryString.Length, entry.Key + ": " + entry.Value + "\n");
	    }
		Debug.Log(dictionaryString);
	}
	
	public void LogEvent(string eventName, bool isTimed = false){
		// Example: LogEvent("Purchase") sends "MJ_Purchase" to Flurry.
		FlurryAndroid.logEvent(_eventPrefix + eventName, isTimed);
	}
	
	public void LogEvent(string eventName, Dictionary<string, string> parameters, bool isTimed = false){
		FlurryAndroid.logEvent(_eventPrefix + eventName, parameters, isTimed);
	}
}
