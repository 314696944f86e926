using System.Collections;
using UnityEngine;

/// <summary>
/// Added as a way to toggle a camera off of full screen popups.
/// This is a way for us to save draw calls.
/// </summary>
public class DisableCameraOnFullScreenPopup : MonoBehaviour
{
	private void Start()
	{
		// If no popup manager exists at start, the camera is never toggled.
		if (PopupManager.Instance)
		{
			PopupManager.Instance.HasFullScreenPopupChanged += HasFullScreenPopupChanged;
		}
	}

	private void OnDestroy()
	{
		if (PopupManager.Instance != null)
		{
			PopupManager.Instance.HasFullScreenPopupChanged -= HasFullScreenPopupChanged;
		}
	}

	private void HasFullScreenPopupChanged(bool hasFullScreenPopup)
	{
		if (hasFullScreenPopup)
		{
			// The half-second delay lets the popup finish appearing before the background stops
			// drawing.
			StartCoroutine("DelayedCameraFarReduction");
		} else
		{
			// Closing within the delay cancels the pending disable.
			StopCoroutine("DelayedCameraFarReduction");
			camera.enabled = true;
		}
	}

	IEnumerator DelayedCameraFarReduction()
	{
		yield return new WaitForSeconds(0.5f);
		camera.enabled = false;
	}
}
