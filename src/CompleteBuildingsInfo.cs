/*
 * Wraps a building schema and builds one basic-info entry for each base building type from that
 * type's schema floor. It then signals CacheHomeCastle that buildings are loaded.
 */
using System.Collections.Generic;

public class CompleteBuildingsInfo
{
	private SchemaBuildings schemaBuildings;
	private Dictionary<BuildingType, BuildingBasicInfo> basicInfos;

	public CompleteBuildingsInfo(SchemaBuildings schemaBuildings)
	{
		this.schemaBuildings = schemaBuildings;
		this.basicInfos = new Dictionary<BuildingType, BuildingBasicInfo>();

		foreach (BuildingType buildingType in BuildingTypeUtil.baseBuildings)
		{
			basicInfos[buildingType] = new BuildingBasicInfo(schemaBuildings.GetSchemaBuildingFloorForBuildingType(buildingType), buildingType);
		}

		// The notification comes after the dictionary is filled, so listeners can query basic
		// infos.
		CacheHomeCastle.NotifyBuildingsLoaded();
	}

	/// <summary>
	/// Returns null for any type outside BuildingTypeUtil.baseBuildings.
	/// </summary>
	public BuildingBasicInfo GetBasicInfoByType(BuildingType buildingType)
	{
		if (basicInfos.ContainsKey(buildingType))
		{
			return basicInfos[buildingType];
		}
		else
		{
			return null;
		}
	}

	public SchemaBuildings GetSpecificInfo()
	{
		return schemaBuildings;
	}
}
