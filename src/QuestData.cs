/*
 * This asset holds display data per in-game mode and per stage. Both lookups scan their array in
 * order and return the first matching entry, or null when none matches. Callers must handle null,
 * and with a duplicate key only the first entry is ever returned.
 */
using System;
using UnityEngine;

public class QuestData : ScriptableObject
{
	public QuestTypeData[] _details;
	public StageTypeData[] _stageDetails;

	public QuestTypeData GetData(IngameMode igm)
	{
		foreach (var data in _details)
		{
			if (data.IngameMode == igm)
			{
				return data;
			}
		}
		return null;
	}

	public StageTypeData GetStageData(Stage stage)
	{
		foreach (var data in _stageDetails)
		{
			if (stage == data.Stage)
			{
				return data;
			}
		}
		return null;
	}

	/// <summary>
	/// Serializable so its fields are edited inside the asset's arrays.
	/// </summary>
	[Serializable]
	public class QuestTypeData {
		public IngameMode _ingameMode;

		public string _title;
		public string _description;
		public Color _color;
		public GameObject _icon;
		public GameObject _labelIcon;
		
		public Color Color { get { return _color; } }
		public string Title { get { return _title; } }
		public string Description { get { return _description; } }
		public IngameMode IngameMode { get { return _ingameMode; } }
		public GameObject Icon { get { return _icon; } }
		public GameObject LabelIcon { get { return _labelIcon; } }
	}

	[Serializable]
	public class StageTypeData
	{
		public Stage _stage;

		public string _title;

		public Stage Stage { get { return _stage; } }
		public string Title { get { return _title; } }
	}
}
