/*
 * Shows a character's stats in the description panel when the target has character info and an
 * Armory-mode description, and otherwise falls back to the plain or empty description.
 * SetDescription compares the incoming character with the cached _charInformation to choose
 * between a full rebuild and a stats-only refresh. Both paths derive the HP and attack text from
 * the initial stats plus any active scroll bonuses.
 */
using System;
using UnityEngine;

public class DescriptionTabArmory : DescriptionArea
{
	public GameObject _characterDescriptionContainer;

	public SpriteText _hpValue;

	public SpriteText _armorValue;

	public SpriteText _attackValue;

	public SpriteText _criticalValue;

	public GameObject _meleeDamageIcon;

	public GameObject _rangedDamageIcon;

	private CharInformation _charInformation;

	protected override void Awake()
	{
		base.Awake();
		_characterDescriptionContainer.SetActiveRecursively(false);
	}

	protected override void GetTargetDescription()
	{
		bool hasTarget = null != target;
		if (hasTarget)
		{
			CharInformation charInformation = target.GetCharInformation();
			Description description = target.GetDescription();
			bool showStats = charInformation != null && description.mode == DescriptionArea.Mode.Armory;
			if (showStats)
			{
				SetDescription(charInformation, description);
			}
			else
			{
				// Clearing the cache means that returning to Armory mode later always takes the
				// full-rebuild path.
				_charInformation = null;
				bool hasDescription = description != null;
				if (hasDescription)
				{
					SetDescription(description);
				}
				else
				{
					SetDescription(Description.emptyDescription);
				}
			}
			_characterDescriptionContainer.SetActiveRecursively(showStats);
		}
	}

	private void SetDescription(CharInformation charInfo, Description description)
	{
		// A full rebuild happens when nothing is cached or the character type changed. The same
		// type at a new level only refreshes the numbers, and the same type at the same level
		// changes nothing.
		bool isNewCharType = null == _charInformation || _charInformation.charType != charInfo.charType;
		if (isNewCharType)
		{
			_charInformation = charInfo;
			Init(target);
			title.Text = description.title;
			StatSet statSet = StatusController.CalculateInitialStats(charInfo.GetCharStats(), charInfo.inventory, charInfo.charType, LevelManager.GetInstance().team.pet);
			_hpValue.Text = GetMaxLife(statSet);
			_armorValue.Text = statSet.GetStatReadable(Stat.Armor);
			_criticalValue.Text = statSet.GetStatReadable(Stat.Critical);
			_attackValue.Text = GetDPS(statSet);
			bool isMelee = CharTypeUtil.IsMelee(charInfo.charType);
			_meleeDamageIcon.renderer.enabled = isMelee;
			_rangedDamageIcon.renderer.enabled = !isMelee;
			// The body text is restarted from empty, and nextIndex starts at the first ')' in
			// targetBody, or -1 if there is none.
			targetBody = ColorPalette.descriptionAreaDefault.ToString() + description.body;
			body.Text = string.Empty;
			bodyLength1 = 0f;
			lastIndex = 0;
			nextIndex = targetBody.IndexOf(")", 0);
		}
		else
		{
			bool levelChanged = _charInformation.level != charInfo.level;
			if (levelChanged)
			{
				_charInformation = charInfo;
				StatSet newStatSet = StatusController.CalculateInitialStats(charInfo.GetCharStats(), charInfo.inventory, charInfo.charType, LevelManager.GetInstance().team.pet);
				_hpValue.Text = GetMaxLife(newStatSet);
				_armorValue.Text = newStatSet.GetStatReadable(Stat.Armor);
				_criticalValue.Text = newStatSet.GetStatReadable(Stat.Critical);
				_attackValue.Text = GetDPS(newStatSet);
			}
		}
	}

	private string GetMaxLife(StatSet statSet)
	{
		// An active hero HP scroll adds its bonus to the multiplier, so maxLife 100 with a bonus
		// of 0.25 gives 125.
		float lifeMultiplier = 1f + (CacheScrolls.IsActive(ScrollAsset.scrollHeroHp) ? CacheScrolls.EffectBonus(ScrollAsset.scrollHeroHp) : 0f);
		return Mathf.CeilToInt(statSet.maxLife * lifeMultiplier).ToString("0");
	}

	private string GetDPS(StatSet statSet)
	{
		float damageMultiplier = 1f + (CacheScrolls.IsActive(ScrollAsset.scrollHeroDmg) ? CacheScrolls.EffectBonus(ScrollAsset.scrollHeroDmg) : 0f);
		// This is expected damage per second including crits: an average of 10, attackSpeed 1.5,
		// critical 0.2, criticalDamage 1 and no scroll give 10 * 1.5 * (0.8 + 0.4) = 18.
		return Mathf.CeilToInt(statSet.damage.GetTotalRange().Average * damageMultiplier * statSet.attackSpeed * (1f - statSet.critical + statSet.critical * (statSet.criticalDamage + 1f))).ToString("0");
	}
}
