/*
 * Holds one character's level, life and stat sets, and builds its combat stats from base stats
 * plus inventory, pet and item-set bonuses. Current stats come from the static
 * CalculateInitialStats, which sums flat stats and gathers modifiers before ApplyMultipliers
 * combines them. Life is tracked twice: currentLife changes at once, while currentHealableLife
 * trails toward it in Update at a rate set by maxLife and toughness. Hits and heals go to
 * DamageManager, critical and dodge rolls go to separate CriticalController instances, and damage
 * listeners are called through NotifyDamage.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class StatusController
{
    public CharController owner;

    public int level;
    /// <summary>
    /// Trailing life value that Update moves toward currentLife at maxLife/toughness per second.
    /// </summary>
    public float currentHealableLife;
    public float currentLife;

	public StatSet baseStats;
	public StatSet initialStats;
    public StatSet currentStats;
    
    /// <summary>
    /// Multicast listeners added by AddEventTakeDamage and called by NotifyDamage.
    /// </summary>
    System.Action<float> eventTakeDamage;

    CriticalController criticalController;    
    CriticalController dodgeController;    
    /// <summary>
    /// Element rolled by GenerateSpectralElement and used in place of Spectral weapons; Neutral
    /// until the first roll.
    /// </summary>
    DamageElement _spectralGeneratedElement;

    //********************************************************************
    public float LifePercentageMax
    {
        get
        {
            // A zero max life returns 0 instead of dividing by zero. Example: 30 of 120 gives
            // 0.25.
            if(currentStats.maxLife == 0)
                return 0;
            
            return currentLife / currentStats.maxLife;
        }
    }

    //********************************************************************
    public float LifePercentageHealable
    {
        get
        {
            // Ratio of current to trailing life; e.g. 60 current against 80 healable gives 0.75,
            // moving back to 1 as Update closes the gap.
            if(currentHealableLife == 0)
                return 0;
            
            return currentLife / currentHealableLife;
        }
    }
    
    //********************************************************************
    public StatusController(CharController owner, CharStats charStats, Inventory inv, Pet pet)
    {
        this.owner = owner;
        baseStats = charStats.statSet.Copy();
        // Stats are calculated from the character's own type and level, and initialStats is taken
        // from the freshly calculated result.
        currentStats = CalculateInitialStats(charStats, inv, owner.CharType, pet);
        initialStats = currentStats.Copy();

        // Characters start at full life on both tracks.
        currentHealableLife = currentStats.maxLife;
        currentLife = currentStats.maxLife;

        this.level = charStats.level;

        // Separate instances are used for critical and dodge rolls.
        criticalController = new CriticalController();
        dodgeController = new CriticalController();

        // Critical icons are pooled in advance, 20 of them, only for in-battle non-pacifist
        // characters.
        if(this.owner.IsInBattle && !this.owner.IsPacifist)
        {
		    ObjectPool.instance.TryAddPoolElement(PrefabBank.Instance.criticalIcon,20);
		}
        
        // The weakness array is read in the order Air, Electric, Fire, Ice, Acid and needs at
        // least five entries; without it ElementWeakness stays null.
        if(charStats.elementWeakness != null)
        {
            this.ElementWeakness = new Dictionary<DamageElement, float>(5);
            ElementWeakness[DamageElement.Air] = charStats.elementWeakness[0];
            ElementWeakness[DamageElement.Electric] = charStats.elementWeakness[1];
            ElementWeakness[DamageElement.Fire] = charStats.elementWeakness[2];
            ElementWeakness[DamageElement.Ice] = charStats.elementWeakness[3];
            ElementWeakness[DamageElement.Acid] = charStats.elementWeakness[4];
        }


        _spectralGeneratedElement = DamageElement.Neutral;
	}

	//********************************************************************
	public Dictionary<DamageElement, float> ElementWeakness
	{
		get;
		private set;
	}

	//********************************************************************
    public void InitializeLifePercentage(float lifePercentage)
    {
        // E.g. maxLife 200 at 0.5 sets both life values to 100, so no trailing gap starts.
        currentLife = currentStats.maxLife * lifePercentage;
        currentHealableLife = currentLife;
    }
    
    //********************************************************************
    public static StatSet CalculateInitialStats(CharStats charStats, Inventory inv, CharType charType, Pet pet)
    {
		return (CalculateInitialStats(charStats.statSet, inv, charType, pet, charStats.level));
	}

    //********************************************************************
	public static StatSet CalculateInitialStats(StatSet baseStatSet, Inventory inv, CharType charType, Pet pet, int level)
	{
        StatSet sum = new StatSet();
        StatSetModification bonusStats = new StatSetModification();
        // Inventory base stats are added flat to the character's base, while inventory and pet
        // bonuses are gathered into one modification.
        if(inv != null)
        {
            sum += inv.GetBaseStats();
            bonusStats += inv.GetBonusStats();
        }
        
        if(pet != null)
        {
            pet.AddBonusStats(bonusStats);
        }

        // Item-set bonuses are requested even when the inventory or pet is null.
        bonusStats += ItemSetUtility.GetBonusStats(inv, charType, pet, level);
        
        StatSet calculatedStats = ApplyMultipliers(baseStatSet + sum, bonusStats);
	    return calculatedStats;
	}
    
    //********************************************************************
    public static StatSet ApplyMultipliers(StatSet baseStats, StatSetModification modification)
    {
		StatSet calculated = baseStats.Copy();

        // Life, armor, attack speed and walk speed scale by (1 + factor), so maxLife 100 with
        // factor 0.25 becomes 125; the other fields add the modifier directly, and fields not
        // listed keep the base value.
        calculated.maxLife = baseStats.maxLife + baseStats.maxLife * modification.maxLifeFactor;
        calculated.armor = baseStats.armor + baseStats.armor * modification.armorFactor;
        calculated.armorAir = baseStats.armorAir + modification.armorAirFlat;
        calculated.armorElectric = baseStats.armorElectric + modification.armorElectricFlat;
        calculated.armorFire = baseStats.armorFire + modification.armorFireFlat;
        calculated.armorIce = baseStats.armorIce + modification.armorIceFlat;
        calculated.armorPoison = baseStats.armorPoison + modification.armorPoisonFlat;

        calculated.critical = baseStats.critical + modification.criticalChanceFlat;
        calculated.criticalDamage = baseStats.criticalDamage + modification.criticalDamageFlat;

        calculated.attackSpeed = baseStats.attackSpeed + baseStats.attackSpeed * modification.attackSpeedFactor;
        calculated.dodge = baseStats.dodge + modification.dodgeChanceFlat;
        calculated.walkSpeed = baseStats.walkSpeed + baseStats.walkSpeed * modification.walkSpeedFactor;

        calculated.skillDamage = baseStats.skillDamage + modification.skillDamageIncreaseFactor;
        calculated.skillCooldown = baseStats.skillCooldown + modification.skillCooldownReductionFactor;
        calculated.skillDuration = baseStats.skillDuration + modification.skillDurationFactor;
        calculated.skillResistence = baseStats.skillResistence + modification.skillResistenceFactor;

        calculated.findFood = baseStats.findFood + modification.findFoodFlat;
        calculated.findGold = baseStats.findGold + modification.findGoldFlat;
        calculated.findItems = baseStats.findItems + modification.findItemsFlat;

        calculated.meleeResistence = baseStats.meleeResistence + modification.meleeResistenceFactor;
        calculated.projectileResistence = baseStats.projectileResistence + modification.projectileResistenceFactor;
        calculated.controlTimeResistence = baseStats.controlTimeResistence + modification.controlTimeResistenceFactor;

        
        // Damage is scaled by the damage factor first, then converted, then given the elemental
        // bonus factors.
        DamageSet damageSet = baseStats.damage * (1 + modification.damageFactor);
        modification.damageConversion.ApplyConversionTo(damageSet);
        modification.elementalDamageFactorSet.ApplyBonusFactorsTo(damageSet);
        calculated.damage = damageSet;

		return calculated;
	}
    

	//********************************************************************
	public static List<PassiveSkillDescriptor> GetAllPassiveSkills(Inventory inv, CharType charType, Pet pet, int level)
    {
        // Descriptors are gathered in slot order weapon, armor, helm, accessory, sidearm, then the
        // pet, then item sets; empty slots are skipped.
        List<PassiveSkillDescriptor> passiveSkills = new List<PassiveSkillDescriptor>();
        if(inv != null)
        {
            if(inv.Weapon != null)
            {
                PassiveSkillDescriptor.AccumulatePassiveSkillsIgnoringBaseStats(passiveSkills, inv.Weapon.passiveSkillDescriptors);
            }

            if(inv.Armor != null)
            {
            	PassiveSkillDescriptor.AccumulatePassiveSkillsIgnoringBaseStats(passiveSkills, inv.Armor.passiveSkillDescriptors);
            }

            if(inv.Helm != null)
            {
            	PassiveSkillDescriptor.AccumulatePassiveSkillsIgnoringBaseStats(passiveSkills, inv.Helm.passiveSkillDescriptors);
            }
            
            if(inv.Accessory != null)
            {
            	PassiveSkillDescriptor.AccumulatePassiveSkillsIgnoringBaseStats(passiveSkills, inv.Accessory.passiveSkillDescriptors);
            }

            if(inv.Sidearm != null)
            {
            	PassiveSkillDescriptor.AccumulatePassiveSkillsIgnoringBaseStats(passiveSkills, inv.Sidearm.passiveSkillDescriptors);
            }
        }
        
        if(pet != null)
        {
            PassiveSkillDescriptor descriptor = pet.GetPassiveSkillDescriptor();
            if(descriptor != null)
            {
                PassiveSkillDescriptor.AccumulatePassiveSkillsIgnoringBaseStats(passiveSkills, descriptor);
            }
        }

        PassiveSkillDescriptor.AccumulatePassiveSkillsIgnoringBaseStats(passiveSkills, ItemSetUtility.GetPassiveSkillDescriptors(inv, charType, pet, level));
        return passiveSkills;
	}

    //********************************************************************
	public void Update()
	{
        // Death clamps both life values to zero.
        if(currentLife <= 0)
        {
            currentLife = 0;
            currentHealableLife = 0;
        }else{        
            // Trailing life moves toward current life at maxLife/toughness per second; e.g.
            // maxLife 100 and toughness 4 close a 50 point gap in 2 seconds.
            currentHealableLife = Mathf.MoveTowards(currentHealableLife, currentLife, Time.deltaTime * currentStats.maxLife/ currentStats.toughness);
        }
	}

    //********************************************************************
    public bool HitByCharacter(CharController aggressor, float damageMultiplier, DamageType damageType)
    {
        return DamageManager.Instance.HitByCharacter(owner, aggressor, damageMultiplier, damageType);
    }
    
    //********************************************************************
    public bool HealedByCharacter(CharController healer, float healMultiplier)
    {
        return DamageManager.Instance.HealedByCharacter(owner, healer, healMultiplier);
	}

    //********************************************************************
    public DamageElement GetDamageElement()
    {
		// Without a weapon the element is Neutral.
		DamageElement e = DamageElement.Neutral;
        if(owner.inventory != null && owner.inventory.Weapon != null)
		{
            e = owner.inventory.Weapon.Element;
        }
        
        // Spectral weapons use the last rolled element, which is Neutral until
        // GenerateSpectralElement has run.
        if(e == DamageElement.Spectral)
		{
		    e = _spectralGeneratedElement;
        }
        
        return e;
	}

    public float GetElementalArmor(DamageElement elementType)
    {
        float ret = 0;
        // Neutral, Spectral and any other element have no armor and return 0; Acid reads
        // armorPoison.
        switch (elementType)
        {
            case DamageElement.Air:
                ret = currentStats.armorAir;
                break;
            case DamageElement.Electric:
                ret =  currentStats.armorElectric;
                break;
            case DamageElement.Fire:
                ret =  currentStats.armorFire;
                break;
            case DamageElement.Ice:
                ret =  currentStats.armorIce;
                break;
            case DamageElement.Acid:
                ret =  currentStats.armorPoison;
                break;
        }
        return ret;
    }

	//********************************************************************
    public void GenerateSpectralElement()
    {
        DamageElement e = DamageElement.Neutral;
        // Integer Random.Range excludes its maximum, so the roll is 0 to 4 with equal chance and
        // the Neutral default is never kept.
        int elementRoll = Random.Range(0,5);
        switch (elementRoll)
        {
        case 0:
            e = DamageElement.Air;
            break;
        case 1:
            e = DamageElement.Electric;
            break;
        case 2:
            e = DamageElement.Fire;
            break;
        case 3:
            e = DamageElement.Ice;
            break;
        case 4:
            e = DamageElement.Acid;
            break;
        }
        _spectralGeneratedElement = e;
    }

    //********************************************************************
    public void AddEventTakeDamage(System.Action<float> eventListener)
    {
        // Listeners can only be added here; NotifyDamage calls each in subscription order and does
        // nothing when there are none.
        eventTakeDamage += eventListener;
    }

    public void NotifyDamage(float damage)
    {
        if(eventTakeDamage != null)
        {
            eventTakeDamage(damage);
        }
    }

	//********************************************************************
	public bool GetCriticalChance()
    {
        // Returns the outcome of a roll against the current critical stat, not the chance value
        // itself.
        return criticalController.Get(currentStats.critical);
    }
    
	//********************************************************************
	public bool GetDodgeChance()
    {
        return dodgeController.Get(currentStats.dodge);
    }
}
