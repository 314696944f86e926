/*
 * Keeps a run-length history of the strategy names an AI chose, merging consecutive repeats into
 * one counted entry.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AILogEntry
{
	public string strategy;
	public int count;

	public AILogEntry()
	{
		count = 0;
		strategy = "Start";
	}
}

[System.Serializable]
public class AILog
{
	public List<AILogEntry> _logEntries;

	public AILog()
	{
		_logEntries = new List<AILogEntry>();

		_logEntries.Add(new AILogEntry());
	}

	public void Log(string logEntrie)
	{
		AILogEntry entry = _logEntries[_logEntries.Count - 1];

		// Three Log("A") calls in a row give one A entry with count 2, since a new entry starts at
		// 0.
		if (entry.strategy == logEntrie)
		{
			entry.count++;
		}
		else
		{
			entry = new AILogEntry();
			entry.strategy = logEntrie;
			_logEntries.Add(entry);
		}
	}
}
