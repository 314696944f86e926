/// <summary>
/// What a focus mission points at: world map, building, research, player, or none.
/// </summary>
public enum FocusMissionCategory
{
	FocusOnWorldMap,
	FocusOnBuilding,
	FocusOnResearch,
	FocusOnPlayer,
	FocusNone
}
