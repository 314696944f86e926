/*
 * Shows the cost, duration and effect of building or upgrading one floor of a building, and sends
 * the matching request when the player confirms. Init is the single entry point: it fills the
 * title, then either a fixed build text (level 0) or per-building bars and icon rows, then the
 * time, both price buttons, the icon, the Keep lock and the close button, and finally plays the in
 * animation. Upgrade descriptions read the floor's current, next and sometimes last level schemas
 * and lay them out under descriptionAnchor through PositionBars or PositionIconsAndDescriptions.
 * Clicks are honored only while _active is set and this is the last UpgradeBuildingPopup in
 * PopupManager; they check builders, storage and currency, queue a request, raise EventBuild and
 * call Close. Close plays the out animation, and OnOutAnimationFinished unsubscribes and destroys
 * the object.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// One instance serves one showing; _active is true only between the end of Init and the first
/// Close or WaitToClose, and every click handler checks it.
/// </summary>
public class UpgradeBuildingPopup : MonoBehaviour
{
    /// <summary>
    /// Normal wires both buttons and the close button to handlers. Tutorial gives the default
    /// button no handlers, gives the hurry button no disabled-click handler, and wires the close
    /// button only when the hurry button ends up disabled.
    /// </summary>
    public enum Mode
    {
        Normal,
        Tutorial
    }

    /// <summary>
    /// Instantiated once per icon in PositionIconWithLabel, to hold the text shown below that icon.
    /// </summary>
    public SpriteText descriptionLabelPrefab;
    /// <summary>
    /// Instantiated once per bar in PositionBar and configured through Setup with a
    /// BarSpecification.
    /// </summary>
    public UpgradeBuildingPopupBar descriptionBarPrefab;

    public SpriteText _nameLabel;
    public UpgradeButton defaultUpgradeButton;
    public UpgradeButton hurryUpgradeButton;
    public SpriteText timeLabel;
    public SpriteText titleLabel;
    public UIButton closeButton;

    /// <summary>
    /// Parent of the building icon; InitBuildDescription moves it up 0.7 on first builds.
    /// </summary>
    public Transform buildingIconAnchor;
    /// <summary>
    /// Origin for all generated bars, icons and labels; the build text is placed relative to its
    /// local position.
    /// </summary>
    public Transform descriptionAnchor;

    public GameObject _requiredInfoContainer;
    public SpriteText _requiredDescription;
    /// <summary>
    /// Uniform local scale applied to the building icon after it is hung under buildingIconAnchor.
    /// </summary>
    public float buildingIconScale;
    /// <summary>
    /// Visible only on first builds; InitUpgradeDescription hides it.
    /// </summary>
    public SpriteText _buildDescriptionLabel;
    public InOutAnimation _inOutAnimation;
    public GameObject _blackFrame;

    // bar colors
    public Color _silverCurrentColor;
    /// <summary>
    /// Current/next color pairs for the bars: silver pairs for Silvermint and Warehouse silver
    /// bars, stone pairs for Stonecutter and Warehouse stone bars, the "other" pair for Armory and
    /// Blacksmith.
    /// </summary>
    public Color _silverNextColor;
    public Color _stoneCurrentColor;
    public Color _stoneNextColor;
    public Color _otherCurrentColor;
    public Color _otherNextColor;

    private BuildingType buildingType;
    private int floor;
    /// <summary>
    /// Next-level upgrade price, cached by InitDefaultUpgradeButton and read again by
    /// CloseAndTryToUpgrade.
    /// </summary>
    private Price price;
    /// <summary>
    /// Next-level hurry price, cached by InitHurryUpgradeButton and read again by
    /// CloseAndTryToHurryUpgrade.
    /// </summary>
    private Price hurryPrice;
    private Mode mode;
    private bool _active;
    /// <summary>
    /// Set by Init and used in Close, so Close must not run before Init.
    /// </summary>
    private Building _building;
    /// <summary>
    /// Raised with price.currency after a directly paid upgrade, with Gold after a directly paid
    /// hurry, and with Invalid from the close button; it is not raised when the storage tutorial or
    /// the not-enough-resources popup takes over.
    /// </summary>
    public Action<Currency> EventBuild;


    void Awake()
    {
        // Registering lets PopupManager.IsLastPopupOfType find this popup when the click handlers
        // ask whether it is on top.
        PopupManager.Instance.RegisterPopup(this);
    }

    void OnDestroy()
    {
        // Removes the registration made in Awake once the object is destroyed after the out
        // animation.
        PopupManager.UnregisterPopup(this);
    }


    /// <summary>
    /// Order matters: InitLockedInfo runs after both button inits so its disabling applies to
    /// buttons that are already set up, and InitCloseButton runs after that because it reads
    /// whether the hurry button is enabled. Setting _active last keeps clicks ignored until
    /// everything is built.
    /// </summary>
    public void Init(Building building, BuildingType buildingType, int floor, Mode mode = Mode.Normal)
    {
        _building = building;
        this.buildingType = buildingType;
        this.floor = floor;
        this.mode = mode;

        _nameLabel.Text = BuildingTypeUtil.GetName(buildingType);

        // Generic floor data shared by every building type; the type-specific schemas are fetched
        // separately inside each upgrade description method.
        BuildingFloorInfo buildingFloorInfo = CacheHomeCastle.GetBuildingBasicInfo(buildingType).GetFloorInfo(floor);
        UpgradeableWrapper<Upgradeable> schemaFloors = buildingFloorInfo.schemaBuildingFloors;

        InitTitle(schemaFloors, floor);
        // Level 0 means the floor is not built yet, so it gets the fixed build text instead of a
        // current-versus-next comparison.
        if (buildingFloorInfo.schemaBuildingFloors.current.level > 0)
        {
            InitUpgradeDescription();
        }
        else
        {
            InitBuildDescription();
        }

        // InitTime and both button inits read the next-level schema, so Init relies on a next
        // level existing for this floor.
        InitTime(schemaFloors);
        InitDefaultUpgradeButton(schemaFloors);
        InitHurryUpgradeButton(schemaFloors);
        InitBuildingIcon();
        InitLockedInfo(buildingFloorInfo.schemaBuildingFloors.current.level);
        InitCloseButton();

        // Paired with the removal in OnOutAnimationFinished; the handler destroys the popup once
        // Close has played the out animation.
        _inOutAnimation.EventOutAnimationFinished += OnOutAnimationFinished;
        // Samples the start of the in animation before playing it, so the popup begins at the
        // animation's starting pose.
        _inOutAnimation.SampleInAnimationStart();
        _inOutAnimation.PlayInAnimation();

        _active = true;
    }

    /// <summary>
    /// Example: level 0 on floor 0 gives "BUILD", level 0 on floor 2 gives "BUILD A NEW FLOOR", and
    /// a built floor gives "UPGRADE TO LEVEL " followed by the schema's NextLevel.
    /// </summary>
    private void InitTitle(UpgradeableWrapper<Upgradeable> schemaFloors, int floor)
    {
        if (schemaFloors.current.level == 0)
        {
            if(floor > 0)
            {
                titleLabel.Text = "BUILD A NEW FLOOR";
            }
            else
            {
                titleLabel.Text = "BUILD";
            }
        }
        else
        {
            titleLabel.Text = "UPGRADE TO LEVEL " + schemaFloors.current.NextLevel;
        }
    }

    // Sets the description for the building upgrade
    private void InitUpgradeDescription()
    {
        // Hides the build text, because upgrades show bars and icon rows under descriptionAnchor
        // instead.
        _buildDescriptionLabel.gameObject.SetActiveRecursively(false);

        switch (buildingType)
        {
            case BuildingType.Armory:
                InitArmoryUpgradeDescription();
                break;
            case BuildingType.Blacksmith:
                InitBlacksmithUpgradeDescription();
                break;
            case BuildingType.Keep:
                InitKeepUpgradeDescription();
                break;
            case BuildingType.Petshop:
                InitPetshopUpgradeDescription();
                break;
            case BuildingType.Silvermint:
                InitSilvermintUpgradeDescription();
                break;
            case BuildingType.Stonecutter:
                InitStonecutterUpgradeDescription();
                break;
            case BuildingType.Tavern:
                InitTavernUpgradeDescription();
                break;
            case BuildingType.Warehouse:
                InitWarehouseUpgradeDescription();
                break;
            case BuildingType.Warmaster:
                InitWarmasterUpgradeDescription();
                break;
            // An unlisted type only logs, so the description area stays empty while the rest of
            // the popup still works.
            default:
                Debug.LogError("Unknown building type: " + buildingType);
                break;
        }
    }

    // Sets the description for building first time
    private void InitBuildDescription()
    {
        // Move icon and title
        buildingIconAnchor.localPosition += new Vector3(0, 0.7f, 0);
        // Moved by the same 0.7 as the icon anchor so the name stays aligned with the icon,
        // freeing space below for the build text.
        _nameLabel.transform.localPosition += new Vector3(0, 0.7f, 0);

        _buildDescriptionLabel.gameObject.SetActiveRecursively(true);
        // Places the text 1.3 above the description anchor; maxWidth 6 limits the line width
        // before wrapping.
        _buildDescriptionLabel.transform.localPosition = descriptionAnchor.localPosition + new Vector3(0, 1.3f);
        _buildDescriptionLabel.maxWidth = 6;
        string description;

        switch (buildingType)
        {
            case BuildingType.Armory:
                description = "The Barracks is your champions' shelter. Inside you will recruit party members and heal heroes hurt in battle.";
                break;
            case BuildingType.Blacksmith:
                description = "The Blacksmith will craft the finest goods for your sworn swords. Heroes will need all gear they can get to bring you victory.";
                break;
            case BuildingType.Petshop:
                description = "The Petshop is the kingdom's pets' home. Here you can add a companion to boost your party.";
                break;
            case BuildingType.Silvermint:
                description = "The Silvermint produces all the Kingdom's silver coins used in trade. Build a new one to increase your income.";
                break;
            case BuildingType.Stonecutter:
                description = "The Stonecutter produces all the stone blocks used in the Kingdom's constructions. Build a new one to increase your income.";
                break;
            case BuildingType.Tavern:
                description = "The Tavern is an inviting stop for every traveller passing through our lands. Here you'll find sellswords to assist you in battle.";
                break;
            case BuildingType.Warehouse:
                description = "The Warehouse stores resources and items. Build a new warehouse to increase your storage capacity.";
                break;
            case BuildingType.Warmaster:
                description = "The Warmaster improves our castle's defenses, weapons and tactics.";
                break;
            // Keep has no entry in this switch, so a level-0 Keep logs here and returns without
            // changing the label text.
            default:
                Debug.LogError("No description: " + buildingType);
                return;
        }

        _buildDescriptionLabel.Text = description;
    }

    #region UpgradeDescriptions

    /// <summary>
    /// Shows one bar at y 0.5 and one framed icon row at y -1.0. When the next-level schema is null
    /// nothing is added, so the description area stays empty.
    /// </summary>
    private void InitArmoryUpgradeDescription()
    {
        UpgradeableWrapper<SchemaArmoryFloor> schemaFloors = CacheHomeCastle.GetBuildingSpecificInfos().Armory[floor];
        SchemaTBTableBuilding.SchemaArmory currentSchemaBuilding = TBTable.Info.Building.GetBuilding(schemaFloors.current) as SchemaTBTableBuilding.SchemaArmory;
        SchemaTBTableBuilding.SchemaArmory nextSchemaBuilding = TBTable.Info.Building.GetBuildingNextLvl(schemaFloors.current) as SchemaTBTableBuilding.SchemaArmory;
        SchemaTBTableBuilding.SchemaArmory lastSchemaBuilding = TBTable.Info.Building.GetBuildingLastLvl(schemaFloors.current) as SchemaTBTableBuilding.SchemaArmory;

        if (nextSchemaBuilding != null)
        {
            // The bar fills are current/last and next/last, so the last level's value acts as a
            // full bar.
            BarSpecification barSpecs = CreateBarSpecsFromPercentages(
                icon: UpgradeBuildingPopupBarIcon.ArmoryReduction,
                title: "Hero Recovery Time Reduction",
                current: currentSchemaBuilding.heroRestorationPercentReduction,
                next: nextSchemaBuilding.heroRestorationPercentReduction,
                last: lastSchemaBuilding.heroRestorationPercentReduction,
                currentColor: _otherCurrentColor,
                nextColor: _otherNextColor);
            PositionBar(barSpecs, 0.5f);

            List<IconDescriptionPair> iconsAndDescriptions = new List<IconDescriptionPair>();

            // Max training level
            GameObject upgradeIcon = (GameObject)Instantiate(PrefabBank.Instance.trainHeroUpgradeInfo);
            // Forces the instantiated sprite to a 1×1 size before it is framed and positioned.
            upgradeIcon.GetComponent<PackedSprite>().SetSize(1.0f, 1.0f);

            // Clones the shared frame object so the bank's original is left untouched.
            GameObject frame = (GameObject)Instantiate(IconBankManager.Instance.Frame.gameObject);

            // Frame around the icon
            Hierarchy.ParentToAndResetLocals(frame.transform, upgradeIcon.transform);
            // The frame becomes a child of the icon with reset locals, then is scaled to 1.3 so it
            // surrounds the 1×1 sprite, and is offset by -0.1 on z relative to it.
            frame.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
            Hierarchy.LocalPositionZ(frame.transform, -0.1f);
            
            // The label shows the next level's cap, not the current one.
            iconsAndDescriptions.Add(new IconDescriptionPair(upgradeIcon, string.Format("Max Training Level: {0}", nextSchemaBuilding.trainingLevelCap)));

            // Position icons
            PositionIconsAndDescriptionRow(iconsAndDescriptions, -1.0f);
        }
    }

    /// <summary>
    /// Turns fractions into a "current% + gain%" label with one decimal. Example: current 0.1, next
    /// 0.15, last 0.5 gives "10.0% + 5.0%", with fills of 0.2 and 0.3. A last of 0 makes the float
    /// divisions give non-finite fills instead of throwing.
    /// </summary>
    private BarSpecification CreateBarSpecsFromPercentages(UpgradeBuildingPopupBarIcon icon, string title, float current, float next, float last, Color currentColor, Color nextColor)
    {
        string text = (current * 100.0f).ToString("0.0") + "% + " + ((next - current) * 100.0f).ToString("0.0") + "%";
        return new BarSpecification(icon, title, text, current / last, next / last, currentColor, nextColor);
    }

    /// <summary>
    /// Same as the percentage variant but with "N0" whole-number formatting, which uses the current
    /// culture's group separator. Example: current 1200, next 1500, last 6000 gives "1,200 + 300"
    /// in an English culture, with fills of 0.2 and 0.25.
    /// </summary>
    private BarSpecification CreateBarSpecsFromValues(UpgradeBuildingPopupBarIcon icon, string title, float current, float next, float last, Color currentColor, Color nextColor)
    {
        string text = current.ToString("N0") + " + " + (next - current).ToString("N0");
        return new BarSpecification(icon, title, text, current / last, next / last, currentColor, nextColor);
    }

    /// <summary>
    /// All three bars read the same craftingBonusPercentage, so they show identical numbers and
    /// differ only in icon and title.
    /// </summary>
    private void InitBlacksmithUpgradeDescription()
    {
        UpgradeableWrapper<SchemaBlacksmithFloor> schemaFloors = CacheHomeCastle.GetBuildingSpecificInfos().Blacksmith[floor];
        SchemaTBTableBuilding.SchemaBlacksmith currentSchemaBuilding = TBTable.Info.Building.GetBuilding(schemaFloors.current) as SchemaTBTableBuilding.SchemaBlacksmith;
        SchemaTBTableBuilding.SchemaBlacksmith nextSchemaBuilding = TBTable.Info.Building.GetBuildingNextLvl(schemaFloors.current) as SchemaTBTableBuilding.SchemaBlacksmith;
        SchemaTBTableBuilding.SchemaBlacksmith lastSchemaBuilding = TBTable.Info.Building.GetBuildingLastLvl(schemaFloors.current) as SchemaTBTableBuilding.SchemaBlacksmith;

        if (nextSchemaBuilding != null)
        {
            List<BarSpecification> barSpecsList = new List<BarSpecification>();

            barSpecsList.Add(CreateBarSpecsFromPercentages(
                icon: UpgradeBuildingPopupBarIcon.BlacksmithAttack,
                title: "Crafted Item Damage",
                current: currentSchemaBuilding.craftingBonusPercentage,
                next: nextSchemaBuilding.craftingBonusPercentage,
                last: lastSchemaBuilding.craftingBonusPercentage,
                currentColor: _otherCurrentColor,
                nextColor: _otherNextColor));
            barSpecsList.Add(CreateBarSpecsFromPercentages(
                icon: UpgradeBuildingPopupBarIcon.BlacksmithHp,
                title: "Crafted Item Health Points",
                current: currentSchemaBuilding.craftingBonusPercentage,
                next: nextSchemaBuilding.craftingBonusPercentage,
                last: lastSchemaBuilding.craftingBonusPercentage,
                currentColor: _otherCurrentColor,
                nextColor: _otherNextColor));
            barSpecsList.Add(CreateBarSpecsFromPercentages(
                icon: UpgradeBuildingPopupBarIcon.BlacksmithArmor,
                title: "Crafted Item Armor",
                current: currentSchemaBuilding.craftingBonusPercentage,
                next: nextSchemaBuilding.craftingBonusPercentage,
                last: lastSchemaBuilding.craftingBonusPercentage,
                currentColor: _otherCurrentColor,
                nextColor: _otherNextColor));

            // Three bars are centered on the anchor at y 1.2, 0 and -1.2.
            PositionBars(barSpecsList);
        }
    }

    /// <summary>
    /// No last-level schema is read here, because only icons are shown: each stat that rises at the
    /// next level adds one icon, so zero to six entries reach the row layout.
    /// </summary>
    private void InitKeepUpgradeDescription()
    {
        UpgradeableWrapper<SchemaKeepFloor> schemaFloors = CacheHomeCastle.GetBuildingSpecificInfos().Keep[floor];
        SchemaTBTableBuilding.SchemaKeep schemaBuilding = TBTable.Info.Building.GetBuilding(schemaFloors.current) as SchemaTBTableBuilding.SchemaKeep;
        SchemaTBTableBuilding.SchemaKeep nextSchemaBuilding = TBTable.Info.Building.GetBuildingNextLvl(schemaFloors.current) as SchemaTBTableBuilding.SchemaKeep;

        List<IconDescriptionPair> iconsAndDescriptions = new List<IconDescriptionPair>();

        if (nextSchemaBuilding != null)
        {
            // Base HP
            if (schemaBuilding.baseHp < nextSchemaBuilding.baseHp)
            {
                GameObject icon = IconBankManager.Instance.GetKeepUpgradeIcon(KeepUpgradeIcon.BaseHP, true);
                // The "0" format rounds baseHp to a whole number.
                iconsAndDescriptions.Add(new IconDescriptionPair(icon, "Base HP " + nextSchemaBuilding.baseHp.ToString("0")));
            }

            // Max building level
            if (schemaBuilding.buildingsLevelCap < nextSchemaBuilding.buildingsLevelCap)
            {
                GameObject icon = IconBankManager.Instance.GetKeepUpgradeIcon(KeepUpgradeIcon.BuildingsLevelCap, true);
                iconsAndDescriptions.Add(new IconDescriptionPair(icon, "Max Lv" + nextSchemaBuilding.buildingsLevelCap));
            }

            // Number of Silvermints available
            if (schemaBuilding.silvermintQuantity < nextSchemaBuilding.silvermintQuantity)
            {
                GameObject icon = IconBankManager.Instance.GetKeepUpgradeIcon(KeepUpgradeIcon.SilverMintFloor, true);
                iconsAndDescriptions.Add(new IconDescriptionPair(icon, nextSchemaBuilding.silvermintQuantity.ToString() + " Floors"));
            }

            // Number of Stonecutters available
            if (schemaBuilding.stonecutterQuantity < nextSchemaBuilding.stonecutterQuantity)
            {
                GameObject icon = IconBankManager.Instance.GetKeepUpgradeIcon(KeepUpgradeIcon.StoneCutterFloor, true);
                iconsAndDescriptions.Add(new IconDescriptionPair(icon, nextSchemaBuilding.stonecutterQuantity.ToString() + " Floors"));
            }

            // Silver storage limit
            if (schemaBuilding.storageLimitSilver < nextSchemaBuilding.storageLimitSilver)
            {
                GameObject icon = IconBankManager.Instance.GetKeepUpgradeIcon(KeepUpgradeIcon.StorageSilver, true);
                iconsAndDescriptions.Add(new IconDescriptionPair(icon, "Storage " + nextSchemaBuilding.storageLimitSilver));
            }

            // Stone storage limit
            if (schemaBuilding.storageLimitStone < nextSchemaBuilding.storageLimitStone)
            {
                GameObject icon = IconBankManager.Instance.GetKeepUpgradeIcon(KeepUpgradeIcon.StorageStone, true);
                iconsAndDescriptions.Add(new IconDescriptionPair(icon, "Storage " + nextSchemaBuilding.storageLimitStone));
            }

            // Number of Warehouses available
            if (schemaBuilding.warehouseQuantity < nextSchemaBuilding.warehouseQuantity)
            {
                GameObject icon = IconBankManager.Instance.GetKeepUpgradeIcon(KeepUpgradeIcon.WarehouseFloor, true);
                iconsAndDescriptions.Add(new IconDescriptionPair(icon, nextSchemaBuilding.warehouseQuantity.ToString() + " Floors"));
            }

            // Position icons
            PositionIconsAndDescriptions(iconsAndDescriptions);
        }
    }

    /// <summary>
    /// Shows a single icon and name for the pet that the next level's schema names.
    /// </summary>
    private void InitPetshopUpgradeDescription()
    {
        UpgradeableWrapper<SchemaPetshopFloor> schemaFloors = CacheHomeCastle.GetBuildingSpecificInfos().Petshop[floor];
        SchemaTBTableBuilding.SchemaPetshop nextSchemaBuilding = TBTable.Info.Building.GetBuildingNextLvl(schemaFloors.current) as SchemaTBTableBuilding.SchemaPetshop;
        List<IconDescriptionPair> iconsAndDescriptions = new List<IconDescriptionPair>();

        if(nextSchemaBuilding != null)
        {
            GameObject icon = IconBankManager.Instance.GetPetIcon(nextSchemaBuilding.petType, true);
            // Looks up the pet's display name by type, so the pet must exist in CacheTeamInfo.
            iconsAndDescriptions.Add(new IconDescriptionPair(icon, CacheTeamInfo.GetPet(nextSchemaBuilding.petType).petName));

            PositionIconsAndDescriptions(iconsAndDescriptions);
        }
    }

    /// <summary>
    /// Two bars in silver colors, production above storage, each scaled against the last level's
    /// value.
    /// </summary>
    private void InitSilvermintUpgradeDescription()
    {
        UpgradeableWrapper<SchemaSilvermintFloor> schemaFloors = CacheHomeCastle.GetBuildingSpecificInfos().Silvermint[floor];
        SchemaTBTableBuilding.SchemaSilvermint currentSchemaBuilding = TBTable.Info.Building.GetBuilding(schemaFloors.current) as SchemaTBTableBuilding.SchemaSilvermint;
        SchemaTBTableBuilding.SchemaSilvermint nextSchemaBuilding = TBTable.Info.Building.GetBuildingNextLvl(schemaFloors.current) as SchemaTBTableBuilding.SchemaSilvermint;
        SchemaTBTableBuilding.SchemaSilvermint lastSchemaBuilding = TBTable.Info.Building.GetBuildingLastLvl(schemaFloors.current) as SchemaTBTableBuilding.SchemaSilvermint;

        if (nextSchemaBuilding != null)
        {
            List<BarSpecification> barSpecsList = new List<BarSpecification>();

           barSpecsList.Add(CreateBarSpecsFromValues(
                icon: UpgradeBuildingPopupBarIcon.SilverProduction,
                title: "Silver Production per Hour",
                current: currentSchemaBuilding.productionSilverPerHour,
                next: nextSchemaBuilding.productionSilverPerHour,
                last: lastSchemaBuilding.productionSilverPerHour,
                currentColor: _silverCurrentColor,
                nextColor: _silverNextColor));
           barSpecsList.Add(CreateBarSpecsFromValues(
                icon: UpgradeBuildingPopupBarIcon.SilverCapacity,
                title: "Silvermint Storage Capacity",
                current: currentSchemaBuilding.storageLimitSilver,
                next: nextSchemaBuilding.storageLimitSilver,
                last: lastSchemaBuilding.storageLimitSilver,
                currentColor: _silverCurrentColor,
                nextColor: _silverNextColor));

            PositionBars(barSpecsList);
        }
    }

    /// <summary>
    /// Mirrors the Silvermint layout with the stone fields and stone colors.
    /// </summary>
    private void InitStonecutterUpgradeDescription()
    {
        UpgradeableWrapper<SchemaStonecutterFloor> schemaFloors = CacheHomeCastle.GetBuildingSpecificInfos().Stonecutter[floor];
        SchemaTBTableBuilding.SchemaStonecutter currentSchemaBuilding = TBTable.Info.Building.GetBuilding(schemaFloors.current) as SchemaTBTableBuilding.SchemaStonecutter;
        SchemaTBTableBuilding.SchemaStonecutter nextSchemaBuilding = TBTable.Info.Building.GetBuildingNextLvl(schemaFloors.current) as SchemaTBTableBuilding.SchemaStonecutter;
        SchemaTBTableBuilding.SchemaStonecutter lastSchemaBuilding = TBTable.Info.Building.GetBuildingLastLvl(schemaFloors.current) as SchemaTBTableBuilding.SchemaStonecutter;

        if (nextSchemaBuilding != null)
        {
            List<BarSpecification> barSpecsList = new List<BarSpecification>();

            barSpecsList.Add(CreateBarSpecsFromValues(
                icon: UpgradeBuildingPopupBarIcon.StoneProduction,
                title: "Stone Production per Hour",
                current: currentSchemaBuilding.productionStonePerHour,
                next: nextSchemaBuilding.productionStonePerHour,
                last: lastSchemaBuilding.productionStonePerHour,
                currentColor: _stoneCurrentColor,
                nextColor: _stoneNextColor));
            barSpecsList.Add(CreateBarSpecsFromValues(
                icon: UpgradeBuildingPopupBarIcon.StoneCapacity,
                title: "Stonecutter Storage Capacity",
                current: currentSchemaBuilding.storageLimitStone,
                next: nextSchemaBuilding.storageLimitStone,
                last: lastSchemaBuilding.storageLimitStone,
                currentColor: _stoneCurrentColor,
                nextColor: _stoneNextColor));

            PositionBars(barSpecsList);
        }
    }

    /// <summary>
    /// The icon is picked from the floor's NextLevel, while the label uses the next schema's
    /// maxMercLevel.
    /// </summary>
    private void InitTavernUpgradeDescription()
    {
        UpgradeableWrapper<SchemaTavernFloor> schemaFloors = CacheHomeCastle.GetBuildingSpecificInfos().Tavern[floor];
        SchemaTBTableBuilding.SchemaTavern nextSchemaBuilding = TBTable.Info.Building.GetBuildingNextLvl(schemaFloors.current) as SchemaTBTableBuilding.SchemaTavern;
        List<IconDescriptionPair> iconsAndDescriptions = new List<IconDescriptionPair>();

        if (nextSchemaBuilding != null)
        {
            // Mercenary level
            GameObject mercenaryIcon = IconBankManager.Instance.GetMercenaryIcon(schemaFloors.current.NextLevel, true);
            iconsAndDescriptions.Add(new IconDescriptionPair(mercenaryIcon, "Lv" + nextSchemaBuilding.maxMercLevel + " Mercenaries"));

            // Position icons
            PositionIconsAndDescriptions(iconsAndDescriptions);
        }
    }

    /// <summary>
    /// The bars compare both storage limits, silver then stone, and reuse the Silvermint and
    /// Stonecutter capacity icons.
    /// </summary>
    private void InitWarehouseUpgradeDescription()
    {
        UpgradeableWrapper<SchemaWarehouseFloor> schemaFloors = CacheHomeCastle.GetBuildingSpecificInfos().Warehouse[floor];
        SchemaTBTableBuilding.SchemaWarehouse currentSchemaBuilding = TBTable.Info.Building.GetBuilding(schemaFloors.current) as SchemaTBTableBuilding.SchemaWarehouse;
        SchemaTBTableBuilding.SchemaWarehouse nextSchemaBuilding = TBTable.Info.Building.GetBuildingNextLvl(schemaFloors.current) as SchemaTBTableBuilding.SchemaWarehouse;
        SchemaTBTableBuilding.SchemaWarehouse lastSchemaBuilding = TBTable.Info.Building.GetBuildingLastLvl(schemaFloors.current) as SchemaTBTableBuilding.SchemaWarehouse;

        if (nextSchemaBuilding != null)
        {
            List<BarSpecification> barSpecsList = new List<BarSpecification>();

            barSpecsList.Add(CreateBarSpecsFromValues(
                icon: UpgradeBuildingPopupBarIcon.SilverCapacity,
                title: "Silver Storage Capacity",
                current: currentSchemaBuilding.storageLimitSilver,
                next: nextSchemaBuilding.storageLimitSilver,
                last: lastSchemaBuilding.storageLimitSilver,
                currentColor: _silverCurrentColor,
                nextColor: _silverNextColor));
            barSpecsList.Add(CreateBarSpecsFromValues(
                icon: UpgradeBuildingPopupBarIcon.StoneCapacity,
                title: "Stone Storage Capacity",
                current: currentSchemaBuilding.storageLimitStone,
                next: nextSchemaBuilding.storageLimitStone,
                last: lastSchemaBuilding.storageLimitStone,
                currentColor: _stoneCurrentColor,
                nextColor: _stoneNextColor));

            PositionBars(barSpecsList);
        }
    }

    /// <summary>
    /// Up to seven research entries can appear; seven are laid out as rows of 3, 2 and 2.
    /// </summary>
    private void InitWarmasterUpgradeDescription()
    {
        UpgradeableWrapper<SchemaWarmasterFloor> schemaFloors = CacheHomeCastle.GetBuildingSpecificInfos().Warmaster[floor];
        SchemaTBTableBuilding.SchemaWarmaster currentSchemaBuilding = TBTable.Info.Building.GetBuilding(schemaFloors.current) as SchemaTBTableBuilding.SchemaWarmaster;
        SchemaTBTableBuilding.SchemaWarmaster nextSchemaBuilding = TBTable.Info.Building.GetBuildingNextLvl(schemaFloors.current) as SchemaTBTableBuilding.SchemaWarmaster;
        List<IconDescriptionPair> iconsAndDescriptions = new List<IconDescriptionPair>();

        if (nextSchemaBuilding != null)
        {
            // Archer level
            if (currentSchemaBuilding.archerResearchLevel < nextSchemaBuilding.archerResearchLevel)
            {
                GameObject icon = IconBankManager.Instance.GetWarmasterResearchesIcon(WarmasterResearch.Archer, nextSchemaBuilding.archerResearchLevel, true);
                iconsAndDescriptions.Add(new IconDescriptionPair(icon, "Archers Lv" + nextSchemaBuilding.archerResearchLevel));
            }

            // Catapult level
            if (currentSchemaBuilding.catapultResearchLevel < nextSchemaBuilding.catapultResearchLevel)
            {
                GameObject icon = IconBankManager.Instance.GetWarmasterResearchesIcon(WarmasterResearch.Catapult, nextSchemaBuilding.catapultResearchLevel, true);
                iconsAndDescriptions.Add(new IconDescriptionPair(icon, "Catapult Lv" + nextSchemaBuilding.catapultResearchLevel));
            }


            // Gate level
            if (currentSchemaBuilding.gateResearchLevel < nextSchemaBuilding.gateResearchLevel)
            {
                GameObject icon = IconBankManager.Instance.GetWarmasterResearchesIcon(WarmasterResearch.Gate, nextSchemaBuilding.gateResearchLevel, true);
                iconsAndDescriptions.Add(new IconDescriptionPair(icon, "Gate Lv" + nextSchemaBuilding.gateResearchLevel));
            }

            // Safe level
            if(currentSchemaBuilding.safeResourcesLevel < nextSchemaBuilding.safeResourcesLevel)
            {
                GameObject icon = IconBankManager.Instance.GetWarmasterResearchesIcon(WarmasterResearch.SafeResources, nextSchemaBuilding.safeResourcesLevel, true);
                iconsAndDescriptions.Add(new IconDescriptionPair(icon, "Safe Lv" + nextSchemaBuilding.safeResourcesLevel));
            }

            // World map speed level
            if (currentSchemaBuilding.worldMapSpeedResearchLevel < nextSchemaBuilding.worldMapSpeedResearchLevel)
            {
                GameObject icon = IconBankManager.Instance.GetWarmasterResearchesIcon(WarmasterResearch.WorldMapSpeed, nextSchemaBuilding.worldMapSpeedResearchLevel, true);
                iconsAndDescriptions.Add(new IconDescriptionPair(icon, "Map Speed Lv" + nextSchemaBuilding.worldMapSpeedResearchLevel));
            }

            // Tower level
            if (currentSchemaBuilding.towerResearchLevel < nextSchemaBuilding.towerResearchLevel)
            {
                GameObject icon = IconBankManager.Instance.GetWarmasterResearchesIcon(WarmasterResearch.Tower, nextSchemaBuilding.towerResearchLevel, true);
                iconsAndDescriptions.Add(new IconDescriptionPair(icon, "Tower Lv" + nextSchemaBuilding.towerResearchLevel));
            }

            // Fast travel level
            if (currentSchemaBuilding.fastTravelResearchLevel < nextSchemaBuilding.fastTravelResearchLevel)
            {
                GameObject icon = IconBankManager.Instance.GetWarmasterResearchesIcon(WarmasterResearch.FastTravel, nextSchemaBuilding.fastTravelResearchLevel, true);
                iconsAndDescriptions.Add(new IconDescriptionPair(icon, "Fast Travel Lv" + nextSchemaBuilding.fastTravelResearchLevel));
            }

            // Shrinks each sprite's size before layout. PositionIconWithLabel later sets a
            // transform scale of 1.3, so a 1.0-wide sprite ends up about 1.17 wide.
            float scale = 0.9f;

            foreach (IconDescriptionPair icdPair in iconsAndDescriptions)
            {
                // Collects every SpriteRoot in the icon's hierarchy, so multi-part icons shrink
                // together.
                SpriteRoot[] spriteComponents = icdPair.icon.GetComponentsInChildren<SpriteRoot>();
                foreach(SpriteRoot spriteComponent in spriteComponents)
                {
                    spriteComponent.SetSize(spriteComponent.width * scale, spriteComponent.height * scale);
                }
            }


            // Position icons
            PositionIconsAndDescriptions(iconsAndDescriptions);
        }
    }
    
    #endregion

    #region Icons & Descriptions
    /// <summary>
    /// Splits the list into consecutive slices by GetIconNumberPerRow and centers the rows
    /// vertically, 1.95 apart. Example: three rows sit at y 1.95, 0 and -1.95, and two rows at
    /// 0.975 and -0.975. An empty list gives zero rows and places nothing.
    /// </summary>
    private void PositionIconsAndDescriptions(List<IconDescriptionPair> iconsAndDescriptions)
    {
        int[] numbers = GetIconNumberPerRow(iconsAndDescriptions.Count);

        int index = 0;
        List<IconDescriptionPair>[] iconsAndDescriptionsPerRow = new List<IconDescriptionPair>[numbers.Length];
        for (int i = 0; i < numbers.Length; i++)
        {
            // GetRange takes consecutive items, so the input order decides which icons share a
            // row; the row counts sum to Count, so the ranges stay in bounds.
            iconsAndDescriptionsPerRow[i] = iconsAndDescriptions.GetRange(index, numbers[i]);
            index += numbers[i];
        }

        // Position each icon preserving the distance of the center of the row
        for (int i = 0; i < numbers.Length; i++)
        {
            PositionIconsAndDescriptionRow(iconsAndDescriptionsPerRow[i], ((numbers.Length - 1) / 2.0f) * 1.95f - 1.95f * i);
        }
    }

    //Get how many icons to display per row, so all of them fit without making any item go out the border of the popup
    private int[] GetIconNumberPerRow(int iconNumber)
    {
        // Returns row lengths that sum to iconNumber, with at most three per row and longer rows
        // first; up to seven icons use fixed tables.
        switch (iconNumber)
        {
            case 0:
                return new int[] { };
            case 1:
                return new int[] { 1 };
            case 2:
                return new int[] { 2 };
            case 3:
                return new int[] { 2, 1 };
            case 4:
                return new int[] { 2, 2 };
            case 5:
                return new int[] { 3, 2 };
            case 6:
                return new int[] { 3, 3 };
            case 7:
                return new int[] { 3, 2, 2 };
            default:
                // Beyond seven icons it uses ceil(n/3) rows and spreads the icons evenly, giving
                // the earlier rows the extra ones. Example: 8 gives rows = 3 and lengths (10/3,
                // 9/3, 8/3) = 3, 3, 2; 10 gives 4 rows of 3, 3, 2, 2.
                int rows = Mathf.CeilToInt(iconNumber / 3f);
                int[] numbers = new int[rows];
                for (int i = 0; i < rows; i++)
                {
                    numbers[i] = (iconNumber + rows - 1 - i) / rows;
                }
                return numbers;
        }
    }

    /// <summary>
    /// Centers the row horizontally with 2.2 between icon centers. Example: three icons sit at x
    /// -2.2, 0 and 2.2, and a single icon at 0.
    /// </summary>
    private void PositionIconsAndDescriptionRow(List<IconDescriptionPair> iconsAndDescriptions, float y)
    {
        int count = iconsAndDescriptions.Count;
        float x = -(count - 1) * 2.2f / 2;

        for (int i = 0; i < count; i++)
        {
            IconDescriptionPair icdPair = iconsAndDescriptions[i];
            PositionIconWithLabel(icdPair.icon, new Vector2(x + i * 2.2f, y), icdPair.description);
        }
    }

    private void PositionIconWithLabel(GameObject icon, Vector2 position, string text)
    {
        // Reparenting resets the locals, so the position and scale set next are relative to
        // descriptionAnchor.
        Hierarchy.ParentToAndResetLocals(icon.transform, descriptionAnchor);
        // The same layer number that InitBuildingIcon gives the building icon.
        icon.layer = 14;
        icon.transform.localPosition = position;
        icon.transform.localScale = Vector3.one * 1.3f;

        // A new label is created per icon and parented beside it, not under it, so the icon's 1.3
        // scale does not apply to the text.
        SpriteText description = Instantiate(descriptionLabelPrefab) as SpriteText;
        Hierarchy.ParentToAndResetLocals(description.transform, descriptionAnchor);
        // The text sits 0.9 below the icon center.
        description.transform.localPosition = position - Vector2.up * 0.9f;
        description.Text = text;
    }

    /// <summary>
    /// Stacks the bars 1.2 apart, centered on the anchor. Example: two bars sit at y 0.6 and -0.6.
    /// </summary>
    private void PositionBars(List<BarSpecification> barSpecsList)
    {
        int index = 0;
        foreach (BarSpecification barSpecs in barSpecsList)
        {
            float y = (barSpecsList.Count - 1) / 2.0f * 1.2f - 1.2f * index;
            PositionBar(barSpecs, y);
            index++;
        }
    }

    /// <summary>
    /// The x offset is -bar.Width/2, and Width is read before Setup runs, from the freshly
    /// instantiated bar.
    /// </summary>
    private void PositionBar(BarSpecification barSpecs, float y)
    {
        UpgradeBuildingPopupBar bar = Instantiate(descriptionBarPrefab) as UpgradeBuildingPopupBar;
        Hierarchy.ParentToAndResetLocals(bar.transform, descriptionAnchor);
        bar.transform.localPosition = new Vector3(-bar.Width / 2.0f, y, 0.0f);
        bar.Setup(barSpecs);
    }
    #endregion

    private void InitTime(UpgradeableWrapper<Upgradeable> schemaBuildingFloors)
    {
        // Uses the next level's time; TimeUtil formats the seconds for the label.
        int upgradetime = TBTable.Info.Building.GetBuildingNextLvl(schemaBuildingFloors.current).UpgradeTimeInSeconds;
        timeLabel.Text = TimeUtil.SecondsToString(upgradetime);
    }

    private void InitCloseButton()
    {
        // In Tutorial mode the close button stays unwired unless the hurry button was disabled,
        // for example by InitLockedInfo. The handler is bound by name, so renaming OnCloseClick
        // would unbind it.
        if (mode == Mode.Normal || !hurryUpgradeButton.IsButtonControlEnabled())
        {
            closeButton.scriptWithMethodToInvoke = this;
            closeButton.methodToInvoke = "OnCloseClick";
        }
    }

    private void InitDefaultUpgradeButton(UpgradeableWrapper<Upgradeable> schemaFloors)
    {
        int level = schemaFloors.current.level;
        Price price = TBTable.Info.Building.GetBuildingNextLvl(schemaFloors.current).GetUpgradePrice();
        // Kept in a field because CloseAndTryToUpgrade checks affordability against it later.
        this.price = price;
        string text = level == 0 ? "BUILD" : "UPGRADE";

        if (mode == Mode.Normal)
        {
            // Handlers are passed as method-name strings, so they must match the private methods
            // below exactly.
            defaultUpgradeButton.Init(price, text, "OnUpgradeClick", "OnUpgradeDisabledClick", this);
        }
        else
        {
            // Null handlers leave the default button without any click action in Tutorial mode.
            defaultUpgradeButton.Init(price, text, null, null, null);
        }
    }

    private void InitHurryUpgradeButton(UpgradeableWrapper<Upgradeable> schemaFloors)
    {
        int level = schemaFloors.current.level;
        hurryPrice = TBTable.Info.Building.GetBuildingNextLvl(schemaFloors.current).GetHurryUpgradePrice();
        string text = level == 0 ? "BUILD" : "UPGRADE";

        if (mode == Mode.Normal)
        {
            hurryUpgradeButton.Init(hurryPrice, text, "OnHurryUpgradeClick", "OnUpgradeDisabledClick", this);
        }
        else
        {
            // In Tutorial mode the hurry button can still be bought, but its disabled state has no
            // click action.
            hurryUpgradeButton.Init(hurryPrice, text, "OnHurryUpgradeClick", null, this);
        }
    }

    /// <summary>
    /// For a locked build, the required Keep level comes from the table; for a locked upgrade, it
    /// is the current Keep level plus one. Example: Keep at level 4 with a locked upgrade shows
    /// "Keep Lv 5\nRequired". Both buttons are disabled in either case.
    /// </summary>
    private void InitLockedInfo(int buildingLevel)
    {
        if (IsLocked(buildingLevel))
        {
            // Reads floor 0 of the Keep as the castle's Keep level.
            int currentKeepLevel = CacheHomeCastle.GetBuildingBasicInfo(BuildingType.Keep).GetFloorInfo(0).schemaBuildingFloors.current.level;

            int requiredLevel = buildingLevel == 0
                ? TBTable.Info.Building.GetKeepMinLevel(buildingType, floor)
                : currentKeepLevel + 1;

            _requiredInfoContainer.SetActiveRecursively(true);
            _requiredDescription.Text = "Keep Lv " + requiredLevel + "\nRequired";

            defaultUpgradeButton.SetButtonControlEnabled(false);
            hurryUpgradeButton.SetButtonControlEnabled(false);
        }
        else
        {
            _requiredInfoContainer.SetActiveRecursively(false);
        }
    }

    private void InitBuildingIcon()
    {
        // Hung under the anchor and then reset to the anchor's origin, with the inspector-set
        // scale.
        GameObject icon = IconBankManager.Instance.GetBuildingIcon(buildingType, 0);
        icon.layer = 14;
        Hierarchy.Hang(buildingIconAnchor, icon);
        icon.transform.localPosition = Vector3.zero;
        icon.transform.localScale = Vector3.one * buildingIconScale;
    }

    /// <summary>
    /// The Keep is never locked. Other types check CanBuild for unbuilt floors and CanUpgrade for
    /// built ones.
    /// </summary>
    private bool IsLocked(int buildingLevel)
    {
        if (buildingType == BuildingType.Keep)
        {
            return false;
        }

        return buildingLevel == 0
            ? !CacheHomeCastle.CanBuild(buildingType, floor)
            : !CacheHomeCastle.CanUpgrade(buildingType, floor);
    }

    /// <summary>
    /// When ongoing upgrades reach the available builder count, it takes the first entry with a
    /// valid type: fewer than three ongoing opens the builder mini tutorial, otherwise the building
    /// (hurry) one. Example: two builders with two ongoing goes to the builder tutorial. If every
    /// entry is Invalid, nothing happens and the popup stays open.
    /// </summary>
    private void OnUpgradeClick()
    {
        if (!_active || !PopupManager.Instance.IsLastPopupOfType<UpgradeBuildingPopup>())
        {
            return;
        }

        List<BuildingUpgradeOngoing> buildingsUpgradeOngoing = CacheHomeCastle.GetBuildingsUpgradeOngoing();

        if (buildingsUpgradeOngoing != null && buildingsUpgradeOngoing.Count >= CacheBuilders.GetAvailableBuildersCount())
        {
            foreach (BuildingUpgradeOngoing building in buildingsUpgradeOngoing)
            {
                if (building.buildingType != BuildingType.Invalid)
                {
                    if (buildingsUpgradeOngoing.Count < 3)
                    {
                        CloseAndOpenNewBuilderPopup(building);
                    }
                    else
                    {
                        CloseAndOpenHurryPopup(building);
                    }
                    break;
                }
            }
        }
        else
        {
            CloseAndTryToUpgrade();
        }
    }

    /// <summary>
    /// Wired as the disabled-click handler in Normal mode, so a locked button leads to the Keep
    /// tutorial.
    /// </summary>
    private void OnUpgradeDisabledClick()
    {
        CloseAndStartKeepMiniTutorial();
    }

    /// <summary>
    /// The direct cast requires the current mode controller to be IngameModeHomeCastle.
    /// </summary>
    private void CloseAndOpenNewBuilderPopup(BuildingUpgradeOngoing buildingUpgradeOngoing)
    {
        IngameModeHomeCastle modeController = (IngameModeHomeCastle)LevelManager.GetInstance().modeController;
        modeController.EnableBuilderMiniTutorial(buildingUpgradeOngoing.buildingType);

        Close();
    }

    /// <summary>
    /// Points the building mini tutorial at the busy building, then closes.
    /// </summary>
    private void CloseAndOpenHurryPopup(BuildingUpgradeOngoing buildingUpgradeOngoing)
    {
        IngameModeHomeCastle modeController = (IngameModeHomeCastle)LevelManager.GetInstance().modeController;
        modeController.EnableBuildingMiniTutorial(buildingUpgradeOngoing.buildingType);

        Close();
    }

    /// <summary>
    /// The bank-limit check comes first, so even an affordable upgrade is stopped when it would
    /// exceed storage. Otherwise it pays directly, or opens the not-enough-resources popup with
    /// SendUpgradeRequest as its callback. The popup closes in every branch.
    /// </summary>
    private void CloseAndTryToUpgrade()
    {
        CurrencyAmount missingCurrency = CacheTeamInfo.AmountMissingToPay(price);

        if (CacheTeamInfo.CanPassBankLimit(price))
        {
            IngameModeHomeCastle modeController = LevelManager.GetInstance().modeController as IngameModeHomeCastle;

            if (modeController != null)
            {
                modeController.EnableStorageCapacityMiniTutorial();
            }
        }
        else if (missingCurrency == null)
        {
            SendUpgradeRequest();

            if (EventBuild != null)
            {
                // Only the direct-pay branch raises the event here.
                EventBuild(price.currency);
            }
        }
        else
        {
            NotEnoughResourcesPopup notEnoughResourcesPopup = Instantiate(PrefabBankManagement.Instance.notEnoughResourcesPopup) as NotEnoughResourcesPopup;
            notEnoughResourcesPopup.Init(missingCurrency, SendUpgradeRequest, AnalyticsLogger.SilverSpentEvents.Building);
        }

        Close();
    }

    /// <summary>
    /// Same guard as OnUpgradeClick, so stale or covered popups ignore the click.
    /// </summary>
    private void OnHurryUpgradeClick()
    {
        if (!_active || !PopupManager.Instance.IsLastPopupOfType<UpgradeBuildingPopup>())
        {
            return;
        }

        CloseAndTryToHurryUpgrade();
    }

    /// <summary>
    /// The affordable branch does not call Close itself; SendHurryUpgradeRequest closes later
    /// through WaitToClose. The other branch hands SendHurryUpgradeRequest to the
    /// not-enough-resources popup and closes at once.
    /// </summary>
    private void CloseAndTryToHurryUpgrade()
    {
        CurrencyAmount missingCurrency = CacheTeamInfo.AmountMissingToPay(hurryPrice);

        if (missingCurrency == null)
        {
            SendHurryUpgradeRequest();

            if (EventBuild != null)
            {
                EventBuild(Currency.Gold);
            }
        }
        else
        {
            NotEnoughResourcesPopup notEnoughResourcesPopup = Instantiate(PrefabBankManagement.Instance.notEnoughResourcesPopup) as NotEnoughResourcesPopup;
            notEnoughResourcesPopup.Init(missingCurrency, SendHurryUpgradeRequest, AnalyticsLogger.GoldSpentEvents.BuildingPremium);

            Close();
        }
    }

    /// <summary>
    /// If the mode controller is not IngameModeHomeCastle, neither the tutorial nor Close runs, and
    /// the popup stays open.
    /// </summary>
    private void CloseAndStartKeepMiniTutorial()
    {
        IngameModeHomeCastle modeController = LevelManager.GetInstance().modeController as IngameModeHomeCastle;

        if (modeController != null)
        {
            modeController.EnableKeepMiniTutorial();
            Close();
        }
    }

    /// <summary>
    /// Can also run as the not-enough-resources callback after this popup has started closing. The
    /// request is recorded in CacheHomeCastle and queued, and both buttons are disabled so a second
    /// click cannot queue another.
    /// </summary>
    private void SendUpgradeRequest()
    {
        if (MiniTutorialBuilding.IsFirstBuild())
        {
            IngameModeHomeCastle modeController = (IngameModeHomeCastle)LevelManager.GetInstance().modeController;
            // On the first build, the building mini tutorial starts with Invalid as its target.
            modeController.EnableBuildingMiniTutorial(BuildingType.Invalid);
        }

        UpgradeBuildingRequest request = new UpgradeBuildingRequest(buildingType, floor);

        CacheHomeCastle.AddRequest(request);
        RequestQueue.Instance.Add(request);

        defaultUpgradeButton.SetButtonControlEnabled(false);
        hurryUpgradeButton.SetButtonControlEnabled(false);
    }

    private void SendHurryUpgradeRequest()
    {
        // The purchase effect is shown at the hurry button's world position.
        PrefabBank.Instance.ShowPurchaseFeedback(hurryUpgradeButton._button.transform.position);
        UpgradeBuildingPremiumRequest request = new UpgradeBuildingPremiumRequest(buildingType, floor);

        CacheHomeCastle.AddRequest(request);
        RequestQueue.Instance.Add(request);

        defaultUpgradeButton.SetButtonControlEnabled(false);
        hurryUpgradeButton.SetButtonControlEnabled(false);

        // Closing is deferred to the coroutine, which shuts off input first.
        StartCoroutine(WaitToClose(request));
    }

    /// <summary>
    /// Clears _active and disables all three buttons at once, then waits 1.5 seconds of Time.time
    /// before Close. Time.time is scaled time, so a time scale of 0 would hold the popup open.
    /// </summary>
    IEnumerator WaitToClose(UpgradeBuildingPremiumRequest request)
    {
        closeButton.controlIsEnabled = false;
        defaultUpgradeButton._button.controlIsEnabled = false;
        hurryUpgradeButton._button.controlIsEnabled = false;

        _active = false;
        
        float currentTime = Time.time;
        while (Time.time < (currentTime + 1.5f))
        {
            yield return null;
        }

        Close();
    }

    /// <summary>
    /// Closes first, then reports Invalid so listeners know nothing was bought.
    /// </summary>
    private void OnCloseClick()
    {
        Close();

        if (EventBuild != null)
        {
            EventBuild(Currency.Invalid);
        }
    }

    /// <summary>
    /// Does not destroy the popup; destruction waits for the out animation's finished event. It
    /// also starts the building's temporary cooldown through _building.
    /// </summary>
    void Close()
    {
        defaultUpgradeButton._button.controlIsEnabled = false;
        hurryUpgradeButton._button.controlIsEnabled = false;

        _inOutAnimation.PlayOutAnimation();
        _active = false;

        _building.SetTemporaryCooldown();
    }

    private void OnOutAnimationFinished()
    {
        // Unsubscribes before Destroy so the animation component keeps no reference to the
        // destroyed popup.
        _inOutAnimation.EventOutAnimationFinished -= OnOutAnimationFinished;
        Destroy(gameObject);
    }

    /// <summary>
    /// Reports the same flag the click handlers check: true from the end of Init until Close or
    /// WaitToClose.
    /// </summary>
    public bool IsActive()
    {
        return _active;
    }
}
