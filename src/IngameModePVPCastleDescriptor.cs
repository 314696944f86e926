/*
 * Adds castle-defence stats to the PvP descriptor. It takes its weather from the current themed
 * season, and its stage prefab is the PvP castle root prefab.
 */
using UnityEngine;

public class IngameModePVPCastleDescriptor : IngameModePVPDescriptor
{
	public string revengeId;
	public float gateHp;
	public float totalHp;
	public int towerCount;
	public int archerCount;
	public float archerDamage;
	
	public int keepLevel;
	public int gateLevel;
	public int archerLevel;

	public override Weather GetWeather()
	{
		return CacheThemedSeason.GetCurrentWeather();
	}

	public override GameObject GetStagePrefab()
	{
		return PrefabBank.Instance.prefabBankModePVPCastle.pvpCastleRootPrefab.gameObject;
	}
}
