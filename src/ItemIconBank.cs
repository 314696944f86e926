/*
 * Builds item icon sprites from tables set in the inspector. ItemIconBank picks the bank for the
 * item's equip slot, then the hero's bank within it, then a tier texture, which
 * ItemIconBankForHero turns into a new SimpleSprite GameObject. Rarity or set frames and element
 * frames are then instantiated as its children. Items whose equip slot is Invalid get a copy of
 * the unknown-item sprite instead. Each mapping array is searched linearly.
 */
using UnityEngine;
using System;

[Serializable]
public class ItemIconBankForHero {
	[NonSerialized]
	public Texture[] tierIcon;
	public string[] iconPath;

	public SimpleSprite GetIconForTier(int tier)
	{
		if (tierIcon == null)
		{
			tierIcon = new Texture[iconPath.Length];
		}
		// Each tier's texture is loaded from the loaded asset bundle once and then reused, but
		// every call still creates a new GameObject and Material.
		if (tierIcon[tier] == null && iconPath.Length > tier && !string.IsNullOrEmpty(iconPath[tier])) {
			tierIcon[tier] = (AssetBundleManager.Instance.LoadedBundle.Load(iconPath[tier], typeof(Texture)) as Texture);
		}
		Texture texture = tierIcon[tier];
		GameObject obj = new GameObject(texture.name);
		obj.AddComponent<MeshFilter>();
		obj.AddComponent<MeshRenderer>();
		obj.renderer.material = new Material(Shader.Find("Mobile/Particles/Alpha Blended"));
		obj.renderer.material.mainTexture = texture;
		SimpleSprite sprite = obj.AddComponent<SimpleSprite>();
		sprite.SetPixelDimensions(new Vector2(texture.width, texture.height));
		sprite.SetSize(1, 1);
		sprite.UpdateUVs();
		sprite.UpdateCamera();
		return sprite;
	}
}

[Serializable]
public class ItemIconBankForHeroMapping {
	public CharType hero;
	public ItemIconBankForHero bank;
}

[Serializable]
public class IconButtonForHeroMapping {
	public CharType hero;
	public PackedSprite icon;
}

[Serializable]
public class ItemIconBankForSlot {
	public ItemIconBankForHeroMapping[] mappings;

	public ItemIconBankForHero GetIconBankForHero(CharType hero)
	{
		foreach (ItemIconBankForHeroMapping iconBankForHero in mappings) {
			if (iconBankForHero.hero == hero) {
				return iconBankForHero.bank;
			}
		}
		// null when no mapping lists the hero.
		return null;
	}
}

[Serializable]
public class ItemRarityFrame {
	public ItemRarity _type;
	public GameObject _icon;
}

[Serializable]
public class ItemSetFrame {
	public ItemSet _itemSet;
	public GameObject _icon;
}
public class ItemIconBank : MonoBehaviour
{
	public int[] tierReferenceIndex;
	public ItemIconBankForSlot armorIcons;
	public ItemIconBankForSlot helmIcons;
	public ItemIconBankForSlot weaponIcons;
	public ItemIconBankForSlot accessoryIcons;
	public ItemIconBankForSlot sidearmIcons;
	public ItemRarityFrame[] _itemFrames;
	public ItemSetFrame[] _itemSetFrames;
	public ElementFrame[] _elementFrames;
	public PackedSprite _unknownItem;

