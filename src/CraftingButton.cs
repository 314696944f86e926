/*
 * Drives one crafting option button for a given cost type, showing the icon for the selected
 * equipment slot, a title, the single and batch prices, and the expected stat rows. Init must run
 * first: it stores the hero type and inventory and clones five gear icons, one per slot index 0 to
 * 4. Refresh then shows the icon for the chosen slot, loads the crafting expectations for the
 * type, slot and cost, and lays out the visible rows. GetMaxBatchCraft sizes the batch price from
 * the bank balance and backpack space. FadeInOutContainer fades every sprite, text and button
 * under the container.
 */
using System.Collections;
using UnityEngine;

public class CraftingButton : MonoBehaviour
{
	public CurrencyField _currencyField;

	public CurrencyField _batchCurrencyField;

	public Transform iconPivot;

	public GameObject container;

	public SpriteText _title;

	public GameObject _base1Field;

	public GameObject _base2Field;

	public GameObject _bonusField;

	public GameObject _masteryField;

	public GameObject _bonusAndMasteryContainer;

	public GameObject _hpIcon;

	public GameObject _meleeDamageIcon;

	public GameObject _rangedDamageIcon;

	private CraftCost cost;

	private GameObject[] gearIcons;

	/// <summary>
	/// Set by Refresh from the crafting cache. It is null when no expectations exist, and
	/// GetMaxBatchCraft reads it as the per-item price.
	/// </summary>
	public CraftingExpectations expectations;

	private CharType _type;

	private PlayerInventory _inventory;

	/// <summary>
	/// True while a fade coroutine runs. Fade requests made during that time are ignored, not
	/// queued.
	/// </summary>
	private bool fadeInOutEffect;

	public void Init(CraftCost cost, IconButtons itemIconBank, CharType type, PlayerInventory inventory)
	{
		_inventory = inventory;
		_type = type;
		this.cost = cost;
		// Gold crafting tints the icons yellow; every other cost leaves them white.
		Color color = (cost != CraftCost.Gold) ? Color.white : new Color(1f, 0.9f, 0.1f, 1f);
		gearIcons = new GameObject[5];
		for (int i = 0; i < 5; i++)
		{
			// The loop index is cast to EquipSlot, so slots 0 to 4 must match the five icons that
			// Refresh toggles by the same index.
			gearIcons[i] = (UnityEngine.Object.Instantiate(itemIconBank.GetIconButtonForGear((EquipSlot)i).gameObject) as GameObject);
			gearIcons[i].transform.parent = iconPivot;
			// Each icon sits at local z -0.1 under the pivot, at unit scale.
			gearIcons[i].transform.localPosition = Vector3.back * 0.1f;
			gearIcons[i].transform.localScale = Vector3.one;
			gearIcons[i].GetComponent<PackedSprite>().SetColor(color);
		}
	}

	public CraftCost Cost
	{
		get
		{
			return cost;
		}
	}

	public void FadeInOutContainer(bool fadeIn, float t)
	{
		if (!fadeInOutEffect)
		{
			StartCoroutine(FadeInOut(fadeIn, t));
		}
	}

	private IEnumerator FadeInOut(bool fadeIn, float time)
	{
		fadeInOutEffect = true;
		float tLimit = time;
		float t = 0f;
		float alpha = 0f;
		// The children are collected once, so objects added under the container during the fade
		// are not faded.
		PackedSprite[] pss = container.GetComponentsInChildren<PackedSprite>();
		SpriteText[] sts = container.GetComponentsInChildren<SpriteText>();
		UIButton[] btn = container.GetComponentsInChildren<UIButton>();
		while (t < tLimit)
		{
			t += Time.deltaTime;
			// Alpha rises linearly from 0 to 1 for a fade-in, or falls from 1 to 0 for a fade-out.
			// On the last step t is at or past the limit, so clamping ends exactly at 1 or 0. If
			// time is zero or less, the loop never runs and colors stay unchanged.
			alpha = Mathf.Clamp01((!fadeIn) ? (1f - t / tLimit) : (t / tLimit));
			PackedSprite[] packedSprites = pss;
			foreach (PackedSprite packedSprite in packedSprites)
			{
				Color newColor = packedSprite.color;
				newColor.a = alpha;
				packedSprite.SetColor(newColor);
			}
			SpriteText[] spriteTexts = sts;
			foreach (SpriteText spriteText in spriteTexts)
			{
				Color textColor = spriteText.color;
				textColor.a = alpha;
				spriteText.SetColor(textColor);
			}
			UIButton[] buttons = btn;
			foreach (UIButton button in buttons)
			{
				Color buttonColor = button.color;
				buttonColor.a = alpha;
				button.SetColor(buttonColor);
			}
			yield return null;
		}
		fadeInOutEffect = false;
	}

