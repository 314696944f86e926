using UnityEngine;

/// <summary>
/// Opens the device's native alerts. An alert pauses the app, so the pause is marked as an alert one,
/// which allows a longer time away before a resync.
/// </summary>
public class AlertDialogManager : MonoBehaviour
{
	private static AlertDialogManager _instance = null;

	public static AlertDialogManager Instance
	{
		get
		{
			if (!_instance)
			{
				_instance = FindObjectOfType(typeof(AlertDialogManager)) as AlertDialogManager;
				if (!_instance)
				{
					_instance = new GameObject("AlertDialogManager").AddComponent<AlertDialogManager>();
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// Seconds.
	/// </summary>
	public float AppPauseTimeLimit
	{
		get
		{
			return 300f;
		}
	}

	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	private void OnDestroy()
	{
		_instance = null;
	}

	public AlertPopup OpenAlert1(string title, string message, string button)
	{
		return OpenAlertN(title, message, new string[] { button });
	}

	public AlertPopup OpenAlertN(string title, string message, string[] buttons)
	{
		if (GameManager.Instance != null)
		{
			GameManager.Instance.SetPauseReason = GameManager.PauseReason.Alert;
		}
		return AlertPopup.Create(title, message, buttons);
	}
}
