/*
 * Holds one persistent object, renamed "ChartboostManager", that survives scene loads; Init only
 * logs a message.
 */
using UnityEngine;

public class CBManager : MonoBehaviour {

	private static CBManager _instance = null;
	/// <summary>
	/// A null or destroyed reference is found again by scene search; OnDestroy clears it.
	/// </summary>
	public static CBManager Instance {
		get {
			if(!_instance)
				_instance = GameObject.FindObjectOfType(typeof(CBManager)) as CBManager;
			return _instance;
		}
	}
	
	public void Awake(){
		gameObject.name = "ChartboostManager";
		
		_instance = GameObject.FindObjectOfType(typeof(CBManager)) as CBManager;
		
		GameObject.DontDestroyOnLoad(gameObject);
	}
	
	void OnDestroy(){
		_instance = null;
	}
	

	public void Init(){
		Debug.Log("Chartboost initialized!");
	}

}
