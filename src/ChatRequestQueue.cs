/*
 * Lazily created process-wide accessor that builds its component on a new GameObject named
 * "ChatRequestQueue".
 */
using UnityEngine;

public class ChatRequestQueue : BaseRequestQueue
{
	protected static RequestQueue _instance = null;

	public static RequestQueue Instance
	{
		get
		{
			if (_instance == null)
			{
				// The component added is RequestQueue, and the static field holds that type.
				_instance = new GameObject("ChatRequestQueue").AddComponent<RequestQueue>();
			}

			return _instance;
		}
	}

	private void OnDestroy()
	{
		// Resetting the field on destroy means the next Instance access creates a fresh object.
		_instance = null;
	}
}
