using UnityEngine;

/// <summary>
/// Development messages: printed in debug builds only.
/// </summary>
public static class DebugLogger
{
	public static void Log(string message)
	{
		if (Debug.isDebugBuild)
		{
			Debug.Log(message);
		}
	}
}
