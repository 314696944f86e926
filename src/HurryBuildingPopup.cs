/*
 * A modal popup offers to finish a building floor's running upgrade for gold. Init reads the
 * floor's remaining upgrade time and builds the prompt, the price and the button handlers, then
 * plays the in-animation. Update recomputes the price every frame while the central cache is
 * loaded, and closes the popup once the floor stops upgrading. A hurry click either queues a hurry
 * request or opens the not-enough-resources popup. The popup closes on every path.
 */
using UnityEngine;

public class HurryBuildingPopup : MonoBehaviour
{
    public SpriteText costLabel;
    public SpriteText textLabel;
    public UIButton hurryButton;
    public UIButton closeButton;
    public InOutAnimation inOutAnimation;

    /// <summary>
    /// The building and floor are kept from Init so that each later frame can look up the same
    /// floor again.
    /// </summary>
    private BuildingType buildingType;
    private int floor;
    /// <summary>
    /// This is the last computed price. OnHurryClick sends this exact value, so it matches the
    /// number last shown on the label.
    /// </summary>
    private Price price;

    private void Awake()
    {
        // The popup registers with PopupManager on creation and unregisters in OnDestroy, so
        // IsAnyPopupOpen reports it for as long as it exists.
        PopupManager.Instance.RegisterPopup(this, true, true);
    }

    private void OnDestroy()
    {
        PopupManager.UnregisterPopup(this);
    }

    public void Init(BuildingType buildingType, int floor)
    {
        this.buildingType = buildingType;
        this.floor = floor;

        BuildingFloorInfo floorInfo = CacheHomeCastle.GetBuildingBasicInfo(buildingType).GetFloorInfo(floor);
        Upgradeable currentLevel = floorInfo.schemaBuildingFloors.current;

        InitText(currentLevel);
        UpdateCost(currentLevel);

        InitButtons();

        inOutAnimation.PlayInAnimation();
    }

    private void InitText(Upgradeable schemaFloor)
    {
		string stringtable = "Our builders are currently busy upgrading the [building]. Would you like to create a task force to accelerate the upgrade?";
		// Only the "[building]" token is replaced, with the display name of the stored building
		// type.
		stringtable = stringtable.Replace("[building]", BuildingTypeUtil.GetName(buildingType));
		textLabel.Text = stringtable;
    }

    /// <summary>
    /// The price is the remaining seconds times the gold cost per second, rounded up. For example,
    /// 91 s at 0.5 gold/s gives 45.5, which becomes 46, and 0 s gives a price of 0.
    /// </summary>
    private void UpdateCost(Upgradeable schemaFloor)
    {
        BuildingFloorInfo floorInfo = CacheHomeCastle.GetBuildingBasicInfo(buildingType).GetFloorInfo(floor);
        int secondsRemaining = floorInfo.GetUpgradeTimeRemainingInSeconds();
        float hurryPrice = CacheHomeCastle.GetHurryGoldCostPerSecond();
        price = new Price(Currency.Gold, Mathf.CeilToInt(secondsRemaining * hurryPrice));
        costLabel.Text = price.amount.ToString();

        // The label turns red when the price is more than the current gold balance.
        if (price.amount > CacheTeamInfo.GetBankBalance(Currency.Gold))
        {
            costLabel.SetColor(Color.red);
        }
    }

    private void InitButtons()
    {
        // UIButton calls the handler by its method name, so renaming OnHurryClick or OnCloseClick
        // breaks the buttons without any compile error.
        hurryButton.scriptWithMethodToInvoke = this;
        hurryButton.methodToInvoke = "OnHurryClick";

        closeButton.scriptWithMethodToInvoke = this;
        closeButton.methodToInvoke = "OnCloseClick";
    }

    private void OnHurryClick()
    {
        // A null result means the team can pay. Otherwise the result holds the shortfall, which is
        // passed to the not-enough-resources popup.
        CurrencyAmount missingResource = CacheTeamInfo.AmountMissingToPay(price);

        if (missingResource == null)
        {
            HurryBuildingRequest request = new HurryBuildingRequest(buildingType, floor, price);
            RequestQueue.Instance.Add(request);
        }
        else
        {
            NotEnoughResourcesPopup notEnoughResourcesPopup =
                Instantiate(PrefabBankManagement.Instance.notEnoughResourcesPopup) as NotEnoughResourcesPopup;

            notEnoughResourcesPopup.Init(missingResource, null, AnalyticsLogger.GoldSpentEvents.BuildingHurry);
        }

        // The popup closes whether the request was queued or the shortfall popup was opened.
        Close();
    }

    private void OnCloseClick()
    {
        Close();
    }

    /// <summary>
    /// Closes this popup by destroying it.
    /// </summary>
    private void Close()
    {
        Destroy(this.gameObject);
    }

    private void Update()
    {
        // The guard skips the per-frame cost refresh until the central cache has loaded.
        if (!CentralCache.HasLoaded())
        {
            return;
        }

        BuildingFloorInfo floorInfo = CacheHomeCastle.GetBuildingBasicInfo(buildingType).GetFloorInfo(floor);
        Upgradeable currentLevel = floorInfo.schemaBuildingFloors.current;
        UpdateCost(currentLevel);

        // When the upgrade finishes, whether by itself or through a hurry, the popup closes by
        // itself.
        if (!floorInfo.IsUpgrading)
        {
            Close();
        }
    }

}
