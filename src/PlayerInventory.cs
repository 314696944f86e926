using UnityEngine;

/// <summary>
/// Shows one hero's level, damage per second, armor, HP and critical stats. When an unequipped item
/// is compared, each stat is recoloured higher, lower or equal against the current gear. Init must
/// run first, because it sets _content, which the other methods rely on. Update watches the HP and
/// damage scrolls: when one that was active at Init runs out, it recomputes the comparison so the
/// scroll bonus drops out of the figures.
/// </summary>
public class PlayerInventory : MonoBehaviour {
	public CharacterContentInventory inventoryController;
	public CharacterContentBackpack backpackController;
	public CharacterContentWarehouse warehouseController;
	public ItemIconBank itemIconBank;
	public HeroInfoPopup heroInfoPopup;

	public Transform viewportPivot;
	public Camera heroCamera;

	public GameObject _meleeDamageIcon;
	public GameObject _rangedDamageIcon;
	
	public UIButton _heroInfoButton;

	public StatDisplay _levelStat;
	public StatDisplay _damageStat;
	public StatDisplay _armorStat;
	public StatDisplay _hpStat;
    public StatDisplay _criticalStat;

	/// <summary>
	/// Indexed by StatEnhanceFeedback values, so it needs at least as many entries as that enum's
	/// largest value used here plus one.
	/// </summary>
	public Color[] _colors;
	private Color[] colors;
	public ScrollFeedbackIconList _scrollFeedback;

	private BaseABContent _content;
	/// <summary>
	/// Snapshot from Init. Update only clears it, when the scroll stops being active; it is never
	/// set again before the next Init.
	/// </summary>
	private bool _isDamageScrollActive;
	private bool _isHPScrollActive;

	public void Init(BaseABContent content) {
		_content = content;

		// Exactly one of the two damage icons is rendered, chosen by the hero type.
		bool isMelee = CharTypeUtil.IsMelee(content.type);
		_meleeDamageIcon.renderer.enabled = isMelee;
		_rangedDamageIcon.renderer.enabled = !isMelee;

        _isDamageScrollActive = CacheScrolls.IsActive(ScrollAsset.scrollHeroDmg);
        _isHPScrollActive = CacheScrolls.IsActive(ScrollAsset.scrollHeroHp);

		_heroInfoButton.scriptWithMethodToInvoke = this;
		_heroInfoButton.methodToInvoke = "ShowHeroInfo";
		
		_scrollFeedback.Init();
		Refresh();
	}

	public void Refresh() {
        UpdateBaseStats();
	}

    private void UpdateBaseStats()
    {
        CharInformation charInformation = CacheTeamInfo.GetCharInformationForHero(_content.type);
        // The stats include the team pet, so the displayed figures change with the pet.
        StatSet statSet = StatusController.CalculateInitialStats(charInformation.GetCharStats(), charInformation.inventory, charInformation.charType, LevelManager.GetInstance().team.pet);

        _levelStat.Refresh(charInformation.level.ToString(), _colors[(int)StatEnhanceFeedback.Base]);
        // The level and the base stats are all drawn in the Base colour; DPS and HP are rounded to
        // whole numbers.
        _damageStat.Refresh(GetDPS(statSet).ToString("0"), _colors[(int)StatEnhanceFeedback.Base], StatFeedback.Base);
        _armorStat.Refresh(statSet.GetStatReadable(Stat.Armor), _colors[(int)StatEnhanceFeedback.Base], StatFeedback.Base);
        _hpStat.Refresh(GetMaxLife(statSet).ToString("0"), _colors[(int)StatEnhanceFeedback.Base], StatFeedback.Base);
        _criticalStat.Refresh(statSet.GetStatReadable(Stat.Critical), _colors[(int)StatEnhanceFeedback.Base], StatFeedback.Base);
    }

