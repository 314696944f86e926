/*
 * Drives the world map's selection feedback: four markers and a travel line, cloned from prefabs.
 * Setup must run first, since Tap, SelectQuest and Hide all use the stored player group.
 * SelectQuest records the chosen tile and shows a selection marker over it. A later Tap with
 * travelingToQuest set reuses that tile to show the started marker and draws the line in quest
 * colour. An ordinary tap clears the tile and marks the tapped point instead. When the line
 * reports that travel finished, the tap marker and line are hidden.
 */
using System;
using UnityEngine;

public class WorldMapFeedbackController : MonoBehaviour
{
	public WorldMapFeedback 		_questSelection;
	public WorldMapFeedback 		_questStarted;
	public WorldMapFeedback 		_tapSelection;
	public WorldMapFeedback 		_playerCastle;
	public WorldMapLineFeedback 	_line;
	public Color 					_questColor;
	public Color 					_tapColor;
	
	WorldMapFeedback 				_playerCastleInstance;
	WorldMapFeedback 				_questSelectionInstance;
	WorldMapFeedback 				_questStartedInstance;
	WorldMapFeedback 				_tapSelectionInstance;
	WorldMapLineFeedback 			_lineInstance;

	UpperTileInfo 					_upperTileInfo;
	PlayerGroupInMap 				_group;
	/// <summary>
	/// Castle whose info label is toggled; assigned only when a started quest targets a castle, and
	/// kept until the next such case.
	/// </summary>
	CastleUpperLayerObject 			_castleObj;

	public void Awake()
	{
		// Each prefab is cloned once here and reused for every selection, so later calls only
		// show, move and hide these instances.
		_playerCastleInstance = Instantiate (_playerCastle) as WorldMapFeedback;
		_playerCastleInstance.transform.parent = gameObject.transform;
		_playerCastleInstance.transform.position = Vector3.zero;
		
		_questSelectionInstance = Instantiate (_questSelection) as WorldMapFeedback;
		_questSelectionInstance.transform.parent = gameObject.transform;
		_questSelectionInstance.transform.position = Vector3.zero;
		
		_questStartedInstance = Instantiate (_questStarted) as WorldMapFeedback;
		_questStartedInstance.transform.parent = gameObject.transform;
		_questStartedInstance.transform.position = Vector3.zero;
		
		_tapSelectionInstance = Instantiate (_tapSelection) as WorldMapFeedback;
		_tapSelectionInstance.transform.parent = gameObject.transform;
		_tapSelectionInstance.transform.position = Vector3.zero;
		
		_lineInstance = Instantiate (_line) as WorldMapLineFeedback;
		_lineInstance.transform.parent = gameObject.transform;
		_lineInstance.transform.position = Vector3.zero;
		// The line calls back when travel ends; TravelFinished then hides the tap marker and the
		// line.
		_lineInstance.EventTravelFinished = TravelFinished;
	}

	public void Setup(Vector3 castlePos, PlayerGroupInMap group)
	{	
		_group = group;
		_playerCastleInstance.Setup(castlePos, -0.3f, 1.0f, _tapColor);
	}
	
	void TravelFinished()
	{
		_tapSelectionInstance.Hide();
		_lineInstance.Hide();
	}

	void QuestStarted()
	{
		// Uses the tile stored by SelectQuest; after an ordinary tap it is null and no marker
		// appears.
		if (_upperTileInfo != null)
		{
			float positionModifier = 0f;
			float scaleModifier = 1f;
			bool doSetup = false;
			switch (UpperTileInfo.GetUpperTileType(_upperTileInfo))
			{
				case(UpperTileInfo.TileType.Castle):
				{
					_castleObj = _upperTileInfo.RenderObject as CastleUpperLayerObject;
					// Hides the castle's info label while a quest to it is under way.
					EnableCastleLabels(false);

					scaleModifier = 0.5f;
					positionModifier = 1f;
					doSetup = true;
					break;
				}
				case (UpperTileInfo.TileType.Quest):
				{
					scaleModifier = 0.5f;
					positionModifier = 1.35f;
					doSetup = true;
					break;
				}
				// Base tiles, and any type not listed, leave doSetup false and get no marker.
				case (UpperTileInfo.TileType.Base):
				{
					doSetup = false;
					break;
				}
			}

			if (doSetup)
				_questStartedInstance.Setup(_upperTileInfo, positionModifier, scaleModifier, Color.white);
		}
	}
	
