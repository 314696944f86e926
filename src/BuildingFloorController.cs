/*
 * Drives the visuals of one building floor so they follow that floor's Building.VisualState. It
 * keeps up to three objects in step with that state: a current-level prefab instance, a next-level
 * instance and a construction effect. Init registers this object as a state change blocker and
 * applies the current state. LateUpdate re-applies the state whenever the state or level changes,
 * and feeds construction progress to the next level's ProgressSampleable. IsReadyToChangeState
 * returns false until this object has caught up with the state and any effect animation has
 * stopped. A level of 0 marks an unbuilt floor, which is built up through the next-level object;
 * higher levels are upgraded in place.
 */
using System;
using UnityEngine;

public class BuildingFloorController : MonoBehaviour, IStateChangeBlocker
{
    [Tooltip("The prefab list containing the prefabs for each floor for this building")]
    public PrefabList _buildingLevelPrefabs;

    [Tooltip("The effect that is played at the start, end and to represent progress of buildings")]
    public ConstructionEffectAnimationController _constructionEffectPrefab;

    [Tooltip("What we will be parenting the floor prefabs to")]
    public Transform _buildingLevelInstanceAnchor;

    [Tooltip("What we will be parenting the construction effects to")]
    public Transform _constructionEffectAnchor;

    [Tooltip("Position the upgrade button on top of this anchor")]
    public Transform _upgradeButtonAnchor;

    [Tooltip("Position the build button on top of this anchor")]
    public Transform _buildButtonAnchor;

    private Building _building;
    /// <summary>
    /// Index into _building.VisualStates. It is set once in Init and used by every state lookup in
    /// this class.
    /// </summary>
    private int _floorIndex;

    /// <summary>
    /// _currentState and _currentLevel hold the last VisualState applied by EnterState. LateUpdate
    /// compares the live state against them to decide whether to re-enter.
    /// </summary>
    private Building.VisualState.State _currentState;
    private int _currentLevel;

    private GameObject _currentLevelGameObject;
    /// <summary>
    /// Instance of level _currentLevel + 1. UpdateCurrentLevel promotes it to
    /// _currentLevelGameObject when the level rises by exactly one.
    /// </summary>
    private GameObject _nextLevelGameObject;

    /// <summary>
    /// Fetched only in the level-0 Constructing branch. It is cleared when the next level is
    /// destroyed or after SampleAtEnd, so LateUpdate never samples a stale object.
    /// </summary>
    private ProgressSampleable _nextLevelProgressSampleable;
    private ConstructionEffectAnimationController _constructionEffectInstance;

    public bool useEffectOnConstruct = true;
    public bool useEffectOnUpgrade = true;

    public Transform UpgradeButtonAnchor
    {
        get
        {
            return _upgradeButtonAnchor;
        }
    }

    public bool IsReadyToChangeState()
    {
        // A mismatch means LateUpdate has not yet applied the newest state, so the floor is not
        // ready.
        if (_building.VisualStates[_floorIndex].CurrentState != _currentState)
        {
            return false;
        }
        // Any running enter or exit animation makes the floor report not ready, so that animation
        // is not cut off.
        if (_constructionEffectInstance != null && _constructionEffectInstance.IsAnimating)
        {
            return false;
        }
        return true;
    }

    public void Init(Building building, int floorIndex)
    {
        this._building = building;
        this._floorIndex = floorIndex;
        // With _currentLevel at -1, a first Level of 0 takes the "end of upgrade" branch of
        // UpdateCurrentLevel. Since both level objects are still null, this acts the same as a
        // reset.
        _currentLevel = -1;

        Building.VisualState state = building.VisualStates[floorIndex];
        state.AddStateChangeBlocker(this);
        EnterState(state);
    }

    void OnDestroy()
    {
        // Guards against destruction before Init ever ran, when there is no building to unregister
        // from.
        if (_building != null)
        {
            Building.VisualState state = _building.VisualStates[_floorIndex];
            state.RemoveStateChangeBlocker(this);
        }
    }

    private void UpdateCurrentLevel(Building.VisualState floorState)
    {
        // Example: at level 2, a floor Level of 3 promotes the next-level object. A jump to 5, or
        // any drop, destroys both objects, and EnterState's Ensure calls recreate them for the new
        // level.
        if (_currentLevel == floorState.Level)
        {
            // No level change
            return;
        }
        else if (_currentLevel + 1 == floorState.Level)
        {
            // End of upgrade
            EnsureCurrentLevelDestroyed();
            _currentLevelGameObject = _nextLevelGameObject;
            _nextLevelGameObject = null;
        }
        else
        {
            // First initialization or a Refresh has been necessary
            EnsureCurrentLevelDestroyed();
            EnsureNextLevelDestroyed();
        }

        _currentLevel = floorState.Level;
    }

