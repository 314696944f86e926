/*
 * Draws a small row that shows where a revealed reward goes: the reward's icon, an arrow, then the
 * destination's icon (a building, a hero followed by the Blacksmith, or the team), plus a caption.
 * Every icon passes through PositionIcon, which moves it to the GUI layer, parents it to
 * _iconsAnchor and sets its offset and uniform scale. Gold, Silver, Stone and other unlisted types
 * hide the whole panel instead.
 */
using UnityEngine;

public class LootRelatedHeroBuildingPanel : MonoBehaviour
{
	private const string basicLabelFormat = "Added to {0}";
	private const string foodLabel = "Consumed by your team";
	private const string itemLabel = "Added to {0}'s Blacksmith stash";
	
	public Transform _iconsAnchor;
	public SpriteText _label;
	public LootContainerBank _lootContainerBank;
	public PackedSprite _heroIconPrefab;
	public ItemIconBank _itemIconBank;
	public GameObject _arrowPrefab;
	
	/// <summary>
	/// Horizontal spacing in anchor-local units. The two-step rows put the reward at
	/// -iconSeparation, the arrow at 0 and the target at +iconSeparation.
	/// </summary>
	public float iconSeparation = 0.3f;
	public float foodIconSeparation = 0.4f;

	public void Setup(LootBag loot)
	{
		switch(loot.Item)
		{
		case SurpriseItem.Mercenary:
			// A Mercenary reward leads to the Tavern, and its icon is always fetched with index 0.
			PositionIcon(GetSurpriseItemIcon(SurpriseItem.Mercenary).transform, -iconSeparation, 0.25f);
			SetupArrow(0f);
			SetupIcon(BuildingType.Tavern, iconSeparation);
			_label.Text = string.Format(basicLabelFormat, BuildingTypeUtil.GetName(BuildingType.Tavern));
			break;
			
		case SurpriseItem.Scroll:
			SetupIcon(loot.ScrollDescription, -iconSeparation);
			SetupArrow(0f);
			SetupIcon(BuildingType.Bazaar, iconSeparation);
			_label.Text = string.Format(basicLabelFormat, BuildingTypeUtil.GetName(BuildingType.Bazaar));
			break;
			
		// Equipment uses a five-step row of item, arrow, hero, arrow and Blacksmith at -2s, -s, 0,
		// s and 2s. With the default 0.3, that is -0.6, -0.3, 0, 0.3 and 0.6.
		case SurpriseItem.Equipment:
			Item item = loot.ItemDescription;
			SetupIcon(item, -2 * iconSeparation);
			SetupArrow(-iconSeparation);
			SetupIcon(item.charType, 0);
			SetupArrow(iconSeparation);
			SetupIcon(BuildingType.Blacksmith, 2 * iconSeparation);
			
			_label.Text = string.Format(itemLabel, CharInformation.HeroNameAtArmory(item.charType));
			break;
			
		case SurpriseItem.Food:
			// Food leads to a cluster of party portraits instead of a building, and uses the wider
			// foodIconSeparation.
			PositionIcon(GetSurpriseItemIcon(SurpriseItem.Food).transform, -foodIconSeparation, 0.5f);
			SetupArrow(0f);
			SetupTeamIcon(foodIconSeparation);
			
			_label.Text = foodLabel;
			break;
		
		case SurpriseItem.Pet:
			PositionIcon(GetSurpriseItemIcon(SurpriseItem.Pet).transform, -iconSeparation, 0.4f);
			SetupArrow(0f);
			SetupIcon(BuildingType.Petshop, iconSeparation);
			_label.Text = string.Format(basicLabelFormat, BuildingTypeUtil.GetName(BuildingType.Petshop));
			break;
			
		// Unlisted types, including Gold, Silver and Stone, hide the panel and add no icons.
		default:
			gameObject.SetActiveRecursively(false);
			break;
		}
	}

	/// <summary>
	/// The same two-step layout for a scroll without scroll details: the generic scroll resource
	/// icon, an arrow, and the Bazaar.
	/// </summary>
	public void SetupScroll()
	{
		GameObject scroll = IconBankManager.Instance.GetResoucesIcon(ResourcesIconType.Scroll, 0);
		PositionIcon(scroll.transform, -iconSeparation, 0.3f);
		SetupArrow(0f);
		SetupIcon(BuildingType.Bazaar, iconSeparation);
		_label.Text = string.Format(basicLabelFormat, BuildingTypeUtil.GetName(BuildingType.Bazaar));
	}
	
	private void SetupArrow(float xOffset)
	{
		// Each arrow is a fresh copy of the prefab, shown at scale 1.
		GameObject arrow = Instantiate(_arrowPrefab) as GameObject;
		PositionIcon(arrow.transform, xOffset, 1f);
	}