	public void Tap (Vector2 position, bool travelingToQuest)
	{
		if (!travelingToQuest)
			_questSelectionInstance.Hide();

		// Hidden on every tap; QuestStarted shows it again for travel to a quest.
		_questStartedInstance.Hide();
		
		Vector3 searchWorldLocation = WorldMapCameraController.TilePointToWorldPoint (position);
		
		Color lineColor = _tapColor;

		WorldMapQuestButton ui = null;
		if (travelingToQuest)
		{
			lineColor = _questColor;
			// The started marker's button was filled in by SelectQuest and goes along to the line.
			ui = _questStartedInstance.QuestUI;
			
			QuestStarted ();
		}
		else
		{
			_upperTileInfo = null;
			EnableCastleLabels(true);
			_tapSelectionInstance.Setup(searchWorldLocation, 0f, 0.05f, lineColor );
		}
		
		// The line runs from the group to the target; the colour tells quest travel apart from a
		// free move.
		_lineInstance.Setup(searchWorldLocation, _group, 0f, 1f, lineColor, ui);
		_group.SetGlowColor(lineColor);
	}
	
	public void SelectQuest( UpperTileInfo upperTileInfo )
	{
		// Resets the group glow to tap colour until travel to the quest starts.
		_group.SetGlowColor(_tapColor);

		_upperTileInfo = upperTileInfo;
		
		_tapSelectionInstance.Hide();

		EnableCastleLabels(true);

		float positionModifier = 0f;
		float scaleModifier = 1f;
		bool doSetup = false;
		switch (UpperTileInfo.GetUpperTileType(_upperTileInfo))
		{
			case(UpperTileInfo.TileType.Castle):
			{
				doSetup = true;
				// Castles keep scale 1, while quests use 0.5; both sit at offset 0.1.
				positionModifier = 0.1f;

				UpperTileInfoCastle castle 	= (UpperTileInfoCastle)upperTileInfo;
				_questStartedInstance.QuestUI.Setup(castle.Id, castle.Position, true);
				break;
			}
			case (UpperTileInfo.TileType.Quest):
			{
				scaleModifier = 0.5f;
				positionModifier = 0.1f;
				doSetup = true;

				UpperTileInfoQuest quest	= (UpperTileInfoQuest)upperTileInfo;
				_questStartedInstance.QuestUI.Setup(quest, true);
				break;
			}
			case (UpperTileInfo.TileType.Base):
			{
				doSetup = false;
				break;
			}
		}

		if (doSetup)
			_questSelectionInstance.Setup(_upperTileInfo, positionModifier, scaleModifier, _questColor);
	}
	
	public void Hide()
	{
		// Returns before touching anything when no map controller exists.
		if (MapController.Instance == null)
			return;

		MapController.Instance.SelectedQuestId = String.Empty;

		_group.SetGlowColor(_tapColor);
		
		_tapSelectionInstance.Hide();
		_lineInstance.Hide();
		EnableCastleLabels(true);
		
		_questStartedInstance.Hide ();
		_questSelectionInstance.Hide();
	}

	void EnableCastleLabels( bool enable )
	{
		// Does nothing until a castle has been stored by QuestStarted.
		if (_castleObj != null
			&& _castleObj.InfoLabel != null)
			_castleObj.InfoLabel.Enable(enable);
	}
}
