/*
 * Drives the world map scene. Start waits for cached data and game loading, builds the quadrant
 * manager, attaches a camera controller to the main camera, creates the input controller, sets up
 * the HUD and spawns the player group, then enters Idle or AllGhost. Each frame, Update polls
 * input while the state allows it, refreshes the visible quadrants and may show a mission-complete
 * notice. Quest, PVP and bombard actions all stop running coroutines, march the group until it is
 * close enough, send a request through RequestQueue, then raise EventGotoQuest on success or show
 * a popup that returns to Idle on failure. The shared _state field decides which of these may
 * start.
 */
using UnityEngine;
using System.Collections;

public class MapController : MonoBehaviour
{
    /// <summary>
    /// AcceptsPlayerInput allows input in Idle, MarchingToQuest and AllGhost, while CanEnterQuest
    /// lets actions start only from Idle or MarchingToQuest.
    /// </summary>
    public enum State 
	{
		Initializing,
		Idle,
    	MarchingToQuest,
    	StartingQuest,
		Bombarding,
		Finished,
		/// <summary>
		/// Used instead of Idle when the team is ghost, so input still works but quests and attacks
		/// cannot be entered.
		/// </summary>
		AllGhost 
	};
	/// <summary>
	/// Squared distance, about 54.8 tiles, from the camera target. Inside it FocusPositionByRange
	/// pans smoothly; beyond it the camera fades and jumps.
	/// </summary>
	private const float CAMERA_RANGE_SQR = 3000;

	public WorldMapHUD 			_hud;
	private WorldMapCameraController _cameraController;
	private QuadrantManager 		_quadrantManager;
	private WorldMapInputController _inputController;
	
	private PlayerGroupInMap 		_playerGroup;
	private TeamInformation			_teamInfo;

	private UpperTileInfoQuest		_currentQuestTarget;
	private string					_selectedQuestId;
	
	private MapController.State 	_state;
	
	/// <summary>
	/// Last tile reported through NotifyTargetChange; IsInsideRange measures distances from it.
	/// </summary>
	private Vector2					_cameraTargetPosition;
	

    public System.Action<HomeCastleStartPoint,BuildingType> EventGotoHomeCastle;
    public System.Action<IngameModeDescriptor> 				EventGotoQuest; 
    public System.Action EventInitFinished; 
	
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so Instance is null before this component wakes and
	/// after it is destroyed.
	/// </summary>
	private static MapController	_instance = null;
	
	public PlayerGroupInMap PlayerGroup
	{
		get { return _playerGroup; }
	}
	
	public CompleteQuadrantCache QuadrantCache
	{
		get { return _quadrantManager.Cache; }
    }
    
    public WorldMapCameraController CameraController
    {
    	get { return _cameraController; }
	}
	
	private bool _canInteractWithUpperLayerObjects = true;
	
    public bool CanInteractWithUpperLayerObjects
    {
		set { _canInteractWithUpperLayerObjects = value; }
		get { return _canInteractWithUpperLayerObjects; }
	}
    
	private bool _canMoveTeam = true;
	
	public bool CanMoveTeam
    {
		set { _canMoveTeam = value; }
		get { return _canMoveTeam; }
	}
	
	public string SelectedQuestId
	{
		set { _selectedQuestId = value; }
		get { return _selectedQuestId; }
	}
	
	/// <summary>
	/// Id of the quest or castle the group last set out for; set to empty when the player clicks to
	/// move freely.
	/// </summary>
	public string GoingToQuestId { get; protected set; }
	
	public Vector2 CameraTargetPosition
	{
		get { return _cameraTargetPosition; }
	}
	
	public static MapController Instance
	{
		get { return _instance; }
	}
	
	private void Awake()
	{
		_instance = this;
		
		_state = State.Initializing;
	}
	
	private void OnDestroy()
	{
		_instance = null;
	}
	
