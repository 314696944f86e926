/*
 * Fills a result-screen panel with the looted item's name, details and icon, parenting the icon
 * under one of two containers by rarity and moving it to the GUI layer.
 */
using UnityEngine;

public class EquipItemContent : MonoBehaviour
{
	public SpriteText _titleLabel;
	
	public float _iconOffsetY = 0.5f;
	public Transform _iconContainer;
	public Transform _commonIconContainer;
	
	public ItemDetailsPanel _itemDetailsPanel;
	
	private LootBag _lootBag;
	
	public void Init ( ResultScreen resultScreen )
	{
		_lootBag = resultScreen.Loot;
		
		_titleLabel.Text = _lootBag.ItemDescription.NameWithoutLevel;
		
		_itemDetailsPanel.Setup(_lootBag.ItemDescription);
		
		GameObject icon = resultScreen.GetEquipmentIcon(_lootBag.ItemDescription);
		
		Transform iconContainer = _iconContainer;
		
		// Rarities up to Rare use the common container; higher ones keep _iconContainer.
		if ((int)_lootBag.ItemDescription.rarity <= (int)ItemRarity.Rare)
		{
			iconContainer = _commonIconContainer;
		}
		
		icon.transform.parent = iconContainer;
		icon.transform.localPosition = Vector3.zero;
		icon.transform.localScale = Vector3.one;
		
		Hierarchy.SetLayerRecursively(icon, CollisionLayers.GUI);
		
		OnEnable();
	}
	
	void OnEnable ()
	{
		// Skipped when Init has not yet stored a loot bag.
		if (_lootBag != null)
		{
			_itemDetailsPanel.Setup(_lootBag.ItemDescription);
		}
	}
}
