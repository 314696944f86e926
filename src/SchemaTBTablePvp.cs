/*
 * Holds the PvP rules: which levels may attack which, raid results by heroes killed, the K factor
 * ranked by honor and a level-ratio multiplier. Lookups read arrays loaded with the table. The K
 * factor entries are sorted once by rank percentage, and the sorted copy is cached for later
 * calls.
 */
using System;
using UnityEngine;

public class SchemaTBTablePvp
{
    public SchemaBattleLevel[] BattleLevel;
    public SchemaAttacking Attacking;
    public SchemaKFactor KFactor;
    public SchemaMultiplier Multiplier;

    public class SchemaBattleLevel
    {
        public int lowestEnemyLevel;
    }

    public bool CanPlayerAttack(int attackerLevel, int defenderLevel)
    {
        // BattleLevel is indexed by attackerLevel - 1, so level 1 reads entry 0. If entry 4 holds
        // lowestEnemyLevel 3, a level 5 attacker may attack a level 3 defender but not a level 2
        // one.
        return defenderLevel >= BattleLevel[attackerLevel - 1].lowestEnemyLevel;
    }
    public class SchemaAttacking
    {
        public SchemaAttackingEntry[] DefendingHeroesKilledPercent;
        public class SchemaAttackingEntry
        {
            public float defendingHeroesKilledPercent;
            public float minimumCastleDestructionRatio;
            public float honorPointsFactor;
            public float raidedResources;
            public bool victory;
        }
    }

    public float GetMaxRaidedPercentage()
    {
        // Starts at 0, so an empty table, or one holding only negative values, gives 0.
        float percentage = 0;
        foreach (SchemaAttacking.SchemaAttackingEntry entry in this.Attacking.DefendingHeroesKilledPercent)
        {
            percentage = Mathf.Max(percentage, entry.raidedResources);
        }

        return percentage;
    }

    public class SchemaKFactor
    {
        public Entry[] factors;

        private Entry[] _factorsOrdered;

        public Entry[] GetFactorsOrdered()
        {
            if (_factorsOrdered == null)
            {
                // Sorts a copy so that factors keeps its loaded order; the sorted array is built
                // once and is not rebuilt if factors changes.
                _factorsOrdered = factors.Clone() as Entry[];
                Array.Sort(_factorsOrdered, (x, y) => x.rankPercentage.CompareTo(y.rankPercentage));
            }
            return _factorsOrdered;
        }

        public class Entry
        {
            public float kFactor;
            public float rankPercentage;
        }
    }

    public float GetKFactorForHonor(int honor)
    {
        // The index comes from CachePVP and is applied to the array sorted ascending by
        // rankPercentage, not to factors as loaded.
        int index = CachePVP.GetPercentageRangeIndexForHonor(honor);
        var factors = KFactor.GetFactorsOrdered();
        return factors[index].kFactor;
    }

    public class SchemaMultiplier
    {
        public RatioData[] Ratio;

        public class RatioData
        {
            public float ratioMin;
            public float multiplier;
        }

        public float GetMultiplier(int attackerLevel, int targetLevel)
        {
            // The float cast keeps the fraction: 12 / 10 would be 1 in integer math.
            float ratio = (float)targetLevel / attackerLevel;
            float multiplier = 0;
            // Takes the multiplier of the last entry whose ratioMin is at most the ratio and stops
            // at the first larger ratioMin, so Ratio must be sorted ascending. With ratioMin 0.5,
            // 1.0 and 1.5, attacker 10 and target 12 give ratio 1.2 and the 1.0 entry's
            // multiplier; a ratio below the first ratioMin gives 0.
            for (int i = 0; i < this.Ratio.Length; i++)
            {
                if (Ratio[i].ratioMin > ratio) break;
                multiplier = Ratio[i].multiplier;
            }
            return multiplier;
        }
    }



}
