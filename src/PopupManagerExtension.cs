using UnityEngine;

public static class PopupManagerExtension
{
	/// <summary>
	/// The manager takes modal and playSound as its resize and reposition, in that order.
	/// </summary>
	public static void RegisterPopup(this PopupManager manager, MonoBehaviour popup, bool modal, bool playSound)
	{
		manager.RegisterPopup(popup, modal, playSound);
	}
}
