/*
 * Serializable record of table-driven limits and tunables; its one method answers whether a
 * building type is listed among those allowed extra floors.
 */
using System;

[Serializable]
public class SchemaTBTableConstant
{
	public string spreadsheetVersion;
	public string spreadsheetSufix;
	// Store constants
	public int usernameMaxCharsAllowed;
	public int costForRename;
	public int expirationStarterChestInHours;
	public float defeatChestOffer;
	public int bookmarksLimit;
	// Floor maximum
	public BuildingType[] buildingsFloors;
	public int buildingsMaxFloors;
    // Chat constants
    public int chatInitialMessagesQuantity;
    public int chatMessagesLimit;
    public float chatMinTimeBetweenMessages;
    public float chatTryJoinAgainTime;
    public float chatPingTime;
    // Various
    public int heroLevelCap;
	public float powDivisorForElo;
	public int expirationMissionInHours;
	public int seasonDurationInDays;
	public int healerAllyArmorLevel;

	public bool CanBuildFloors(BuildingType building)
	{
		// True when any entry of buildingsFloors equals the given type; order and duplicates in
		// the array do not matter.
		return Array.Exists(buildingsFloors, (obj) => obj == building);
	}

}
