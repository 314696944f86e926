using UnityEngine;

/// <summary>
/// A reward as the server sends it; the field names are the JSON keys. type is the container it
/// comes in, item names what it holds and desc describes it. UpdateCaches puts the content into the
/// local caches once the server has granted it.
/// </summary>
public class LootBag
{
	public static class eType
	{
		public const BagTypes NONE = BagTypes.None;
	}

	public class DescriptionUnion
	{
		/// <summary>
		/// Currency amount, or for food the share of max life it heals.
		/// </summary>
		public float value;

		public SchemaScrollLoot scrollDesc;

		public Item itemDesc;

		public SchemaMercenary mercenaryDesc;
	}

	public BagTypes type;

	public string item;

	public DescriptionUnion desc;

	public string petId;

	public ItemSet lootableItemSetName;

	/// <summary>
	/// Invalid when item names no known reward.
	/// </summary>
	public SurpriseItem Item
	{
		get
		{
			if (string.IsNullOrEmpty(item))
			{
				return SurpriseItem.Invalid;
			}
			try
			{
				return (SurpriseItem)System.Enum.Parse(typeof(SurpriseItem), item, true);
			}
			catch (System.ArgumentException)
			{
				return SurpriseItem.Invalid;
			}
		}
	}

	public Item ItemDescription
	{
		get
		{
			return (desc != null) ? desc.itemDesc : null;
		}
	}

	public SchemaMercenary MercenaryDescription
	{
		get
		{
			return (desc != null) ? desc.mercenaryDesc : null;
		}
	}

	public SchemaScrollLoot ScrollDescription
	{
		get
		{
			return (desc != null) ? desc.scrollDesc : null;
		}
	}

	/// <summary>
	/// A pet reward is known by its set: the pet belonging to lootableItemSetName.
	/// </summary>
	public PetType Pet
	{
		get
		{
			return TBTable.Info.Set.GetPet(lootableItemSetName);
		}
	}

	public float Value
	{
		get
		{
			return (desc != null) ? desc.value : 0f;
		}
	}

	/// <summary>
	/// Rarities the container can hold: each container tier opens two more, from Common up (a Bag
	/// holds Common to Fine, a Treasure Common to Epic). Item set loot holds all, set parts too.
	/// </summary>
	public ItemRarity[] GetRarityItems
	{
		get
		{
			int count = Mathf.Clamp((int)type * 2 + 1, 1, (int)ItemRarity.SetPart);
			bool setPart = type == BagTypes.ItemSetLoot;
			ItemRarity[] rarities = new ItemRarity[setPart ? count + 1 : count];
			for (int i = 0; i < count; i++)
			{
				rarities[i] = (ItemRarity)i;
			}
			if (setPart)
			{
				rarities[count] = ItemRarity.SetPart;
			}
			return rarities;
		}
	}

	/// <summary>
	/// Food is not stored: it heals the team when the battle ends.
	/// </summary>
	public void UpdateCaches()
	{
		switch (Item)
		{
		case SurpriseItem.Gold:
			CacheTeamInfo.AddCurrency(Currency.Gold, (int)Value);
			break;
		case SurpriseItem.Silver:
			CacheTeamInfo.AddCurrency(Currency.Silver, (int)Value);
			break;
		case SurpriseItem.Stone:
			CacheTeamInfo.AddCurrency(Currency.Stone, (int)Value);
			break;
		case SurpriseItem.Scroll:
			CacheScrolls.Add(ScrollDescription.scrollName, ScrollDescription.rarity, 1);
			break;
		case SurpriseItem.Mercenary:
			CacheMercenaries.AddMercenary(MercenaryDescription);
			break;
		case SurpriseItem.Equipment:
			CacheTeamInfo.AddItem(ItemDescription.charType, ItemDescription);
			break;
		case SurpriseItem.Pet:
			CacheTeamInfo.InitializePet(Pet, petId);
			break;
		}
	}
}
