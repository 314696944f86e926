/*
 * Per-level fast-travel prices, 1-based: level 1 reads PricePerLevel[0].
 */
using System;

[Serializable]
public class SchemaTBTableFastTravel
{
    public int[] PricePerLevel;
    public float MinTravelTimeInSeconds;

    public int GetPricePerLevel(int level)
    {
        return this.PricePerLevel[level-1];
    }
};