	private void SetupIcon(Item item, float xOffset)
	{
		// The item icon is fetched for the item's own hero.
		GameObject icon = _itemIconBank.GetIconForItem(item, item.charType, true, true);
		PositionIcon(icon.transform, xOffset, 1f);
	}
	
	private void SetupIcon(SchemaScrollLoot scroll, float xOffset)
	{
		GameObject icon = IconBankManager.Instance.GetScrollIcon(scroll.scrollName, scroll.rarity);
		PositionIcon(icon.transform, xOffset, 0.3f);
	}
	
	private void SetupIcon(CharType hero, float xOffset)
	{
		PackedSprite icon = Instantiate(_heroIconPrefab) as PackedSprite;
		// The hero portrait uses the sprite frame named after the CharType value.
		icon.SetFrame(hero.ToString(), 0);
		PositionIcon(icon.transform, xOffset, 1f);
	}

	private void SetupIcon(BuildingType building, float xOffset)
	{
		GameObject icon = IconBankManager.Instance.GetBuildingIcon(building, 0);
		PositionIcon(icon.transform, xOffset, 0.75f);
	}
	
	/// <summary>
	/// Reads party slots 0, 1 and 2, so the party array needs at least three entries, and slots
	/// marked NotPlayerType are skipped. Slot 0 sits at the offset and slightly lower. Slots 1 and
	/// 2 sit 0.08 higher and 0.08 to the left and right, and each slot gets its own z.
	/// </summary>
	private void SetupTeamIcon(float xOffset)
	{
		CharType[] party = CacheTeamInfo.GetPartyMembers();
		if (party[0] != CharType.NotPlayerType)
		{
			PackedSprite icon = Instantiate(_heroIconPrefab) as PackedSprite;
			icon.SetFrame(party[0].ToString(), 0);
			
			PositionIcon(icon.transform, new Vector3(xOffset, -.06f, -.02f), 1f);
		}
		
		if (party[1] != CharType.NotPlayerType)
		{
			PackedSprite icon = Instantiate(_heroIconPrefab) as PackedSprite;
			icon.SetFrame(party[1].ToString(), 0);
			
			PositionIcon(icon.transform, new Vector3(xOffset - .08f, .08f, 0), 1f);
		}
		
		if (party[2] != CharType.NotPlayerType)
		{
			PackedSprite icon = Instantiate(_heroIconPrefab) as PackedSprite;
			icon.SetFrame(party[2].ToString(), 0);
			
			PositionIcon(icon.transform, new Vector3(xOffset + .08f, .08f, -.01f), 1f);
		}
	}

	/// <summary>
	/// The layer and parent are set before the position and scale, so these two assignments are the
	/// values the icon ends up with in the anchor's space.
	/// </summary>
	private void PositionIcon(Transform icon, float xOffset, float scale)
	{
		Hierarchy.SetLayerRecursively(icon.gameObject, CollisionLayers.GUI);
		Hierarchy.ParentToAndResetLocals(icon, _iconsAnchor);
		icon.localPosition = new Vector3(xOffset, 0f, 0f);
		icon.localScale = Vector3.one * scale;
	}
	
	private void PositionIcon(Transform icon, Vector3 offset, float scale)
	{
		Hierarchy.SetLayerRecursively(icon.gameObject, CollisionLayers.GUI);
		Hierarchy.ParentToAndResetLocals(icon, _iconsAnchor);
		icon.localPosition = offset;
		icon.localScale = Vector3.one * scale;
	}
	
	/// <summary>
	/// Returns null for types without a case, and Mercenary always uses index 0.
	/// </summary>
	private GameObject GetSurpriseItemIcon(SurpriseItem item)
	{
		switch (item)
		{
		case SurpriseItem.Stone: return IconBankManager.Instance.GetResoucesIcon(ResourcesIconType.Stone, 0);
		case SurpriseItem.Silver: return IconBankManager.Instance.GetResoucesIcon(ResourcesIconType.Silver, 0);
		case SurpriseItem.Gold: return IconBankManager.Instance.GetResoucesIcon(ResourcesIconType.Gold, 0);
		case SurpriseItem.Food: return IconBankManager.Instance.GetResoucesIcon(ResourcesIconType.Food, 0);
		case SurpriseItem.Mercenary: return IconBankManager.Instance.GetMercenaryIcon(0, false);
		case SurpriseItem.Pet: return IconBankManager.Instance.GetPetSpriteIcon(CacheThemedSeason.GetCurrentEventPet());
		default: return null;
		}
	}
}
