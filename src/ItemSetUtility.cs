using System.Collections.Generic;
using static SchemaTBTable;

// Methods to access and manipulate item sets.
// There can be item sets from our regular items (e.g. gold dragon of set HighElf) and sets
// from pets (e.g. Husky of set HighElf for pets only).
// It only considers Rarity.SetPart items for getting the set bonus, but if we ask for a particular itemType,
// it can also return other items of rarity.

public class ItemSetUtility {
	/// <summary>
	/// Sums the table bonuses of every set found, each one graded by how many parts of that set are
	/// equipped.
	/// </summary>
	public static StatSetModification GetBonusStats(Inventory inventory, CharType chaType, Pet pet, int level) {
		StatSetModification statSetModification = new StatSetModification();

		Dictionary<ItemSet, int> itemSets = GetItemSetCounts(inventory, pet);
		foreach (KeyValuePair<ItemSet, int> itemSet in itemSets) {
			statSetModification += TBTable.Info.Set.GetItemSetBonus(itemSet.Key, chaType, itemSet.Value, level);
		}

		return statSetModification;
	}

	// This function will add the passive skills of the sets of your items to your character.	
	// The passive skills are graded by the amount items you have with the same set, so the higher the amount, the more powerful the bonuses added from the set.
	public static void AddPassiveSkillsToChar(CharController charController, Inventory inventory, Pet pet) {
		// The pet's set counts as one extra part of its set.
		Dictionary<ItemSet, int> itemSetParts = GetItemSetCounts(inventory, pet);

		foreach (KeyValuePair<ItemSet, int> itemSetPart in itemSetParts) {
			List<PassiveSkillDescriptor> passiveSkillDescriptors = TBTable.Info.Set.GetItemSetPassiveSkillDescriptors(itemSetPart.Key, charController.CharType, itemSetPart.Value, charController.charStats.level);
			if (passiveSkillDescriptors != null) {
				foreach (PassiveSkillDescriptor passiveSkillDescriptor in passiveSkillDescriptors) {
					// Every set passive is added at the healerAllyArmorLevel constant rather than
					// at the character level.
					passiveSkillDescriptor.AddPassiveSkill(charController, TBTable.Info.Constants.healerAllyArmorLevel);
				}
			}
		}
	}
	

	/// <summary>
	/// Same lookup as AddPassiveSkillsToChar, but it returns the descriptors instead of applying
	/// them. Returns an empty list when there are no sets.
	/// </summary>
	public static List<PassiveSkillDescriptor> GetPassiveSkillDescriptors(Inventory inventory, CharType charType, Pet pet, int level) {
		List<PassiveSkillDescriptor> passiveSkillDescriptors = new List<PassiveSkillDescriptor>();

		Dictionary<ItemSet, int> itemSetParts = GetItemSetCounts(inventory, pet);

		foreach (KeyValuePair<ItemSet, int> itemSetPart in itemSetParts) {
			List<PassiveSkillDescriptor> setDescriptors = TBTable.Info.Set.GetItemSetPassiveSkillDescriptors(itemSetPart.Key, charType, itemSetPart.Value, level);
			if (setDescriptors != null) {
				passiveSkillDescriptors.AddRange(setDescriptors);
			}
		}

		return passiveSkillDescriptors;
	}

	/// <summary>
	/// Null inventory or pet are skipped. Only SetPart items are counted, and a pet whose set is
	/// None adds nothing. For example, two HighElf parts plus a HighElf pet give HighElf = 3.
	/// </summary>
	public static Dictionary<ItemSet, int> GetItemSetCounts(Inventory inventory, Pet pet) {
		Dictionary<ItemSet, int> setCounts = new Dictionary<ItemSet, int>();

		// Look for the stats in the inventory items
		if (inventory != null) {
			foreach (Item item in inventory.items) {
				if (item != null) {			// There are empty spaces
					if (item.rarity == ItemRarity.SetPart) {
						if (setCounts.ContainsKey(item.setName)) {
							setCounts[item.setName]++;
						} else {
							setCounts[item.setName] = 1;
						}	
					}
				}
			}
		}

		// Look for item sets in the item from the Pet Shop
		if (pet != null) {
			SchemaTBTableBuilding.SchemaPetshop petConsts = TBTable.Info.Set.GetPetConsts(pet.petType);
			if (petConsts != null) {
				ItemSet itemSet = petConsts.set;
				if (itemSet != ItemSet.None) {
					if (setCounts.ContainsKey(itemSet)) {
						setCounts[itemSet]++;
					} else {
						setCounts[itemSet] = 1;
					}
				}	
			}
		}
		return setCounts;
	}

	// Totals the number of items of a set that a character has.
	public static int GetItemSetPartsCount(ItemSet itemSet, Inventory inventory, Pet pet) {
		int count = 0;

		if (inventory != null) {
			foreach (Item item in inventory.items) {
				if (item != null) {			// There are empty spaces
					if (item.rarity == ItemRarity.SetPart) {
						if (item.setName == itemSet) {
							count++;
						}	
					}
				}
			}
		}

		// Look for item sets in the item from the Pet Shop
		if (pet != null) {
			SchemaTBTableBuilding.SchemaPetshop petConsts = TBTable.Info.Set.GetPetConsts(pet.petType);
			if (petConsts != null) {
				ItemSet currItemSet = petConsts.set;
				if (currItemSet == itemSet) {
					count++;
				}	
			}
		}

		return count;
	}
}
