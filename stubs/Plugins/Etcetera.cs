// Stand-in for the Etcetera plug-in (EtceteraAndroid, EtceteraAndroidManager) and the in-game web browser
// plug-in (WebBrowser). The device's native alert is held open until the host presses one of its buttons
// (PressAlertButton); the browser opens nothing and is closed at once.
using System;
using System.Collections;

public static class EtceteraAndroidManager
{
	public static event Action<string> alertButtonClickedEvent;

	internal static void Clicked(string button)
	{
		PluginEvents.Later(() => { if (alertButtonClickedEvent != null) alertButtonClickedEvent(button); });
	}
}

public static class EtceteraAndroid
{
	// The alert on screen: title, message, then its buttons; null when none is open.
	public static string[] OpenAlert;

	public static void showAlert(string title, string message, string positiveButton)
	{
		OpenAlert = new string[] { title, message, positiveButton };
	}

	public static void showAlert(string title, string message, string positiveButton, string negativeButton)
	{
		OpenAlert = new string[] { title, message, positiveButton, negativeButton };
	}

	public static void PressAlertButton(string button)
	{
		OpenAlert = null;
		EtceteraAndroidManager.Clicked(button);
	}
}

public static class WebBrowser
{
	public static string LastUrl;

	public static void OpenBrowser(string url)
	{
		LastUrl = url;
	}

	public static IEnumerator IsBrowserOpen()
	{
		yield break;
	}
}
