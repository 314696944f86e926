/*
 * Builds one prize icon GameObject from a daily prize row. The first type string picks the
 * category and the second picks the icon within it; each category uses its own icon source and its
 * own scale slot in the controller's _iconScales. An unrecognized category, or an unknown chest,
 * resource or rarity name, yields null and nothing is parented. Otherwise the icon is reparented
 * with reset locals, scaled and moved onto the GUI layer.
 */
using UnityEngine;

// Class aims at:
//  - Instantiates chest, resource, item & scroll.
//  - Uses IconBankManager and BazaarIconBank to instantiate icons.
public static class PrizeIconsFactory
{
    public static GameObject Create(DailyRewardPopup controller, Transform parent, SchemaTBTableDailyPrize info)
    {
        GameObject prizeIcon = null;
        float iconScale = 1f;
        switch (info.prizeType1)
        {
            case "Chest":
                prizeIcon = CreateChest(controller._bazaarIconBank, info.prizeType2);
                // Scale slots are positional: 0 chest, 1 resource, 2 craft, 3 mercenary, 4 scroll.
                // _iconScales needs an entry at each index in use, up to 4 once a scroll prize
                // appears.
                iconScale = controller._iconScales[0];
                break;

            case "Resource":
                prizeIcon = CreateResource(controller._lootContainerBank, info.prizeType2);
                iconScale = controller._iconScales[1];
                break;

            case "Craft":
                prizeIcon = CreateCraft(controller._itemIconBank, info.prizeType2);
                iconScale = controller._iconScales[2];
                break;

            case "Mercenary":
                prizeIcon = CreateMercenary(info.prizeType2);
                iconScale = controller._iconScales[3];
                break;

            case "Scroll":
                prizeIcon = CreateScroll(controller._lootContainerBank, info.prizeType2);
                iconScale = controller._iconScales[4];
                break;
            default:
                break;
        }
        if (prizeIcon == null)
        {
            return null;
        }
        Hierarchy.ParentToAndResetLocals(prizeIcon.transform, parent);
        // Multiplies the local scale left by ParentToAndResetLocals, so a scale of (1,1,1) with a
        // slot value of 0.8 gives (0.8,0.8,0.8).
        prizeIcon.transform.localScale *= iconScale;
        Hierarchy.SetLayerRecursively(prizeIcon, CollisionLayers.GUI);
        return prizeIcon;
    }

    private static GameObject CreateChest(BazaarIconBank iconBank, string description)
    {
        GameObject chestIcon = null;
        // Only Treasure maps to an icon; any other chest name returns null, which makes Create
        // return null.
        switch (description)
        {
            case "Treasure":
                chestIcon = iconBank.GetIcon(BazaarAsset.Treasure);
                break;
            default:
                break;
        }
        return chestIcon;
    }

    private static GameObject CreateResource(LootContainerBank iconBank, string description)
    {
        GameObject resourceIcon = null;
        switch (description)
        {
            case "Silver":
                // Known names return at once from the shared IconBankManager; an unknown name
                // falls through to null.
                return IconBankManager.Instance.GetResoucesIcon(ResourcesIconType.Silver, 0);
            case "Gold":
                return IconBankManager.Instance.GetResoucesIcon(ResourcesIconType.Gold, 0);
            case "Stone":
                return IconBankManager.Instance.GetResoucesIcon(ResourcesIconType.Stone, 0);
            default:
                break;
        }
        return resourceIcon;
    }

    private static GameObject CreateMercenary(string description)
    {
        // Returns the same icon for every mercenary name, looked up with 0 and false.
        return IconBankManager.Instance.GetMercenaryIcon(0, false);
    }

    private static GameObject CreateCraft(ItemIconBank iconBank, string description)
    {
        GameObject craftIcon = null;
        // Invalid marks an unmatched rarity name, so no frame is created and null is returned.
        ItemRarity rarity = ItemRarity.Invalid;
        switch (description)
        {
            case "Uncommon":
                rarity = ItemRarity.Uncommon;
                break;
            case "Fine":
                rarity = ItemRarity.Fine;
                break;
            case "Arcane":
                rarity = ItemRarity.Arcane;
                break;
            case "Rare":
                rarity = ItemRarity.Rare;
                break;
            case "Illustrious":
                rarity = ItemRarity.Illustrious;
                break;
            case "Legendary":
                rarity = ItemRarity.Legendary;
                break;
            case "Superior":
                rarity = ItemRarity.Superior;
                break;
            case "Epic":
                rarity = ItemRarity.Epic;
                break;
            case "Mythic":
                rarity = ItemRarity.Mythic;
                break;
            default:
                break;
        }

        if (rarity != ItemRarity.Invalid)
        {
            craftIcon = iconBank.InstantiateFrameRarity(rarity);
        }
        return craftIcon;
    }

    private static GameObject CreateScroll(LootContainerBank iconBank, string description)
    {
        // Every scroll name gets the same scroll resource icon.
        return IconBankManager.Instance.GetResoucesIcon(ResourcesIconType.Scroll, 0);
    }
}