	public int GetMaxBatchCraft(PlayerInventory inventory)
	{
		// Gold costs are paid in gold; every other cost is paid in silver.
		Currency currency = (cost != CraftCost.Gold) ? Currency.Silver : Currency.Gold;
		int bankBalance = CacheTeamInfo.GetBankBalance(currency);
		int minBatch = 2;
		int emptySlotCount = _inventory.backpackController.GetEmptySlotCount();
		// Example: a balance of 1000 and a per-item cost of 150 give 6 affordable items. With 4
		// empty backpack slots the smaller value is 4, and the clamp to the range 2 to 8 keeps 4.
		// The result is never below 2 or above 8. The empty-slot count comes from the inventory
		// stored by Init.
		int affordableCount = bankBalance / expectations.cost;
		int batchCount = Mathf.Min(emptySlotCount, affordableCount);
		return Mathf.Clamp(batchCount, minBatch, 8);
	}

	public void Refresh(CharType type, EquipSlot slot)
	{
		// Does nothing until Init has created the gear icons.
		if (gearIcons == null)
		{
			return;
		}
		for (int i = 0; i < 5; i++)
		{
			gearIcons[i].SetActiveRecursively(i == (int)slot);
		}
		CraftingExpectations expectations = CacheCrafting.GetExpectations(type, slot, cost);
		this.expectations = expectations;
		// Without expectations the method stops after toggling the icons, leaving the title,
		// prices and rows from the previous call.
		if (expectations == null)
		{
			return;
		}
		_title.Text = cost.ToString().ToUpper() + " " + Item.GetEquipCategoryName(slot).ToUpper();
		_currencyField.SetupForCurrency((cost != CraftCost.Gold) ? Currency.Silver : Currency.Gold, expectations.cost);
		// The batch price is the per-item cost times the batch size from GetMaxBatchCraft, so
		// expectations must be assigned before this call.
		_batchCurrencyField.SetupForCurrency((cost != CraftCost.Gold) ? Currency.Silver : Currency.Gold, GetMaxBatchCraft(_inventory) * expectations.cost);
		System.Collections.Generic.List<GameObject> visibleRows = new System.Collections.Generic.List<GameObject>();
		if (!string.IsNullOrEmpty(expectations.baseString))
		{
			visibleRows.Add(_base1Field.gameObject);
			_base1Field.gameObject.SetActiveRecursively(true);
			SetLabel(_base1Field, ColorPalette.craftingExpectationsAttribute, expectations.baseString);
		}
		else
		{
			_base1Field.gameObject.SetActiveRecursively(false);
		}
		// Weapons and sidearms show a melee or ranged damage icon, depending on the hero type. All
		// other slots show the health icon.
		bool isWeapon = slot == EquipSlot.Weapon || slot == EquipSlot.Sidearm;
		_hpIcon.SetActiveRecursively(!isWeapon);
		_meleeDamageIcon.SetActiveRecursively(isWeapon && CharTypeUtil.IsMelee(_type));
		_rangedDamageIcon.SetActiveRecursively(isWeapon && !CharTypeUtil.IsMelee(_type));
		if (!string.IsNullOrEmpty(expectations.baseString2))
		{
			visibleRows.Add(_base2Field.gameObject);
			_base2Field.gameObject.SetActiveRecursively(true);
			SetLabel(_base2Field, ColorPalette.craftingExpectationsAttribute, expectations.baseString2);
		}
		else
		{
			_base2Field.gameObject.SetActiveRecursively(false);
		}
		if (!string.IsNullOrEmpty(expectations.bonusString))
		{
			// The bonus and mastery fields share one container, so only the bonus text adds a row.
			// A mastery text on its own adds no row.
			visibleRows.Add(_bonusAndMasteryContainer.gameObject);
			_bonusField.gameObject.SetActiveRecursively(true);
			SetLabel(_bonusField, ColorPalette.craftingExpectationsAttribute, expectations.bonusString);
		}
		else
		{
			_bonusField.gameObject.SetActiveRecursively(false);
		}
		if (!string.IsNullOrEmpty(expectations.masteryString))
		{
			_masteryField.gameObject.SetActiveRecursively(true);
			SetLabel(_masteryField, ColorPalette.craftingExpectationsAttribute, expectations.masteryString);
		}
		else
		{
			_masteryField.gameObject.SetActiveRecursively(false);
		}
		float rowSpacing = 0.12f;
		// Rows are centered around zero, then shifted down by 0.09. Example: three rows give topY
		// 0.18 and y values of 0.09, -0.03 and -0.15, each with z set to -0.2.
		float topY = visibleRows.Count * rowSpacing * 0.5f;
		for (int j = 0; j < visibleRows.Count; j++)
		{
			visibleRows[j].transform.localPosition = new Vector3(visibleRows[j].transform.localPosition.x, topY - rowSpacing * (float)j - 0.09f, -0.2f);
		}
	}

	private void SetLabel(GameObject field, Color color, string text)
	{
		SpriteText label = field.GetComponentInChildren<SpriteText>();
		if (label != null)
		{
			// The color's string form is prepended to the text. A field without a SpriteText child
			// is left unchanged.
			label.Text = color.ToString() + text;
		}
	}

	private static string GetMasteryName(EquipSlot slot)
	{
		switch (slot)
		{
		case EquipSlot.Accessory:
			return "Jewelcrafter";
		case EquipSlot.Armor:
			return "Armorsmith";
		case EquipSlot.Helm:
			return "Helmsmith";
		case EquipSlot.Weapon:
			return "Weaponsmith";
		case EquipSlot.Sidearm:
			return "Sidearmsmith";
		default:
			return null;
		}
	}
}
