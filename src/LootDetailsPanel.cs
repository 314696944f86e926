/*
 * Shows the detail view for a revealed LootBag. All three sub-panels are hidden first, then at
 * most one is enabled and filled according to the loot type, and the optional label is set last.
 */
using UnityEngine;

public class LootDetailsPanel : MonoBehaviour
{
	public ItemDetailsPanel _itemDetailsPanel;
	public CurrencyField _currencyField;
	public SimplifiedPanel _simplifiedPanel;
	public LootLabel _lootLabel;
	
	public void Setup(LootBag loot)
	{
		_itemDetailsPanel.gameObject.SetActiveRecursively(false);
		_currencyField.gameObject.SetActiveRecursively(false);
		_simplifiedPanel.gameObject.SetActiveRecursively(false);
		
		// Silver and Stone show an approximated amount string, while Gold shows the exact integer.
		// Scroll and any type without a case leave every sub-panel hidden.
		switch (loot.Item)
		{
		case SurpriseItem.Silver:
			_currencyField.gameObject.SetActiveRecursively(true);
			_currencyField.SetupForCurrency(Currency.Silver, NumberUtil.NumberToApproximateString((int)loot.desc.value), false);
			break;
		
		case SurpriseItem.Stone:
			_currencyField.gameObject.SetActiveRecursively(true);
			_currencyField.SetupForCurrency(Currency.Stone, NumberUtil.NumberToApproximateString((int)loot.desc.value), false);
			break;
		
		case SurpriseItem.Gold:
			_currencyField.gameObject.SetActiveRecursively(true);
			_currencyField.SetupForCurrency(Currency.Gold, (int)loot.desc.value);
			break;
		
		case SurpriseItem.Mercenary:
			_simplifiedPanel.gameObject.SetActiveRecursively(true);
			_simplifiedPanel.Setup(loot.MercenaryDescription);
			break;
		
		case SurpriseItem.Equipment:
			_itemDetailsPanel.gameObject.SetActiveRecursively(true);
			_itemDetailsPanel.Setup(loot.ItemDescription);
			break;
		
		case SurpriseItem.Food:
			_simplifiedPanel.gameObject.SetActiveRecursively(true);
			// The value is passed as a fraction, and SimplifiedPanel turns 0.25 into 25%.
			_simplifiedPanel.SetupFood(loot.Value);
			break;
			
		case SurpriseItem.Pet:
			_simplifiedPanel.gameObject.SetActiveRecursively(true);
			_simplifiedPanel.SetupPet(loot.Pet);
			break;
		}

		if (_lootLabel != null)
		{
			_lootLabel.Setup(loot);
		}
	}
}
