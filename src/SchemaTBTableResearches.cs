/*
 * Holds the research tables, one array per research kind, each indexed by level so that level n is
 * entry n and the last level is Length - 1. Lookups come either by WarmasterResearch value or by
 * the runtime class of an Upgradeable, which GetResearchArray maps to its array. Each row derives
 * from SchemaTBTable.UpgradeableConsts and fills its own placeholders into a description text
 * through ProcessDescription. SchemaExchange converts amounts by per-currency rates.
 */
using System;
using UnityEngine;

public class SchemaTBTableResearches
{
    public SchemaResearches WarmasterResearches;
    public SchemaArcher[] Archer;
    public SchemaCatapult[] Catapult;
    public SchemaGate[] Gate;
    public SchemaSafeResources[] SafeResources;
    public SchemaWorldMapSpeed[] WorldMapSpeed;
    public SchemaTower[] Tower;
    public SchemaFastTravel[] FastTravel;


    /// <summary>
    /// No bounds check here: level must be a valid index of the chosen array. A type outside the
    /// seven cases returns null.
    /// </summary>
    public SchemaTBTable.UpgradeableConsts GetResearch(WarmasterResearch type, int level)
    {
        switch (type)
        {
            case WarmasterResearch.Archer: return Archer[level];
            case WarmasterResearch.Catapult: return Catapult[level];
            case WarmasterResearch.Gate: return Gate[level];
            case WarmasterResearch.SafeResources: return SafeResources[level];
            case WarmasterResearch.WorldMapSpeed: return WorldMapSpeed[level];
            case WarmasterResearch.Tower: return Tower[level];
            case WarmasterResearch.FastTravel: return FastTravel[level];
            default: return null;
        }
    }

    /// <summary>
    /// Returns null when level is past the end. A negative level is not checked, and an Upgradeable
    /// of a class GetResearchArray does not map leaves arr null, which the Length check then
    /// dereferences.
    /// </summary>
    public SchemaTBTable.UpgradeableConsts GetResearch(Upgradeable research, int level)
    {
        SchemaTBTable.UpgradeableConsts[] arr = GetResearchArray(research);
        if (arr.Length > level)
        {
            return arr[level];
        }
        return null;
    }

    public SchemaTBTable.UpgradeableConsts GetResearch(Upgradeable research)
    {
        SchemaTBTable.UpgradeableConsts[] arr = GetResearchArray(research);
        // Uses the research's own current level as the index.
        int level = research.level;
        if (arr.Length > level)
        {
            return arr[level];
        }
        return null;
    }

    public SchemaTBTable.UpgradeableConsts GetResearchNextLvl(Upgradeable research)
    {
        SchemaTBTable.UpgradeableConsts[] arr = GetResearchArray(research);
        // One past the current level, so at the last level (Length - 1) this returns null.
        int level = research.level +1;
        if (arr.Length > level)
        {
            return arr[level];
        }
        return null;
    }
    public SchemaTBTable.UpgradeableConsts GetResearchLastLvl(Upgradeable research)
    {
        SchemaTBTable.UpgradeableConsts[] arr = GetResearchArray(research);
        // Not guarded: an empty array gives index -1.
        int level = arr.Length - 1;
            return arr[level];
  }

    public Int32 GetLastLvl(Upgradeable research)
    {
        SchemaTBTable.UpgradeableConsts[] arr = GetResearchArray(research);
        // An empty array gives -1.
        int level = arr.Length -1;
        return level;
    }

    /// <summary>
    /// Classes are matched with is, in this order, so a subclass of one of these classes also maps
    /// to that array; any other class gives null.
    /// </summary>
    SchemaTBTable.UpgradeableConsts[] GetResearchArray(Upgradeable research)
    {
        if (research is SchemaResearchArcher) return Archer;
        if (research is SchemaResearchCatapult) return Catapult;
        if (research is SchemaResearchGate) return Gate;
        if (research is SchemaResearchSafeResources) return SafeResources;
        if (research is SchemaResearchWorldMapSpeed) return WorldMapSpeed;
        if (research is SchemaResearchTower) return Tower;
        if (research is SchemaResearchFastTravel) return FastTravel;
        return null;
    }

