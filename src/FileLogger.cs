/*
 * Keeps a log file at a fixed path in Unity's temporary cache folder. A one-time Init subscribes
 * to GameManager's exception event when that object exists, empties the file once it exceeds the
 * line limit, and writes a start line with device details through Write.
 */
using System.IO;
using UnityEngine;

public static class FileLogger
{
	/// <summary>
	/// Guards Init so the subscription, size check and start line happen at most once per run.
	/// </summary>
	private static bool _writeInit = false;

	private static string _fileLogPath = Application.temporaryCachePath + "/gameLog.txt";

	/// <summary>
	/// Line count above which Init empties the file.
	/// </summary>
	private static int _fileLineLimit = 1000000;

	public static string ServerLogPath { get { return _fileLogPath; } }

	/// <summary>
	/// Use this method in production if you want to warn only when its not a release build
	/// </summary>
	/// <param name="message">Message.</param>
	/// <param name="productionMessage">Production message.</param>
	public static void ConditionalDebugLog(string message, string productionMessage = "")
	{
		// Only a non-empty productionMessage is logged, as a warning; an empty one logs nothing.
		if (!string.IsNullOrEmpty(productionMessage))
		{
			Debug.LogWarning(productionMessage);
		}
	}

	public static void Write(string message)
	{
		
	}

	private static void Init()
	{
		if (!_writeInit)
		{
			_writeInit = true;
			if (GameManager.Instance != null)
			{
				GameManager.Instance.EventHandleException += OnHandleException;
			}
			if (GetTotalLines() > _fileLineLimit)
			{
				Clear();
			}
			Write(">>START<< DeviceModel: " + SystemInfo.deviceModel + ", DeviceName: " + SystemInfo.deviceName + ", GPU:" + SystemInfo.graphicsDeviceName + ", osVersion: " + SystemInfo.operatingSystem);
		}
	}

	private static void Clear()
	{
		Debug.Log("Cleaning LogFile since it reached " + _fileLineLimit + " lines.");
		// Truncates the file to empty rather than deleting it.
		File.WriteAllText(_fileLogPath, string.Empty);
	}

	private static int GetTotalLines()
	{
		int totalLines = 0;
		// Every line of an existing file is read to count it; a missing file counts as 0.
		if (File.Exists(_fileLogPath))
		{
			using (StreamReader r = new StreamReader(_fileLogPath))
			{
				while (r.ReadLine() != null)
				{
					++totalLines;
				}
			}
		}
		return totalLines;
	}

	private static void OnHandleException(string condition, string stackTrace, LogType type)
	{
	}
}
