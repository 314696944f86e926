/*
 * Shows the end-of-ceremony message in one of three forms: chest, scroll chest or gift chest. Each
 * Show coroutine first runs its Setup, which sets the label text, activates the whole object and
 * then switches off the particle and whichever panels or anchors that form does not use. The chest
 * forms then play this object's animation and wait for it to finish. The gift form instead puts an
 * icon for the LootBag under the loot-bag anchor, scales it by item kind, and fills the details
 * and related-building panels from the same bag. Hide destroys the object.
 */
using System.Collections;
using UnityEngine;
using JsonFx.Json;

public class BazaarCerimonyEndMessage : MonoBehaviour
{
	/// <summary>
	/// These are uniform scale factors that SetupLootIcon applies by item kind; for example, a Gold
	/// icon ends up at Vector3.one * 0.55.
	/// </summary>
	private const float RESOURCES_ICONS_SCALE = 0.55f;
	private const float MERCENARY_ICONS_SCALE = 0.4f;
	private const float SCROLL_ICONS_SCALE = 0.4f;
	
	public SpriteText _endMessageLabel;
	public GameObject _particle;
	public string _chestText;
	public string _scrollChestText;
	public SpriteText _labelCollect;
	public Transform _lootBagAnchor;
	public LootContainerBank _lootContainerBank;
	public ItemIconBank _itemIcons; 
	public LootDetailsPanel _lootDetailsPanel;
	public LootRelatedHeroBuildingPanel _lootRelatedHeroBuildingsPanel;
	public GameObject[] _buildingAnchors;

	/// <summary>
	/// This is a coroutine, so callers can yield on it to wait until the animation has finished.
	/// </summary>
	public IEnumerator ShowChestMessage()
	{
		SetupChest();
		yield return StartCoroutine( AnimationUtil.PlayAndWait( gameObject.animation ) );	
	}
	
	public IEnumerator ShowScrollChestMessage()
	{
		SetupScrollChest();
		yield return StartCoroutine( AnimationUtil.PlayAndWait( gameObject.animation ) );
		
		SchemaScrollLoot scrollLoot = new SchemaScrollLoot();
		scrollLoot.rarity = ScrollType.Inferior;
		scrollLoot.scrollName = ScrollAsset.Number;
		_lootRelatedHeroBuildingsPanel.SetupScroll();
	}
	
	/// <summary>
	/// Nothing is animated here; the icon and both panels are filled, and the coroutine then ends
	/// after one frame.
	/// </summary>
	public IEnumerator ShowGiftChestMessage( LootBag loot )
	{
		SetupGiftChest();
		SetupLootIcon( loot );
		_lootDetailsPanel.Setup( loot );
		_lootRelatedHeroBuildingsPanel.Setup( loot );
		yield return null;		
	}	
	
	public void Hide()
	{
		Destroy(gameObject);
	}
	
	private void SetupChest()
	{
		_endMessageLabel.Text = _chestText;
		
		// The recursive activation turns on every child, so the deactivations below must come
		// after it.
		gameObject.SetActiveRecursively( true );
		_particle.SetActiveRecursively( false );
		
		_lootDetailsPanel.gameObject.SetActiveRecursively( false );
		_lootRelatedHeroBuildingsPanel.gameObject.SetActiveRecursively( false );
	}
	
	private void SetupScrollChest()
	{
		_endMessageLabel.Text = _scrollChestText;
		_labelCollect.text = "Check your Bazaar to use your new scrolls.";
		
		gameObject.SetActiveRecursively( true );
		_particle.SetActiveRecursively( false );
		
		_lootDetailsPanel.gameObject.SetActiveRecursively( false );
		_lootRelatedHeroBuildingsPanel.gameObject.SetActiveRecursively( false );		

		foreach(GameObject go in _buildingAnchors)
		{
			go.SetActiveRecursively( false );
		}		
	}
	
	private void SetupGiftChest()
	{
		_endMessageLabel.Text = string.Empty;
		
		// Unlike SetupChest, this leaves the details and related-building panels active, because
		// ShowGiftChestMessage fills them right after.
		gameObject.SetActiveRecursively( true );
		_particle.SetActiveRecursively( false );
		_labelCollect.gameObject.SetActiveRecursively( false );

		foreach(GameObject go in _buildingAnchors)
		{
			go.SetActiveRecursively( false );
		}
	}
		
	private void SetupLootIcon( LootBag loot)
	{
		GameObject icon = null;
		
		// Equipment and Pet have their own icon sources. Every other kind goes through
		// GetSurpriseItemIcon, which returns null for kinds it has no case for.
		if( loot.Item == SurpriseItem.Equipment )
		{
			icon = _itemIcons.GetIconForItem( loot.ItemDescription, loot.ItemDescription.charType, true, true );
		}
		else if( loot.Item == SurpriseItem.Pet )
		{
			icon = IconBankManager.Instance.GetPetSpriteIcon(loot.Pet);
		}
		else
		{
			icon = GetSurpriseItemIcon( loot.Item );
		}

		if(icon != null)
		{
			// The icon's layer is matched to this object's layer so that it renders together with
			// the message.
			Hierarchy.ParentToAndResetLocals( icon.transform, _lootBagAnchor);
			Hierarchy.SetLayerRecursively( icon, gameObject.layer );

			// Kinds without a case here, such as Gift, Honor, Food or Equipment, keep whatever
			// scale they have after reparenting.
			switch(loot.Item)
			{
				case SurpriseItem.Scroll:
					icon.transform.localScale = Vector3.one * SCROLL_ICONS_SCALE;
					break;
				 
				
				case SurpriseItem.Gold:
				case SurpriseItem.Silver:
				case SurpriseItem.Stone:
					icon.transform.localScale = Vector3.one * RESOURCES_ICONS_SCALE;
					break;
				 
				case SurpriseItem.Mercenary: 
				case SurpriseItem.Pet:
					icon.transform.localScale = Vector3.one * MERCENARY_ICONS_SCALE;
					break;
			}
		}
		else
		{			
			Debug.Log("Unidentified loot bag!");
		}
	}
	
	/// <summary>
	/// Maps a loot kind to a bank icon, with 0 as the second argument. Pet and Equipment have no
	/// case and return null, but SetupLootIcon handles both before it calls this method.
	/// </summary>
	private GameObject GetSurpriseItemIcon(SurpriseItem item)
	{
		
		switch(item)
		{
			case SurpriseItem.Gift: return IconBankManager.Instance.GetResoucesIcon( ResourcesIconType.Gift, 0 );
			case SurpriseItem.Stone: return IconBankManager.Instance.GetResoucesIcon( ResourcesIconType.Stone, 0 );
			case SurpriseItem.Silver: return IconBankManager.Instance.GetResoucesIcon( ResourcesIconType.Silver, 0 );
			case SurpriseItem.Honor: return IconBankManager.Instance.GetResoucesIcon( ResourcesIconType.Honor, 0 );
			case SurpriseItem.Gold: return IconBankManager.Instance.GetResoucesIcon( ResourcesIconType.Gold, 0 );
			case SurpriseItem.Scroll: return IconBankManager.Instance.GetResoucesIcon( ResourcesIconType.Scroll, 0 );
			case SurpriseItem.Food: return IconBankManager.Instance.GetResoucesIcon( ResourcesIconType.Food, 0 );
			case SurpriseItem.Mercenary: return IconBankManager.Instance.GetMercenaryIcon(0, false);
		}
		
		return null;
	}		
}
