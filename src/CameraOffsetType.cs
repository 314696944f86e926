/// <summary>
/// Two camera offset kinds, one for the inventory and one for the team display.
/// </summary>
public enum CameraOffsetType {
    Inventory,
    TeamDisplay,
}
