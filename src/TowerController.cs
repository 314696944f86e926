/*
 * Shows the tower's level model and construction effect in step with the keep's first visual
 * state, and blocks that state until the tower visuals catch up. Init must run first: it registers
 * this blocker, which OnDestroy removes, and enters the keep's state. In research mode LateUpdate
 * drives the models from the research percentage and then switches to following the keep.
 * Otherwise LateUpdate re-enters the state on any change of state or level. The Ensure methods
 * create or destroy objects lazily.
 */
using UnityEngine;

public class TowerController : MonoBehaviour, IStateChangeBlocker
{
	/// <summary>
	/// Smoothed progress moves at most 1/minimumConstructionTime per second, so going from 0 to 1
	/// takes at least one second.
	/// </summary>
	private const float minimumConstructionTime = 1.0f;
	
	public PrefabList _towerLevelPrefabs;
	public ConstructionEffectAnimationController _constructionEffectPrefab;

	public Transform _towerLevelInstanceAnchor;
	public Transform _constructionEffectAnchor;
	
	public Building _keepBuilding;

	private Building.VisualState.State _currentKeepState;

	private bool _isThisTowerBeingResearched = false;

	private int _currentLevel;
	private float _smoothedConstructionProgress;
	
	private GameObject _currentLevelGameObject;
	private GameObject _nextLevelGameObject;
	private ProgressSampleable _currentLevelProgressSampleable;
	private ProgressSampleable _nextLevelProgressSampleable;
	private ConstructionEffectAnimationController _constructionEffectInstance;

	/// <summary>
	/// Never blocks while researching. Otherwise it blocks until LateUpdate has entered the keep's
	/// latest state, and while the effect is animating.
	/// </summary>
	public bool IsReadyToChangeState()
	{
		if (_isThisTowerBeingResearched)
		{
			return true;
		}

		if (_keepBuilding.VisualStates[0].CurrentState != _currentKeepState)
		{
			return false;
		}
		
		if (_constructionEffectInstance != null &&
			_constructionEffectInstance.IsAnimating)
		{
			return false;
		}
		
		return true;
	}

	public void Init(bool isBeingResearched)
	{
		_isThisTowerBeingResearched = isBeingResearched;

		// Ensure that UpdateCurrentLevel runs
		_currentLevel = -1;
		
		Building.VisualState state = _keepBuilding.VisualStates[0];
		state.AddStateChangeBlocker(this);
		EnterState(state);
	}

	void OnDestroy()
	{
		if (_keepBuilding != null)
		{
			Building.VisualState state = _keepBuilding.VisualStates[0];
			state.RemoveStateChangeBlocker(this);
		}
	}
	
	void UpdateCurrentLevel(Building.VisualState floorState)
	{
		if (_currentLevel == floorState.Level)
		{
			return;
		}
		
		// On a rise of exactly one level, the next-level model that FinishingPostSwap shows is
		// kept as the current one. Any other change, including the first call after Init from -1,
		// discards both models so the Ensure methods can rebuild them.
		if (_currentLevel + 1 == floorState.Level)
		{
			// The level is being promoted. Swap the current and next level objects
			EnsureCurrentLevelDestroyed();
			_currentLevelGameObject = _nextLevelGameObject;
			_nextLevelGameObject = null;
		}
		else
		{
			// A research cancel must have happened somewhere in between
			EnsureCurrentLevelDestroyed();
			EnsureNextLevelDestroyed();
		}
		
		_currentLevel = floorState.Level;
	}
	
	void EnterState(Building.VisualState floorState)
	{
		UpdateCurrentLevel(floorState);
		
		_currentKeepState = floorState.CurrentState;
		
		// In research mode the effect stays in progress through every state up to FinishingPreSwap
		// and exits on FinishingPostSwap. In normal mode it exists only from FinishingPreSwap,
		// where it plays its enter animation.
		if (_isThisTowerBeingResearched)
		{
			switch (floorState.CurrentState)
			{
				case Building.VisualState.State.Idle:
				case Building.VisualState.State.Starting:
				case Building.VisualState.State.Constructing:
				case Building.VisualState.State.FinishingPreSwap:
					EnsureCurrentLevelCreated();
					EnsureNextLevelDestroyed();
					EnsureConstructionEffectCreated();
					if (_constructionEffectInstance != null)
					{
						_constructionEffectInstance.SetInProgress();
					}
					break;
					
				case Building.VisualState.State.FinishingPostSwap:
					EnsureCurrentLevelDestroyed();
					EnsureNextLevelCreated();
					EnsureConstructionEffectCreated();
					if (_constructionEffectInstance != null)
					{
						_constructionEffectInstance.PlayExitAnimation();
					}
					break;
			}
		}
		else
		{
			switch (floorState.CurrentState)
			{
				case Building.VisualState.State.Idle:
				case Building.VisualState.State.Starting:
				case Building.VisualState.State.Constructing:
					EnsureCurrentLevelCreated();
					EnsureNextLevelDestroyed();
					EnsureConstructionEffectDestroyed();
					break;
					
				case Building.VisualState.State.FinishingPreSwap:
					EnsureCurrentLevelCreated();
					EnsureNextLevelDestroyed();
					EnsureConstructionEffectCreated();
					if (_constructionEffectInstance != null)
					{
						_constructionEffectInstance.PlayEnterAnimation();
					}
					break;
					
				case Building.VisualState.State.FinishingPostSwap:
					EnsureCurrentLevelDestroyed();
					EnsureNextLevelCreated();
					EnsureConstructionEffectCreated();
					if (_constructionEffectInstance != null)
					{
						_constructionEffectInstance.PlayExitAnimation();
					}
					break;
			}
		}
	}

