/*
 * Holds crafting data read from a table and turns it into per-level numbers. Costs and building
 * bonuses are array lookups by level. Base armor, HP and damage come from a dictionary keyed by
 * the character type's name, and their ranges grow linearly with level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SchemaTBTableCrafting
{
	public SchemaTBTablePassiveSkills Params;
	public SchemaCost[] Cost;
	public SchemaChances Chances;
	public SchemaVariation Variation;
	public float[] Building;
	/// <summary>
	/// Keyed by CharType.ToString(), so each key must spell an enum member exactly; a missing key
	/// makes the lookups below throw KeyNotFoundException.
	/// </summary>
	public Dictionary<string, SchemaBase> Base;

	public int GetCraftingCost(CraftCost craftCost, int level)
	{
		// Levels are 1-based: level 1 reads Cost[0].
		SchemaCost cost = Cost[level - 1];
		// Any CraftCost other than Gold is charged in silver.
		if(craftCost == CraftCost.Gold) return cost.gold;
		return cost.silver;
	}

	public float GetBuildingBonus(int buildingLevel)
	{
		// The index is clamped at 0, so level 0 or below reads Building[0]; level 3 reads
		// Building[2].
		return Building[Mathf.Max(buildingLevel - 1, 0)];
	}

	public float[] GetMinMaxBaseDamage(CharType charType, int level)
	{
		return Base[charType.ToString()].Weapon.DamageCrafting.GetMinMaxForLevel(level);
	}

	public float[] GetMinMaxSideArmDamage(CharType charType, int level)
	{
		return Base[charType.ToString()].Sidearm.DamageCrafting.GetMinMaxForLevel(level);
	}

	public float GetBaseArmor(CharType charType, int level, EquipSlot slot)
	{
		switch (slot)
		{
			case EquipSlot.Accessory:
				return Base[charType.ToString()].Accessory.ArmorAccessory.GetValueForLevel(level);
			case EquipSlot.Armor:
				return Base[charType.ToString()].Armor.ArmorArmor.GetValueForLevel(level);
			case EquipSlot.Helm:
				return Base[charType.ToString()].Helm.ArmorHelm.GetValueForLevel(level);
			// Any other slot contributes no armor.
			default:
				return 0;
		}
	}

	public float GetBaseHP(CharType charType, int level, EquipSlot slot)
	{
		switch (slot)
		{
			case EquipSlot.Accessory:
				return Base[charType.ToString()].Accessory.HPAccessory.GetValueForLevel(level);
			case EquipSlot.Armor:
				return Base[charType.ToString()].Armor.HPArmor.GetValueForLevel(level);
			case EquipSlot.Helm:
				return Base[charType.ToString()].Helm.HPHelm.GetValueForLevel(level);
			// Any other slot adds no HP.
			default:
				return 0;
		}

	}

	#region Embedded classes
	public class SchemaCost
	{
		public int silver;
		public int gold;
	}

	public class SchemaChances
	{
		public Dictionary<string, float> PercentItemsBaseAttributes;
		public Dictionary<string, int> NumberMagicalAttributes;
	}

	public class SchemaVariation
	{
		public float Armor;
		public float HP;
		public float Damage;
	}

	/// <summary>
	/// Base ranges of one character type per equipment piece; only Weapon and Sidearm carry damage,
	/// and the other three carry HP and armor.
	/// </summary>
	public class SchemaBase
	{
		public SchemaArmor Armor;
		public SchemaHelm Helm;
		public SchemaWeapon Weapon;
		public SchemaAccessory Accessory;
		public SchemaSidearm Sidearm;
		
		public class SchemaRange
		{
			public float initialMax;
			public float addToMax;
			
			/// <summary>
			/// Linear growth from level 1: initialMax 10 and addToMax 2 give 18 at level 5.
			/// </summary>
			public float GetValueForLevel(int level)
			{
				return initialMax + (level - 1) * addToMax;
			}
		}
		
		public class SchemaDamageRange
		{
			public float initialMin;
			public float addToMin;
			public float initialMax;
			public float addToMax;
			
			/// <summary>
			/// Returns two elements, index 0 the minimum and index 1 the maximum, each grown
			/// linearly in the same way as SchemaRange.
			/// </summary>
			public float[] GetMinMaxForLevel(int level)
			{
				return new float[] {
					initialMin + (level - 1) * addToMin,
					initialMax + (level - 1) * addToMax
				};
			}
		}
		
		public class SchemaArmor
		{
			public SchemaRange HPArmor;
			public SchemaRange ArmorArmor;
		}

		public class SchemaHelm
		{
			public SchemaRange HPHelm;
			public SchemaRange ArmorHelm;
		}

		public class SchemaAccessory
		{
			public SchemaRange HPAccessory;
			public SchemaRange ArmorAccessory;
		}

		public class SchemaWeapon
		{
			public SchemaDamageRange DamageCrafting;
		}

		public class SchemaSidearm
		{
			public SchemaDamageRange DamageCrafting;
		}
		
	}
	#endregion
}
