/*
 * Lists the map regions, with and without Grass, and maps a Stage to its region. Castle becomes
 * Grass, each themed stage shares one region with its Sub variant, and any other stage logs an
 * error and returns MapRegion.Invalid.
 */
using UnityEngine;

public static class MapRegionUtil
{
	public static readonly MapRegion[] regions = new MapRegion[] { MapRegion.Grass, MapRegion.Forest, MapRegion.Mountain, MapRegion.Ice, MapRegion.Darkness };
	public static readonly MapRegion[] nonGrassRegions = new MapRegion[] { MapRegion.Forest, MapRegion.Mountain, MapRegion.Ice, MapRegion.Darkness };

	public static MapRegion ConvertStageToMapRegion(Stage stage)
	{
		switch (stage)
		{
			case Stage.Castle:
				return MapRegion.Grass;

			case Stage.Darkness:
			case Stage.DarknessSub:
				return MapRegion.Darkness;

			case Stage.Forest:
			case Stage.ForestSub:
				return MapRegion.Forest;

			case Stage.IceLand:
			case Stage.IceLandSub:
				return MapRegion.Ice;

			case Stage.Mountain:
			case Stage.MountainSub:
				return MapRegion.Mountain;

			default:
				Debug.LogError("Unknown stage " + stage);
				return MapRegion.Invalid;
		}
	}
}