    private void EnterState(Building.VisualState floorState)
    {
        UpdateCurrentLevel(floorState);
        // The state is recorded before the switch, so IsReadyToChangeState matches the live state
        // once this call returns.
        _currentState = floorState.CurrentState;
        switch (floorState.CurrentState)
        {
            // Idle shows only the current level with no effect. It then pushes the building's
            // upgrade-enabled flag to both level objects.
            case Building.VisualState.State.Idle:
                EnsureCurrentLevelCreated();
                EnsureNextLevelDestroyed();
                EnsureConstructionEffectDestroyed();
                RefreshActiveEffects();
                break;
            case Building.VisualState.State.Starting:
                EnsureCurrentLevelCreated();
                EnsureNextLevelDestroyed();
                // Above level 0 this is an upgrade, and the effect is held back until
                // FinishingPreSwap. Only a first build plays the enter animation here.
                if (_currentLevel > 0)
                {
                    EnsureConstructionEffectDestroyed();
                }
                else if (this.useEffectOnConstruct)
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
                // Upgrades keep showing the current level while constructing. A first build hides
                // it and shows the next level, which LateUpdate then samples by progress.
                if (_currentLevel > 0)
                {
                    EnsureCurrentLevelCreated();
                    EnsureNextLevelDestroyed();
                    EnsureConstructionEffectDestroyed();
                }
                else
                {
                    EnsureCurrentLevelDestroyed();
                    EnsureNextLevelCreated();
                    if (_nextLevelGameObject != null)
                    {
                        _nextLevelProgressSampleable = _nextLevelGameObject.GetComponent<ProgressSampleable>();
                    }

                    if (this.useEffectOnConstruct)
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
                }
                break;
            case Building.VisualState.State.FinishingPreSwap:
                // For an upgrade this state is where the effect enters over the old level. For a
                // first build the next level is snapped to its end pose and its sampler is
                // released.
                if (_currentLevel > 0)
                {
                    EnsureCurrentLevelCreated();
                    EnsureNextLevelDestroyed();
                    if (this.useEffectOnUpgrade)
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
                        _nextLevelProgressSampleable.SampleAtEnd();
                        _nextLevelProgressSampleable = null;
                    }
                    if (this.useEffectOnConstruct)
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
                // Both kinds of build show the next level here. The effect plays its exit
                // (reverse) animation only if the flag for that kind is set: useEffectOnUpgrade
                // above level 0, useEffectOnConstruct at level 0.
                EnsureCurrentLevelDestroyed();
                EnsureNextLevelCreated();
                if ((_currentLevel > 0 && this.useEffectOnUpgrade) || (_currentLevel == 0 && this.useEffectOnConstruct))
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

    void LateUpdate()
    {
        Building.VisualState floorState = _building.VisualStates[_floorIndex];
        // Level is checked as well as state, so a level change within the same state still re-runs
        // EnterState.
        if (floorState.CurrentState != _currentState || floorState.Level != _currentLevel)
        {
            EnterState(floorState);
        }

        // The bool test on a Unity object also treats a destroyed sampler as absent.
        if (_currentState == Building.VisualState.State.Constructing && _nextLevelProgressSampleable)
        {
            _nextLevelProgressSampleable.SampleAtProgress(floorState.Progress);
        }
    }

    private ConstructionEffectAnimationController CreateEffect()
    {
        if (_constructionEffectPrefab == null)
        {
            return null;
        }
        ConstructionEffectAnimationController effect = UnityEngine.Object.Instantiate(_constructionEffectPrefab) as ConstructionEffectAnimationController;
        effect.Setup(_constructionEffectAnchor);
        return effect;
    }

    private GameObject CreateLevel(int level)
    {
        // If no instance comes back, the field stays null, and the next Ensure call tries to
        // create it again.
        GameObject levelObject = _buildingLevelPrefabs.GetPrefabInstance(level);
        if (levelObject != null)
        {
            Hierarchy.ParentToAndResetLocals(levelObject.transform, _buildingLevelInstanceAnchor);
        }
        return levelObject;
    }

    private void EnsureConstructionEffectCreated()
    {
        // Ensure methods are idempotent, so EnterState can call them on every state without
        // duplicating objects.
        if (_constructionEffectInstance == null)
        {
            _constructionEffectInstance = CreateEffect();
        }
    }

    private void EnsureConstructionEffectDestroyed()
    {
        // The bool test on a Unity object also skips objects that were already destroyed.
        if (_constructionEffectInstance)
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
        if (_currentLevelGameObject)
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
        if (_nextLevelGameObject)
        {
            UnityEngine.Object.Destroy(_nextLevelGameObject);
            _nextLevelGameObject = null;
            // The sampler belongs to the next-level object, so it is dropped together with it.
            _nextLevelProgressSampleable = null;
        }
    }

    public void RefreshActiveEffects()
    {
        // One building-wide flag is applied to both level objects. Missing objects and objects
        // without InOutEffects are skipped.
        bool active = _building.IsEnabledForUpgrading();
        RefreshActiveEffects(_currentLevelGameObject, active);
        RefreshActiveEffects(_nextLevelGameObject, active);
    }

    private void RefreshActiveEffects(GameObject go, bool active)
    {
        if (go != null)
        {
            InOutEffects effects = go.GetComponent<InOutEffects>();
            if (effects != null)
            {
                effects.SetTargetState(active);
            }
        }
    }
}
