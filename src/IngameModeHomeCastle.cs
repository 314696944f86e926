/*
 * Runs the home castle mode. Init registers every scene building by type, then spawns the herald,
 * the builders and the HUD, and starts a login coroutine. That coroutine plays tutorials and
 * popups in order while building proximity activation stays blocked, and only then enables
 * interaction. Each frame, Update checks whether the team has walked back to the start to leave
 * for the world map, highlights the nearest building in range, ticks any live mini tutorials, and
 * keeps builders in step with the cached upgrade list. The mini tutorial fields are shared state:
 * enabling one first finishes at most one other active tutorial.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IngameModeHomeCastle : IngameModeHomeCastleGeneric
{
	/// <summary>
	/// Horizontal range, in world units, measured from the team's middle position, within which the
	/// nearest building becomes the active one.
	/// </summary>
	public const float BUILDING_ACTIVE_DISTANCE = 1.2f;
	
	/// <summary>
	/// Speed multiplier passed to team.MoveToPosition when the camera focuses the team on a
	/// building.
	/// </summary>
	private const float TEAM_SPEED_MULTIPLIER = 4.0f;
	
	/// <summary>
	/// Typed copy of the descriptor given to Init. It stays null when Init receives a different
	/// descriptor type, and both TeamSpawnX and ShowOnLoginMessages read it.
	/// </summary>
	private IngameModeHomeCastleDescriptor descriptor = null ;
		
	protected override void Update()
	{
		// go to world map only if team is alive
		if(Distance.X(levelManager.team.X, StartX)<0.7f)
		{
			// Coming within 0.7 units of StartX counts as reaching the exit. A ghost team gets the
			// dead-team tip instead, and the tip is recreated on later frames once the previous
			// one has finished.
			if(!CacheTeamInfo.IsGhost())
			{
				OnGotoWorldMap();
			}
			else if(_deadTeamMiniTutorial == null)
			{
				// EnableDeadTeamMiniTutorial can still decline while the tavern tutorial is
				// active, so this branch retries on every frame the team stays near the start.
				EnableDeadTeamMiniTutorial();
			}
		}
		
		// Returns at once while proximity activation is blocked, which lasts from Init until the
		// login sequence calls EnableInteraction.
		UpdateActiveBuilding();
		
		// Each mini tutorial slot is ticked and then cleared once it reports finished, so its
		// Enable method can create a fresh one later; the four blocks below follow the same
		// pattern.
		if(_keepMiniTutorial != null)
		{
			_keepMiniTutorial.Update();
			if(_keepMiniTutorial.IsFinished())
			{
				_keepMiniTutorial = null;
			}
		}
		
		if(_deadTeamMiniTutorial != null)
		{
			_deadTeamMiniTutorial.Update();
			if(_deadTeamMiniTutorial.IsFinished())
			{
				_deadTeamMiniTutorial = null;
			}
		}

		if(_fullStorageMiniTutorial != null)
		{
			_fullStorageMiniTutorial.Update();
			if(_fullStorageMiniTutorial.IsFinished())
			{
				_fullStorageMiniTutorial = null;
			}
		}
		
		if(_storageCapacityMiniTutorial != null)
		{
			_storageCapacityMiniTutorial.Update();
			if(_storageCapacityMiniTutorial.IsFinished())
			{
				_storageCapacityMiniTutorial = null;
			}
		}
		

		if(_buildingMiniTutorial != null)
		{
			_buildingMiniTutorial.Update();
			if(_buildingMiniTutorial.IsFinished())
			{
				_buildingMiniTutorial = null;
			}
		}

		
		// Polled every frame, but a notification is only instantiated when none is active and the
		// mission cache returns non-empty text.
		ShowMissionComplete();

		// Runs every frame so that a rise in the available builder count, for example after
		// hiring, spawns the extra builder.
		InstantiateNewBuilder();
		// Hands upgrades that no builder covers yet to free builders.
		DoBuildersToWork();
	}

#region init

	/// <summary>
	/// Static, so the value outlives this component. HasStarterChestOffer and ShowOnLoginMessages
	/// read it to gate once-per-session popups, and the login sequence sets it false at its end.
	/// </summary>
	public static bool IsFirstTimeInSession
	{
		get { return _isFirstTimeInSession; }
		set { _isFirstTimeInSession = value; }
	}

	private static bool _isFirstTimeInSession = true;

	public HomeCastleHUD GetHUD
	{
		get { return _hud; }
	}

	/// <summary>
	/// Order matters here: the dictionaries must be filled by SetupBuilding before the herald and
	/// the builders read _buildings, and the login coroutine starts last, once the HUD exists.
	/// </summary>
	public override void Init(IngameModeDescriptor descriptor)
	{
		base.Init(descriptor) ;
		
		this.descriptor = descriptor as IngameModeHomeCastleDescriptor ;
		
		name = "IngameModeHomeCastle";
		
		// Restricts the camera horizontally to the span between StartX and endX.
		CameraController.Instance.SetCameraLimits(new Vector2(StartX, endX));
		
		_buildings = new Dictionary<BuildingType, Building>();
		_buildingXs = new Dictionary<BuildingType, float>();

		// Every scene Building is registered; a later building of the same type overwrites the
		// earlier entry in both dictionaries.
		Building[] buildings = FindSceneObjectsOfType(typeof(Building)) as Building[];
		foreach(Building building in buildings)
		{
			SetupBuilding(building);
		}
	
		_herald = Instantiate(PrefabBankChar.Instance.GetHeraldPrefab()) as HeraldController;
		// The herald receives the filled building dictionary, so buildings must be set up before
		// this call.
		_herald.Setup(_buildings);

		_guildWarWinnersButton = FindObjectOfType(typeof(GuildWarWinnersButton)) as GuildWarWinnersButton;
		_eventTotem = FindObjectOfType(typeof(EventCharacterButton)) as EventCharacterButton;
		
		// Builders already working on an upgrade are placed at their building, which needs
		// _buildings filled first.
		InstantiateNewBuilder();

		// block interactions up to tutorial dialog
		_blockBuildingProximityActivation = true;
		
		_hud = Instantiate(PrefabBank.Instance.prefabBankModeHomeCastle.homeCastleHUDPrefab) as HomeCastleHUD;
		_hud.Init(OnGotoGoldSeller, OnShowPlayerAccountPopup, true);

		// Interaction stays blocked until this sequence reaches EnableInteraction.
		StartCoroutine(ShowOnLoginMessages());
	}


	/// <summary>
	/// Set by BlockAccessForBuildings; while true, UpdateActiveBuilding selects nothing.
	/// </summary>
	private bool _blockBuildingProximityActivation = true;
	
	/// <summary>
	/// Indexed directly by type in several places, which throws KeyNotFoundException if the scene
	/// has no building of that type.
	/// </summary>
	private Dictionary<BuildingType, Building> _buildings;
 	private HomeCastleHUD _hud;
	private HeraldController _herald;
	private GuildWarWinnersButton _guildWarWinnersButton;
	private EventCharacterButton _eventTotem;
	
	/// <summary>
	/// Each slot is null when its tutorial is inactive. The building and builder tips share
	/// _buildingMiniTutorial.
	/// </summary>
	private MiniTutorial _keepMiniTutorial = null;
	private MiniTutorial _deadTeamMiniTutorial = null;
	private MiniTutorial _fullStorageMiniTutorial = null;
	private MiniTutorial _buildingMiniTutorial = null;
	private MiniTutorial _storageCapacityMiniTutorial = null;
	

	private bool HasDailyReward()
	{
		// Requires both the flag and a non-null reward object.
		return CentralCache.info.HasDailyReward() && CentralCache.info.DailyReward != null;
	}
	
	private bool HasStarterChestOffer()
	{
		// An offer needs all of these: starter pack unused, first entry this session, starter
		// chest not owned, main tutorial over, and an account younger than the expiry window. Only
		// then does it pass a random roll.
		if(!CentralCache.info.starterPackAlreadyUsed)
			if(_isFirstTimeInSession)
				if(!CacheBazaar.IsChestOwned(BazaarAsset.StarterChest))
					if(CacheTutorial.IsTutorialOver(TutorialType.Main))
						{
							// Hours converted to seconds; for example, 48 hours gives 172800
							// seconds.
							var expirationTime = TBTable.Info.Constants.expirationStarterChestInHours * 3600;
							bool isNewUser = CentralCache.info.SecondsSinceAccountCreation < expirationTime;
							if (isNewUser)
								if(UnityEngine.Random.value > 0.4f) 
									return true;
						}
		
		return false;
	}
	
	/// <summary>
	/// Herald input stays off for the whole sequence and is switched back on near the end.
	/// </summary>
	private IEnumerator ShowOnLoginMessages()
	{
		if(_herald != null)
		{
			_herald.ProcessInput(false);
		}

		// wait for state machine to finish before we can do stuff HUD
		while(!GameManager.Instance.ChangeStateCompleted)
		{
			yield return null;
		}
		
		// The descriptor can ask for a building menu to open as soon as the mode is ready.
		if(descriptor._menuToOpen!=BuildingType.Invalid){
			OnGotoHomeCastleBuilding(descriptor._menuToOpen);
		}
		
		// Below the HomeCastle2 state, the first tutorial runs and yield break skips everything
		// after it, including EnableInteraction and clearing _isFirstTimeInSession.
		if(CacheTutorial.GetTutorialState(TutorialType.Main) < CacheTutorial.TutorialStateFromTutorialType(MainTutorialType.HomeCastle2))
		{
			yield return StartCoroutine(ShowTutorialHomeCastle1());
			yield break;
		}
		else if(CacheTutorial.GetTutorialState(TutorialType.Main) < CacheTutorial.TutorialStateFromTutorialType(MainTutorialType.Herald))
		{
			// Between HomeCastle2 and Herald, the third tutorial runs and the sequence then
			// continues with the popups below.
			yield return StartCoroutine(ShowTutorialHomeCastle3());
		}

		// The aftermath dialog shows only when the main tutorial is finished and the tutorial
		// version is Form.
		if(CacheTutorial.GetNextMainTutorialToDo() == MainTutorialType.End && CacheTutorial.GetTutorialVersion() == TutorialVersion.Form)
		{
			yield return StartCoroutine(TutorialAftermath.ShowDialogCoroutine(this));
		}
		
		if(_isFirstTimeInSession && CacheGuild.HasGifts())
		{
			yield return StartCoroutine(ShowGuildVaultPopup());
		}
		
		// A daily reward takes priority, so the starter chest offer is only considered when none
		// is pending.
		if(!HasDailyReward() && HasStarterChestOffer())
		{
			yield return StartCoroutine(ShowStarterChestOfferPopup());
		}
		
		if(HasDailyReward())
		{
			yield return StartCoroutine(ShowDailyRewardPopup());
		}
		
		if(CacheGuildInternal.CanShowEndSeasonPopup())
		{
			yield return StartCoroutine(ShowEventPopup());
		}
		
		// The attack report appears only on the first entry of a session and only when the attack
		// log is not empty.
		if(CacheAttackers.GetLogCount()>0 && _isFirstTimeInSession)
		{
			// here we just show a dialog about being attacked
			yield return StartCoroutine(RecentlyAttackedInform());
		}
		
		if(_herald != null)
		{
			_herald.ProcessInput(true);
		}

		// enable interaction
		EnableInteraction();
		ChatManager.Instance.Hide();

		// Started without waiting, so it runs alongside normal play.
		StartCoroutine(TutorialTavern.CheckForTutorial(_buildings[BuildingType.Tavern]));
		
		// Later entries in the same session skip the guild vault, starter chest and attack popups.
		_isFirstTimeInSession = false;
	}
	
	private IEnumerator ShowDailyRewardPopup()
	{
		yield return StartCoroutine(PopupUtil.DisplayDailyRewardPopupAndWaitForHide(this));
		// One extra frame passes after the popup hides before the next step.
		yield return null;
	}

	private IEnumerator ShowStarterChestOfferPopup()
	{
		yield return StartCoroutine(PopupUtil.DisplayStarterChestPopupAndWaitForHide(this));
		yield return null;
	}

	private IEnumerator RecentlyAttackedInform()
	{
		string dialog = "M'Lord, our castle was attacked! We were able to rebuild and negotiate a truce, but this bold move shouldn't be left unpunished!";
		string battleLogHint = "Check the BATTLELOG on the WORLDMAP";
		yield return StartCoroutine(PopupUtil.DisplayDialogAndWaitForHide(this, dialog, battleLogHint, TutorialDialog.Side.Right, PortraitFace.GameAssistant));

		yield return StartCoroutine(ShowPushNotificaitonPopup());
	}

	private IEnumerator ShowPushNotificaitonPopup(){
		// Push setup is attempted only when the central cache is not desynchronized.
		if(!CentralCache.IsDesynchronized())
		{
			if(NotificationManager.Instance.GetPushRegisterCurrentState() == NotificationManager.PushRegisterState.Init)
			{
				// The state is set before the popup shows, so the explanation appears only once
				// while the state is Init. Push registration is still attempted every time.
				NotificationManager.Instance.SetPushRegisterCurrentState(NotificationManager.PushRegisterState.DetailsPopupShown);
				string dialog = "M'Lord our Kingdom's courier can drop a message whenever you're attacked or a special event goes live! TAP on OK next for the privilege!";
				string button = "I sure will!";
				
				
				AlertPopup pushNotificationPopup = AlertDialogManager.Instance.OpenAlert1(string.Empty,dialog, button);
				yield return StartCoroutine(pushNotificationPopup.WaitForClick());
				
			}
			yield return StartCoroutine(NotificationManager.Instance.InitPushNotification());
		}
		yield return null;
	}
	
	private IEnumerator ShowTutorialHomeCastle1()
	{
		// The balloon comes from the HomeCastleRoot on the current terrain.
		HomeCastleRoot hcr = levelManager.terrain.GetComponent<HomeCastleRoot>();
		var balloon = hcr._balloon;

		// Each tutorial is a component on a new GameObject; the caller waits until HasFinished
		// completes.
		TutorialHomeCastle1 tutorial = new GameObject("TutorialHomeCastle1").AddComponent<TutorialHomeCastle1>();
		tutorial.Init(
			_buildings[BuildingType.Silvermint],
			_buildings[BuildingType.Stonecutter],
			_buildings[BuildingType.Armory],
			balloon,
			_herald);

		yield return StartCoroutine(tutorial.HasFinished());
	}

	private IEnumerator ShowTutorialHomeCastle3()
	{
		TutorialHomeCastle3 tutorial = new GameObject("TutorialHomeCastle3").AddComponent<TutorialHomeCastle3>();
		tutorial.Init(
			_buildings[BuildingType.Blacksmith],
			_herald);

		yield return StartCoroutine(tutorial.HasFinished());
	}
	
	private IEnumerator ShowEventPopup()
	{
		ThemedSeasonPopup popup = Instantiate(PrefabBank.Instance.prefabBankModeHomeCastle.themedSeasonPopupPrefab) as ThemedSeasonPopup;
		// Unity objects compare equal to null once destroyed, so this loop ends when the popup
		// destroys itself.
		while(popup != null)
		{
			yield return null;
		}
	}

	private IEnumerator ShowGuildVaultPopup()
	{
		var popup = Instantiate(PrefabBank.Instance.prefabBankModeHomeCastle.giftPopup) as ShowGiftPopup;
		popup.Init();

		while(popup != null)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Unity runs Start as a coroutine. The HUD stays hidden until at least one team member is
	/// alive, checked once per frame starting on the frame after Start.
	/// </summary>
	private IEnumerator Start()
	{
		List<Hero> heroes;
		do
		{
			yield return null;
			heroes = levelManager.team.GetAliveMembers();
		}
		while(heroes.Count <= 0);
		
		_hud.Show();
		
		if (GameManager.Instance.CurrentState == GameManager.State.HomeCastle) {
			// The analytics timer starts only when the game state is HomeCastle.
			AnalyticsManager.Instance.Logger.StartHomeCastleTimer();
		}
	}

	private void SetupBuilding(Building b)
	{
		// Registers the building under its type, routes its click to OnBuildingClick (which
		// cancels the keep and dead-team tips) and its navigation to OnGotoHomeCastleBuilding, and
		// stores its X for TeamSpawnX.
		b.Setup(false);
		_buildings[b.buildingType] = b;
		b.EventActivate += OnBuildingClick;
		b.EventGotoHomeCastleBuilding += OnGotoHomeCastleBuilding;
		_buildingXs[b.buildingType] = b.transform.position.x;
	}

#endregion
		
	
#region mission complete
	
	private void ShowMissionComplete()
	{
		if(!MissionCompleteNotification.IsActive)
		{
			string text = CacheMission.GetMissionComplete();
			
			if(!string.IsNullOrEmpty(text))
			{
				MissionCompleteNotification notif = Instantiate(PrefabBank.Instance.prefabBankModeHomeCastle.missionCompletePrefab) as MissionCompleteNotification;
				notif.Init(text);
			}			
		}
	}
		
#endregion
	
#region builders
		
	private BuilderController[] _builders;

	/// <summary>
	/// The first call fills a new array of the available size. Later calls, when the count grows,
	/// append one slot and start the new builder in the hired state.
	/// </summary>
	private void InstantiateNewBuilder()
	{
		int availableBuildersCount = CacheBuilders.GetAvailableBuildersCount();
		// CacheHomeCastle.getBuildingUpgradeOnGoing => send this to the builders so we don´t need set them up manually.
		List<BuildingUpgradeOngoing> buildingInfos = CacheHomeCastle.GetBuildingsUpgradeOngoing();
		if(availableBuildersCount > 0)
		{			
			if(_builders == null || _builders.Length < availableBuildersCount)
			{
				int startIndex = 0;
				bool resize = false;
				if(_builders == null)
				{
					_builders = new BuilderController[availableBuildersCount];
				}
				else
				{
					resize = true;
					startIndex = _builders.Length;
					// The array is copied into a list, extended by one null entry, and converted
					// back.
					List<BuilderController> tempBuilderArray = new List<BuilderController>(_builders);
					tempBuilderArray.Add(null);
					_builders = tempBuilderArray.ToArray();
				}
				
				for(int i = startIndex; i < availableBuildersCount; i++)
				{
					_builders[i] = CreateBuilderByIndex(i);
					if(resize)
					{
						// A hired builder starts at the team's terrain position rather than at a
						// spawn point.
						_builders[i].Init(new BuilderHiredState(), LevelManager.GetInstance().team.GetPositionOnTerrain(), GetBuilderSkin(i));
					}
					else
					{
						// On the first fill, builder i takes the i-th ongoing upgrade if that
						// building is registered; otherwise it goes to a random empty spawn point.
						if(buildingInfos != null && i < buildingInfos.Count && _buildings.ContainsKey(buildingInfos[i].buildingType))
						{
							// The offset works out to workingOffset × (1 + 0.5 × floor); for
							// example, an offset of 0.2 on floor 2 gives 0.2 + 0.2 = 0.4.
							Building building = _buildings[buildingInfos[i].buildingType];
							// sums 50% of the offset per level, because the buildings is already in place.
							_builders[i].Init(new BuilderWorkingState(building, buildingInfos[i].floor), building.transform.position+(new Vector3(_builders[i]._workingOffset+((_builders[i]._workingOffset*0.5f)*buildingInfos[i].floor), 0f, 0f)), GetBuilderSkin(i));
						}
						else
						{
							// The spawn point supplies both the position and the builder's
							// starting state.
							BuilderSpawnPoint spawnPoint = BuilderSpawnPointsManager.Instance.GetEmptyRandomSpawnPoint(_builders[i]);
							_builders[i].Init(spawnPoint.GetState(), spawnPoint.transform.position, GetBuilderSkin(i));	
						}
						
					}
				}
			}
		}
	}
	
	private BuilderController CreateBuilderByIndex(int builderIndex)
	{		
		BuilderController prefab = PrefabBankChar.Instance.GetBuilderPrefab(builderIndex);
		
		BuilderController builderInstance = Instantiate(prefab) as BuilderController;
		
		return builderInstance;
	}

	private int GetBuilderSkin(int builderIndex){
		
		// The skin comes from the builder config at the same index as the prefab.
		int skinIndex = PrefabBankChar.Instance.BuilderData.GetBuilderCfg(builderIndex).SkinIndex;
		
		return skinIndex;
	}
	
	/// <summary>
	/// Upgrades are visited in cache order. Any upgrade already matched by a builder's building
	/// type and floor is skipped, and the first unoccupied builder takes the next one. The loop
	/// stops at the first upgrade with no free builder, leaving the rest for a later frame.
	/// </summary>
	private void DoBuildersToWork()
	{	        
        List<BuildingUpgradeOngoing> buildingsOngoing = CacheHomeCastle.GetBuildingsUpgradeOngoing();
        
		if(buildingsOngoing == null || buildingsOngoing.Count == 0)
		{
			return;
		}
		
		foreach(BuildingUpgradeOngoing buildingOngoing in buildingsOngoing)
		{
			// already working on this?
			if(System.Array.Exists(_builders, builder=>builder.BuildingWorking()==buildingOngoing.buildingType && builder.BuildingWorkingFloor()==buildingOngoing.floor))
			{
				continue;
			}
			
			// we have a builder free?
			BuilderController builderFree = System.Array.Find(_builders, builder=>!builder.IsOccupied());
			if(builderFree != null)
			{
				builderFree.ChangeState(new BuilderStartWorkingState(_buildings[buildingOngoing.buildingType], buildingOngoing.floor, builderFree._workingOffset));
			}
			else
			{
				break;
			}
		}
	}
#endregion
	


#region teams and "gotos"

	/// <summary>
	/// Before HomeCastle1 is complete, the team spawns 0.75 units right of the Keep. During the
	/// Armory step it spawns at the Armory. Otherwise it uses the descriptor's explicit X, or 2.5
	/// when no building is named, or the named building's X.
	/// </summary>
	public override float TeamSpawnX
	{
		get
		{
			if(!CacheTutorial.IsTutorialCompleted(MainTutorialType.HomeCastle1))
			{
				return _buildingXs[BuildingType.Keep] + 0.75f;
			}
			else if(CacheTutorial.GetMainTutorialStateEnum() == MainTutorialType.Armory)
			{
				return _buildingXs[BuildingType.Armory];
			}
			else
			{					
				HomeCastleStartPoint startPoint = descriptor.startPoint;
				if (startPoint._usePosition)	{
					return startPoint._x;
				}
				else if (startPoint._buildingType == BuildingType.Invalid) {
					return 2.5f;
				}
				else {
					return _buildingXs[startPoint._buildingType];
				}
			}
		}
	}

#endregion	
	
#region active building selection
	/// <summary>
	/// The nearest building is found by team.X, but the range test uses the team's middle position.
	/// For example, a gap of 1.0 activates the building while 1.3 does not. Upgrade access is
	/// toggled only when the active building changes.
	/// </summary>
	protected void UpdateActiveBuilding()
	{
		if(_blockBuildingProximityActivation)
		{			
			return;
		}
		
		Building building = GetNearestBuilding();
		Building buildingActive = null;
		float buildingPosition = Distance.X(building.transform.position.x, levelManager.team.GetMiddleTeamPositionOnTerrain().x);
		if(buildingPosition<BUILDING_ACTIVE_DISTANCE)
		{
			buildingActive = building;
		}
		
		if(_activeBuilding != buildingActive)
		{
			if(_activeBuilding != null)
			{
				_activeBuilding.DisableForUpgrading();
			}

			if(buildingActive != null)
			{
				buildingActive.EnableForUpgrading();
			}
		}
		
		_activeBuilding = buildingActive;
	}
	
	/// <summary>
	/// Linear scan over all buildings. On equal distances the first one in dictionary order is
	/// kept, and the result is null when no buildings exist.
	/// </summary>
	private Building GetNearestBuilding()
	{
		float closest = float.MaxValue;
		Building buildingClosest = null;
		foreach(Building building in _buildings.Values)
		{
			float distance = Distance.X(building.transform.position.x, levelManager.team.X);
			if(distance < closest)
			{
				closest = distance;
				buildingClosest = building;
			}
		}
		return buildingClosest;
	}
#endregion
	
	public void BumpHurryBuildingButton()
	{
		_hud.BumpHurryBuildingButton();
	}
	
#region mini tutorials
	public void EnableKeepMiniTutorial()
	{
		DisableOtherMiniTutorialOngoing(_keepMiniTutorial);
		// Creation requires that the tavern tutorial is inactive and the slot is empty, so
		// repeated calls keep the existing tip.
		if(CanOpenMiniTutorial() && _keepMiniTutorial == null)
		{
			string dialog = "M'lord, upgrade the Keep by the village entrance in order to expand our buildings.";
			string button = "Upgrade your Keep";
			_keepMiniTutorial = new MiniTutorial(_buildings[BuildingType.Keep], Vector2.zero, dialog, button, PortraitFace.GameAssistant);
		}
	}
	
	private void DisableKeepMiniTutorial()
	{
		if(_keepMiniTutorial != null)
		{
			_keepMiniTutorial.Finish();
			_keepMiniTutorial = null;
		}
	}
	
	private void DisableFullStorageMiniTutorial()
	{
		if(_fullStorageMiniTutorial != null)
		{
			_fullStorageMiniTutorial.Finish();
			_fullStorageMiniTutorial = null;
		}
	}
	
	private void DisableStorageCapacityMiniTutorial()
	{
		if(_storageCapacityMiniTutorial != null)
		{
			_storageCapacityMiniTutorial.Finish();
			_storageCapacityMiniTutorial = null;
		}
	}
	
	public void EnableDeadTeamMiniTutorial()
	{
		DisableOtherMiniTutorialOngoing(_deadTeamMiniTutorial);
		if(CanOpenMiniTutorial() && _deadTeamMiniTutorial == null)
		{
			string dialog = "You see dead heroes! To quest in the World Map, you need at least one champion alive in your group.";
			string button = "Replace a dead hero with a living champion in the Barracks!";
			_deadTeamMiniTutorial = new MiniTutorial(_buildings[BuildingType.Armory], new Vector2(0.4f, 0f), dialog, button, PortraitFace.DeadCannoneer);
		}
	}
	
	
	/// <summary>
	/// Unlike the keep and dead-team methods, the dialog strings are built before the check. This
	/// one also calls SetupHand after creating the tip.
	/// </summary>
	public void EnableFullStorageMiniTutorial(){
		
		DisableOtherMiniTutorialOngoing(_fullStorageMiniTutorial);
		
		string dialog = "M'lord, forgive us! The warehouse is full!";
		string button = "Upgrade the warehouse to increase our storage capacity";
		if(CanOpenMiniTutorial() && _fullStorageMiniTutorial == null)
		{
			_fullStorageMiniTutorial = new MiniTutorial(_buildings[BuildingType.Warehouse], Vector2.zero, dialog, button, PortraitFace.GameAssistant);
			_fullStorageMiniTutorial.SetupHand();
		}
	}
	
	public void EnableStorageCapacityMiniTutorial(){
		
		DisableOtherMiniTutorialOngoing(_storageCapacityMiniTutorial);
		
		string dialog = "Our current warehouse cannot handle so many resources, your magnitude!";
		string button = "Upgrade the Warehouse";
		if(CanOpenMiniTutorial() && _storageCapacityMiniTutorial == null)
		{
			_storageCapacityMiniTutorial = new MiniTutorial(_buildings[BuildingType.Warehouse], Vector2.zero, dialog, button, PortraitFace.GameAssistant);
			_storageCapacityMiniTutorial.SetupHand();
		}
	}
	
	private void DisableDeadTeamMiniTutorial()
	{
		if(_deadTeamMiniTutorial != null)
		{
			_deadTeamMiniTutorial.Finish();
			_deadTeamMiniTutorial = null;
		}
	}
	
	/// <summary>
	/// Created only when the HUD has a building upgrade entry. If that entry is not visible, the
	/// hurry panel is forced open with 10f first.
	/// </summary>
	public void EnableBuildingMiniTutorial(BuildingType buildingType)
	{
		DisableOtherMiniTutorialOngoing(_buildingMiniTutorial);
		string dialog = "M'lord, this assignment may take a while, hire a task force to hurry this effort";
		string button = "Tap on HURRY to finish";
		if(CanOpenMiniTutorial() && _buildingMiniTutorial == null)
		{
			UpgradeOngoingHUD.UpgradeOngoingType type = UpgradeOngoingHUD.UpgradeOngoingType.Building;
			UpgradeOngoingHUD uo = _hud.HurryControler.GetUpgradeOngoing(type);
			if(uo != null)
			{
				if(!_hud.HurryControler.IsUpgradeOngoingVisible(uo))
				{
					_hud.HurryControler.ForceOpenPanel(10f);
				}
				_buildingMiniTutorial = new MiniTutorialBuilding(buildingType, uo.HurryButton.transform, dialog, button, new Vector2(-0.3f, 0f), 90f);
			}
		}
	}
	
	
	public void EnableBuilderMiniTutorial(BuildingType buildingType)
	{
		DisableOtherMiniTutorialOngoing(_buildingMiniTutorial);
		string dialog = "M'lord our builder is currently busy. Hire a new builder to increase your building queue. Hire a Builder";
		string button = "Hire a Builder";
		if(CanOpenMiniTutorial() && _buildingMiniTutorial == null)
		{
			// Shares the slot with the building tip, so at most one of the two exists at a time.
			_buildingMiniTutorial = new MiniTutorialBuilding(buildingType, BuildersHUD.Instance.AddBuilderButton.transform, dialog, button, new Vector2(0f, 0f), 180f);
			
		}
	}
	private void DisableBuildingMiniTutorial()
	{
		if(_buildingMiniTutorial != null)
		{
			_buildingMiniTutorial.Finish();
			_buildingMiniTutorial = null;
		}
	}

	/// <summary>
	/// Clicking any registered building cancels the keep and dead-team tips.
	/// </summary>
	private void OnBuildingClick()
	{
		DisableKeepMiniTutorial();
		DisableDeadTeamMiniTutorial();
	}

	/// <summary>
	/// The else-if chain finishes at most one other tutorial per call, checked in the order keep,
	/// dead team, full storage, building, storage capacity. Passing the caller's own slot exempts
	/// it.
	/// </summary>
	private void DisableOtherMiniTutorialOngoing(MiniTutorial miniTutorial)
	{
		if(_keepMiniTutorial != null && _keepMiniTutorial != miniTutorial)
		{
			DisableKeepMiniTutorial();
		}
		else if(_deadTeamMiniTutorial != null && _deadTeamMiniTutorial != miniTutorial)
		{
			DisableDeadTeamMiniTutorial();
		}
		else if(_fullStorageMiniTutorial != null && _fullStorageMiniTutorial != miniTutorial)
		{
			DisableFullStorageMiniTutorial();
		}
		else if(_buildingMiniTutorial != null && _buildingMiniTutorial != miniTutorial){
			DisableBuildingMiniTutorial();
		}
		else if(_storageCapacityMiniTutorial != null && _storageCapacityMiniTutorial!= miniTutorial){
			DisableStorageCapacityMiniTutorial();
		}
	}
	
#endregion
	
#region block and unblock
	/// <summary>
	/// Blocking disables activation and upgrading on every building and stops proximity selection.
	/// Unblocking restores activation only; upgrade access returns through UpdateActiveBuilding on
	/// a later frame.
	/// </summary>
	public void BlockAccessForBuildings(bool block)
	{
		foreach(var pair in _buildings)
		{
            //setting block building
			var building = pair.Value;
			if(block)
			{
				building.DisableForActivating();
				building.DisableForUpgrading();
			}
			else 
			{
				building.EnableForActivating();
			}
		}		
		_blockBuildingProximityActivation = block;
        //we need to disable any building we are blocking it.
		if(block && _activeBuilding != null)
		{
			// Clearing _activeBuilding lets the next UpdateActiveBuilding after unblocking see a
			// change and re-enable upgrading.
			_activeBuilding.DisableForActivating();
			_activeBuilding = null;
		}
     }
	
	//make possible open a mini tutorial
	public bool CanOpenMiniTutorial()
	{
		// All mini tutorial tips are suppressed while the tavern tutorial is active.
		return !TutorialTavern.IsActive;
	}
	
	/// <summary>
	/// The previous top menu is captured before the new popup exists and is hidden only if a popup
	/// was created. EnergyStore and GoldSeller share the gold seller popup, and types not listed
	/// open nothing.
	/// </summary>
	public override void OnGotoHomeCastleBuilding(BuildingType building)
	{
		
		MenuBaseController popupInstance = null;
		MenuBaseController lastPopup = PopupManager.Instance.GetLastPopupOfType<MenuBaseController>();

		_hud.HurryControler.ForceClosePanel();

		switch(building)
		{
			case BuildingType.Keep:
				popupInstance = Instantiate(PrefabBankManagement.Instance.keepPopup) as MenuBaseController;
				break;
			case BuildingType.Warmaster:
				popupInstance = Instantiate(PrefabBankManagement.Instance.warmasterPopup) as MenuBaseController;
				break;
			case BuildingType.Blacksmith:
				popupInstance = Instantiate(PrefabBankManagement.Instance.blacksmithPopup) as MenuBaseController;
				break;
			case BuildingType.Warehouse:
				popupInstance = Instantiate(PrefabBankManagement.Instance.warehousePopup) as MenuBaseController;
				break;
			case BuildingType.Petshop:
				popupInstance = Instantiate(PrefabBankManagement.Instance.petshopPopup) as MenuBaseController;
				break;
            case BuildingType.Bazaar:
				popupInstance = Instantiate(PrefabBankManagement.Instance.bazaarPopup) as MenuBaseController;
				BazaarInventoryFullController inventoryController = popupInstance.gameObject.GetComponentInChildren<BazaarInventoryFullController>();
				// Lets the bazaar inventory navigate to other buildings through this same method.
				inventoryController.EventGotoHomeCastleBuilding = OnGotoHomeCastleBuilding;
                break;
			case BuildingType.Tavern:
				popupInstance = Instantiate(PrefabBankManagement.Instance.tavernPopup) as MenuBaseController;
				break;
			case BuildingType.EnergyStore:
			case BuildingType.GoldSeller:
				popupInstance = Instantiate(PrefabBankManagement.Instance.goldSellerPopup) as MenuBaseController;
				break;
			case BuildingType.Armory:
				popupInstance = Instantiate(PrefabBankManagement.Instance.barracksPopup) as MenuBaseController;
		        break;
		}
		
		if(popupInstance!=null) 
		{
			// Closing the new menu calls OnBackToHomeCastle.
			popupInstance.EventBackToHomeCastle = OnBackToHomeCastle;
			
			if(lastPopup != null)
			{
				lastPopup.Hide();
			}
		}
	}

	public override void OnBackToHomeCastle(BuildingType buildingType, bool refresh) 
	{
		// if we still have other menus to show, show them before anything else
		if(PopupManager.Instance.GetLastPopupOfType<MenuBaseController>() != null)
		{
			PopupManager.Instance.GetLastPopupOfType<MenuBaseController>().Show();
		}
		else if(levelManager.IsTeamDirty)
		{
			levelManager.ReloadTeam();
		}
	}
	
#endregion

#region domain-specific access to input and hud stuff
	public void EnableInteraction()
	{		
		BlockAccessForBuildings(false);
		
		_hud.DisableInputButtons(false);

		EnableGotoWorldMap();
		// A Unity object tests false once it is null or destroyed, so missing buttons are skipped.
		if(_guildWarWinnersButton){
			_guildWarWinnersButton.SetBlockInput(false);
		}
		if(_eventTotem){
			_eventTotem.SetBlockInput(false);
		}

		// Mirrors DisableInteraction step by step, including the balloon on the current terrain's
		// HomeCastleRoot.
		HomeCastleRoot hcr = LevelManager.GetInstance().terrain.GetComponent<HomeCastleRoot>();
		hcr._balloon.EnableActivation();
	}
	
	public void DisableInteraction()
	{		
		BlockAccessForBuildings(true);
		
		_hud.DisableInputButtons(true);
		
		DisableGotoWorldMap();

		if(_guildWarWinnersButton){
			_guildWarWinnersButton.SetBlockInput(true);
		}

		if(_eventTotem){
			_eventTotem.SetBlockInput(true);
		}

		HomeCastleRoot hcr = LevelManager.GetInstance().terrain.GetComponent<HomeCastleRoot>();
		hcr._balloon.DisableActivation();
	}
	
	public BuildingType GetWorkingBuilderBuilding(int builderIndex)
	{
		// Only the upper bound is checked. When builders are absent, the result is Invalid here
		// and -1 in GetWorkingBuilderFloor.
		if(_builders != null && builderIndex < _builders.Length)
		{
			return _builders[builderIndex].BuildingWorking();
		}
		
		return BuildingType.Invalid;
	}
	
	public int GetWorkingBuilderFloor(int builderIndex)
	{
		if(_builders != null && builderIndex < _builders.Length)
		{
			return _builders[builderIndex].BuildingWorkingFloor();
		}
		
		return -1;
			
	}
	
	
	public IEnumerator FocusBuilding(BuildingType buildingType, bool isNewBuildMission){	
		yield return StartCoroutine(MoveToBuildingCoroutine(buildingType, OpenUpgradePopup(buildingType, isNewBuildMission)));	
	}
	
	public IEnumerator FocusBuildingAndOpenMenu(BuildingType buildingType){
		yield return StartCoroutine(MoveToBuildingCoroutine(buildingType, OpenMenuPopup(buildingType)));
	}
		
	/// <summary>
	/// Moves the team to the building's X with interaction disabled, pauses 0.8 seconds, re-enables
	/// interaction, then runs finalCoroutine. If no TeamController is found, finalCoroutine never
	/// runs.
	/// </summary>
	private IEnumerator MoveToBuildingCoroutine(BuildingType buildingType, IEnumerator finalCoroutine){
		
		Building building = _buildings[buildingType];
		if(building){
			float targetX = _buildings[buildingType].transform.position.x;
			TeamController team = FindObjectOfType(typeof(TeamController)) as TeamController;
			if(team){
				DisableInteraction();
				yield return StartCoroutine(team.MoveToPosition(targetX, TEAM_SPEED_MULTIPLIER));
				yield return new WaitForSeconds(0.8f);
				EnableInteraction();
				
				yield return StartCoroutine(finalCoroutine);
			}
		}
	}

	private IEnumerator OpenUpgradePopup(BuildingType building, bool isNewBuildMission){
		
		UpgradeBuildingButton[] upgradeButtons = FindObjectsOfType(typeof(UpgradeBuildingButton)) as UpgradeBuildingButton[];
		// Yielding an ordinary object makes Unity resume the coroutine on the next frame.
		yield return upgradeButtons;
		foreach(UpgradeBuildingButton button in upgradeButtons){
			if(button.GetBuildingType == building && button.Enabled){
				BuildingFloorInfo info = CacheHomeCastle.GetBuildingBasicInfo(building).GetFloorInfo(button.Floor);
				// The first enabled button for this building is chosen whose floor matches the
				// mission: level 0 for a new build, above 0 for an upgrade.
				if((info.schemaBuildingFloors.current.level==0 && isNewBuildMission) || (info.schemaBuildingFloors.current.level>0 && !isNewBuildMission)){
					button.OpenPopup();
					break;
				}
			}
		}
	}
	private IEnumerator OpenMenuPopup(BuildingType building){
		
		BuildingBasicInfo info = CacheHomeCastle.GetBuildingBasicInfo(building);
		// The menu opens only for the Bazaar or when floor 0 has been built.
		if(building == BuildingType.Bazaar || info.GetFloorInfo(0).schemaBuildingFloors.current.level>0){
			OnGotoHomeCastleBuilding(building);
		}
		yield break;
	}

#endregion
	
}
