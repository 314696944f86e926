/*
 * Tracks one research's upgrade progress against real time and decides whether it may be raised
 * further. The constructor stamps the current UTC ticks when the stored upgrade ratio is positive,
 * or -1 otherwise, and that stamp also drives IsUpgrading. Progress is worked out on demand from
 * the stamp. A read that reaches completion raises the level, clears the ratio and reloads the
 * cached researches, so reading the percentage or the remaining time can change state. Level caps
 * come from the home castle's first Warmaster building.
 */
using UnityEngine;

public class ResearchBasicInfo
{
	public UpgradeableWrapper<Upgradeable> schemaResearch;
	public long lastUpdateTime;

	public ResearchBasicInfo(UpgradeableWrapper<Upgradeable> schemaResearch, WarmasterResearch researchType)
	{
		this.schemaResearch = schemaResearch;
		// A positive ratio means an upgrade is under way; the stamp becomes the point
		// GetRatioRegenerated measures elapsed time from.
		if (schemaResearch.current.upgradeRatio > 0)
		{
			lastUpdateTime = System.DateTime.UtcNow.Ticks;
		}
		else
		{
			lastUpdateTime = -1;
		}
	}

	public bool IsUpgrading
	{
		get
		{
			// -1 is the idle marker, while any stamped tick count is positive.
			return lastUpdateTime > 0;
		}
	}

	public float GetUpgradePercentage()
	{
		SchemaTBTable.UpgradeableConsts schemaUpgradeable = TBTable.Info.WarmasterResearches.GetResearchNextLvl(schemaResearch.current);
		// With no next-level data the progress is reported as 0.
		if (schemaUpgradeable != null)
		{
			int fullUpgradeTimeInSec = schemaUpgradeable.UpgradeTimeInSeconds;
			// based on the stored research upgrade ratio and the time since the last update, return 0.5 if halfway already
			float newRatio = CentralCache.GetRatioRegenerated(schemaResearch.current.upgradeRatio, fullUpgradeTimeInSec, lastUpdateTime);
			// Completion is applied only when the ratio comes back as exactly 1. The stamp and
			// ratio are cleared and the level raised, so the next lookup targets the following
			// level.
			if (newRatio == 1)
			{
				lastUpdateTime = -1;
				schemaResearch.current.upgradeRatio = 0;
				schemaResearch.current.level++;
				newRatio = 0;
				CacheHomeCastle.ReloadResearches();
			}
			return newRatio;
		}
		return 0;
	}

	public int GetUpgradeTimeRemainingInSeconds()
	{
		SchemaTBTable.UpgradeableConsts schemaUpgradeable = TBTable.Info.WarmasterResearches.GetResearchNextLvl(schemaResearch.current);
		if (schemaUpgradeable != null)
		{
			int fullUpgradeTimeInSec = schemaUpgradeable.UpgradeTimeInSeconds;
			// Example: a 600 s upgrade at 0.25 progress gives ceil(600 × 0.75) = 450. The full
			// time is read before GetUpgradePercentage, which may complete the upgrade.
			return Mathf.CeilToInt(fullUpgradeTimeInSec * (1 - GetUpgradePercentage()));
		}
		return 0;
	}

	public bool CanResearch(WarmasterResearch research)
	{
		UpgradeableWrapper<SchemaWarmasterFloor> schemaWarmaster = CacheHomeCastle.GetBuildingSpecificInfos().Warmaster[0];
		SchemaTBTableBuilding.SchemaWarmaster schemaBuilding = TBTable.Info.Building.GetBuilding(schemaWarmaster.current) as SchemaTBTableBuilding.SchemaWarmaster;
		// The research argument only picks which cap applies; the level compared is always this
		// instance's own. Research types without a case return false.
		switch (research)
		{
			case WarmasterResearch.Archer:
				return schemaResearch.current.level < schemaBuilding.archerResearchLevel;
			case WarmasterResearch.Catapult:
				return schemaResearch.current.level < schemaBuilding.catapultResearchLevel;
			case WarmasterResearch.Gate:
				return schemaResearch.current.level < schemaBuilding.gateResearchLevel;
			case WarmasterResearch.SafeResources:
				return schemaResearch.current.level < schemaBuilding.safeResourcesLevel;
			case WarmasterResearch.WorldMapSpeed:
				return schemaResearch.current.level < schemaBuilding.worldMapSpeedResearchLevel;
			case WarmasterResearch.Fortress:
				return schemaResearch.current.level < schemaBuilding.fortressResearchLevel;
			case WarmasterResearch.Trap:
				return schemaResearch.current.level < schemaBuilding.trapResearchLevel;
			case WarmasterResearch.Spell:
				return schemaResearch.current.level < schemaBuilding.heroSpellTierResearchLevel;
			case WarmasterResearch.Tower:
				return schemaResearch.current.level < schemaBuilding.towerResearchLevel;
			case WarmasterResearch.FastTravel:
				return schemaResearch.current.level < schemaBuilding.fastTravelResearchLevel;
			default:
				return false;
		}
	}
}
