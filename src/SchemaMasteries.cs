/*
 * Mastery level and experience ratio for five equipment slots, turned into a complete set of
 * blacksmith skills.
 */
using System.Collections.Generic;

public class SchemaMasteries
{
	public Mastery Accessory;
	public Mastery Helm;
	public Mastery Armor;
	public Mastery Weapon;
	public Mastery Sidearm;
	
	/// <summary>
	/// Builds one BlacksmithSkill per slot keyed by EquipSlot; all five Mastery fields must be set,
	/// since each is read without a null check.
	/// </summary>
	public CompleteBlacksmithSkills GetCompleteMastery()
	{
		Dictionary<EquipSlot, BlacksmithSkill> completeMastery = new Dictionary<EquipSlot, BlacksmithSkill>();
		completeMastery.Add(EquipSlot.Accessory, new BlacksmithSkill(Accessory.level, Accessory.xpRatio, EquipSlot.Accessory));
		completeMastery.Add(EquipSlot.Armor, new BlacksmithSkill(Armor.level, Armor.xpRatio, EquipSlot.Armor));
		completeMastery.Add(EquipSlot.Helm, new BlacksmithSkill(Helm.level, Helm.xpRatio, EquipSlot.Helm));
		completeMastery.Add(EquipSlot.Weapon, new BlacksmithSkill(Weapon.level, Weapon.xpRatio, EquipSlot.Weapon));
		completeMastery.Add(EquipSlot.Sidearm, new BlacksmithSkill(Sidearm.level, Sidearm.xpRatio, EquipSlot.Sidearm));
		return new CompleteBlacksmithSkills(completeMastery);
	}
	
	public class Mastery
	{
		public int level;
		public float xpRatio;		
	}
}
