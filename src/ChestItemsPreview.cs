/*
 * Builds a scrolling preview of what a bazaar chest contains. It reads the chest's table entry
 * once and creates one labelled icon for each reward kind whose amount is positive. Icons go into
 * one list in a fixed order: item rarities first, then silver, stone and mercenary, then scrolls.
 * The whole list is then handed to the IconListLoop. Each raw icon is sized by its family constant
 * and wrapped in a copy of the preview prefab, which carries its title and the caller's scale
 * factor.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChestItemsPreview : MonoBehaviour
{
    /// <summary>
    /// These per-family scales are set on the raw icon before it is wrapped, and SetupLabel then
    /// multiplies the wrapper's scale by _scaleFactor.
    /// </summary>
    public const float RARITY_ICONS_SCALE = 0.85f;
    public const float RESOURCES_ICONS_SCALE = 0.45f;
    public const float MERCENARY_ICONS_SCALE = 0.25f;
    public const float SCROLL_ICONS_SCALE = 0.30f;

    public ItemIconBank _itemIconBank;
    public LootContainerBank _lootContainerBank;
    public BazaarIconBank _bazaarIconBank;

    public GameObject _iconPreviewPrefab;
    public IconListLoop _iconListLoop;
    public SpriteText _listDescription;
    
    private float _scaleFactor;
    
    /// <summary>
    /// This must be set before any SetupLabel call, which is why SetupIcons assigns it before
    /// calling the Add methods.
    /// </summary>
    private bool _showCount;
    
    
    /// <summary>
    /// A scaleFactor of 0.5, for example, halves every wrapped icon, and the default of 1 leaves
    /// the prefab's scale unchanged.
    /// </summary>
    public void Init(BazaarAsset bazaarType, float scaleFactor = 1)
    {
        this._scaleFactor = scaleFactor;

        //for each chest setup to setup the icons
        SetupIcons (bazaarType);

        //setup the description at top of the list
        SetupListDescription(bazaarType);
    }

    private void SetupIcons(BazaarAsset bazaarType)
    {
        // Counts are hidden only for DailyChest and Treasure; every other chest type shows them.
        _showCount = (bazaarType != BazaarAsset.DailyChest) && (bazaarType != BazaarAsset.Treasure); 

        SchemaTBTableBazaar.SchemaBazaarChests chestInfo = TBTable.Info.Bazaar.GetChestsInfo(bazaarType);
        // The three Add methods fill this list in turn, and their call order is the order in which
        // the icons appear in the loop.
        List<GameObject> iconsPreview = new List<GameObject> ();

        //add all the rarity types
        AddRarities(ref iconsPreview, chestInfo);

        //add silver, stone and mercenary
        AddMisc(ref iconsPreview, chestInfo);

        //add scrolls
        AddScrolls(ref iconsPreview, chestInfo);

        //then setup the list with this icons
        _iconListLoop.Init(iconsPreview);
    }
    
    private void SetupListDescription(BazaarAsset bazaarType)
    {
        // The if/else sets a default heading and the switch overwrites it for the five listed
        // types, so any other chest type keeps "Get 32 top items, a full set for each hero".
        if(bazaarType == BazaarAsset.DailyChest || bazaarType == BazaarAsset.Treasure)
            _listDescription.text = "Get one of these powerful items";
        else
            _listDescription.text = "Get 32 top items, a full set for each hero";

        switch(bazaarType)
        {
            case BazaarAsset.DailyChest:
                _listDescription.text = "Get one of these powerful items";
                break;
                
            case BazaarAsset.StarterChest:
                _listDescription.text = "Get 32 top items, a full set for each hero";
                break;
                
            case BazaarAsset.Treasure:
                _listDescription.text = "Get one of these powerful items";
                break;
                
            case BazaarAsset.GearChest:
                _listDescription.text = "Get 8 items, one for each hero";
                break;
                
            case BazaarAsset.BigScrollChest:
                _listDescription.text = "Get a set of boost scrolls";
                break;
        }
    }

    /// <summary>
    /// Wraps the icon in a new preview-prefab instance and replaces the ref argument with that
    /// wrapper, so callers add the wrapper to the list. A count suffix is added only when counts
    /// are shown and count is above zero: "Gear" with count 4 on a gear chest becomes "Gear x4".
    /// Silver, stone, mercenary and scroll calls pass no count, so they never get a suffix.
    /// </summary>
    private void SetupLabel(ref GameObject icon, string title, int count = 0)
    {
        GameObject preview = (GameObject) Instantiate(_iconPreviewPrefab);
        // The prefab needs a child named IconTitleLabel; without it, label is null and setting the
        // text below fails.
        Transform label = preview.transform.FindChild("IconTitleLabel");

        if (_showCount && count > 0)
        {
            title += string.Format(" x{0}", count);
        }

        label.GetComponent<SpriteText>().text = title;

        icon.transform.parent = preview.transform;
        // From here on, icon refers to the wrapper, so the scaling below applies to the wrapper
        // and not to the raw icon.
        icon = preview;
        icon.transform.localScale *= _scaleFactor;
    }

    /// <summary>
    /// Adds one "Gear" icon for each rarity with a positive count, in the order listed below. A
    /// chest with fine = 8 and epic = 2 yields "Gear x8" and then "Gear x2" when counts are shown.
    /// </summary>
    private void AddRarities(ref List<GameObject> iconsPreview, SchemaTBTableBazaar.SchemaBazaarChests chestInfo)
    {
        GameObject icon = null;
        Item item = new Item();
        item.setName = ItemSet.Invalid;

        // This array runs parallel to rarities: entry i is the count for rarities[i]. Both arrays
        // must keep the same order, and their length must match the loop bound of 9.
        int[] rarityNumbers = new[]
        {
            chestInfo.uncommon,
            chestInfo.fine,
            chestInfo.superior,
            chestInfo.arcane,
            chestInfo.rare,
            chestInfo.illustrious,
            chestInfo.legendary,
            chestInfo.epic,
            chestInfo.mythic
        };

        ItemRarity[] rarities = new[]
        {
            ItemRarity.Uncommon,
            ItemRarity.Fine,
            ItemRarity.Superior,
            ItemRarity.Arcane,
            ItemRarity.Rare,
            ItemRarity.Illustrious,
            ItemRarity.Legendary,
            ItemRarity.Epic,
            ItemRarity.Mythic
        };

        for (int i = 0; i < 9; i++)
        {
            if (rarityNumbers [i] > 0)
            {
                item.rarity = rarities [i];
                
                icon = _itemIconBank.InstantiateFrameRarity(item.rarity);
                
                icon.transform.localScale = Vector3.one * RARITY_ICONS_SCALE;

                SetupLabel(ref icon, "Gear", rarityNumbers [i]);

                iconsPreview.Add(icon);
            }
        }
    }

    /// <summary>
    /// Adds at most one icon each for silver, stone and mercenary, in that order, and only when the
    /// chest's amount is positive.
    /// </summary>
    private void AddMisc(ref List<GameObject> iconsPreview, SchemaTBTableBazaar.SchemaBazaarChests chestInfo)
    {
        GameObject icon = null;

        if (chestInfo.silver > 0)
        {
            icon = IconBankManager.Instance.GetResoucesIcon(ResourcesIconType.Silver, 0);
            icon.transform.localScale = Vector3.one * RESOURCES_ICONS_SCALE;

            SetupLabel(ref icon, "Silver");

            iconsPreview.Add(icon);
        }

        if (chestInfo.stone > 0)
        {
            icon = IconBankManager.Instance.GetResoucesIcon(ResourcesIconType.Stone, 0);
            icon.transform.localScale = Vector3.one * RESOURCES_ICONS_SCALE;

            SetupLabel(ref icon, "Stone");

            iconsPreview.Add(icon);
        }

        if (chestInfo.mercenary > 0)
        {
            icon = IconBankManager.Instance.GetMercenaryIcon(0, false);
            icon.transform.localScale = Vector3.one * MERCENARY_ICONS_SCALE;

            SetupLabel(ref icon, "Mercenary");

            iconsPreview.Add(icon);
        }
    }

    /// <summary>
    /// The three arrays are parallel, so index i holds one scroll kind's count, asset and label,
    /// and the loop bound of 9 matches all three lengths. For example, scrollHeroXp = 3 adds an
    /// icon titled "Hero XP" with no count.
    /// </summary>
    private void AddScrolls(ref List<GameObject> iconsPreview, SchemaTBTableBazaar.SchemaBazaarChests chestInfo)
    {
        GameObject icon = null;

        int[] scrollsNumber = new[]
        {
            chestInfo.scrollChangeName,
            chestInfo.scrollHeroDmg,
            chestInfo.scrollHeroHp,
            chestInfo.scrollHeroRecovery,
            chestInfo.scrollHeroXp,
            chestInfo.scrollPetXp,
            chestInfo.scrollRelocate,
            chestInfo.scrollResourceOutput,
            chestInfo.scrollRevealSurroundingArmies,
        };
        
        ScrollAsset[] scrollType = new[]
        {
            ScrollAsset.scrollChangeName,
            ScrollAsset.scrollHeroDmg,
            ScrollAsset.scrollHeroHp,
            ScrollAsset.scrollHeroRecovery,
            ScrollAsset.scrollHeroXp,
            ScrollAsset.scrollPetXp,
            ScrollAsset.scrollRelocate,
            ScrollAsset.scrollResourceOutput,
            ScrollAsset.scrollRevealSurroundingArmies,
        };

        string[] labels = new[]
        {
            "Change Name",
            "Hero Damage",
            "Hero HP",
            "Hero Recovery",
            "Hero XP",
            "Pet XP",
            "Relocate",
            "Production",
            "Reveal Armies",
        };
        
        for (int i = 0; i < 9; i++)
        {
            if (scrollsNumber [i] > 0)
            {
                icon = IconBankManager.Instance.GetScrollIcon(scrollType[i], ScrollType.None);
                
                icon.transform.localScale = Vector3.one * SCROLL_ICONS_SCALE;

                SetupLabel(ref icon, labels [i]);

                iconsPreview.Add(icon);
            }

        }
    }
}
