/// <summary>
/// Popup bar icon kinds, implicitly numbered from ArmoryReduction (0) to StoneCapacity (7).
/// </summary>
public enum UpgradeBuildingPopupBarIcon
{
    ArmoryReduction,
    BlacksmithAttack,
    BlacksmithHp,
    BlacksmithArmor,
    SilverProduction,
    SilverCapacity,
    StoneProduction,
    StoneCapacity
}
