/*
 * Shows one shared base model for a building with several floors. It follows whichever floor is
 * furthest along: the highest level and, at that level, the latest state. Init registers one
 * blocker per floor, so no floor's state machine can move past what this controller shows or cut
 * off its construction effect animation. Each LateUpdate recomputes that target, rebuilds the
 * models and the effect through EnterState when something changed, and scrubs the next-level model
 * with construction progress during a first build.
 */
using UnityEngine;

public class BuildingBaseFloorController : MonoBehaviour
{
	/// <summary>
	/// A floor passes this check when it sits below the shown level, or is at an earlier state than
	/// the one shown. At the same state, it passes only after the effect animation stops. A floor
	/// at a later state is held until this controller catches up.
	/// </summary>
	private class StateChangeBlockerInternal : IStateChangeBlocker
	{
		private int _floorIndex;

		private BuildingBaseFloorController _controller;

		public StateChangeBlockerInternal(int floorIndex, BuildingBaseFloorController controller)
		{
			_floorIndex = floorIndex;
			_controller = controller;
		}

		public bool IsReadyToChangeState()
		{
			if (_controller.Building.VisualStates[_floorIndex].Level < _controller._currentLevel)
			{
				return true;
			}
			if (_controller.Building.VisualStates[_floorIndex].CurrentState < _controller.CurrentState)
			{
				return true;
			}
			if (_controller.Building.VisualStates[_floorIndex].CurrentState !=  _controller.CurrentState)
			{
				return false;
			}
			if (_controller.IsAnimating)
			{
				return false;
			}
			return true;
		}
	}

	public PrefabList _buildingLevelPrefabs;

	public ConstructionEffectAnimationController _constructionEffectPrefab;

	public Transform _buildingLevelInstanceAnchor;

	public Transform _constructionEffectAnchor;

	public Transform _upgradeButtonAnchor;

	public Transform _buildButtonAnchor;

	private Building _building;

	private Building.VisualState.State _currentState;

	private int _currentLevel;

	private GameObject _currentLevelGameObject;

	private GameObject _nextLevelGameObject;

	private ProgressSampleable _nextLevelProgressSampleable;

	private ConstructionEffectAnimationController _constructionEffectInstance;

	private StateChangeBlockerInternal[] stateChangeBlockers;

	public bool useEffectOnConstruct = true;

	public bool useEffectOnUpgrade = true;

	public Transform UpgradeButtonAnchor
	{
		get
		{
			return _upgradeButtonAnchor;
		}
	}

	public Building Building
	{
		get
		{
			return _building;
		}
	}

	public Building.VisualState.State CurrentState
	{
		get
		{
			return _currentState;
		}
	}

	public int CurrentLevel
	{
		get
		{
			return _currentLevel;
		}
	}

	public bool IsAnimating
	{
		get
		{
			return _constructionEffectInstance != null && _constructionEffectInstance.IsAnimating;
		}
	}

	public void Init(Building building)
	{
		_building = building;
		// Starting from -1 means the first EnterState either moves to level 0 with no model yet,
		// or clears everything. Either way, EnterState then creates fresh models.
		_currentLevel = -1;
		stateChangeBlockers = new StateChangeBlockerInternal[building.VisualStates.Length];
		for (int i = 0; i < building.VisualStates.Length; i++)
		{
			stateChangeBlockers[i] = new StateChangeBlockerInternal(i, this);
			Building.VisualState visualState = building.VisualStates[i];
			visualState.AddStateChangeBlocker(stateChangeBlockers[i]);
		}
		int targetLevel = 0;
		Building.VisualState.State buildingFloorState = _building.VisualStates[0].CurrentState;
		CalculateTargetLevelAndState(out targetLevel, out buildingFloorState);
		EnterState(buildingFloorState, targetLevel);
	}

	/// <summary>
	/// Example: floors at (1, Idle), (1, Constructing) and (0, FinishingPostSwap) give level 1 and
	/// Constructing. Levels take priority over states, and states compare in enum order.
	/// </summary>
	private void CalculateTargetLevelAndState(out int targetLevel, out Building.VisualState.State buildingFloorState)
	{
		targetLevel = 0;
		buildingFloorState = _building.VisualStates[0].CurrentState;
		for (int i = 0; i < _building.VisualStates.Length; i++)
		{
			Building.VisualState visualState = _building.VisualStates[i];
			if (visualState.Level > targetLevel)
			{
				targetLevel = visualState.Level;
				buildingFloorState = visualState.CurrentState;
			}
			else if (visualState.Level == targetLevel && buildingFloorState < visualState.CurrentState)
			{
				buildingFloorState =  visualState.CurrentState;
			}
		}
	}

