/*
 * Creates the single queue lazily on a new GameObject at first access. OnDestroy clears the
 * static, so a later access builds a fresh one.
 */
using UnityEngine;

public class RequestQueue : BaseRequestQueue
{
	protected static RequestQueue _instance = null;
	
	public static RequestQueue Instance {
		get {
			if (_instance == null) {
				_instance = new GameObject("RequestQueue").AddComponent<RequestQueue>();
			}
			return _instance;
		}
	}
	
	void OnDestroy() {
		_instance = null;
	}
}
