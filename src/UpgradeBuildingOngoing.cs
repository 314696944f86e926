/// <summary>
/// A HUD entry shows a running upgrade of one building floor. Init records the building and floor,
/// sets a level-0 building icon, and shows the entry. Each frame after the base update, while the
/// building type is valid and the cache is loaded, it feeds the floor's upgrade percentage and
/// remaining seconds to the progress bar. When the upgrade ends, the type resets to Invalid and the
/// entry hides. Hurry queues a paid hurry request for that floor.
/// </summary>
public class UpgradeBuildingOngoing : UpgradeOngoingHUD
{
    private int _floor;
    /// <summary>
    /// Invalid marks the entry as idle. Update skips all work and UpgradingBuilding reports
    /// Invalid.
    /// </summary>
    private BuildingType _buildingType = BuildingType.Invalid;

	public BuildingType UpgradingBuilding
	{
		get
		{
			return _buildingType;
		}
	}
	
	public void Init(BuildingType buildingType, int floor, int level, System.Action<UpgradeOngoingHUD> OnFinished)
	{
		Type = UpgradeOngoingHUD.UpgradeOngoingType.Building;
		_buildingType = buildingType;
		_floor = floor;
		EventOnFinished = OnFinished;
		
		InitIcon(IconBankManager.Instance.GetBuildingIcon(buildingType, 0));
		Show();
	}

	public bool IsEquivalent(BuildingUpgradeOngoing building)
	{
		// An ongoing upgrade matches this entry only when both the building type and the floor are
		// the same.
		return building.buildingType == _buildingType && building.floor == _floor;
	}
	
	protected override void Hurry()
	{
		HurryBuildingRequest request = new HurryBuildingRequest( _buildingType, _floor, _hurryPrice);
		RequestQueue.Instance.Add(request);
	}
	
	protected override BuildingType BuildingTypeToReturnToAfterNotEnoughResourcesPopup
	{
		get
		{
			return _buildingType;
		}
	}

    protected override void Update()
    {
		base.Update();
		
        if (CentralCache.HasLoaded() && _buildingType != BuildingType.Invalid)
        {
			UpdateWithBuildingUpgrading();
        }
    }

    private void UpdateWithBuildingUpgrading()
    {
        BuildingFloorInfo floorInfo = CacheHomeCastle.GetBuildingBasicInfo(_buildingType).GetFloorInfo(_floor);
        if (floorInfo.IsUpgrading)
        {
            int secondsRemaining = floorInfo.GetUpgradeTimeRemainingInSeconds();
            UpdateBarAndLabels(string.Empty, floorInfo.GetUpgradePercentage(), secondsRemaining);
        }
        else
        {
            // The type is reset before hiding, so the per-frame work stops right away.
            _buildingType = BuildingType.Invalid;
            Hide();
        }
    }
}