	/// <summary>
	/// Start runs as a coroutine so setup can wait frame by frame for CentralCache and GameManager
	/// loading before it reads cached map and team data.
	/// </summary>
	private IEnumerator Start()
	{
		//wait until resources are loaded
		while(!CentralCache.HasLoaded())
		{
			yield return null;
		}
		
		//ensure loading is finished
        while(!GameManager.Instance.IsLoadingFinished)
        {
            yield return null;
        }
		
		_teamInfo = CacheTeamInfo.GetTeamInformation();
		
		_quadrantManager = new QuadrantManager(this);
		
		//camera creation
	    _cameraController = Camera.main.gameObject.AddComponent<WorldMapCameraController>();
	    _cameraController.Init(this);
			
		_inputController = new WorldMapInputController(_cameraController);
		
        // Centres on the target player's position when one is set, as when a battle is started
        // from chat; otherwise it centres on the player's own group.
        if (CacheMap.GetTargetPlayerId() != string.Empty)
        {
            _cameraController.CenterOnMapPositionImmediate(CacheMap.GetTargetPlayerXY());
        }
        else
        {
            _cameraController.CenterOnMapPositionImmediate(CacheMap.GetPlayerGroupXY());
        }

		// A positive minimum mission level goes straight to the HUD. Otherwise the team's average
		// level is used, e.g. levels 10, 12 and 14 sum to 36, and 36 / 3 rounds to 12.
		int level = CacheMission.GetMinimumLevelValue();
		if(level <= 0)
		{
			CharInformation[] charInformations = CacheTeamInfo.GetTeamInformation().chars;
			int teamLevel = 0;
			foreach(CharInformation c in charInformations)
			{
				if (c == null)
					continue;
				teamLevel+= c.level;
			}
			teamLevel = Mathf.RoundToInt((float)teamLevel / (float)charInformations.Length);
			_hud.Init(this, _quadrantManager, teamLevel);
		}
		else
			_hud.Init(this, _quadrantManager, level);

		// The player group is created only after the quadrants have loaded.
		yield return StartCoroutine(WaitQuadrantsLoaded());

		_playerGroup = PlayerGroupInMap.Create(_teamInfo, CacheMap.GetPlayerGroupXY());
		_hud.SetupGroup(_playerGroup);

        //ready to GO!
		if(CacheTeamInfo.IsGhost() == false)
		{
			_state = State.Idle;
		}
		else
		{
			_state = State.AllGhost;
		}

		if(EventInitFinished != null)
            EventInitFinished.Invoke();

		yield return StartCoroutine(TutorialStart());

		// After any tutorial has finished, a pending target player opens the enemy castle focus,
		// and chat is logged as the battle source.
		if (CacheMap.GetTargetPlayerId() != string.Empty)			
        {
			AnalyticsManager.Instance.Logger.SetBattleStartParameters(AnalyticsLogger.BattleStartedBy.Chat);
            _hud.OnFocusEnemyCastle(CacheMap.GetTargetPlayerId(), new IntVector2(CacheMap.GetTargetPlayerXY()), null);
		}
	}

	/// <summary>
	/// Map1 or Map2 tutorials spawn a TutorialMap object when the tutorial prefab bank exists. At
	/// the End step of tutorial version A, this waits for the aftermath dialog instead.
	/// </summary>
	private IEnumerator TutorialStart()
	{					
		if(CacheTutorial.GetNextMainTutorialToDo() == MainTutorialType.Map1 ||
		   CacheTutorial.GetNextMainTutorialToDo() == MainTutorialType.Map2)
		{
			if (PrefabBankTutorial.Instance != null)
			{
				TutorialMap tutorial = new GameObject("TutorialMap").AddComponent<TutorialMap>();
				tutorial.Init(this);
			}
			else
			{
				Debug.LogWarning("Supressing tutorial because prefab bank tutorial is not loaded. This is normal when playing directly from the WorldMap scene.");
			}
		}
		else if (CacheTutorial.GetNextMainTutorialToDo() == MainTutorialType.End &&
		         CacheTutorial.GetTutorialVersion() == TutorialVersion.tutorialA)
		{
			yield return StartCoroutine(TutorialAftermath.ShowDialogCoroutine(this));
		}
	}
	
	/// <summary>
	/// Polls once per frame until the quadrant cache reports loaded and game loading is finished.
	/// </summary>
	private IEnumerator WaitQuadrantsLoaded()
	{
		while(true)
		{
			if(_quadrantManager.Cache.IsQuadrantsLoaded() == true && GameManager.Instance.IsLoadingFinished == true)
				break;
			yield return null;
		}
	}
	
	/// <summary>
	/// Stores the camera's target tile and passes it to the quadrant manager, so quadrant loading
	/// follows the camera.
	/// </summary>
	public void NotifyTargetChange(Vector2 tile)
	{
		_cameraTargetPosition = tile;
		_quadrantManager.UpdateCameraPosition(tile);
	}
	
