/*
 * Describes a 28-day cycle of daily prizes and converts a reward picked elsewhere into the same
 * prize record. The day fields are filled from table data and reached by a 1-based index.
 * GetCurrentPrize derives that index from the cached last rewarded day, so the cycle wraps back to
 * Day1 after Day28. A prize can also be built from a LootBag, which fills the type and description
 * strings from the loot kind and, for scrolls and equipment, from their rarity.
 */
using System;

[Serializable]
public class SchemaTBTableDailyPrizesSet
{
    /// <summary>
    /// Wrapper holding the day set under a single Prizes member.
    /// </summary>
    public SchemaTBTableDailyPrizes Prizes;    
}

[Serializable]
public class SchemaTBTableDailyPrizes
{
    /// <summary>
    /// Cycle length; it must match the number of Day fields for GetCurrentPrize to reach each of
    /// them.
    /// </summary>
    private const int NUMBER_OF_DAYS = 28;

    public SchemaTBTableDailyPrize Day1;
    public SchemaTBTableDailyPrize Day2;
    public SchemaTBTableDailyPrize Day3;
    public SchemaTBTableDailyPrize Day4;
    public SchemaTBTableDailyPrize Day5;
    public SchemaTBTableDailyPrize Day6;
    public SchemaTBTableDailyPrize Day7;
    public SchemaTBTableDailyPrize Day8;
    public SchemaTBTableDailyPrize Day9;
    public SchemaTBTableDailyPrize Day10;
    public SchemaTBTableDailyPrize Day11;
    public SchemaTBTableDailyPrize Day12;
    public SchemaTBTableDailyPrize Day13;
    public SchemaTBTableDailyPrize Day14;
    public SchemaTBTableDailyPrize Day15;
    public SchemaTBTableDailyPrize Day16;
    public SchemaTBTableDailyPrize Day17;
    public SchemaTBTableDailyPrize Day18;
    public SchemaTBTableDailyPrize Day19;
    public SchemaTBTableDailyPrize Day20;
    public SchemaTBTableDailyPrize Day21;
    public SchemaTBTableDailyPrize Day22;
    public SchemaTBTableDailyPrize Day23;
    public SchemaTBTableDailyPrize Day24;
    public SchemaTBTableDailyPrize Day25;
    public SchemaTBTableDailyPrize Day26;
    public SchemaTBTableDailyPrize Day27;
    public SchemaTBTableDailyPrize Day28;

    /// <summary>
    /// Indices 1 to 28 map to Day1 through Day28; 0, negatives and anything above 28 return null.
    /// </summary>
    public SchemaTBTableDailyPrize GetPrize(int index)
    {
        SchemaTBTableDailyPrize prize = null;
        switch (index)
        {
            case 1:
                prize = this.Day1;
                break;
            case 2:
                prize = this.Day2;
                break;
            case 3:
                prize = this.Day3;
                break;
            case 4:
                prize = this.Day4;
                break;
            case 5:
                prize = this.Day5;
                break;
            case 6:
                prize = this.Day6;
                break;
            case 7:
                prize = this.Day7;
                break;
            case 8:
                prize = this.Day8;
                break;
            case 9:
                prize = this.Day9;
                break;
            case 10:
                prize = this.Day10;
                break;
            case 11:
                prize = this.Day11;
                break;
            case 12:
                prize = this.Day12;
                break;
            case 13:
                prize = this.Day13;
                break;
            case 14:
                prize = this.Day14;
                break;
            case 15:
                prize = this.Day15;
                break;
            case 16:
                prize = this.Day16;
                break;
            case 17:
                prize = this.Day17;
                break;
            case 18:
                prize = this.Day18;
                break;
            case 19:
                prize = this.Day19;
                break;
            case 20:
                prize = this.Day20;
                break;
            case 21:
                prize = this.Day21;
                break;
            case 22:
                prize = this.Day22;
                break;
            case 23:
                prize = this.Day23;
                break;
            case 24:
                prize = this.Day24;
                break;
            case 25:
                prize = this.Day25;
                break;
            case 26:
                prize = this.Day26;
                break;
            case 27:
                prize = this.Day27;
                break;
            case 28:
                prize = this.Day28;
                break;
            default:
                break;
        }

        return prize;
    }

