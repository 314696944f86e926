/*
 * Holds fixed colors for UI, battle visuals and item rarities, plus bracketed hex strings used as
 * inline text color tags. Each Color32 converts implicitly to Color by dividing each channel by
 * 255, so 125 becomes about 0.49. ItemColorPalette.GetColor maps a rarity to its color.
 */
using UnityEngine;

public static class ColorPalette
{
    public static readonly Color stone = new Color32(125, 192, 240, 255);
    public static readonly Color silver = new Color32(190, 190, 190, 255);
    public static readonly Color gold = new Color32(255, 209, 49 , 255);
    public static readonly Color dollar = new Color32(129, 160, 4, 255);

    /// <summary>
    /// For stone, silver and gold, the hex digits match the Color32 channels above, e.g. 7D, C0, F0
    /// are 125, 192, 240.
    /// </summary>
    public static readonly string stoneHex = "[#7DC0F0]"; 
    public static readonly string silverHex = "[#BEBEBE]";
    public static readonly string goldHex = "[#FFD131]";
    public static readonly string dollarHex = "[#DEF300]";
    /// <summary>
    /// Plain red tag, with no matching Color field.
    /// </summary>
    public static readonly string notEnoughCurrency = "[#FF0000]";

    public static readonly Color xp = new Color32(133, 235, 255, 255);

    public static readonly Color craftingExpectationsAttribute = new Color32(255, 255, 255, 255);
    public static readonly Color craftingExpectationsValue = new Color32(200, 200, 200, 255);

    public static readonly Color gearIconSilver = new Color32(255, 255, 255, 255);
    /// <summary>
    /// The silver and gold gear icon colors are the same white, so they do not tint differently.
    /// </summary>
    public static readonly Color gearIconGold = new Color32(255, 255, 255, 255);

    public static readonly Color descriptionAreaTitle = new Color32(255, 255, 255, 255);
    public static readonly Color descriptionAreaDefault = new Color32(255, 255, 255, 255);
    /// <summary>
    /// Of the description area colors, only this one is not white; it is pure red.
    /// </summary>
    public static readonly Color descriptionAreaValue = new Color32(255, 0, 0, 255);
    public static readonly Color descriptionAreaPassiveSkill = new Color32(255, 255, 255, 255);

    public static readonly Color descriptionItemTitle = new Color32(255, 255, 255, 255);
    public static readonly Color descriptionItemRarity = new Color32(255, 255, 255, 255);
    public static readonly Color descriptionItemDamage = new Color32(255, 255, 255, 255);

    /// <summary>
    /// The only dark color here, about (0.07, 0.21, 0.24).
    /// </summary>
    public static readonly Color resultScreenAreaPassiveSkill = new Color32(19, 53, 61, 255);
}

public static class BattleColorPalette
{
    public static readonly Color explodeOnTargetTint = new Color32(255, 000, 000, 255); // Red

    public static readonly Color jumpingNumberDamage = new Color32(255, 255, 255, 255);
    public static readonly Color jumpingNumberCritical = new Color32(255, 000, 000, 255);
    public static readonly Color jumpingNumberHealing = new Color32(000, 255, 000, 255);
    public static readonly Color jumpingNumberMiss = new Color32(255, 255, 255, 255);

    /// <summary>
    /// Life bars are a dark green for heroes and a dark red for enemies.
    /// </summary>
    public static readonly Color heroLifeBar = new Color32(75, 124, 0, 255);
    public static readonly Color enemyLifeBar = new Color32(178, 4, 0, 255);

    /// <summary>
    /// Main and other targets share pure red, and friendly targets share pure green, so color alone
    /// does not tell them apart.
    /// </summary>
    public static readonly Color mainTarget = new Color32(255, 000, 000, 255);
    public static readonly Color otherTarget = new Color32(255, 000, 000, 255);
    public static readonly Color mainFriendlyTarget = new Color32(000, 255, 000, 255);
    public static readonly Color otherFriendlyTarget = new Color32(000, 255, 000, 255);
}

public static class ItemColorPalette
{
    public static readonly Color commonColor = new Color32(255, 255, 255, 255);
    public static readonly Color uncommonColor = new Color32(116, 133, 143, 255);
    public static readonly Color fineColor = new Color32(254, 221, 000, 255);
    /// <summary>
    /// Leading zeros do not make octal in C#, so 090 is ninety and 017 is seventeen.
    /// </summary>
    public static readonly Color superiorColor = new Color32(250, 090, 000, 255);
    public static readonly Color arcaneColor = new Color32(250, 017, 000, 255);
    public static readonly Color rareColor = new Color32(119, 233, 255, 255);
    public static readonly Color illustriousColor = new Color32(044, 190, 048, 255);
    public static readonly Color legendaryColor = new Color32(037, 171, 255, 255);
    public static readonly Color epicColor = new Color32(018, 112, 255, 255);
    public static readonly Color mythicColor = new Color32(166, 104, 255, 255);
    /// <summary>
    /// Same value as mythicColor, so these two rarities look the same.
    /// </summary>
    public static readonly Color setPartColor = new Color32(166, 104, 255, 255);

    /// <summary>
    /// Each listed rarity returns its field above.
    /// </summary>
    public static Color GetColor(ItemRarity itemRarity)
    {
        switch(itemRarity)
        {
            case ItemRarity.Common: return commonColor;
            case ItemRarity.Uncommon: return uncommonColor;
            case ItemRarity.Fine: return fineColor;
            case ItemRarity.Superior: return superiorColor;
            case ItemRarity.Arcane: return arcaneColor;
            case ItemRarity.Rare: return rareColor;
            case ItemRarity.Illustrious: return illustriousColor;
            case ItemRarity.Legendary: return legendaryColor;
            case ItemRarity.Epic: return epicColor;
            case ItemRarity.Mythic: return mythicColor;
            case ItemRarity.SetPart: return setPartColor;
        }

        // Any rarity value not listed in the switch falls back to white.
        return Color.white;
    }
}
