/*
 * Drives one revealed-item card. Setup restores the card's scale, replaces the item icon, fills
 * the details panel, swaps in the particle effect for the item's rarity and tints the background
 * to the rarity colour. Reset destroys the icon, returns the card's animation to its first frame
 * and shrinks the card to zero, so it stays hidden until the next Setup.
 */
using System;
using UnityEngine;

public class BazaarCerimonyContent : MonoBehaviour
{
	[Serializable]
	public class ContentRarityFx
	{
		public ItemRarity _rarity;

		public GameObject _particle;

		public GameObject Particle
		{
			get
			{
				return _particle;
			}
		}

		public ItemRarity Rarity
		{
			get
			{
				return _rarity;
			}
		}
	}

	public Transform _thumbAnchor;

	public Vector3 _iconScale;

	public ItemDetailsPanel _itemDetailsPanel;

	public SpriteText _passiveSkillDescription;

	public PackedSprite _background;

	public ContentRarityFx[] _rarityFx;

	private GameObject _rarityFxInstance;

	private GameObject _thumbInstance;

	private ItemIconBank _itemIconBank;

	public void Setup(ItemIconBank itemIconBank, Item item)
	{
		base.transform.localScale = Vector3.one;
		_itemIconBank = itemIconBank;
		SpawnItemIcon(item);
		_itemDetailsPanel.Setup(item);
		SetupItemRarityFx(item.rarity);
	}

	/// <summary>
	/// Play, Sample and Stop pose the card at the start of its default clip without leaving the
	/// clip running.
	/// </summary>
	public void Reset()
	{
		UnityEngine.Object.Destroy(_thumbInstance);
		base.animation.Play();
		base.animation.Sample();
		base.animation.Stop();
		base.transform.localScale = Vector3.zero;
	}

	private void SpawnItemIcon(Item item)
	{
		UnityEngine.Object.Destroy(_thumbInstance);
		_thumbInstance = _itemIconBank.GetIconForItem(item, item.charType, true, true).gameObject;
		Hierarchy.ParentToAndResetLocals(_thumbInstance.transform, _thumbAnchor);
		_thumbInstance.transform.localScale = _iconScale;
		Hierarchy.SetLayerRecursively(_thumbInstance, base.gameObject.layer);
	}

	private void SetupItemRarityFx(ItemRarity rarity)
	{
		if (_rarityFxInstance != null)
		{
			UnityEngine.Object.Destroy(_rarityFxInstance);
		}
		ContentRarityFx[] rarityFx = _rarityFx;
		// Every entry with a matching rarity is checked. A rarity with no entry gets no effect,
		// but the background colour below is still set.
		foreach (ContentRarityFx contentRarityFx in rarityFx)
		{
			if (contentRarityFx.Rarity == rarity)
			{
				_rarityFxInstance = UnityEngine.Object.Instantiate(contentRarityFx.Particle) as GameObject;
				Hierarchy.ParentToAndResetLocals(_rarityFxInstance.transform, base.gameObject.transform);
				Hierarchy.SetLayerRecursively(_rarityFxInstance, base.gameObject.layer);
			}
		}
		_background.Color = ItemColorPalette.GetColor(rarity);
	}
}