    public SchemaTBTableDailyPrize GetCurrentPrize()
    {
        // The modulo wraps the counter into 0..27 and the +1 shifts it to a 1-based day: 0 gives
        // Day1, 27 gives Day28, 28 wraps to Day1 and 30 gives Day3.
        int index = (CentralCache.info.lastDailyRewardDay % NUMBER_OF_DAYS) + 1;
        return this.GetPrize(index);
    }
};

[Serializable]
public class SchemaTBTableDailyPrize
{
    /// <summary>
    /// When built from loot, prizeType1 is the category (Resource, Mercenary, Scroll or Craft) and
    /// prizeType2 the subtype or rarity within it.
    /// </summary>
    public string prizeType1;
    public string prizeType2;
    public string prizeDescription;
    /// <summary>
    /// The LootBag constructor never sets this, so it stays 0 on prizes built from loot.
    /// </summary>
    public int amount;

    /// <summary>
    /// Leaves every field at its default; the public fields can be set afterwards.
    /// </summary>
    public SchemaTBTableDailyPrize()
    {
    }

    public SchemaTBTableDailyPrize(LootBag loot)
    {
        switch (loot.Item)
        {
            case SurpriseItem.Silver:
                this.prizeType1 = "Resource";
                this.prizeType2 = "Silver";
                this.prizeDescription = "Silver";
                break;
            case SurpriseItem.Stone:
                this.prizeType1 = "Resource";
                this.prizeType2 = "Stone";
                this.prizeDescription = "Stone";
                break;
            case SurpriseItem.Gold:
                this.prizeType1 = "Resource";
                this.prizeType2 = "Gold";
                this.prizeDescription = "Gold";
                break;
            // Every mercenary gets the same "XXX" subtype.
            case SurpriseItem.Mercenary:
                this.prizeType1 = "Mercenary";
                this.prizeType2 = "XXX";
                this.prizeDescription = "Mercenary";
                break;
            // Scrolls and equipment take their subtype from the loot's rarity through the helpers
            // below.
            case SurpriseItem.Scroll:
                SetupScrollDescription(loot.desc.scrollDesc);
                break;
            case SurpriseItem.Equipment:
                SetupEquipmentDescription(loot.ItemDescription);
                break;
            case SurpriseItem.Food:
                this.prizeType1 = "Resource";
                this.prizeType2 = "Food";
                this.prizeDescription = "Food";
                break;
            // Loot kinds not listed above leave all three strings null.
            default:
                break;
        }
    }

    /// <summary>
    /// Category and description are fixed here; only Inferior and Superior set prizeType2, so any
    /// other scroll rarity leaves it null.
    /// </summary>
    private void SetupScrollDescription(SchemaScrollLoot schemaScroll)
    {
        this.prizeType1 = "Scroll";
        this.prizeDescription = "Scroll";

        switch (schemaScroll.rarity)
        {
            case ScrollType.Inferior:
                this.prizeType2 = "Inferior";
                break;
            case ScrollType.Superior:
                this.prizeType2 = "Superior";
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Copies the item's rarity name into prizeType2. The switch has no default, so a rarity that
    /// is not listed leaves prizeType2 as it was, which is null on a freshly built prize.
    /// </summary>
    private void SetupEquipmentDescription(Item item)
    {
        // Equipment is the one loot kind whose description, "Gear", matches neither of its type
        // strings.
        this.prizeType1 = "Craft";
        this.prizeDescription = "Gear";

        switch (item.rarity)
        {
            case ItemRarity.Arcane:
                this.prizeType2 = "Arcane";
                break;
            case ItemRarity.Common:
                this.prizeType2 = "Common";
                break;
            case ItemRarity.Epic:
                this.prizeType2 = "Epic";
                break;
            case ItemRarity.Fine:
                this.prizeType2 = "Fine";
                break;
            case ItemRarity.Illustrious:
                this.prizeType2 = "Illustrious";
                break;
            case ItemRarity.Legendary:
                this.prizeType2 = "Legendary";
                break;
            case ItemRarity.Mythic:
                this.prizeType2 = "Mythic";
                break;
            case ItemRarity.Rare:
                this.prizeType2 = "Rare";
                break;
            case ItemRarity.Superior:
                this.prizeType2 = "Superior";
                break;
        }
    }
};
