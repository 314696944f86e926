/*
 * Holds the icon sprite for each equipment slot, plus an icon offset and scale, and maps a slot to
 * its sprite.
 */
using UnityEngine;

[System.Serializable]
public class IconButtons
{
	public PackedSprite helmIconButton;
	public PackedSprite armorIconButton;
	public PackedSprite accessoryIconButton;
	public PackedSprite weaponIconButton;
	public PackedSprite sideArmIconButton;
	public Vector3 iconPositionOffset;
	public Vector3 iconScale;

	public PackedSprite GetIconButtonForGear(EquipSlot slot)
	{
		switch (slot)
		{
			case EquipSlot.Weapon:
				return weaponIconButton;
			case EquipSlot.Armor:
				return armorIconButton;
			case EquipSlot.Helm:
				return helmIconButton;
			case EquipSlot.Accessory:
				return accessoryIconButton;
			case EquipSlot.Sidearm:
				return sideArmIconButton;
		}

		// Any slot not matched above, such as an unlisted enum value, gets null.
		return null;
	}
}
