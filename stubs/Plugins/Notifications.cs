// Stand-in for the local-notification and Google Cloud Messaging plug-ins (Notifications, GoogleCloudMessaging,
// GoogleCloudMessagingManager). Local notifications are kept in a list that can be read back; push
// registration hands back a registration id made on this machine.
using System;
using System.Collections.Generic;

public static class Notifications
{
	public class LocalNotification
	{
		public string title;
		public string message;
		public string sound;
		public int secondsFromNow;
		public string userData;
	}

	public static readonly List<LocalNotification> Scheduled = new List<LocalNotification>();

	public static void ScheduleLocalNotification(string title, string message, string sound, int secondsFromNow, string userData)
	{
		Scheduled.Add(new LocalNotification { title = title, message = message, sound = sound, secondsFromNow = secondsFromNow, userData = userData });
	}

	public static void UnregisterLocalNotifications()
	{
		Scheduled.Clear();
	}
}

public static class GoogleCloudMessagingManager
{
	public static event Action<string> registrationSucceededEvent;
	public static event Action<string> registrationFailedEvent;

	internal static void Registered(string registrationId)
	{
		PluginEvents.Later(() => { if (registrationSucceededEvent != null) registrationSucceededEvent(registrationId); });
	}
}

public static class GoogleCloudMessaging
{
	public static void register(string senderId)
	{
		GoogleCloudMessagingManager.Registered(senderId + ":" + Guid.NewGuid().ToString("N"));
	}
}
