/// <summary>
/// Upgrade icon kinds, implicitly numbered from StorageSilver (0) to BuildingsLevelCap (7).
/// </summary>
public enum KeepUpgradeIcon
{
    StorageSilver,
    StorageStone,
    TowerSlot,
    BaseHP,
    SilverMintFloor,
    StoneCutterFloor,
    WarehouseFloor,
    BuildingsLevelCap,
}