	public GameObject GetIconForItem(Item item, CharType hero, bool rarityFrame, bool elementFrame) {
		if (item.slot == EquipSlot.Invalid) {
			return InstantiateUnknownItem(item, rarityFrame);
		}
		// Converts the item's tier value into a position in tierReferenceIndex, which then indexes
		// the hero's icon paths. With tierReferenceIndex {1, 3, 5}, a tierIndex of 3 gives 1, and
		// a value not in the array gives -1.
		int index = Array.IndexOf<int>(tierReferenceIndex, item.tierIndex);
		SimpleSprite icon = GetIconBankForSlot(item.slot).GetIconBankForHero(hero).GetIconForTier(index);
		if (rarityFrame) {
			PackedSprite frame = GetIconFrame(item.rarity, item.setName);
			frame.transform.parent = icon.transform;
			// The frame sits 0.03 toward -z of the icon, and the icon is resized to 90% of the
			// frame's larger side: a 100×80 frame gives a 90×90 icon.
			frame.transform.localPosition = Vector3.back * 0.03f;
			float newSize = Mathf.Max(frame.width, frame.height) * 0.90f;
			icon.SetSize(newSize, newSize);
		}
		if (elementFrame) {
			ElementFrame elementFr = Array.Find<ElementFrame>(_elementFrames, (ElementFrame obj) => obj._type == item.Element);
			if (elementFr != null) {
				PackedSprite icon2 = (Instantiate(elementFr._icon) as GameObject).GetComponent<PackedSprite>();
				// The element overlay takes the icon's width and sits 0.05 along +z from it.
				icon2.SetSize(icon.width, icon.width);
				icon2.transform.parent = icon.transform;
				icon2.transform.localScale = Vector3.one;
				icon2.transform.localPosition = Vector3.forward * 0.05f;
			}
		}
		return icon.gameObject;
	}

	public GameObject InstantiateUnknownItem(Item item, bool rarityFrame) {
		PackedSprite icon = Instantiate(_unknownItem) as PackedSprite;
		if (rarityFrame) {
			PackedSprite frame = GetIconFrame(item.rarity, item.setName);
			frame.transform.parent = icon.transform;
			frame.transform.localPosition = Vector3.back * 0.03f;
			float newSize = Mathf.Max(frame.width, frame.height) * 0.90f;
			icon.SetSize(newSize, newSize);
		}
		return icon.gameObject;
	}

	public GameObject InstantiateFrameRarity(ItemRarity rarity) {
		GameObject icon = Instantiate(Array.Find<ItemRarityFrame>(_itemFrames, (ItemRarityFrame obj) => obj._type == rarity)._icon) as GameObject;
		return icon;
	}

	private ItemIconBankForSlot GetIconBankForSlot(EquipSlot slot)
	{
		switch (slot) {
			case EquipSlot.Armor:
				return armorIcons;
			case EquipSlot.Weapon:
				return weaponIcons;
			case EquipSlot.Helm:
				return helmIcons;
			case EquipSlot.Accessory:
				return accessoryIcons;
			case EquipSlot.Sidearm:
				return sidearmIcons;
		}
		// Invalid or unlisted slots return null.
		return null;
	}
	
	public static void ScaleSprite(SimpleSprite sp, float scale)
	{
		Texture mainTexture = sp.renderer.material.mainTexture;
		// Example: a 64×48 texture at scale 0.5 becomes 32×24, and every PackedSprite child
		// becomes a 35.2 square, 110% of the larger side.
		sp.SetSize((float)mainTexture.width * scale, (float)mainTexture.height * scale);
		float newSize = Mathf.Max(sp.width * 1.1f, sp.height * 1.1f);
		PackedSprite[] sprites = sp.GetComponentsInChildren<PackedSprite>(true);
		foreach (PackedSprite rarity in sprites) {
			rarity.SetSize(newSize, newSize);
		}
	}
	
	public PackedSprite GetIconFrame(ItemRarity type, ItemSet itemSet)
	{
		// Set parts use the frame of their set; every other rarity uses its rarity frame.
		if (type == ItemRarity.SetPart) {
			return (Instantiate(Array.Find<ItemSetFrame>(_itemSetFrames, (ItemSetFrame obj) => obj._itemSet == itemSet)._icon) as GameObject).GetComponent<PackedSprite>();
		}
		return (Instantiate(Array.Find<ItemRarityFrame>(_itemFrames, (ItemRarityFrame obj) => obj._type == type)._icon) as GameObject).GetComponent<PackedSprite>();
	}
}
