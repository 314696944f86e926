/*
 * Shows a collapsible HUD list of ongoing timed jobs (building floor upgrades, research, archer
 * conscription, catapult reload and hero training), read from the central caches. Init waits for
 * the cache, then adds the jobs found at that moment one every half second, longest remaining time
 * first. After that, Update adds a HUD for any job that appears and has none yet. Each HUD gets
 * RemoveUpgradeOngoing as its callback, which takes it out of _upgradeOngoingList and the scroll
 * list. LateUpdate recomputes the open and closed heights from the list and eases the bottom
 * anchor and clipping rectangle toward whichever one applies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class HurryPanel : MonoBehaviour
{
	/// <summary>
	/// Snapshot of one job, used only to order the intro. buildingType and buildingFloor are set
	/// only by the four-argument constructor, for Building entries.
	/// </summary>
	private class UpgradeData
	{
		public UpgradeOngoingTypes	type;
		public int					remainingTime;
		public BuildingType			buildingType;
		public int					buildingFloor;
		
		public UpgradeData(UpgradeOngoingTypes type, int remainingTime)
		{
			this.type = type;
			this.remainingTime = remainingTime;
		}
		
		public UpgradeData(UpgradeOngoingTypes type, int remainingTime, BuildingType building, int buildingFloor)
		{
			this.buildingType = building;
			this.buildingFloor = buildingFloor;
			this.type = type;
			this.remainingTime = remainingTime;
		}
	}
	
	/// <summary>
	/// AddUpgradeOngoing refuses an eighth HUD.
	/// </summary>
	private const int		_maxListContents = 7;
	/// <summary>
	/// While closed, only the last two entries of _upgradeOngoingList count as visible, and the
	/// bottom group is shown once there are more than two.
	/// </summary>
	private const int		_contentsToShowWhileClosed = 2;
	/// <summary>
	/// Target height for both states when the list is empty.
	/// </summary>
	private const float		_minHeight = -1f;
	/// <summary>
	/// Closed target once three or more HUDs exist.
	/// </summary>
	private const float		_closedMaxHeight = -3.25f;
	
	[SerializeField] private UIListItemContainer	_listContainer;
	[SerializeField] private Transform				_bottomPartAnchor;
	[SerializeField] private UIScrollList			_scrollList;
	[SerializeField] private ToogleObject			_toogleIndicator;
	[SerializeField] private SpriteText				_upgradeOnGoingCountLabel;
	[SerializeField] private InOutAnimation			_panelAnimation;
	[SerializeField] private InOutAnimation			_bottomGroupAnimation;
	[SerializeField] private BoxCollider			_openCloseCollider;
	
	// Clipping related fields.
	[SerializeField] private float			_clippingSpeed = 5;
	/// <summary>
	/// Corners passed to ApplyClippingRectHeight in ClipPanel; the bottom edge comes from the
	/// anchor's position instead.
	/// </summary>
	[SerializeField] private Vector3		_clipTopLeft;
	[SerializeField] private Vector3		_clipTopRight;
	[SerializeField] private Vector3		_clipBottomLeft;
	
	// Prefabs.
	[SerializeField] private UpgradeBuildingOngoing _upgradeBuildingOngoingPrefab;
	[SerializeField] private UpgradeResearchOngoing _upgradeResearchOngoingPrefab;
	[SerializeField] private UpgradeArchersOngoing _upgradeArchersOngoingPrefab;
	[SerializeField] private UpgradeCatapultOngoing _upgradeCatapultOngoingPrefab;
	[SerializeField] private UpgradeTrainHeroOngoing _upgradeTrainHeroOngoingPrefab;
	
	private enum UpgradeOngoingTypes
	{
		Building,
		Research,
		Archer,
		Catapult,
		TrainHero
	}
	
	/// <summary>
	/// Starting values only; UpdatePanelHeight overwrites both on every LateUpdate.
	/// </summary>
	[SerializeField] private float		_openHeight = -8.15f;
	[SerializeField] private float		_closedHeight = -3.25f;
	
	/// <summary>
	/// The newest HUD is appended at the end here but inserted at index 0 of the scroll list.
	/// </summary>
	private List<UpgradeOngoingHUD>	_upgradeOngoingList;
	private bool					_isPanelOpened;
	/// <summary>
	/// Gates Update so that jobs are not added while the intro is still staggering them.
	/// </summary>
	private bool					_isIntroFinished = false;
	/// <summary>
	/// An absolute Time.timeSinceLevelLoad deadline, not a length; OpenPanel and ClosePanel do
	/// nothing until it has passed.
	/// </summary>
	private float					_openForcedDuration;
	
	public void Awake()
	{
		_panelAnimation.SampleInAnimationStart();
		_bottomGroupAnimation.PlayOutAnimation();
		
		_upgradeOngoingList = new List<UpgradeOngoingHUD>();
		
		_scrollList.controlIsEnabled = false;
		ClosePanel();
	}
	
	public IEnumerator Start()
	{
		yield return null;
		
		// Waits one frame, then snaps the clip straight to the closed height so the first
		// LateUpdate does not ease from the anchor's scene position.
		_scrollList.collider.enabled = false;
		
		ClipPanel(_closedHeight);
	}

	/// <summary>
	/// Must be started as a coroutine by the caller. Until it finishes, Update adds nothing; a null
	/// list (no jobs) marks the intro finished at once.
	/// </summary>
	public IEnumerator Init()
	{
		// We need to wait for the cache to load.
		while(!CentralCache.HasLoaded())
		{
			yield return null;
		}
		
		List<UpgradeData> sortedUpgradeOngoing = GetSortedUpgradeOngoingsByRemainingTime();
		
		// Initialize upgrade ongoings.
		if (sortedUpgradeOngoing != null)
		{
			// Waiting on IntroSequence keeps Init running until every entry has been shown.
			yield return StartCoroutine(IntroSequence(sortedUpgradeOngoing));
		}
		else
		{
			_isIntroFinished = true;
		}
	}

	public void Update()
	{
		// Each Update method adds only what is missing, so calling all five every frame does not
		// duplicate HUDs.
		if(CentralCache.HasLoaded() && _isIntroFinished)
		{
			UpdateBuildingOngoing();
			UpdateResearchOngoing();
			UpdateArcherOngoing();
			UpdateCatapultOngoing();
			UpdateTrainHeroOngoing();
		}
	}

	public void LateUpdate()
	{
		// Heights are computed first so that the clipping target reflects HUDs added or removed
		// this frame.
		UpdatePanelHeight();
		
		// Calculate the clipping area.
		UpdateClippingArea(_isPanelOpened ? _openHeight : _closedHeight);
	}
	
	/// <summary>
	/// Entries arrive longest first and each new HUD goes to scroll index 0, so the shortest job
	/// ends up on top and last in _upgradeOngoingList. Non-building cases re-read the cache, so a
	/// job that has ended since the snapshot adds nothing.
	/// </summary>
	private IEnumerator IntroSequence(List<UpgradeData> sortedUpgradeOngoing)
	{
		// Start showing every upgrade.
		foreach (var entry in sortedUpgradeOngoing)
		{
			switch(entry.type)
			{
				case UpgradeOngoingTypes.Building:
					// Only the building matching this entry's type and floor is added, so several
					// buildings appear one per step.
					UpdateBuildingOngoing(entry.buildingType, entry.buildingFloor);
					break;
				case UpgradeOngoingTypes.Research:
					UpdateResearchOngoing();
					break;
				case UpgradeOngoingTypes.Archer:
					UpdateArcherOngoing();
					break;
				case UpgradeOngoingTypes.Catapult:
					UpdateCatapultOngoing();
					break;
				case UpgradeOngoingTypes.TrainHero:
					UpdateTrainHeroOngoing();
					break;
			}
			
			// With four jobs, the intro lasts two seconds.
			yield return new WaitForSeconds(0.5f);
		}
		
		_isIntroFinished = true;
	}
	
	/// <summary>
	/// Building entries are kept only if their floor info reports IsUpgrading. The other four kinds
	/// are skipped when a HUD of that kind already exists, because their Get helpers return null
	/// then. Returns null instead of an empty list.
	/// </summary>
	private List<UpgradeData> GetUpgradeOngoingsTimeRemaining()
	{
		List<UpgradeData> upgradeOngoingsTimeRemaining = new List<UpgradeData>();
		
		List<BuildingUpgradeOngoing>	buildingsOngoing = GetBuildingsOngoing();
		
		// Get the buildings ongoing.
		if (buildingsOngoing != null)
		{
			foreach(var building in buildingsOngoing)
			{
				var info = CacheHomeCastle.GetBuildingBasicInfo(building.buildingType);
				var floorInfo = info.GetFloorInfo(building.floor);
				
				if(floorInfo.IsUpgrading)
				{
					upgradeOngoingsTimeRemaining.Add(new UpgradeData(UpgradeOngoingTypes.Building, floorInfo.GetUpgradeTimeRemainingInSeconds(), building.buildingType, building.floor));
				}
			}
		}
		
		ResearchUpgradeOngoing researchOngoing = GetResearchOngoing();
		
		// Get the research ongoing. 
		if (researchOngoing != null)
		{
			ResearchBasicInfo researchInfo = CacheHomeCastle.GetResearchBasicInfo(researchOngoing.research);
			if (researchInfo != null)
			{
				upgradeOngoingsTimeRemaining.Add(new UpgradeData(UpgradeOngoingTypes.Research, researchInfo.GetUpgradeTimeRemainingInSeconds()));
			}
		}
		
		// Get the archers conscripting ongoing. 
		ArcherConscriptionState archersOngoing = GetArcherOngoing();
		if (archersOngoing != null)
		{
			upgradeOngoingsTimeRemaining.Add(new UpgradeData(UpgradeOngoingTypes.Archer, archersOngoing.GetTimeToCompleteInSeconds()));
		}
		
		// Get the catapult reloading ongoing.
		CatapultReloadState catapultOngoing = GetCatapultOngoing();
		if (catapultOngoing != null)
		{
			upgradeOngoingsTimeRemaining.Add(new UpgradeData(UpgradeOngoingTypes.Catapult, catapultOngoing.GetTimeToCompleteInSeconds()));
		}
		
		// Get the train hero ongoing.
		TrainHeroInfo trainHeroOngoing = GetTrainHeroOngoing();
		if (trainHeroOngoing != null)
		{
			upgradeOngoingsTimeRemaining.Add(new UpgradeData(UpgradeOngoingTypes.TrainHero, trainHeroOngoing.GetTimeToCompleteInSeconds()));
		}
		
		// Check if there are upgrade ongoingss.
		if (upgradeOngoingsTimeRemaining.Count > 0)
		{
			return upgradeOngoingsTimeRemaining;
		}
		
		return null;
	}
	
	private List<UpgradeData> GetSortedUpgradeOngoingsByRemainingTime()
	{
		var upgradeOngoingsList = GetUpgradeOngoingsTimeRemaining();
		
		// Sort the list if there available upgrades.
		if (upgradeOngoingsList != null)
		{
			// Descending order: remaining times 300, 60, 900 come out as 900, 300, 60.
			return upgradeOngoingsList.OrderByDescending(o => o.remainingTime).ToList();
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns the first HUD of the type. Building may have several, so this only tells whether any
	/// exists.
	/// </summary>
	public UpgradeOngoingHUD GetUpgradeOngoing(UpgradeOngoingHUD.UpgradeOngoingType type)
	{
		foreach(UpgradeOngoingHUD upgradeOngoing in _upgradeOngoingList)
		{
			if (upgradeOngoing.Type == type)
			{
				return upgradeOngoing;
			}
		}

		return null;
	}
	
	/// <summary>
	/// When closed, walks the list from the end while counting positions, and only the last two
	/// entries return true. With five HUDs, indices 4 and 3 are visible and 2 to 0 are not; a HUD
	/// not in the list returns false.
	/// </summary>
	public bool IsUpgradeOngoingVisible(UpgradeOngoingHUD upgradeOngoing)
	{
		// If the panel is opened every content is visible.
		if (_isPanelOpened)
		{
			return true;
		}
		else
		{
			// The UI should show the last two contents of the list if any..
			int numCheck = 0;
			for (int index = _upgradeOngoingList.Count - 1; index >= 0; index--)
			{
				if (_upgradeOngoingList[index] == upgradeOngoing && numCheck < _contentsToShowWhileClosed)
				{
					return true;
				}
				
				numCheck++;
			}
			
			return false;
		}
	}
	
	public void EnableInput()
	{
		foreach(UpgradeOngoingHUD upgradeOngoing in _upgradeOngoingList)
		{
			upgradeOngoing.EnableInput(true);
		}
	}
	
	public void DisableInput()
	{
		foreach(UpgradeOngoingHUD upgradeOngoing in _upgradeOngoingList)
		{
			upgradeOngoing.EnableInput(false);
		}
	}
	
	public void OnPanelButtonPress()
	{
		if (_isPanelOpened)
		{
			ClosePanel();
		}
		else
		{
			OpenPanel();
		}
	}
	
	/// <summary>
	/// OpenPanel runs before the deadline is set, so it opens unless an earlier forced period is
	/// still running. After that, closes are ignored for duration seconds.
	/// </summary>
	public void ForceOpenPanel(float duration)
	{
		OpenPanel();
		_openForcedDuration = Time.timeSinceLevelLoad + duration;
	}
	
	public void ForceClosePanel()
	{
		// Clearing the deadline first lets ClosePanel pass its guard.
		_openForcedDuration = 0;
		ClosePanel();
	}
	
	public void OpenPanel()
	{
		if (Time.timeSinceLevelLoad > _openForcedDuration)
		{
			// The open state sets the toggle collider's height to 0.75 and its center to 0.175;
			// ClosePanel restores 1 and 0.35.
			Vector3 size = _openCloseCollider.size;
			size.y = 0.75f;
			_openCloseCollider.size = size;

			_openCloseCollider.center = new Vector3(0, 0.175f, 0);
			
			_toogleIndicator.SetState(true);
			_isPanelOpened = true;
		}
	}
	
	public void ClosePanel()
	{
		if (Time.timeSinceLevelLoad > _openForcedDuration)
		{
			Vector3 size = _openCloseCollider.size;
			size.y = 1;
			_openCloseCollider.size = size;
			
			_openCloseCollider.center = new Vector3(0, 0.35f, 0);

			_toogleIndicator.SetState(false);
			_isPanelOpened = false;
		}
	}

	/// <summary>
	/// Entries with BuildingType.Invalid are dropped. Returns null rather than an empty list when
	/// nothing valid remains.
	/// </summary>
	private List<BuildingUpgradeOngoing> GetBuildingsOngoing()
	{
		List<BuildingUpgradeOngoing> buildings = null;
		List<BuildingUpgradeOngoing> buildingsUpgradeOngoing = CacheHomeCastle.GetBuildingsUpgradeOngoing();
		
		if(buildingsUpgradeOngoing != null && buildingsUpgradeOngoing.Count > 0)
		{
			foreach(BuildingUpgradeOngoing building in buildingsUpgradeOngoing)
			{
				if (building.buildingType != BuildingType.Invalid)
				{
					if (buildings == null)
					{
						buildings = new List<BuildingUpgradeOngoing>();
					}
					
					buildings.Add(building);
				}
			}
		}
		
		return buildings;
	}

	private bool IsBuildingInOngoingList(BuildingUpgradeOngoing building)
	{
		bool isPresent = false;
		
		// Skips the scan when no building HUD exists at all.
		if (GetUpgradeOngoing(UpgradeOngoingHUD.UpgradeOngoingType.Building) != null)
		{
			foreach(UpgradeOngoingHUD upgradeOngoing in _upgradeOngoingList)
			{
				if(upgradeOngoing.Type == UpgradeOngoingHUD.UpgradeOngoingType.Building)
				{
					UpgradeBuildingOngoing upgradeBuilding = (UpgradeBuildingOngoing)upgradeOngoing;
					
					if(upgradeBuilding.IsEquivalent(building))
					{
						isPresent = true;
						break;
					}
				}
			}
		}
		
		return isPresent;
	}

	/// <summary>
	/// Adds a HUD for every valid upgrading building that no existing HUD reports as equivalent.
	/// </summary>
	private void UpdateBuildingOngoing()
	{
		List<BuildingUpgradeOngoing> buildings = GetBuildingsOngoing();
		
		if (buildings != null)
		{
			foreach(BuildingUpgradeOngoing building in buildings)
			{
				if (!IsBuildingInOngoingList(building))
				{
					UpgradeBuildingOngoing newBuildingUpgrade = AddUpgradeOngoing(_upgradeBuildingOngoingPrefab) as UpgradeBuildingOngoing;
					if (newBuildingUpgrade != null)
					{	
						newBuildingUpgrade.Init(building.buildingType, building.floor, building.nextLevel, RemoveUpgradeOngoing);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Intro variant: adds only the building whose type and floor match, leaving the others to
	/// Update after the intro.
	/// </summary>
	private void UpdateBuildingOngoing(BuildingType building, int floor)
	{
		List<BuildingUpgradeOngoing> buildings = GetBuildingsOngoing();
		
		if (buildings != null)
		{
			foreach(BuildingUpgradeOngoing buildingOngoing in buildings)
			{
				if (!IsBuildingInOngoingList(buildingOngoing) && buildingOngoing.buildingType == building && buildingOngoing.floor == floor)
				{
					UpgradeBuildingOngoing newBuildingUpgrade = AddUpgradeOngoing(_upgradeBuildingOngoingPrefab) as UpgradeBuildingOngoing;
					if (newBuildingUpgrade != null)
					{	
						newBuildingUpgrade.Init(buildingOngoing.buildingType, buildingOngoing.floor, buildingOngoing.nextLevel, RemoveUpgradeOngoing);
					}
				}
			}
		}
	}

	private ResearchUpgradeOngoing GetResearchOngoing()
	{
		ResearchUpgradeOngoing researchOngoing = CacheHomeCastle.GetResearchUpgradeOngoing();
		
		// Also null when a research HUD already exists, which is how the callers avoid adding a
		// second one.
		if(researchOngoing != null && researchOngoing.research != WarmasterResearch.Invalid && GetUpgradeOngoing(UpgradeOngoingHUD.UpgradeOngoingType.Research) == null)
		{
			return researchOngoing;
		}
		
		return null;
	}
	
	private void UpdateResearchOngoing()
	{
		ResearchUpgradeOngoing researchOngoing = GetResearchOngoing();
		
		if (researchOngoing != null)
		{
			UpgradeResearchOngoing newResearchUpgrade = AddUpgradeOngoing(_upgradeResearchOngoingPrefab) as UpgradeResearchOngoing;
			if (newResearchUpgrade != null)
			{
				newResearchUpgrade.Init(researchOngoing.research, RemoveUpgradeOngoing);
			}
		}
	}

	private ArcherConscriptionState GetArcherOngoing()
	{
		ArcherConscriptionState archerOngoing = CachePVP.GetArcherConscriptionState();
		
		// Counts as ongoing only while ArcherCount is above zero and no archer HUD exists.
		if(archerOngoing != null && archerOngoing.ArcherCount > 0 && GetUpgradeOngoing(UpgradeOngoingHUD.UpgradeOngoingType.Archer) == null)
		{
			return archerOngoing;
		}
	
		return null;
	}
	
	private void UpdateArcherOngoing()
	{
		ArcherConscriptionState archerOngoing = GetArcherOngoing();
		
		if (archerOngoing != null)
		{
			UpgradeArchersOngoing newArchertUpgrade = AddUpgradeOngoing(_upgradeArchersOngoingPrefab) as UpgradeArchersOngoing;
			if (newArchertUpgrade != null)
			{
				newArchertUpgrade.Init(RemoveUpgradeOngoing);
			}
		}
	}

	private CatapultReloadState GetCatapultOngoing()
	{
		CatapultReloadState catapultOngoing = CachePVP.GetCatapultReloadState();

		// Counts as ongoing only in the Loading state and while no catapult HUD exists.
		if(catapultOngoing != null && catapultOngoing.CurrentState == CatapultReloadState.State.Loading && GetUpgradeOngoing(UpgradeOngoingHUD.UpgradeOngoingType.Catapult) == null)
		{
			return catapultOngoing;
		}
		
		return null;
	}

	private void UpdateCatapultOngoing()
	{
		CatapultReloadState catapultOngoing = GetCatapultOngoing();
		
		if (catapultOngoing != null)
		{
			UpgradeCatapultOngoing newCatapultUpgrade = AddUpgradeOngoing(_upgradeCatapultOngoingPrefab) as UpgradeCatapultOngoing;
			if (newCatapultUpgrade != null)
			{
				newCatapultUpgrade.Init(RemoveUpgradeOngoing);
			}
		}
	}

	private TrainHeroInfo GetTrainHeroOngoing()
	{
		TrainHeroInfo trainHeroOngoing = CacheTrainHeroInfo.GetTrainHeroInfo();
		
		// Counts as ongoing only while some hero is training and no train-hero HUD exists.
		if(trainHeroOngoing != null && CacheTrainHeroInfo.GetTrainHeroInfo().IsAnyHeroTraining() && GetUpgradeOngoing(UpgradeOngoingHUD.UpgradeOngoingType.TrainHero) == null)
		{
			return trainHeroOngoing;
		}
		
		return null;
	}

	private void UpdateTrainHeroOngoing()
	{
		TrainHeroInfo trainHeroOngoing = GetTrainHeroOngoing();
		
		if (trainHeroOngoing != null)
		{
			UpgradeTrainHeroOngoing newHeroUpgrade = AddUpgradeOngoing(_upgradeTrainHeroOngoingPrefab) as UpgradeTrainHeroOngoing;
			if (newHeroUpgrade != null)
			{
				newHeroUpgrade.Init(RemoveUpgradeOngoing);
			}
		}
	}
	
	private void UpdateContentCount()
	{
		// Five HUDs show "+3", the number beyond the two shown while closed.
		_upgradeOnGoingCountLabel.Text = "+" + (_upgradeOngoingList.Count - 2);
	}
	
	/// <summary>
	/// Instantiates a copy of the given prefab, appends it to the list, inserts it at the top of
	/// the scroll list and plays its in-animation from the start. Once seven HUDs exist, it returns
	/// null with a warning, and callers check for that before Init.
	/// </summary>
	private UpgradeOngoingHUD AddUpgradeOngoing(UpgradeOngoingHUD upgradeOngoing)
	{
		// Add the upgrade ongoing to the list.
		if(_upgradeOngoingList.Count < _maxListContents)
		{
			UpgradeOngoingHUD newUpgradeOngoingHUD = Object.Instantiate(upgradeOngoing) as UpgradeOngoingHUD;
			
			_upgradeOngoingList.Add(newUpgradeOngoingHUD);
			_scrollList.InsertItem(newUpgradeOngoingHUD.GetComponent<UIListItem>(), 0);
			
			newUpgradeOngoingHUD.InOutAnim.SampleInAnimationStart();
			newUpgradeOngoingHUD.InOutAnim.PlayInAnimation();
			
			UpdateContentCount();
			
			_listContainer.ScanChildren();
			
			// Play the in animation if the panel wasn't animated before.
			if(!_panelAnimation.InPlayed && _upgradeOngoingList.Count >= 1)
			{
				_panelAnimation.PlayInAnimation();
			}
			
			if(!_bottomGroupAnimation.InPlayed && _upgradeOngoingList.Count > _contentsToShowWhileClosed)
			{
				_bottomGroupAnimation.PlayInAnimation();
			}
			
			return newUpgradeOngoingHUD;
		}
		
		Debug.LogWarning("This panel can't have more than " + _maxListContents + " contents.");
		
		return null;
	}
	
	/// <summary>
	/// Passed to every HUD's Init as its removal callback. Detaches the HUD from its parent before
	/// taking it out of both lists.
	/// </summary>
	private void RemoveUpgradeOngoing(UpgradeOngoingHUD upgradeOngoing)
	{
		if (_upgradeOngoingList.Count > 0)
		{
			// Disable input on this content.
			upgradeOngoing.EnableInput(false);
			
			upgradeOngoing.transform.parent = null;
			_upgradeOngoingList.Remove(upgradeOngoing);
			_scrollList.RemoveItem(upgradeOngoing.GetComponent<UIListItem>(), true);
			
			UpdateContentCount();
			
			_listContainer.ScanChildren();
			
			// The panel slides out once the last HUD is gone. At two or fewer, the panel is closed
			// before the bottom group hides, since nothing remains beyond what the closed view
			// shows.
			if(_panelAnimation.InPlayed && _upgradeOngoingList.Count <= 0)
			{
				_panelAnimation.PlayOutAnimation();
			}
			
			if(_bottomGroupAnimation.InPlayed && _upgradeOngoingList.Count <= _contentsToShowWhileClosed)
			{
				ClosePanel();
				_bottomGroupAnimation.PlayOutAnimation();
			}
		}
	}
	
	/// <summary>
	/// Moves the anchor a fraction of the remaining gap each frame. Anchor at -3.25, target -8.15,
	/// speed 5, deltaTime 0.02: the gap is 4.9, the step is 0.49 and the new y is -3.74. Min and
	/// Max stop overshoot on long frames, and a gap under 0.01 snaps to the target.
	/// </summary>
	private void UpdateClippingArea(float height)
	{
		float epsilon = 0.01f;
		
		// Smoothly clip the panel.
		if (_bottomPartAnchor.localPosition.y < height)
		{
			float heightDifference = height - _bottomPartAnchor.localPosition.y;
			
			if (heightDifference < epsilon)
			{
				ClipPanel(height);
			}
			else
			{
				float clippingPoint = _bottomPartAnchor.localPosition.y + heightDifference * _clippingSpeed * Time.deltaTime;
				ClipPanel(Mathf.Min(clippingPoint, height));
			}
		}
		else if (_bottomPartAnchor.localPosition.y > height)
		{
			float heightDifference = _bottomPartAnchor.localPosition.y - height;
			
			if (heightDifference < epsilon)
			{
				ClipPanel(height);
			}
			else
			{
				float clippingPoint = _bottomPartAnchor.localPosition.y - heightDifference * _clippingSpeed * Time.deltaTime;
				ClipPanel(Mathf.Max(clippingPoint, height));
			}
		}
		else
		{
			// At rest, only the clip rectangle is refreshed and the anchor does not move.
			_listContainer.UpdateClippingRect();
		}
	}
	
	/// <summary>
	/// Moves the anchor, then sets the clip rectangle's bottom to the anchor's height in the
	/// container's local space.
	/// </summary>
	private void ClipPanel(float positionY)
	{
		Hierarchy.LocalPositionY(_bottomPartAnchor, positionY);
		_listContainer.ApplyClippingRectHeight(_listContainer.transform, _clipTopLeft, _clipTopRight, _clipBottomLeft, _listContainer.transform.InverseTransformPoint(_bottomPartAnchor.position).y);
	}
	
	/// <summary>
	/// The open target follows the MaximumYAnchor of the first HUD in the list, in this panel's
	/// local space. The closed target follows it too until a third HUD arrives, then stays at
	/// -3.25.
	/// </summary>
	private void UpdatePanelHeight()
	{
		if (_upgradeOngoingList.Count > 0)
		{
			_openHeight = transform.InverseTransformPoint(_upgradeOngoingList[0].MaximumYAnchor.position).y;
			
			if (_upgradeOngoingList.Count >= 3)
			{
				_closedHeight = _closedMaxHeight;
			}
			else
			{
				_closedHeight = transform.InverseTransformPoint(_upgradeOngoingList[0].MaximumYAnchor.position).y;
			}
		}
		else
		{
			_openHeight = _minHeight;
			_closedHeight = _minHeight;
		}
	}
}