	public void StartQuest(UpperTileInfoQuest questInfo)
    {
		// StopAllCoroutines ends any march or camera fade coroutine running on this component
		// before the new quest starts.
		if(CanEnterQuest(questInfo.Id) == true)
		{
			//cut any previous operations
			StopAllCoroutines();
			StartCoroutine(StartQuestCoroutine(questInfo));
		}
	}
	
	private IEnumerator StartQuestCoroutine(UpperTileInfoQuest questInfo)
	{
		GoingToQuestId = questInfo.Id;

	    //move group to quest position
		Container<bool> moveWorked = new Container<bool>();
		// 1.8 is the arrival distance in tiles. Passing questInfo makes it the CurrentQuestTarget
		// during the march.
		yield return StartCoroutine(MoveGroupToActionPosition(questInfo.Position, moveWorked, 1.8f, questInfo));
		// False when the march was cancelled by a state change, in which case no request is sent.
		if(moveWorked.value == true)
		{
		    // StartingQuest blocks input and new actions while the server request is pending.
		    _state = State.StartingQuest;
			
			//make the quest request
			QuestStartRequest request = new QuestStartRequest(questInfo.id, questInfo.Level);
            RequestQueue.Instance.Add(request);
			yield return StartCoroutine(request.WaitForCompletion());
			
			//check for request status
			if(request.WasSuccessful() == true)
			{
				// The descriptor gets the matching mission id when one exists. Finished then keeps
				// anything else from starting once the scene switches.
				if (CacheMission.GetMission(questInfo) != null)
				{
					request.descriptor._missionId = CacheMission.GetMission(questInfo).Id;
				}
				EventGotoQuest(request.descriptor);
				_state = State.Finished;
			}
			else if(!string.IsNullOrEmpty(request.failureReason))
			{
				// On a failure with a reason, the quest is removed and both the quest's and the
				// player castle's quadrants are refreshed before the popup is shown.
				_quadrantManager.RemoveQuestById(questInfo);
				_quadrantManager.RefreshLightQuadrant(questInfo.Position);
                _quadrantManager.RefreshLightQuadrant(CacheMap.GetPlayerCastleXY());
                _hud.HideTravelUI();
                _hud.TriggerRefreshQuestSuggestion();
				yield return StartCoroutine(HandleActionFailure("Quest could not be started", request.failureReason));
			}
		}
	}
	
	public void StartPVPCastle(UpperTileInfoCastle castleInfo)
	{
		if(CanEnterQuest(castleInfo.Id) == true)
		{
			//cut any previous operations
			StopAllCoroutines();
			StartCoroutine(StartPVPCastleCoroutine(castleInfo));
		}
	}
	
	private IEnumerator StartPVPCastleCoroutine(UpperTileInfoCastle castleInfo)
	{
		GoingToQuestId = castleInfo.Id;

		//move group to castle position
		Container<bool> moveWorked = new Container<bool>();
		// Castles use the same 1.8 arrival distance but set no quest target.
		yield return StartCoroutine(MoveGroupToActionPosition(castleInfo.Position, moveWorked, 1.8f, null));
		if(moveWorked.value == true)
		{
		    _state = State.StartingQuest;
			
			//make the quest request
			PVPCastleStartRequest request = new PVPCastleStartRequest(castleInfo.Id, WorldMapHUD.Instance.RevengeId, false);
            RequestQueue.Instance.Add(request);
			yield return StartCoroutine(request.WaitForCompletion());
			
			//check for request status
			if(request.WasSuccessful() == true)
			{
				if (CacheMission.GetMission(castleInfo) != null)
				{
					request.descriptor._missionId = CacheMission.GetMission(castleInfo).Id;
				}
				EventGotoQuest(request.descriptor);
				_state = State.Finished;
			}
			else if(!string.IsNullOrEmpty(request.failureReason))
			{
				_quadrantManager.RefreshLightQuadrant(castleInfo.Position);
                _hud.HideTravelUI();
                _hud.TriggerRefreshPVPSuggestion(castleInfo, true);
				yield return StartCoroutine(HandleActionFailure("Attack could not be started", request.failureReason));
			}
		}
	}
	
