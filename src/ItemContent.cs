/*
 * Carries an equipment item through chat as JSON and draws it as a small card. ItemToString
 * flattens an Item into ItemInfo: identity fields, a values array and descriptions of the other
 * passive skills. Init deserializes that JSON and sets a rarity-coloured name and an icon built
 * from a stats-free Item. It then switches the sword, bow, HP, armor and element icons by slot,
 * fills the passive-skill labels and measures the card height into ItemInfoArea for the parent
 * layout. Hide turns off every renderer under the card.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using JsonFx.Json;

/// <summary>
/// Serializable so Unity can store rarity-to-color pairs in serialized fields.
/// </summary>
[Serializable]
public class RarityColor {
	public ItemRarity _rarity;
	public Color _color;
}

public class ItemContent : MonoBehaviour {

	public SpriteText _itemNameLabel;

	public GameObject _swordIcon;
	public GameObject _bowIcon;
	public GameObject _hpIcon;
	public SpriteText _damage_hp_ValueLabel;

	/// <summary>
	/// For weapons this row shows the elemental damage range with the element icon instead of
	/// armor.
	/// </summary>
	public GameObject _armorContainer;
	public GameObject _armorIcon;
	public GameObject _elementIcon;
	public SpriteText _armorValueLabel;

	public SpriteText[] _passiveSkills;

	public Transform _itemIconAnchor;
	public ItemIconBank _itemBank;

	private Rect _itemInfoArea;
	public Rect ItemInfoArea {
		get { return _itemInfoArea; }
	}

	/// <summary>
	/// SetStatsFromPassiveSkills runs before statSet is read below.
	/// </summary>
	public static string ItemToString(Item item) {
		item.SetStatsFromPassiveSkills();
		ItemInfo itemParser = new ItemInfo();
		itemParser.name = item.name;
		itemParser.slot = item.slot;
		itemParser.hero = item.charType;
		itemParser.rarity = item.rarity;
		itemParser.tier = item.tierIndex;
		itemParser.element = item.Element;
		itemParser.setName = item.setName;

		if (item.slot == EquipSlot.Weapon || item.slot == EquipSlot.Sidearm) {
			// Weapons get four values, basic min and max then elemental min and max, each
			// truncated to int per range before summing; basic 10-15 plus fire 3-5 gives [10, 15,
			// 3, 5].
			itemParser.values = new int[4];
			for(int i = 0; i < item.statSet.damage.ranges.Length; ++i) {
				DamageRange range = item.statSet.damage.ranges[i];
				if (range.element.IsBasic()) {
					itemParser.values[0] += (int) range.minDamage;
					itemParser.values[1] += (int) range.maxDamage;
				} else {
					itemParser.values[2] += (int) range.minDamage;
					itemParser.values[3] += (int) range.maxDamage;
				}
			}
		} else {
			// Other slots get two values, the first parameter of the HP and Armor passives, with 0
			// for a missing skill.
			PassiveSkillDescriptor hpSkill = item.GetPassiveSkill(SkillType.HP);
			PassiveSkillDescriptor armorSkill = item.GetPassiveSkill(SkillType.Armor);
			itemParser.values = new int[] {
				hpSkill != null ? (int) hpSkill.parametersValues[0] : 0,
				armorSkill != null ? (int) armorSkill.parametersValues[0] : 0};
		}

		// Armor, HP and Damage are left out because they are already carried in values.
		List<string> passiveSkillsDescriptions = new List<string>();
		foreach (PassiveSkillDescriptor descriptor in item.passiveSkillDescriptors) {
			if (descriptor.skillType != SkillType.Armor && 
			    descriptor.skillType != SkillType.HP && 
			    descriptor.skillType != SkillType.Damage) {
				passiveSkillsDescriptions.Add (descriptor.GetDescriptionStringProcessed());
			}
		}
		itemParser.passiveSkillsDescriptions = passiveSkillsDescriptions.ToArray();

		return JsonWriter.Serialize(itemParser);
	}

	private class ItemInfo {

		public string name;
		
		public EquipSlot slot;
		
		public CharType hero;
		
		public ItemRarity rarity;
		
		public int tier;
		
		public DamageElement element;

		public int[] values;
		
		public string[] passiveSkillsDescriptions;
		
		public ItemSet setName;

		/// <summary>
		/// Rebuilds only the identity fields the icon lookup needs; stats and passives are not
		/// restored.
		/// </summary>
		public Item ParseToItem() {
			Item anItem = new Item();
			anItem.name = name;
			anItem.slot = slot;
			anItem.tierIndex = tier;
			anItem.charType = hero;
			anItem.rarity = rarity;
			anItem.SetElement(element);
			anItem.setName = setName;
			return anItem;
		}
	}
	
	public void Init(string itemInfo) {
		ItemInfo itemParser = JsonReader.Deserialize<ItemInfo>(itemInfo);

		string name = itemParser.name;
		EquipSlot slot = itemParser.slot;
		CharType hero = itemParser.hero;
		ItemRarity rarity = itemParser.rarity;

		// A missing or short array reads as zeros; elemental values are taken only when exactly
		// four exist, so a two-value armor array is never read as elemental damage.
		int[] values = itemParser.values ?? new int[0];
		int minDmg = values.Length > 0 ? values[0] : 0;
		int maxDmg = values.Length > 1 ? values[1] : 0;
		int minElemenetDmg = values.Length == 4 ? values[2] : 0;
		int maxElemenetDmg = values.Length == 4  ? values[3] : 0;

		_itemNameLabel.Text = name;
		_itemNameLabel.SetColor(ChatManager.Instance.GetColor(rarity));

		// The icon is reparented under the anchor with reset locals and moved to this card's
		// layer.
		GameObject icon = _itemBank.GetIconForItem(itemParser.ParseToItem(), hero, true, true);
		Hierarchy.ParentToAndResetLocals(icon.transform, _itemIconAnchor);
		Hierarchy.SetLayerRecursively(icon, gameObject.layer);

		// For weapons, sword versus bow follows whether the hero type is melee.
		if (slot == EquipSlot.Weapon || slot == EquipSlot.Sidearm) {
			_swordIcon.renderer.enabled = hero.IsMelee();
			_bowIcon.renderer.enabled = !hero.IsMelee();
			_hpIcon.renderer.enabled = false;
			_damage_hp_ValueLabel.Text = minDmg + "-" + maxDmg;
			// With no elemental damage the whole armor row is hidden.
			if (minElemenetDmg == 0 && maxElemenetDmg == 0) {
				MeshRenderer[] renderers = _armorContainer.GetComponentsInChildren<MeshRenderer>();
				foreach (MeshRenderer renderer in renderers) {
					renderer.enabled = false;
				}
			} else {
				_armorValueLabel.Text = minElemenetDmg + "-" + maxElemenetDmg;
				_armorIcon.renderer.enabled = false;
				_elementIcon.GetComponent<PackedSprite>().SetFrame(itemParser.element.ToString(), 0);
			}
		} else {
			// Non-weapons reuse the first two values as HP and armor, shown in the damage/HP label
			// and the armor label.
			_swordIcon.renderer.enabled = false;
			_bowIcon.renderer.enabled = false;
			_elementIcon.renderer.enabled = false;
			_damage_hp_ValueLabel.Text = minDmg.ToString();
			_armorValueLabel.Text = maxDmg.ToString();
		}

		// The span runs from the card's local origin (top 0) down to the last filled label's
		// bottom; with no descriptions it ends at the first label's y.
		float top = 0.0f;
		float down = _passiveSkills[0].transform.localPosition.y;

		int i = 0;

		string[] descriptions = itemParser.passiveSkillsDescriptions ?? new string[0];
		// Descriptions beyond the number of labels are dropped.
		int shownDescriptions = Mathf.Min(descriptions.Length, _passiveSkills.Length);

		if (shownDescriptions > 0) {
			for (; i < shownDescriptions; ++i) {
				_passiveSkills[i].Text = descriptions[i];
				down = _passiveSkills[i].transform.localPosition.y + _passiveSkills[i].UnclippedBottomRight.y;
			}
		}

		// Labels left over after filling are hidden.
		for (; i < _passiveSkills.Length; ++i) {
			_passiveSkills[i].renderer.enabled = false;
		}

		// Requires at least one passive-skill label, as index 0 supplies the width; a last label
		// at y -0.3 with bottom -0.05 gives height 0.35 and center -0.175.
		_itemInfoArea.width = _passiveSkills[0].maxWidth;
		_itemInfoArea.height = Mathf.Abs(top - down);
		_itemInfoArea.center = new Vector2(0.0f, Mathf.Lerp(top, down, 0.5f));
	}

	public void Hide () {
		MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer renderer in renderers) {
			renderer.enabled = false;
		}
	}
}