	/// <summary>
	/// Unregisters the blockers so the visual states stop consulting this controller once it is
	/// destroyed.
	/// </summary>
	private void OnDestroy()
	{
		if (_building != null)
		{
			for (int i = 0; i < _building.VisualStates.Length; i++)
			{
				Building.VisualState visualState = _building.VisualStates[i];
				visualState.RemoveStateChangeBlocker(stateChangeBlockers[i]);
			}
		}
	}

	/// <summary>
	/// A step of exactly one promotes the next-level model, which FinishingPostSwap showed, to
	/// current. Any other jump discards both models so they can be rebuilt for the new level.
	/// </summary>
	private void UpdateCurrentLevel(int level)
	{
		if (_currentLevel == level)
		{
			return;
		}
		if (_currentLevel + 1 == level)
		{
			EnsureCurrentLevelDestroyed();
			_currentLevelGameObject = _nextLevelGameObject;
			_nextLevelGameObject = null;
		}
		else
		{
			EnsureCurrentLevelDestroyed();
			EnsureNextLevelDestroyed();
		}
		_currentLevel = level;
	}

	/// <summary>
	/// Upgrades, where the level is above 0, keep the current model and play the effect only around
	/// the swap. A first build, at level 0, shows the next-level model growing with its effect
	/// running throughout.
	/// </summary>
	private void EnterState(Building.VisualState.State floorState, int level)
	{
		UpdateCurrentLevel(level);
		_currentState = floorState;
		switch (floorState)
		{
		case Building.VisualState.State.Idle:
			EnsureCurrentLevelCreated();
			EnsureNextLevelDestroyed();
			EnsureConstructionEffectDestroyed();
			RefreshActiveEffects();
			break;
		case Building.VisualState.State.Starting:
			EnsureCurrentLevelCreated();
			EnsureNextLevelDestroyed();
			// An upgrade shows no effect at its start.
			if (_currentLevel > 0)
			{
				EnsureConstructionEffectDestroyed();
			}
			else if (useEffectOnConstruct)
			{
				EnsureConstructionEffectCreated();
				if (_constructionEffectInstance != null)
				{
					_constructionEffectInstance.PlayEnterAnimation();
				}
			}
			else
			{
				EnsureConstructionEffectDestroyed();
			}
			break;
		case Building.VisualState.State.Constructing:
			if (_currentLevel > 0)
			{
				EnsureCurrentLevelCreated();
				EnsureNextLevelDestroyed();
				EnsureConstructionEffectDestroyed();
				break;
			}
			EnsureCurrentLevelDestroyed();
			EnsureNextLevelCreated();
			// Level prefabs may lack a ProgressSampleable, in which case LateUpdate does no
			// scrubbing.
			if (_nextLevelGameObject != null)
			{
				_nextLevelProgressSampleable = _nextLevelGameObject.GetComponent<ProgressSampleable>();
			}
			if (useEffectOnConstruct)
			{
				EnsureConstructionEffectCreated();
				if (_constructionEffectInstance != null)
				{
					_constructionEffectInstance.SetInProgress();
				}
			}
			else
			{
				EnsureConstructionEffectDestroyed();
			}
			break;
		case Building.VisualState.State.FinishingPreSwap:
			if (_currentLevel > 0)
			{
				EnsureCurrentLevelCreated();
				EnsureNextLevelDestroyed();
				if (useEffectOnUpgrade)
				{
					EnsureConstructionEffectCreated();
					if (_constructionEffectInstance != null)
					{
						_constructionEffectInstance.PlayEnterAnimation();
					}
				}
				else
				{
					EnsureConstructionEffectDestroyed();
				}
			}
			else
			{
				EnsureCurrentLevelDestroyed();
				EnsureNextLevelCreated();
				if (_nextLevelProgressSampleable != null)
				{
					// Snaps the growing model to its finished pose, then stops sampling it.
					_nextLevelProgressSampleable.SampleAtEnd();
					_nextLevelProgressSampleable = null;
				}
				if (useEffectOnConstruct)
				{
					EnsureConstructionEffectCreated();
				}
				else
				{
					EnsureConstructionEffectDestroyed();
				}
			}
			break;
		case Building.VisualState.State.FinishingPostSwap:
			EnsureCurrentLevelDestroyed();
			EnsureNextLevelCreated();
			// The && binds before the ||, so each level case uses its own effect flag.
			if (_currentLevel > 0 && useEffectOnUpgrade || (_currentLevel == 0 && useEffectOnConstruct))
			{
				EnsureConstructionEffectCreated();
				if (_constructionEffectInstance != null)
				{
					_constructionEffectInstance.PlayExitAnimation();
				}
			}
			else
			{
				EnsureConstructionEffectDestroyed();
			}
			break;
		}
	}

