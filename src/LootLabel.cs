/*
 * Sets one line of caption text for a revealed LootBag from fixed format strings. It uses the
 * SpriteText found among the child objects at Awake.
 */
using UnityEngine;

public class LootLabel : MonoBehaviour
{
	private const string _itemText = "{0}'s {1}";
	private const string _scrollText = "{0} Scroll of {1}";
	private const string _resourceText = "A chest full of {0}";
	private const string _mercenaryText = "Mercenary {0}";
	
	private SpriteText _labelText;
	
	private void Awake()
	{
		_labelText = GetComponentInChildren<SpriteText>();
	}
	
	public void Setup(LootBag loot)
	{
		switch (loot.Item)
		{
		case SurpriseItem.Gold:
		case SurpriseItem.Silver:
		case SurpriseItem.Stone:
		case SurpriseItem.Food:
			// The enum name is lowercased, so Gold reads "A chest full of gold".
			_labelText.Text = string.Format(_resourceText, loot.Item.ToString().ToLower());
			break;
		
		case SurpriseItem.Mercenary:
			_labelText.Text = string.Format(_mercenaryText, CharInformation.HeroNameAtArmory(loot.MercenaryDescription.charInfo.charType));
			break;
		
		case SurpriseItem.Scroll:
			SchemaScrollLoot scroll = loot.ScrollDescription;
			// The rarity is formatted before the scroll title. Types without a case leave the
			// previous text in place.
			_labelText.Text = string.Format(_scrollText, scroll.rarity, ScrollInformation.GetTitle(scroll.scrollName));
			break;
		
		case SurpriseItem.Equipment:
			Item item = loot.ItemDescription;
			_labelText.Text = string.Format(_itemText, CharInformation.HeroNameAtArmory(item.charType), item.NameWithoutLevel);
			break;
			
		case SurpriseItem.Pet:
			_labelText.Text = string.Empty;
			break;
		}
	}
}
