/*
 * Looks up quest resource rewards by player level, where Rewards entry 0 is level 1.
 */
using System;

public class SchemaTBTableQuest
{
    public SchemaTBTableQuest.RewardInfo[] Rewards;

    public int GetTotalResourcesFromLevel(int level)
    {
        // Clamps level to 1..Rewards.Length: level 0 reads Rewards[0], and level 30 with 20
        // entries reads Rewards[19].
        int curLevel = Math.Max(1, level);
        curLevel = Math.Min(curLevel, Rewards.Length);

        return Rewards[curLevel - 1].resources;
    }

    public class RewardInfo
    {
        public float amountVariation;
        public int chestResources;
        public float chestResourcesVariation;
        public int resources;
        public float splitMax;
        public float splitMin;
    }
}