	/// <summary>
	/// Only an active-to-inactive change triggers a recompute; a scroll that becomes active after
	/// Init is not picked up here.
	/// </summary>
	void Update () {
		bool shouldCompare = false;
		if (_isDamageScrollActive && !CacheScrolls.IsActive(ScrollAsset.scrollHeroDmg)) {
			_isDamageScrollActive = false;
			shouldCompare = true;
		}
		if (_isHPScrollActive && !CacheScrolls.IsActive(ScrollAsset.scrollHeroHp)) {
			_isHPScrollActive = false;
			shouldCompare = true;
		}
		if (shouldCompare) {
            CompareWithItem(_content.GetSelectedItem);
        }
	}
	public void CompareWithItem(Item item) {
		// A copy is compared, so the caller's item is not touched by the comparison.
		Item aux = item != null ? item.Copy() : null;

		if (_content != null && _content.Model != null) 
		{
			CharInformation charInformation = CacheTeamInfo.GetCharInformationForHero(_content.type);

			StatSet statSet = StatusController.CalculateInitialStats(charInformation.GetCharStats(), charInformation.inventory, charInformation.charType, LevelManager.GetInstance().team.pet);
			// An item already in the hero's inventory, or no item, falls back to the plain base
			// stats.
			if (aux != null && !charInformation.inventory.HasItem(aux._id)) {
				// Five slots are assumed, with EquipSlot values 0 to 4. The selected item replaces
				// whatever sits in its slot; for example, a selected item in slot 2 keeps slots 0,
				// 1, 3 and 4 from current gear.
				Item[] comparedInventory = new Item[5];
				for (int i=0; i<5; i++) {
                    comparedInventory[i] = i == (int)_content.GetSelectedItem.slot ? _content.GetSelectedItem : charInformation.inventory.GetItemAtSlot((EquipSlot)i);
				}
				StatSet statSetWithItem = StatusController.CalculateInitialStats(charInformation.GetCharStats(), new Inventory(comparedInventory), charInformation.charType, LevelManager.GetInstance().team.pet);

                _levelStat.Refresh(charInformation.level.ToString(), _colors[(int)StatEnhanceFeedback.Equal]);
                int statEnhanceUsed = (int)StatEnhanceFeedback.Equal;
                // Each stat is compared separately. For example, HP 320 with the item against 300
                // without it picks Higher, while DPS 18 against 18 picks Equal.
                statEnhanceUsed = (GetMaxLife(statSetWithItem) > GetMaxLife(statSet)) ? (int)StatEnhanceFeedback.Higher : (GetMaxLife(statSetWithItem) < GetMaxLife(statSet)) ? (int)StatEnhanceFeedback.Lower : (int)StatEnhanceFeedback.Equal;
                // The StatFeedback value passed is the enhance index minus one.
                _hpStat.Refresh(GetMaxLife(statSetWithItem).ToString("0"), _colors[statEnhanceUsed], (StatFeedback)statEnhanceUsed - 1);
                statEnhanceUsed = (statSetWithItem.armor > statSet.armor) ? (int)StatEnhanceFeedback.Higher : (statSetWithItem.armor < statSet.armor) ? (int)StatEnhanceFeedback.Lower : (int)StatEnhanceFeedback.Equal;
                _armorStat.Refresh(statSetWithItem.GetStatReadable(Stat.Armor), _colors[statEnhanceUsed], (StatFeedback)statEnhanceUsed - 1);
                statEnhanceUsed = (GetDPS(statSetWithItem) > GetDPS(statSet)) ? (int)StatEnhanceFeedback.Higher : (GetDPS(statSetWithItem) < GetDPS(statSet)) ? (int)StatEnhanceFeedback.Lower : (int)StatEnhanceFeedback.Equal;
                _damageStat.Refresh(GetDPS(statSetWithItem).ToString("0"), _colors[statEnhanceUsed], (StatFeedback)statEnhanceUsed - 1);
                statEnhanceUsed = (statSetWithItem.critical > statSet.critical) ? (int)StatEnhanceFeedback.Higher : (statSetWithItem.critical < statSet.critical) ? (int)StatEnhanceFeedback.Lower : (int)StatEnhanceFeedback.Equal;
                _criticalStat.Refresh(statSetWithItem.GetStatReadable(Stat.Critical), _colors[statEnhanceUsed], (StatFeedback)statEnhanceUsed - 1);
			} else {
                UpdateBaseStats();
			}
		}
	}

	private int GetMaxLife(StatSet statSet) {
        // An active scroll adds its bonus as a fraction. For example, maxLife 251 with a 0.1 bonus
        // gives 276.1, which rounds up to 277.
        float hpScrollBonusPercentage = 1f + (CacheScrolls.IsActive(ScrollAsset.scrollHeroHp) ? CacheScrolls.EffectBonus(ScrollAsset.scrollHeroHp) : 0f);
        return Mathf.CeilToInt(statSet.maxLife * hpScrollBonusPercentage);
	}

	private int GetDPS(StatSet statSet) {
        float dpsScrollBonusPercentage = 1f + (CacheScrolls.IsActive(ScrollAsset.scrollHeroDmg) ? CacheScrolls.EffectBonus(ScrollAsset.scrollHeroDmg) : 0f);
        // Average hit × scroll bonus × attacks per second × expected crit factor (1 + critical ×
        // criticalDamage). Example: average 10, no scroll, speed 1.5, critical 0.2, criticalDamage
        // 1 gives 10 × 1.5 × 1.2 = 18.
        return Mathf.CeilToInt(statSet.damage.GetTotalRange().Average * dpsScrollBonusPercentage * statSet.attackSpeed * (1f - statSet.critical + statSet.critical*(statSet.criticalDamage + 1f)));
	}

	private void ShowHeroInfo() {
		CharInformation charInformation = CacheTeamInfo.GetCharInformationForHero(_content.type);
		// The popup is instantiated from the prefab and then initialised with this hero's data and
		// the team pet.
		HeroInfoPopup popup = Instantiate(heroInfoPopup) as HeroInfoPopup;
		popup.Init(charInformation, LevelManager.GetInstance().team.pet);
	}
}