    /// <summary>
    /// Returns the table's own array through array covariance, so storing an element of another
    /// UpgradeableConsts subclass into it throws ArrayTypeMismatchException.
    /// </summary>
    public SchemaTBTable.UpgradeableConsts[] GetSchemaResearchForResearchType(WarmasterResearch research)
    {
        switch (research)
        {
            case WarmasterResearch.Archer: return Archer;
            case WarmasterResearch.Catapult: return Catapult;
            case WarmasterResearch.Gate: return Gate;
            case WarmasterResearch.SafeResources: return SafeResources;
            case WarmasterResearch.WorldMapSpeed: return WorldMapSpeed;
            case WarmasterResearch.Tower: return Tower;
            case WarmasterResearch.FastTravel: return FastTravel;
            default: return null;
        }
    }

    public class SchemaCatapult : SchemaTBTable.UpgradeableConsts
    {
        public float damage;
        public int loadingTimeInMinutes;
        public int reloadCostInSilver;

        public override string ProcessDescription(string s)
        {
            // Placeholders that are absent from the text are left as they are. damage is floored,
            // so 12.7 shows as 12.
            s = s.Replace("[damage]", ((int)Mathf.FloorToInt(damage)).ToString());
            s = s.Replace("[loadingTimeInMinutes]", loadingTimeInMinutes.ToString());
            s = s.Replace("[reloadCostInSilver]", reloadCostInSilver.ToString());
            return s;
        }
    }

    public class SchemaArcher : SchemaTBTable.UpgradeableConsts
    {
        public int damage;
        public int timeInSecondsPerArcher;
        public int archerCostInSilver;

        public override string ProcessDescription(string s)
        {
            // damage is already an int here, so flooring leaves it unchanged.
            s = s.Replace("[damage]", ((int)Mathf.FloorToInt(damage)).ToString());
            return s;
        }
    }

    public class SchemaGate : SchemaTBTable.UpgradeableConsts
    {
        public float hp;

        public override string ProcessDescription(string s)
        {
            s = s.Replace("[hp]", ((int)Mathf.FloorToInt(hp)).ToString());
            return s;
        }
    }

    public class SchemaWorldMapSpeed : SchemaTBTable.UpgradeableConsts
    {
        public float increasePercentage;

        public override string ProcessDescription(string s)
        {
            // increasePercentage is a fraction: 0.25 becomes 25, rounded to a whole number by the
            // format.
            s = s.Replace("[increasePercentage]", (100 * increasePercentage).ToString("0"));
            return s;
        }
    }

    public class SchemaTower : SchemaTBTable.UpgradeableConsts
    {
        public int towerQuantity;

        public override string ProcessDescription(string s)
        {
            s = s.Replace("[towerQuantity]", towerQuantity.ToString());
            // Only exactly 1 takes the singular; 0 and 2 both give towers.
            s = s.Replace("[towerSingularOrPlural]", towerQuantity == 1 ? "tower" : "towers");
            return s;
        }
    }

    public class SchemaFastTravel : SchemaTBTable.UpgradeableConsts
    {
        public override string ProcessDescription(string s)
        {
            // This row has no placeholders, so the text passes through unchanged.
            return s;
        }
    }

    public class SchemaSafeResources : SchemaTBTable.UpgradeableConsts
    {
        public float percentage;

        public override string ProcessDescription(string s)
        {
            // Same fraction-to-percent step as WorldMapSpeed: 0.4 shows as 40.
            s = s.Replace("[percentage]", (100 * percentage).ToString("0"));
            return s;
        }
    }

    public class SchemaExchange
    {
        public int stone;
        public int silver;

        /// <summary>
        /// Returns the stored rate for Silver or Stone, and 0 for any other currency, Gold
        /// included.
        /// </summary>
        public int GetRatioForCurrency(Currency currency) {
            switch (currency) {
                case Currency.Silver: return silver;
                case Currency.Stone: return stone;
                default: return 0;
            }
        }

        public int GetCurrencyForGold(Currency currency, int amount)
        {
			switch(currency)
			{
                case Currency.Silver:
                    // Divides by the rate and rounds up, so 250 with silver 100 gives ceil(2.5) =
                    // 3; the float cast keeps the fraction for CeilToInt.
                    return Mathf.CeilToInt((float)amount / silver);
                case Currency.Stone:
                    return Mathf.CeilToInt((float)amount / stone);
				case Currency.Gold:
                    // Gold is returned unchanged.
                    return amount;
				default:
					return 0;
			}
        }

    }

}
