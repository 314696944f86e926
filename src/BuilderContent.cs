/*
 * Shows one builder slot as a card. Init reads the slot's hire price, wires both hire buttons by
 * method name, spawns and poses the builder model, and then picks a state. A hired slot shows the
 * upgrade it works on, a slot past the next hireable one shows the locked group, and the next slot
 * keeps the hire offer. Update polls the tracked building floor every frame, filling the progress
 * bar until the upgrade ends and then returning the builder to idle. The owning popup listens to
 * EventButtonHirePressed and drives the slot through EnableHireBuilder and SetBuilderHired.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BuilderContent : MonoBehaviour
{
    [SerializeField]
    private GenericBar _buildProgressBar;
    [SerializeField]
    private UIButton _hireButton;
    [SerializeField]
    private UIButton _disabledHireButton;
    [SerializeField]
    private CurrencyField _hireCostLabel;
    [SerializeField]
    private SpriteText _builderName;
    [SerializeField]
    private Transform _buildingOngoingAnchor;
    [SerializeField]
    private Transform _builderModelAnchor;
    [SerializeField]
    private Transform _buildingOngoingGroup;
    [SerializeField]
    private Transform _hireNewBuilderGroup;
    [SerializeField]
    private Transform _hireLockedGroup;
    [SerializeField]
    private float _modelScale;
    [SerializeField]
    private AnimationClip _builderIdleAnim;
    [SerializeField]
    private AnimationClip _builderBuildingAnim;
    [SerializeField]
    private AnimationClip _builderHiredAnim;

    /// <summary>
    /// Slot number of this card. It is sent back through EventButtonHirePressed and chooses the
    /// price, name, skin and animation offset.
    /// </summary>
    private int _builderIndex;
    private int _builderPrice;
    /// <summary>
    /// Building whose upgrade this builder is shown working on. Invalid means nothing is tracked,
    /// and then Update does nothing.
    /// </summary>
    private BuildingType _buildingType = BuildingType.Invalid;
    private int _buildingFloor;
    private BuilderSkin _builderInstance;
    /// <summary>
    /// Earliest Time.time at which the disabled hire button may show its label again. It starts at
    /// zero, so the first press always gets through.
    /// </summary>
    private float _lastFeedbackTime;
    // animation offset constant
    private const float _animationOffSet = 0.4f;

    #region Callback Events
    /// <summary>
    /// Raised with the slot index when the enabled hire button is pressed. The popup subscribes
    /// before it calls Init.
    /// </summary>
    public System.Action<int> EventButtonHirePressed = null;
    #endregion

    public void Init(int builderIndex)
    {
        _builderIndex = builderIndex;

        _builderPrice = TBTable.Info.Builder.GetBuilderPrice(builderIndex);
        _hireCostLabel.SetupForCurrency(Currency.Gold, _builderPrice);

        // The buttons call back by method name, so these strings must match the handler names
        // below.
        _hireButton.scriptWithMethodToInvoke = this;
        _hireButton.methodToInvoke = "OnHireButtonPressed";

        _disabledHireButton.scriptWithMethodToInvoke = this;
        _disabledHireButton.methodToInvoke = "OnDisabledHireButtonPressed";

        // Both optional groups start hidden, and the branches below turn on whichever one applies.
        // The hire group is left as the prefab has it.
        _buildingOngoingGroup.gameObject.SetActiveRecursively(false);
        _hireLockedGroup.gameObject.SetActiveRecursively(false);

        _builderInstance = CreateBuilderByIndex(builderIndex);
        // Reparenting resets the local transform first, so the scale set next is the one that
        // lasts.
        Hierarchy.ParentToAndResetLocals(_builderInstance.transform, _builderModelAnchor);
        _builderInstance.transform.localScale = Vector3.one * _modelScale;
        Hierarchy.SetLayerRecursively(_builderInstance.gameObject, 14);

        // Idle is the default pose. A matching ongoing upgrade replaces it with the building clip.
        SetBuilderAnimation(_builderInstance, builderIndex, _builderIdleAnim.name);

        // Slots below the available count are already hired. Their hire offer is hidden, and they
        // show the upgrade that the castle controller records for this builder.
        if (builderIndex < CacheBuilders.GetAvailableBuildersCount())
        {
            _hireNewBuilderGroup.gameObject.SetActiveRecursively(false);

            // The level's mode controller must be an IngameModeHomeCastle, because the as-cast
            // yields null otherwise.
            IngameModeHomeCastle controller = LevelManager.GetInstance().modeController as IngameModeHomeCastle;
            SetupBuildingOngoing(builderIndex, controller.GetWorkingBuilderBuilding(builderIndex), controller.GetWorkingBuilderFloor(builderIndex));
        }
        else if (!CanHireBuilder(builderIndex))
        {
            // Reached for slots beyond the next hireable one. They stay locked until
            // EnableHireBuilder is called.
            _hireLockedGroup.gameObject.SetActiveRecursively(true);
            _hireNewBuilderGroup.gameObject.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Turns a locked slot into a hire offer. The popup calls this on every slot after one that was
    /// just hired.
    /// </summary>
    public void EnableHireBuilder()
    {
        _hireNewBuilderGroup.gameObject.SetActiveRecursively(true);
        _hireLockedGroup.gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Called by the popup as soon as payment checks pass, before the server request finishes.
    /// </summary>
    public void SetBuilderHired()
    {
        _hireNewBuilderGroup.gameObject.SetActiveRecursively(false);
        PrefabBank.Instance.ShowPurchaseFeedback(_hireButton.transform.position);
        StartCoroutine(HireSequence());
    }

    private IEnumerator HireSequence()
    {
        // ClampForever holds the last frame instead of looping, so the loop below can see
        // normalizedTime reach 1.
        _builderInstance.animation[_builderHiredAnim.name].wrapMode = WrapMode.ClampForever;
        _builderInstance.animation.Play(_builderHiredAnim.name);

        while(_builderInstance.animation[_builderHiredAnim.name].normalizedTime < 1)
        {
            yield return null;
        }

        // After one full play of the hired clip, crossfades back to idle over 0.2 seconds.
        _builderInstance.animation.CrossFade(_builderIdleAnim.name, 0.2f);
    }

    /// <summary>
    /// True only when the slot index is at or below the available count. With 1 builder available,
    /// index 1 gives 0 and is hireable, while index 2 gives 1 and is locked. Init calls this only
    /// for indexes at or above the count, so here it means exactly the next slot.
    /// </summary>
    private bool CanHireBuilder(int builderIndex)
    {
        int unlocked = builderIndex - CacheBuilders.GetAvailableBuildersCount();

        return (unlocked < 1);
    }

    private void SetBuilderAnimation(BuilderSkin builderInstance, int builderIndex, string animationName)
    {
        // Staggers start phases by slot. Indexes 0, 1, 2 and 3 start at 0, 0.4, 0.8 and 0.2 of the
        // clip.
        float displacement = Mathf.Repeat(builderIndex * _animationOffSet, 1);
        AnimationUtil.PlayInNormalizedTime(builderInstance.animation, animationName, displacement);
        // The random speed between 0.75 and 1 is applied to the state of the component's default
        // clip, which may not be animationName.
        builderInstance.animation[builderInstance.animation.clip.name].speed = UnityEngine.Random.Range(0.75f, 1f);
        _builderName.Text = PrefabBankChar.Instance.BuilderData.GetBuilderName(builderIndex);
    }

    private FeedbackLabel ShowFeedback(string text, Vector3 position)
    {
        FeedbackLabel feedbackLabel = FeedbackLabelUtil.CreateNewLabel(1);
        // Red label that drifts up by 0.3 units. It is put on this card's layer.
        feedbackLabel.Setup(Color.red, text, null, position, Vector3.up * 0.3f);
        feedbackLabel.ShowAllText = true;
        feedbackLabel.gameObject.layer = gameObject.layer;
        return feedbackLabel;
    }

    #region Button
    private void OnHireButtonPressed()
    {
        if (EventButtonHirePressed != null)
            EventButtonHirePressed(_builderIndex);
    }

    private void OnDisabledHireButtonPressed()
    {
        // Allows at most one label per second, because each shown label pushes the next allowed
        // time one second ahead.
        if (Time.time > _lastFeedbackTime)
        {
            _lastFeedbackTime = Time.time + 1.0f;
            ShowFeedback("Hire the previous builder to unlock!", _disabledHireButton.transform.position + Vector3.back);
        }
    }
    #endregion

    #region Building Ongoing
    /// <summary>
    /// Keeps the progress bar in step with the tracked upgrade.
    /// </summary>
    public void Update()
    {
        UpdateWithBuildingUpgrading();
    }

    /// <summary>
    /// Chooses the upgrade by position in the filtered list of ongoing upgrades, treating
    /// builderIndex as that position.
    /// </summary>
    private void SetupBuildingOngoing(int builderIndex)
    {
        List<BuildingUpgradeOngoing> upgrades = GetBuildingsOngoing();

        // No buildings upgrading 
        if (upgrades == null || builderIndex >= upgrades.Count)
        {
            return;
        }

        _buildingType = upgrades[builderIndex].buildingType;
        _buildingFloor = upgrades[builderIndex].floor;

        if (_buildingType != BuildingType.Invalid)
        {
            GameObject icon = IconBankManager.Instance.GetBuildingIcon(_buildingType, 0);
            Hierarchy.ParentToAndResetLocals(icon.transform, _buildingOngoingAnchor);

            icon.layer = 14;
            icon.transform.localScale = Vector3.one * 3.5f;
            _buildingOngoingGroup.gameObject.SetActiveRecursively(true);

            SetBuilderAnimation(_builderInstance, builderIndex, _builderBuildingAnim.name);
        }
    }

    /// <summary>
    /// Tracks the given building and floor only if an ongoing upgrade matches both. Otherwise the
    /// state stays Invalid and the card keeps its idle pose.
    /// </summary>
    private void SetupBuildingOngoing(int builderIndex, BuildingType type, int floor)
    {
        List<BuildingUpgradeOngoing> upgrades = GetBuildingsOngoing();

        // No buildings upgrading 
        if (upgrades == null || upgrades.Count == 0)
        {
            return;
        }

        BuildingUpgradeOngoing upgrade = upgrades.Find(delegate(BuildingUpgradeOngoing obj) { return obj.buildingType == type && obj.floor == floor; });

        if (upgrade != null)
        {
            _buildingType = type;
            _buildingFloor = floor;

            if (_buildingType != BuildingType.Invalid)
            {
                // The icon goes under the anchor on the same layer 14 as the builder model, scaled
                // up 3.5 times.
                GameObject icon = IconBankManager.Instance.GetBuildingIcon(_buildingType, 0);
                Hierarchy.ParentToAndResetLocals(icon.transform, _buildingOngoingAnchor);

                icon.layer = 14;
                icon.transform.localScale = Vector3.one * 3.5f;
                _buildingOngoingGroup.gameObject.SetActiveRecursively(true);

                SetBuilderAnimation(_builderInstance, builderIndex, _builderBuildingAnim.name);
            }
        }
    }

    /// <summary>
    /// Skips entries with an Invalid type. Returns null rather than an empty list when none remain,
    /// and both callers check for null first.
    /// </summary>
    private List<BuildingUpgradeOngoing> GetBuildingsOngoing()
    {
        List<BuildingUpgradeOngoing> buildingsOngoing = null;
        List<BuildingUpgradeOngoing> ongoings = CacheHomeCastle.GetBuildingsUpgradeOngoing();

        if (ongoings != null && ongoings.Count > 0)
        {
            foreach (BuildingUpgradeOngoing ongoing in ongoings)
            {
                if (ongoing.buildingType == BuildingType.Invalid)
                {
                    continue;
                }
                else
                {
                    if (buildingsOngoing == null)
                    {
                        buildingsOngoing = new List<BuildingUpgradeOngoing>();
                    }
                    
                    buildingsOngoing.Add(ongoing);
                }
            }
        }

        return buildingsOngoing;
    }

    private void UpdateWithBuildingUpgrading()
    {
        if (_buildingType != BuildingType.Invalid)
        {
            // Re-reads the floor each frame so the bar follows the shrinking remaining time.
            BuildingFloorInfo floor = CacheHomeCastle.GetBuildingBasicInfo(_buildingType).GetFloorInfo(_buildingFloor);

            if (floor.IsUpgrading)
            {
                int secondsRemaining = floor.GetUpgradeTimeRemainingInSeconds();
                UpdateBarAndLabels(string.Empty, floor.GetUpgradePercentage(), secondsRemaining);
            }
            else
            {
                // Clearing the type first stops further polling, so hiding the group and restoring
                // idle happen once per finished upgrade.
                _buildingType = BuildingType.Invalid;
                Hierarchy.EnsureGameObjectActivity(_buildingOngoingGroup.gameObject, false);
                _builderInstance.animation.CrossFade(_builderIdleAnim.name);
            }
        }
    }

    protected void UpdateBarAndLabels(string textInBar, float upgradePercentage, int secondsRemaining)
    {
        // The bar text is the prefix followed by the formatted remaining seconds. Update passes an
        // empty prefix.
        _buildProgressBar.SetText(textInBar + TimeUtil.SecondsToString(secondsRemaining));
        _buildProgressBar.SetPercentage(upgradePercentage);
    }
    #endregion

    /// <summary>
    /// Instantiates this slot's model prefab, which must carry a BuilderSkin on its root, and
    /// applies the skin index from the builder config.
    /// </summary>
    private BuilderSkin CreateBuilderByIndex(int builderIndex)
    {
        BuilderController builderController = PrefabBankChar.Instance.GetBuilderPrefab(builderIndex);
        GameObject instance = GameObject.Instantiate(builderController.ModelPrefab) as GameObject;
        BuilderSkin builderSkin = instance.GetComponent<BuilderSkin>();

        int skinIndex = PrefabBankChar.Instance.BuilderData.GetBuilderCfg(builderIndex).SkinIndex;
        builderSkin.Setup(skinIndex);

        return builderSkin;
    }
}
