/*
 * Tracks how many builders are busy by counting ongoing building upgrades with a valid type, and
 * reads owned builder counts and prices from central and table data. RefreshBuildersCount
 * recomputes the busy count and pushes it, with the owned count, to the builders HUD when one
 * exists.
 */
using System.Collections.Generic;
using UnityEngine;

public static class CacheBuilders 
{
	public const int MAX_BUILDERS = 3;

	private static int _activeBuildersCount = 0;

	public static void RefreshBuildersCount()
	{
		_activeBuildersCount = 0;
		List<BuildingUpgradeOngoing> buildingsOngoing = CacheHomeCastle.GetBuildingsUpgradeOngoing();
		
		if (buildingsOngoing != null)
		{
			foreach (BuildingUpgradeOngoing building in buildingsOngoing)
			{
				if (building.buildingType != BuildingType.Invalid)
				{
					_activeBuildersCount++;
				}
			}
		}
		
		if (BuildersHUD.Instance != null)
		{
			BuildersHUD.Instance.SetBuildersCount(GetActiveBuildersCount(), GetAvailableBuildersCount());
		}
	}

	public static int GetBuilderPrice(int builderIndex)
	{
		SchemaTBTableBuilder builder = TBTable.Info.Builder.GetBuilder(builderIndex);
		return builder.price;
	}
	
	public static int GetNextBuilderPrice()
	{
		int numBuilders = CentralCache.info.numOfBuilders;
		// The current builder count is used as the table index: with 2 builders owned, the price
		// of builder 2 is returned.
		return GetBuilderPrice(numBuilders);
	}
	
	public static int GetAvailableBuildersCount()
	{
		int availableBuildersCount = CentralCache.info.numOfBuilders;
		return availableBuildersCount;
	}

	public static int GetActiveBuildersCount()
	{
		int activeBuilders = _activeBuildersCount;
		return activeBuilders;
	}
}