	private void LateUpdate()
	{
		int targetLevel = 0;
		Building.VisualState.State buildingFloorState = _building.VisualStates[0].CurrentState;
		CalculateTargetLevelAndState(out targetLevel, out buildingFloorState);
		// EnterState runs only on a change, so the models and the effect are not recreated every
		// frame.
		if (buildingFloorState != _currentState || targetLevel != _currentLevel)
		{
			EnterState(buildingFloorState, targetLevel);
		}
		if (_currentState == Building.VisualState.State.Constructing && (bool)_nextLevelProgressSampleable)
		{
			// Progress is read from the floor that is constructing at the shown level.
			for (int i = 0; i < _building.VisualStates.Length; i++)
			{
				Building.VisualState visualState = _building.VisualStates[i];
				if (visualState.Level == _currentLevel && visualState.CurrentState == Building.VisualState.State.Constructing)
				{
					_nextLevelProgressSampleable.SampleAtProgress(visualState.Progress);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Returns null when no prefab is assigned, which is why callers check the instance before
	/// playing animations.
	/// </summary>
	private ConstructionEffectAnimationController CreateEffect()
	{
		if (_constructionEffectPrefab == null)
		{
			return null;
		}
		ConstructionEffectAnimationController constructionEffectAnimationController = UnityEngine.Object.Instantiate(_constructionEffectPrefab) as ConstructionEffectAnimationController;
		constructionEffectAnimationController.Setup(_constructionEffectAnchor);
		return constructionEffectAnimationController;
	}

	private GameObject CreateLevel(int level)
	{
		// The prefab list may return null for a level, and EnsureCurrentLevelCreated will then try
		// again on its next call.
		GameObject prefabInstance = _buildingLevelPrefabs.GetPrefabInstance(level);
		if (prefabInstance != null)
		{
			Hierarchy.ParentToAndResetLocals(prefabInstance.transform, _buildingLevelInstanceAnchor);
		}
		return prefabInstance;
	}

	private void EnsureConstructionEffectCreated()
	{
		if (_constructionEffectInstance == null)
		{
			_constructionEffectInstance = CreateEffect();
		}
	}

	private void EnsureConstructionEffectDestroyed()
	{
		if ((bool)_constructionEffectInstance)
		{
			UnityEngine.Object.Destroy(_constructionEffectInstance.gameObject);
			_constructionEffectInstance = null;
		}
	}

	private void EnsureCurrentLevelCreated()
	{
		if (_currentLevelGameObject == null)
		{
			_currentLevelGameObject = CreateLevel(_currentLevel);
		}
	}

	private void EnsureCurrentLevelDestroyed()
	{
		if ((bool)_currentLevelGameObject)
		{
			UnityEngine.Object.Destroy(_currentLevelGameObject);
			_currentLevelGameObject = null;
		}
	}

	private void EnsureNextLevelCreated()
	{
		if (_nextLevelGameObject == null)
		{
			_nextLevelGameObject = CreateLevel(_currentLevel + 1);
		}
	}

	private void EnsureNextLevelDestroyed()
	{
		if ((bool)_nextLevelGameObject)
		{
			UnityEngine.Object.Destroy(_nextLevelGameObject);
			_nextLevelGameObject = null;
			// The sampleable belongs to the destroyed model, so it is dropped with it.
			_nextLevelProgressSampleable = null;
		}
	}

	/// <summary>
	/// Fades both models in or out according to whether the building is currently enabled for
	/// upgrading.
	/// </summary>
	public void RefreshActiveEffects()
	{
		bool active = _building.IsEnabledForUpgrading();
		RefreshActiveEffects(_currentLevelGameObject, active);
		RefreshActiveEffects(_nextLevelGameObject, active);
	}

	private void RefreshActiveEffects(GameObject go, bool active)
	{
		if (go != null)
		{
			InOutEffects component = go.GetComponent<InOutEffects>();
			if (component != null)
			{
				component.SetTargetState(active);
			}
		}
	}
}
