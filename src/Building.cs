/*
 * Animates the construction and upgrading of a building's floors and handles taps on the building.
 * Each frame, Update reads every floor's cached level and upgrade percentage and passes them to
 * that floor's VisualState. The VisualState steps through Idle, Starting, Constructing,
 * FinishingPreSwap and FinishingPostSwap, and waits on its registered IStateChangeBlockers before
 * leaving Starting, Constructing or either Finishing state. Any transition refreshes the upgrade
 * buttons and floor effects. LateUpdate turns a tap on the Button child into HandleActivation.
 * Setup has to build the visual states before the floors are initialised, because the floors read
 * them to register as blockers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class Building : MonoBehaviour
{
	/// <summary>
	/// One floor's construction state machine. It keeps the level and progress currently shown,
	/// which can lag behind the target values passed in each frame.
	/// </summary>
	public class VisualState
	{
		public enum State
		{
			Idle,
			Starting,
			Constructing,
			FinishingPreSwap,
			FinishingPostSwap
		}

		private const float minimumConstructionTime = 1f;

		private int _level;

		private int _lastLevel;

		private float _progress;

		private State _state;

		/// <summary>
		/// Every blocker must agree before a state change. With an empty list the floor advances
		/// freely.
		/// </summary>
		private List<IStateChangeBlocker> _stateChangeBlockers = new List<IStateChangeBlocker>();

		public int Level
		{
			get
			{
				return _level;
			}
		}

		public int LastLevel
		{
			get
			{
				return _lastLevel;
			}
		}

		public float Progress
		{
			get
			{
				return _progress;
			}
		}

		public State CurrentState
		{
			get
			{
				return _state;
			}
		}

		public bool IsTransitioning
		{
			get
			{
				// Constructing is deliberately left out here. The combined property below adds it
				// back.
				return _state == State.Starting || _state == State.FinishingPreSwap || _state == State.FinishingPostSwap;
			}
		}

		public bool IsConstructing
		{
			get
			{
				return _state == State.Constructing;
			}
		}

		public bool IsConstructingOrTransitioning
		{
			get
			{
				return IsConstructing || IsTransitioning;
			}
		}

		/// <summary>
		/// A floor loaded mid-upgrade resumes straight in Constructing and skips Starting. Any
		/// progress of 0 or less starts Idle.
		/// </summary>
		public VisualState(int initialLevel, float initialProgress, int lastLevel)
		{
			if (initialProgress <= 0f)
			{
				_state = State.Idle;
			}
			else
			{
				_state = State.Constructing;
			}
			_level = initialLevel;
			_progress = initialProgress;
			_lastLevel = lastLevel;
		}

		public bool IsReadyToChangeState()
		{
			foreach (IStateChangeBlocker stateChangeBlocker in _stateChangeBlockers)
			{
				if (!stateChangeBlocker.IsReadyToChangeState())
				{
					return false;
				}
			}
			return true;
		}

		public void AddStateChangeBlocker(IStateChangeBlocker blocker)
		{
			_stateChangeBlockers.Add(blocker);
		}

		public void RemoveStateChangeBlocker(IStateChangeBlocker blocker)
		{
			_stateChangeBlockers.Remove(blocker);
		}

		/// <summary>
		/// The checks run in sequence, so several transitions can happen in one call. For example,
		/// with no blockers an Idle floor whose target is one level higher goes Idle, then
		/// Starting, then Constructing within a single frame. Returns true if the state changed;
		/// progress movement alone returns false.
		/// </summary>
		public bool UpdateWithTargetState(int targetLevel, float targetProgress)
		{
			bool result = false;
			// Construction starts when the target level is higher, or when the target is this
			// level with some progress already made.
			if (_state == State.Idle && (targetLevel > _level || (targetLevel == _level && targetProgress > 0f)))
			{
				_state = State.Starting;
				result = true;
			}
			if (_state == State.Starting && IsReadyToChangeState())
			{
				_state = State.Constructing;
				result = true;
			}
			if (_state == State.Constructing)
			{
				// While behind by a level, the bar fills toward 1. At the target level it tracks
				// the reported percentage, and it can move backwards if that percentage drops.
				float goalProgress = ((targetLevel <= _level) ? targetProgress : 1f);
				// The speed is one unit per second. From progress 0.4 at 50 frames per second
				// (deltaTime 0.02), it reaches 1 after about 30 frames.
				_progress = Mathf.MoveTowards(_progress, goalProgress, Time.deltaTime / 1f);
				// This needs an exact 1, which MoveTowards reaches only when the goal is 1,
				// meaning the target level is higher than the shown one.
				if (_progress == 1f && IsReadyToChangeState())
				{
					_state = State.FinishingPreSwap;
					result = true;
				}
			}
			if (_state == State.FinishingPreSwap && IsReadyToChangeState())
			{
				_state = State.FinishingPostSwap;
				result = true;
			}
			if (_state == State.FinishingPostSwap && IsReadyToChangeState())
			{
				_state = State.Idle;
				result = true;
				// Finishing ends by advancing the shown level by one and resetting progress to 0,
				// so a jump of several levels is played one level at a time.
				_level++;
				_progress = 0f;
			}
			return result;
		}
	}

	public string sceneToExitTo;

	public BuildingType buildingType;

	public BuildingFloorController[] floors;

	public BuildingBaseFloorController extraBaseFloor;

	/// <summary>
	/// Holds one entry per element of floors, in the same index order. It stays null when
	/// CanBeInitilized fails.
	/// </summary>
	protected VisualState[] _visualStates;

	protected UpgradeBuildingInterface upgradeInterface;

	protected GameObject button;

	/// <summary>
	/// The touch that pressed the building's button, held until it is released or turns into a tap.
	/// </summary>
	protected TouchInfo buttonTouch;

	protected bool isEnabledForUpgrading;

	/// <summary>
	/// Seconds left during which HandleActivation refuses. Update counts it down.
	/// </summary>
	protected float _cooldown;

	protected bool isEnabledForActivating;

	protected bool isBuildTutorialMode;

	public Action<BuildingType> EventGotoHomeCastleBuilding;

	public Action EventActivate;

	public VisualState[] VisualStates
	{
		get
		{
			return _visualStates;
		}
	}

	/// <summary>
	/// The order matters. The visual states must exist before the floors' Init, and the upgrade
	/// interface must exist before DisableForUpgrading refreshes its buttons.
	/// </summary>
	public void Setup(bool enabledForActivating)
	{
		button = ((base.transform.Find("Button") != null) ? base.transform.Find("Button").gameObject : null);
		InitializeBuildingState();
		InitializeBuildingFloors();
		CreateUpgradeInterface();
		DisableForUpgrading();
		if (enabledForActivating)
		{
			EnableForActivating();
		}
		else
		{
			DisableForActivating();
		}
	}

	protected void InitializeBuildingState()
	{
		if (!CanBeInitilized())
		{
			return;
		}
		BuildingBasicInfo buildingBasicInfo = CacheHomeCastle.GetBuildingBasicInfo(buildingType);
		_visualStates = new VisualState[floors.Length];
		for (int i = 0; i < floors.Length; i++)
		{
			BuildingFloorInfo floorInfo = buildingBasicInfo.GetFloorInfo(i);
			float upgradePercentage = floorInfo.GetUpgradePercentage();
			int floorLevel = floorInfo.schemaBuildingFloors.current.level;
			// The last level is the same for every floor because it comes from the building type.
			_visualStates[i] = new VisualState(floorLevel, upgradePercentage, TBTable.Info.Building.GetLastLvl(buildingType));
		}
	}

	protected virtual void InitializeBuildingFloors()
	{
		if (!CanBeInitilized())
		{
			return;
		}
		for (int i = 0; i < floors.Length; i++)
		{
			floors[i].Init(this, i);
		}
		if ((bool)extraBaseFloor)
		{
			extraBaseFloor.Init(this);
		}
	}

	private void CreateUpgradeInterface()
	{
		if (CanBeInitilized())
		{
			GameObject interfaceObject = new GameObject("UpgradeInterface");
			Hierarchy.Hang(this, interfaceObject);
			interfaceObject.transform.localPosition = Vector3.back * 0.1f;
			UpgradeBuildingInterface upgradeBuildingInterface = interfaceObject.AddComponent<UpgradeBuildingInterface>();
			int floorCount = floors.Length;
			Transform[] upgradeButtonAnchors = new Transform[floorCount];
			Transform[] buildButtonAnchors = new Transform[floorCount];
			for (int i = 0; i < floorCount; i++)
			{
				upgradeButtonAnchors[i] = floors[i].UpgradeButtonAnchor;
				buildButtonAnchors[i] = floors[i]._buildButtonAnchor;
			}
			upgradeBuildingInterface.Init(this, buildingType, upgradeButtonAnchors, buildButtonAnchors);
			upgradeInterface = upgradeBuildingInterface;
		}
	}

	/// <summary>
	/// EventActivate fires only when HandleActivation reports that it actually did something.
	/// </summary>
	private void Activate()
	{
		if (isEnabledForActivating)
		{
			bool activated = HandleActivation();
			if (activated && EventActivate != null)
			{
				EventActivate();
			}
		}
	}

	/// <summary>
	/// Checks run in priority order: cooldown, Bazaar, tutorial popup, then a normal visit. A
	/// normal visit needs clean building data and no open popup. If floor 0 has not been built yet,
	/// the tap only bumps the hurry button and counts as not handled.
	/// </summary>
	protected virtual bool HandleActivation()
	{
		if (_cooldown > 0f)
		{
			return false;
		}

		BuildingType buildingType = this.buildingType;
		if (buildingType == BuildingType.Bazaar)
		{
			LeaveToMenuScene();
			return true;
		}
		if (isBuildTutorialMode && CacheHomeCastle.AskRequestPermission(this.buildingType))
		{
			UpgradeBuildingPopup upgradeBuildingPopup = UnityEngine.Object.Instantiate(PrefabBank.Instance.prefabBankModeHomeCastle.upgradeBuildingPopupPrefab) as UpgradeBuildingPopup;
			upgradeBuildingPopup.Init(this, this.buildingType, 0, UpgradeBuildingPopup.Mode.Tutorial);
			return true;
		}
		if (!CacheHomeCastle.AreBuildingsDirty() && !PopupManager.Instance.IsAnyPopupOpen())
		{
			if (_visualStates.Length == 0 || _visualStates[0].Level > 0)
			{
				LeaveToMenuScene();
				return true;
			}
			IngameModeHomeCastle ingameModeHomeCastle = LevelManager.GetInstance().modeController as IngameModeHomeCastle;
			if (ingameModeHomeCastle != null)
			{
				ingameModeHomeCastle.BumpHurryBuildingButton();
			}
			return false;
		}
		return false;
	}

	/// <summary>
	/// The event receives the building type, not the scene name. sceneToExitTo acts only as a flag
	/// that must be non-empty.
	/// </summary>
	private void LeaveToMenuScene()
	{
		if (!string.IsNullOrEmpty(sceneToExitTo) && EventGotoHomeCastleBuilding != null)
		{
			EventGotoHomeCastleBuilding(buildingType);
		}
	}

	public void EnableBuildTutorialMode()
	{
		isBuildTutorialMode = true;
	}

	public void DisableBuildTutorialMode()
	{
		isBuildTutorialMode = false;
	}

	public bool IsBuildTutorialMode
	{
		get
		{
			return isBuildTutorialMode;
		}
	}

	public void EnableForActivating()
	{
		isEnabledForActivating = true;
	}

	public void DisableForActivating()
	{
		isEnabledForActivating = false;
	}

	public void EnableForUpgrading()
	{
		isEnabledForUpgrading = true;
		RefreshUpgradeButtonsState();
		RefreshActiveEffects();
	}

	public void DisableForUpgrading()
	{
		isEnabledForUpgrading = false;
		RefreshUpgradeButtonsState();
		RefreshActiveEffects();
	}

	/// <summary>
	/// Upgrading counts as enabled only while activation is enabled as well.
	/// </summary>
	public bool IsEnabledForUpgrading()
	{
		return isEnabledForUpgrading && isEnabledForActivating;
	}

	protected virtual void Update()
	{
		UpdateBuildingLevelsState();
		if (_cooldown > 0f)
		{
			_cooldown -= Time.deltaTime;
		}
	}

	protected virtual void LateUpdate()
	{
		UpdateInput();
	}

	/// <summary>
	/// Skipped for buildings that cannot be initialised, because _visualStates is null for them.
	/// </summary>
	private void UpdateBuildingLevelsState()
	{
		if (CanBeInitilized())
		{
			bool anyStateChanged = false;
			BuildingBasicInfo buildingBasicInfo = CacheHomeCastle.GetBuildingBasicInfo(buildingType);
			for (int i = 0; i < _visualStates.Length; i++)
			{
				BuildingFloorInfo floorInfo = buildingBasicInfo.GetFloorInfo(i);
				float upgradePercentage = floorInfo.GetUpgradePercentage();
				int floorLevel = floorInfo.schemaBuildingFloors.current.level;
				bool stateChanged = _visualStates[i].UpdateWithTargetState(floorLevel, upgradePercentage);
				anyStateChanged |= stateChanged;
			}
			if (anyStateChanged)
			{
				RefreshUpgradeButtonsState();
				RefreshActiveEffects();
			}
		}
	}

	public void RefreshUpgradeButtonsState()
	{
		if (upgradeInterface != null)
		{
			upgradeInterface.RefreshButtonsState();
		}
	}

	private void RefreshActiveEffects()
	{
		for (int i = 0; i < floors.Length; i++)
		{
			floors[i].RefreshActiveEffects();
		}
		if ((bool)extraBaseFloor)
		{
			extraBaseFloor.RefreshActiveEffects();
		}
	}

	/// <summary>
	/// Accepts only a horizontal band of the screen. With a width of 1000 and limits (0.1, 0.9), x
	/// must lie strictly between 100 and 900.
	/// </summary>
	private bool IsTouchingRange(TouchInfo info)
	{
		Vector2 inputLimits = LevelManager.GetInstance().team._homeCastleInputLimits;
		return info.touchPosition.x > (float)Screen.width * inputLimits.x && info.touchPosition.x < (float)Screen.width * inputLimits.y;
	}

	/// <summary>
	/// A press claims the touch and marks it buttonActing so that other buttons ignore it. A later
	/// tap event, or the touch disappearing after a tap, triggers Activate. Input is dropped while
	/// a popup is open or floor 0 is at level 0.
	/// </summary>
	private void UpdateInput()
	{
		BuildingBasicInfo buildingBasicInfo = CacheHomeCastle.GetBuildingBasicInfo(buildingType);
		if (PopupManager.Instance.IsAnyPopupOpen() || (buildingBasicInfo != null && buildingBasicInfo.GetFloorInfo(0).schemaBuildingFloors.current.level == 0))
		{
			buttonTouch = null;
			return;
		}
		TouchInfo touchInfo = InputInfo.Instance.TouchForObject(Camera.main, button);
		if (touchInfo != null)
		{
			// The press is ignored if the upgrade interface claims that point, so tapping an
			// upgrade button does not also activate the building.
			if (buttonTouch == null && touchInfo.evt == POINTER_INFO.INPUT_EVENT.PRESS && !touchInfo.buttonActing && IsTouchingRange(touchInfo) && (!(upgradeInterface != null) || !upgradeInterface.CapturesClickAt(touchInfo)))
			{
				buttonTouch = touchInfo;
				buttonTouch.buttonActing = true;
			}
			else if (buttonTouch != null && buttonTouch.IsTapEvent)
			{
				Activate();
				buttonTouch = null;
			}
		}
		else if (buttonTouch != null)
		{
			// The touch is no longer reported over the button. It still activates if it ended as a
			// tap, and it always releases the buttonActing claim.
			if (buttonTouch.IsTapEvent)
			{
				Activate();
			}
			buttonTouch.buttonActing = false;
			buttonTouch = null;
		}
	}

	/// <summary>
	/// Blocks activation for one second of Update time.
	/// </summary>
	public void SetTemporaryCooldown()
	{
		_cooldown = 1f;
	}

	public UpgradeBuildingButton GetUpgradeButton()
	{
		return upgradeInterface.GetButton(0);
	}

	/// <summary>
	/// Returns the button of the first floor, in the cached floor order, that is not at its last
	/// level, or null when every floor is maxed.
	/// </summary>
	public UpgradeBuildingButton GetButtonForUpgradableFloor()
	{
		int floorIndex = 0;
		foreach (BuildingFloorInfo floor in CacheHomeCastle.GetBuildingBasicInfo(buildingType).floors)
		{
			if (!floor.IsAtLastLevel())
			{
				return upgradeInterface.GetButton(floorIndex);
			}
			floorIndex++;
		}
		return null;
	}

	public Transform GetConstructionTrasform()
	{
		return base.transform;
	}

	/// <summary>
	/// Bazaar and Invalid types, or a type with no cached info, get no visual states, floors or
	/// upgrade interface.
	/// </summary>
	private bool CanBeInitilized()
	{
		if (buildingType == BuildingType.Bazaar)
		{
			return false;
		}
		if (buildingType == BuildingType.Invalid || CacheHomeCastle.GetBuildingBasicInfo(buildingType) == null)
		{
			return false;
		}
		return true;
	}
}