	/// <summary>
	/// Hides HUD feedbacks, waits for the popup's OK, then destroys the popup and returns to Idle
	/// so input resumes.
	/// </summary>
	private IEnumerator HandleActionFailure(string title, string text)
	{
        _hud.HideFeedbacks();

        InformationPopup popup = Instantiate(MapPrefabBank.Instance.informationPopupPrefab) as InformationPopup;
		popup.Init(title, text, "OK", false, CollisionLayers.GUI);

        yield return StartCoroutine(popup.WaitForOk());
		
		Destroy(popup.gameObject);
		_state = State.Idle;
	}
	
	public void BombardCastle(UpperTileInfoCastle castleInfo)
	{
		// A bombard also needs the catapult to be reloaded.
		if(CanEnterQuest(castleInfo.Id) == true && CachePVP.GetCatapultReloadState().IsLoaded())
		{
			//cut any previous operations
			StopAllCoroutines();
			StartCoroutine(BombardCastleCoroutine(castleInfo));
		}
	}
	
	private IEnumerator BombardCastleCoroutine(UpperTileInfoCastle castleInfo)
	{
		GoingToQuestId = castleInfo.Id;

		//move group to castle position
		Container<bool> moveWorked = new Container<bool>();
		// A bombard stops at 2 tiles rather than 1.8.
		yield return StartCoroutine(MoveGroupToActionPosition(castleInfo.Position, moveWorked, 2f, null));
		if(moveWorked.value == true)
		{
		    _state = State.StartingQuest;
			
			//make the quest request
			PVPCastleStartRequest request = new PVPCastleStartRequest(castleInfo.Id, WorldMapHUD.Instance.RevengeId, true);
            RequestQueue.Instance.Add(request);
			yield return StartCoroutine(request.WaitForCompletion());

            
			//check for request status
			if(request.WasSuccessful() == true)
			{
                
                // The bombard animation plays on the castle's render object, then the group is
                // sent on to the castle tile before the quest event fires.
                var anim = Instantiate(MapPrefabBank.Instance.bombardAnimation) as BombardAnimation;
                yield return StartCoroutine(anim.Play(castleInfo.renderObject));
                
                // Starts the move without checking state or waiting for arrival.
                ForcedMoveGroupToActionPosition(castleInfo.Position);           
                if (CacheMission.GetMission(castleInfo) != null)
				{
					request.descriptor._missionId = CacheMission.GetMission(castleInfo).Id;
				}
				EventGotoQuest(request.descriptor);
				_state = State.Finished;
			}
			else if(request.failureReason != null)
			{
				_quadrantManager.RefreshLightQuadrant(castleInfo.Position);
                _hud.TriggerRefreshPVPSuggestion(castleInfo, true);
				yield return StartCoroutine(HandleActionFailure("Attack could not be started", request.failureReason));
			}
		}
	}
	
	/// <summary>
	/// Reports its outcome through the Container, since a coroutine cannot return a value. It aims
	/// at the tile centre, e.g. tile (4,7) gives (4.5,7.5). Any state change away from
	/// MarchingToQuest, such as a map click or CancelGroupMovement, cancels the march. Arriving
	/// within distance stops the group through CancelGroupMovement, which sets Idle before the
	/// caller switches to StartingQuest.
	/// </summary>
	private IEnumerator MoveGroupToActionPosition(IntVector2 position, Container<bool> worked, float distance, UpperTileInfoQuest questInfo)
	{
		_currentQuestTarget = questInfo;
		
		_state = State.MarchingToQuest;
		
		//move player into position
		Vector2 targetPosition = new Vector2(position.x+0.5f, position.y+0.5f);
		_playerGroup.MoveTo(targetPosition);

		while(true)
		{
			//check for cancelation
			if(_state != State.MarchingToQuest)
			{
				worked.value = false;
				yield break;
			}
			
			//check if we arrived at the quest
			if(Vector2.Distance(_playerGroup.CurrentPosition, targetPosition) < distance)
			{
				worked.value = true;
				CancelGroupMovement();
				yield break;
			}
			
			yield return null;
		}
	}
	
	private void ForcedMoveGroupToActionPosition(IntVector2 position)
	{
        Vector2 targetPosition = new Vector2(position.x+0.5f, position.y+0.5f);
        _playerGroup.MoveTo(targetPosition);
	}