	void LateUpdate()
	{
		if (_isThisTowerBeingResearched)
		{
			float upgradePercentage = CacheHomeCastle.GetResearchBasicInfo(WarmasterResearch.Tower).GetUpgradePercentage();
			// A research percentage of 0 counts as complete.
			if(upgradePercentage == 0)
			{
				upgradePercentage = 1f;
			}

			// With deltaTime 0.02 the value moves at most 0.02 toward the target. MoveTowards
			// lands exactly on the target, so the equality test with 1.0 below can succeed.
			_smoothedConstructionProgress = Mathf.MoveTowards(_smoothedConstructionProgress, upgradePercentage, Time.deltaTime / minimumConstructionTime);

			if (_currentLevelProgressSampleable)
			{
				_currentLevelProgressSampleable.SampleAtProgress(_smoothedConstructionProgress);
			}
			
			if (_nextLevelProgressSampleable)
			{
				_nextLevelProgressSampleable.SampleAtProgress(_smoothedConstructionProgress);
			}

			if (_smoothedConstructionProgress == 1.0f)
			{
				if (_constructionEffectInstance != null)
				{
					_constructionEffectInstance.PlayExitAnimation();
				}
				Building.VisualState state = _keepBuilding.VisualStates[0];
				// Records the keep's state so that the normal branch does not re-enter it unless
				// the state or level later changes.
				_currentKeepState = state.CurrentState;
				_isThisTowerBeingResearched = false;
			}
		}
		else
		{
			Building.VisualState state = _keepBuilding.VisualStates[0];
			if (state.CurrentState != _currentKeepState || state.Level != _currentLevel)
			{
				EnterState(state);
			}
		}
	}

	ConstructionEffectAnimationController CreateEffect()
	{
		// Without a prefab no effect is made, which is why every caller checks the instance for
		// null.
		if (_constructionEffectPrefab == null)
		{
			return null;
		}
		
		ConstructionEffectAnimationController instance = Instantiate(_constructionEffectPrefab) as ConstructionEffectAnimationController;

		instance.Setup(_constructionEffectAnchor);
		
		return instance;
	}
	
	GameObject CreateLevel(int level)
	{
		// A null instance is returned as it is, and the Ensure methods then leave their field
		// empty.
		GameObject instance = _towerLevelPrefabs.GetPrefabInstance(level);
		
		if (instance != null)
		{
			instance.transform.ParentToAndResetLocals(_towerLevelInstanceAnchor);
		}
		
		return instance;
	}
	
	void EnsureConstructionEffectCreated()
	{
		if (_constructionEffectInstance == null)
		{
			_constructionEffectInstance = CreateEffect();
		}
	}

	void EnsureConstructionEffectDestroyed()
	{
		// Unity's object bool test is false for destroyed objects as well as for null.
		if (_constructionEffectInstance)
		{
			Destroy(_constructionEffectInstance.gameObject);
			_constructionEffectInstance = null;
		}
	}

	void EnsureCurrentLevelCreated()
	{
		if (_currentLevelGameObject == null)
		{
			// The ProgressSampleable is cached alongside the model so LateUpdate can sample it
			// without a lookup each frame.
			_currentLevelGameObject = CreateLevel(_currentLevel);
			if (_currentLevelGameObject)
			{
				_currentLevelProgressSampleable = _currentLevelGameObject.GetComponent<ProgressSampleable>();
			}
		}
	}

	void EnsureCurrentLevelDestroyed()
	{
		if (_currentLevelGameObject)
		{
			Destroy(_currentLevelGameObject);
			_currentLevelGameObject = null;
			_currentLevelProgressSampleable = null;
		}
	}

	void EnsureNextLevelCreated()
	{
		if (_nextLevelGameObject == null)
		{
			_nextLevelGameObject = CreateLevel(_currentLevel + 1);
			if (_nextLevelGameObject)
			{
				_nextLevelProgressSampleable = _nextLevelGameObject.GetComponent<ProgressSampleable>();
			}
		}
	}

	void EnsureNextLevelDestroyed()
	{
		if (_nextLevelGameObject)
		{
			Destroy(_nextLevelGameObject);
			_nextLevelGameObject = null;
			_nextLevelProgressSampleable = null;
		}
	}
}
