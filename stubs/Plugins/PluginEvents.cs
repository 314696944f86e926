// Stand-in for the native side of the platform plug-ins: a plug-in answers through the engine one frame later
// (as a native plug-in's UnitySendMessage does), never inside the call that asked.
using System;
using System.Collections.Generic;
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
}