	/// <summary>
	/// Moves the group straight to its target position, then focuses the camera there.
	/// </summary>
	public void FastTravel()
	{
		_playerGroup.FastTravelToTargetPosition();
		FocusPositionByRange(_playerGroup.TargetPosition);
	}
		
	/// <summary>
	/// Acts only while marching, so it never overrides StartingQuest or Finished.
	/// </summary>
	public void CancelGroupMovement()
	{
		if(_state == State.MarchingToQuest)
		{
			_state = State.Idle;
			_playerGroup.Stop();
		}
	}
	
	/// <summary>
	/// _inputController and _quadrantManager stay null until Start's setup has run, hence the null
	/// checks.
	/// </summary>
	void Update()
	{
		if(AcceptsPlayerInput() == true && _inputController != null)
			UpdateInput();
		
		if(_quadrantManager != null)
			_quadrantManager.UpdateVisibleQuadrants();

		ShowMissionComplete();
    }

	/// <summary>
	/// Runs every frame, but only in Idle or MarchingToQuest and only when no notification is
	/// already active. A non-empty completed mission name spawns a notification on the GUI2 layer.
	/// </summary>
	private void ShowMissionComplete()
	{
		if (_state == State.Idle || _state == State.MarchingToQuest)
		{
			if (!MissionCompleteNotification.IsActive)
			{
				string missionName = CacheMission.GetMissionComplete();
				if (!string.IsNullOrEmpty(missionName))
				{
					MissionCompleteNotification notification = Instantiate(MapPrefabBank.Instance.missionCompletePrefab) as MissionCompleteNotification;
					Hierarchy.SetLayerRecursively(notification.gameObject, CollisionLayers.GUI2);
					notification.Init(missionName);
				}
			}
		}
	}

	/// <summary>
	/// A click on an upper-layer object takes priority over movement. Otherwise a map click cancels
	/// any march by setting Idle, hides the travel UI and feedbacks, and clears GoingToQuestId
	/// before moving the group.
	/// </summary>
	private void UpdateInput()
	{
		WorldMapInputControllerResult result = _inputController.Update();
		if(result != null)
		{
			//check for object clicked
			if(_canInteractWithUpperLayerObjects == true && result.upperLayerObject != null)
			{	
				HandleObjectClick(result.upperLayerObject);
			}
			//check for movement
			else if(_canMoveTeam == true)
			{
				//move the team
				_state = State.Idle;
				_hud.HideTravelUI();
				_hud.HideFeedbacks();
				GoingToQuestId = string.Empty;

				_playerGroup.MoveTo(result.mapPosition);
			}
		}
	}
	
	/// <summary>
	/// Your own castle returns you home. Another player's castle, intact or destroyed, opens the
	/// enemy focus, and a quest opens the quest focus. Other tile types are ignored.
	/// </summary>
	private void HandleObjectClick(UpperLayerObject ulo)
	{
		CompleteTile.Contents contents = ulo.Contents;
		switch(contents.contentsType)
		{
			//player castle (yours or from other players)
			case UpperTile.Castle:
            case UpperTile.CastleDestroyed:
                UpperTileInfoCastle castleInfo = contents.info as UpperTileInfoCastle;
				if(castleInfo.Id == PlayerId.CoreUserId)
				{
					ReturnToMyCastle();
				}
				else
				{
					AnalyticsManager.Instance.Logger.SetBattleStartParameters(AnalyticsLogger.BattleStartedBy.Worldmap);
					_hud.OnFocusEnemyCastle(castleInfo.id, castleInfo.position, null);
				}
				break;
			
            case UpperTile.Quest:
                AnalyticsManager.Instance.Logger.SetBattleStartParameters(AnalyticsLogger.BattleStartedBy.Worldmap);
                _hud.OnFocusQuest(contents.info as UpperTileInfoQuest);
                break;
            
            default: 
                //we are not supporting: Castle2, Lab, Barn
                break;
        }
    }
    	
    
    /// <summary>
    /// Does nothing until the Map2 tutorial is complete. Otherwise it sets Finished to block
    /// further input, queues the return request without waiting for it, updates the map cache and
    /// raises EventGotoHomeCastle.
    /// </summary>
    private void ReturnToMyCastle()
	{
	    if(!CacheTutorial.IsTutorialCompleted(MainTutorialType.Map2))
            return;

		_state = State.Finished;

        //call return to castle
        ReturnToCastleRequest request = new ReturnToCastleRequest();
        RequestQueue.Instance.Add(request);

        CacheMap.ReturnToCastle();
        
		if(EventGotoHomeCastle != null)
		{
            EventGotoHomeCastle(new HomeCastleStartPoint(BuildingType.Invalid), BuildingType.Invalid);
        }
	}
	
