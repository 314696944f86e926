// Stand-in for the native side of the platform plug-ins: a plug-in answers through the engine one frame later
// (as a native plug-in's UnitySendMessage does), never inside the call that asked. An ad network's server tells
// the game's server of a rewarded view (its postback, to the address of the GAME_SERVER_URL setting).
using System;
using System.Collections.Generic;
using System.Net;
using UnityEngine;

public class PluginEvents : MonoBehaviour
{
	private static PluginEvents _instance;

	private readonly Queue<Action> _pending = new Queue<Action>();

	public static void Later(Action callback)
	{
		if (_instance == null)
		{
			GameObject go = new GameObject("PluginEvents");
			UnityEngine.Object.DontDestroyOnLoad(go);
			_instance = go.AddComponent<PluginEvents>();
		}
		_instance._pending.Enqueue(callback);
	}

	private void Update()
	{
		int count = this._pending.Count;
		for (int i = 0; i < count; i++)
		{
			this._pending.Dequeue()();
		}
	}

	/// <summary>The ad network's postback of a rewarded view by the user ("id:token") the game gave it.</summary>
	public static void RewardedView(string user)
	{
		string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(server)) return;
		using (WebClient client = new WebClient())
		{
			client.Headers[HttpRequestHeader.ContentType] = "application/json";
			client.UploadString(server + "/video-ads/postback", "{\"user\":\"" + user + "\"}");
		}
	}
}