	public Vector3 GetCastleWorldPosition()
	{
		Vector3 castlePosition = WorldMapCameraController.TilePointToWorldPoint(CacheMap.GetPlayerCastleXY());
		return castlePosition;
	}
	
	private void FocusUpperLayerObject(UpperLayerObject ulo, int heightOffSet = 0)
	{
		// Adds the half-tile centring and shifts right and down by the offset, e.g. tile (10,10)
		// with offset 2 gives (12.5,8.5).
		Vector2 position = new Vector2( ulo.Position.x +0.5f+heightOffSet, 
		                                ulo.Position.y +0.5f-heightOffSet);
        
		_cameraController.CenterOnTargetPositionSmoothed(position, ulo.transform.parent.transform.position);
	}
	
	public void FocusCastle()
	{
		if(AcceptsPlayerInput() == true)
		{
			IntVector2 position = CacheMap.GetPlayerCastleXY();

			FocusPositionByRange(position);
		}
	}
	
	public void FocusGroup()
	{
		if(AcceptsPlayerInput())
		{
			// The group position is clamped into the usable world bounds before focusing.
			FocusPositionByRange(CacheMap.GetWorldUsableBounds().ClampPoint(_playerGroup.CurrentPosition));
		}
	}
    
	public void FocusPositionByRange(IntVector2 position, int heightOffSet = 0)
    {
		FocusPositionByRange(new Vector2(position.x, position.y), heightOffSet);
	}

	/// <summary>
	/// A non-zero offset adds the half-tile centring plus the shift, e.g. (10,10) with offset 1
	/// gives (11.5,9.5); a zero offset uses the position as it is. In range the camera pans
	/// smoothly; farther away it fades and jumps.
	/// </summary>
	public void FocusPositionByRange(Vector2 position, int heightOffSet = 0)
	{
		bool inRange = IsInsideRange(position, CAMERA_RANGE_SQR);
		Vector2 offsetedPosition;
		if(heightOffSet != 0)
		{
			offsetedPosition = new Vector2(position.x+0.5f+heightOffSet, 
		                                   position.y+0.5f-heightOffSet);
		}
		else
		{
			offsetedPosition = position;
		}

		if(inRange == true)
		{
			_cameraController.CenterOnMapPositionSmoothed(offsetedPosition);
		}
		else
		{
			StartCoroutine(CenterOnMapPosition(offsetedPosition));
		}
		
	}

	/// <summary>
	/// The 0.1 s wait lets the quick fade cover the instant camera jump.
	/// </summary>
	private IEnumerator CenterOnMapPosition(Vector2 position)
	{
		_hud.QuickFade();
		yield return new WaitForSeconds(0.1f);
		
		_cameraController.CenterOnMapPositionImmediate(position);
		
		yield break;
	}
	
	private bool AcceptsPlayerInput()
	{
		return _state == State.Idle || _state == State.MarchingToQuest || _state == State.AllGhost;
	}
	
	private bool CanEnterQuest(string id)
	{
		// Actions may start only from Idle or MarchingToQuest, so a new action can replace a march
		// in progress.
		return _state == State.Idle || _state == State.MarchingToQuest;
	}
	
	public bool IsPlayerDragging()
	{
		return _inputController.IsDragging();
	}
	
	public State ControlState
	{
		get
		{
			return _state;
		}
	}
	
	public UpperTileInfoQuest CurrentQuestTarget
	{
		get
		{
			return _currentQuestTarget;
		}
	}
	
	public bool IsInsideRange(Vector2 pos, float sqrThreshold)
	{
		// Compares squared distance with a squared threshold, which avoids a square root.
		float dist = (pos - MapController.Instance.CameraTargetPosition).sqrMagnitude;
		return (dist < sqrThreshold);
	}

	public void RemoveQuestById(UpperTileInfoQuest questInfo) 
	{
		_quadrantManager.RemoveQuestById(questInfo);
	}
}
