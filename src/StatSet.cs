/*
 * Holds one character's flat numeric stats plus a DamageSet, and supports copying, setting and
 * reading fields by the Stat enum, building tooltip and display strings, estimating damage per
 * second, and adding two sets field by field. SetStat and GetStat map each listed Stat value to
 * its field through parallel switches; GetDescription and GetStatReadable read only through
 * GetStat, so a field missing from GetStat never reaches those strings. The DPS members share one
 * formula: average damage of a range times attackSpeed times an expected critical multiplier. The
 * + operator and Copy both build new instances rather than changing their inputs.
 */
using System;
using UnityEngine;

/// <summary>
/// Serializable so Unity can store instances inside other serialized objects.
/// </summary>
[Serializable]
public class StatSet
{
	/// <summary>
	/// The only reference-type field: the constructor creates an empty DamageSet, Copy replaces it
	/// with damage.Copy(), and SetDamage stores the passed reference as is.
	/// </summary>
	public DamageSet damage;
	public float maxLife;
	public float armor;
	/// <summary>
	/// The five per-element armors are not parameters of SetAll; they change only through SetStat,
	/// Copy, the + operator or direct assignment.
	/// </summary>
	public float armorAir;
	public float armorElectric;
	public float armorFire;
	public float armorIce;
	public float armorPoison;
	public float toughness;
	public float critical;
	public float criticalDamage;
	public float attackSpeed;
	public float dodge;
	public float attackDistance;
	public float walkSpeed;
	public float vision;
	public float skillDamage;
	public float skillCooldown;
	public float skillDuration;
	public float skillResistence;
	public float findFood;
	public float findGold;
	public float findItems;
	public float meleeResistence;
	public float projectileResistence;
	public float controlTimeResistence;

	/// <summary>
	/// The float fields would already default to zero in C#; the step that matters here is creating
	/// the DamageSet, so damage is never null after construction.
	/// </summary>
	public StatSet()
	{
		damage = new DamageSet();
		maxLife = 0;
		armor = 0;
		armorAir = 0;
		armorElectric = 0;
		armorFire = 0;
		armorIce = 0;
		armorPoison = 0;
		toughness = 0;
		critical = 0;
		criticalDamage = 0;
		attackSpeed = 0;
		dodge = 0;
		attackDistance = 0;
		walkSpeed = 0;
		vision = 0;
		skillDamage = 0;
		skillCooldown = 0;
		skillDuration = 0;
		skillResistence = 0;
		findFood = 0;
		findGold = 0;
		findItems = 0;
		meleeResistence = 0;
		projectileResistence = 0;
		controlTimeResistence = 0;
	}

	/// <summary>
	/// The object initializer runs after the parameterless constructor, so the DamageSet it creates
	/// is replaced by damage.Copy() rather than by the original reference.
	/// </summary>
	public StatSet Copy()
	{
		StatSet copy = new StatSet{
			maxLife = maxLife,
			armor = armor,
			armorAir = armorAir,
			armorElectric = armorElectric,
			armorFire = armorFire,
			armorIce = armorIce,
			armorPoison = armorPoison,
			damage = damage.Copy(),
			toughness = toughness,
			critical = critical,
			criticalDamage = criticalDamage,
			attackSpeed = attackSpeed,
			dodge = dodge,
			attackDistance = attackDistance,
			walkSpeed = walkSpeed,
			vision = vision,
			skillDamage = skillDamage,
			skillCooldown = skillCooldown,
			skillDuration = skillDuration,
			skillResistence = skillResistence,
			findFood = findFood,
			findGold = findGold,
			findItems = findItems,
			meleeResistence = meleeResistence,
			projectileResistence = projectileResistence,
			controlTimeResistence = controlTimeResistence
		};
		return copy;
	}

	/// <summary>
	/// Assigns twenty positional floats of the same type in this order, so swapping two arguments
	/// compiles and silently fills the wrong fields; CharLevelProgression.GetBaseStatSetAtLevel
	/// passes its values in exactly this order. Damage and the element armors are left untouched.
	/// </summary>
	public void SetAll(float maxLife, float armor, float toughness,
	                   float critical, float criticalDamage,
	                   float attackSpeed, float dodge, float attackDistance,
	                   float walkSpeed, float vision, float skillDamage,
	                   float skillCooldown, float skillDuration, float skillResistence,
	                   float findFood, float findGold, float findItems,
	                   float meleeResistence, float projectileResistence, float controlTimeResistence )
	{
		this.maxLife = maxLife;
		this.armor = armor;
		this.toughness = toughness;
		this.critical = critical;
		this.criticalDamage = criticalDamage;
		this.attackSpeed = attackSpeed;
		this.dodge = dodge;
		this.attackDistance = attackDistance;
		this.walkSpeed = walkSpeed;
		this.vision = vision;
		this.skillDamage = skillDamage;
		this.skillCooldown = skillCooldown;
		this.skillDuration = skillDuration;
		this.skillResistence = skillResistence;
		this.findFood = findFood;
		this.findGold = findGold;
		this.findItems = findItems;
		this.meleeResistence = meleeResistence;
		this.projectileResistence = projectileResistence;
		this.controlTimeResistence = controlTimeResistence;
	}
	
	/// <summary>
	/// A Stat value without a case logs an error and leaves every field unchanged.
	/// </summary>
	public void SetStat(Stat stat, float floatValue)
	{
		switch (stat)
		{
			case Stat.MaxLife:
				maxLife = floatValue;
				break;
			case Stat.Armor:
				armor = floatValue;
				break;
			case Stat.ArmorAir:
				armorAir = floatValue;
				break;
			case Stat.ArmorElectric:
				armorElectric = floatValue;
				break;
			case Stat.ArmorFire:
				armorFire = floatValue;
				break;
			case Stat.ArmorIce:
				armorIce = floatValue;
				break;
			case Stat.ArmorPoison:
				armorPoison = floatValue;
				break;
			case Stat.Toughness:
				toughness = floatValue;
				break;
			case Stat.Critical:
				critical = floatValue;
				break;
			case Stat.CriticalDamage:
				criticalDamage = floatValue;
				break;
			case Stat.AttackSpeed:
				attackSpeed = floatValue;
				break;
			case Stat.Dodge:
				dodge = floatValue;
				break;
			case Stat.AttackDistance:
				attackDistance = floatValue;
				break;
			case Stat.WalkSpeed:
				walkSpeed = floatValue;
				break;
			case Stat.Vision:
				vision = floatValue;
				break;
			case Stat.SkillDamage:
				skillDamage = floatValue;
				break;
			case Stat.SkillCooldown:
				skillCooldown = floatValue;
				break;
			case Stat.SkillDuration:
				skillDuration = floatValue;
				break;
			case Stat.SkillResistence:
				skillResistence = floatValue;
				break;
			case Stat.FindFood:
				findFood = floatValue;
				break;
			case Stat.FindGold:
				findGold = floatValue;
				break;
			case Stat.FindItems:
				findItems = floatValue;
				break;
			case Stat.MeleeResistence:
				meleeResistence = floatValue;
				break;
			case Stat.ProjectileResistence:
				projectileResistence = floatValue;
				break;
			case Stat.ControlTimeResistence:
				controlTimeResistence = floatValue;
				break;
			default:
				UnityEngine.Debug.LogError("Stat " + stat + " cannot be set with SetStat");
				break;
		}
	}

	/// <summary>
	/// Stores the reference without copying, so later changes to ds are seen through this set and
	/// vice versa.
	/// </summary>
	public void SetDamage(DamageSet ds) {
		damage = ds;
	}

	/// <summary>
	/// A Stat value without a case logs an error and returns 0, which GetDescription then treats as
	/// an absent stat.
	/// </summary>
	public float GetStat(Stat stat)
	{
		switch (stat)
		{
			case Stat.MaxLife:
				return maxLife;
			case Stat.Armor:
				return armor;
			case Stat.ArmorAir:
				return armorAir;
			case Stat.ArmorElectric:
				return armorElectric;
			case Stat.ArmorFire:
				return armorFire;
			case Stat.ArmorIce:
				return armorIce;
			case Stat.ArmorPoison:
				return armorPoison;
			case Stat.Toughness:
				return toughness;
			case Stat.Critical:
				return critical;
			case Stat.CriticalDamage:
				return criticalDamage;
			case Stat.AttackSpeed:
				return attackSpeed;
			case Stat.Dodge:
				return dodge;
			case Stat.AttackDistance:
				return attackDistance;
			case Stat.WalkSpeed:
				return walkSpeed;
			case Stat.Vision:
				return vision;
			case Stat.SkillDamage:
				return skillDamage;
			case Stat.SkillCooldown:
				return skillCooldown;
			case Stat.SkillDuration:
				return skillDuration;
			case Stat.SkillResistence:
				return skillResistence;
			case Stat.FindFood:
				return findFood;
			case Stat.FindGold:
				return findGold;
			case Stat.FindItems:
				return findItems;
			case Stat.MeleeResistence:
				return meleeResistence;
			case Stat.ProjectileResistence:
				return projectileResistence;
			case Stat.ControlTimeResistence:
				return controlTimeResistence;
			default:
				UnityEngine.Debug.LogError("Stat " + stat + " cannot be read with GetStat");
				return 0;
		}
	}

	/// <summary>
	/// Gets the item description to be used in an item's tooltip.
	/// </summary>
	/// <returns>Description of the stat</returns>
	public string GetDescription()
	{
		// The text starts with the damage description, and one line per non-zero stat is appended
		// after it.
		string txt = string.Empty;
		txt += damage.GetDescription();

		// Reads the Stat values numbered 1 through 25 by casting the loop counter; there are 25
		// float fields, and any value GetStat does not handle yields 0 and adds no line.
		for (int temp = 1; temp < 26; temp++)
		{
			Stat stat = (Stat)temp;

			float value = GetStat(stat);
			// Zero is skipped; the sign is written explicitly and the magnitude with two decimals,
			// so a stat at -0.25 adds its name followed by "[#]-0.25[##]" and a newline.
			if (value > 0)
				txt += (stat + " [#]+" + value.ToString("0.00") + "[##]\n");
			else if (value < 0)
				txt += (stat + " [#]-" + (-value).ToString("0.00") + "[##]\n");
		}
		return txt;
	}

	/// <summary>
	/// Gets the string to show a stat in a visually understood manner
	/// </summary>
	/// <returns>The stat readable.</returns>
	/// <param name="stat">Stat.</param>
	public string GetStatReadable(Stat stat)
	{
		float value = GetStat(stat);

		// Each group scales by a different factor and rounds up with CeilToInt, which moves
		// negatives toward zero.
		switch (stat)
		{
			case Stat.AttackSpeed:
			case Stat.AttackDistance:
			case Stat.WalkSpeed:
			case Stat.Vision:
				// Shown as ten times the value, rounded up to a whole number: 1.23 gives
				// ceil(12.3) = 13, shown as "13".
				int s = Mathf.CeilToInt(value * 10);
				return (s).ToString("0");
			case Stat.SkillDamage:
			case Stat.SkillCooldown:
			case Stat.SkillDuration:
			case Stat.SkillResistence:
			case Stat.CriticalDamage:
			case Stat.FindFood:
			case Stat.FindGold:
			case Stat.FindItems:
			case Stat.MeleeResistence:
			case Stat.ProjectileResistence:
			case Stat.ControlTimeResistence:
				// The value is shown as a percentage rounded up to one decimal: 12.34 gives
				// ceil(123.4) = 124, times 0.1 is 12.4, shown as "12.4%".
				float f = Mathf.CeilToInt(value * 10) * 0.1f;
				return (f).ToString("0.0") + "%";
			case Stat.Critical:
			case Stat.Dodge:
				// These are stored as fractions: 0.155 gives ceil(15.5) = 16, shown as "16%".
				int p = Mathf.CeilToInt(value * 100);
				return (p).ToString("0") + "%";
			default:
				// Every other stat is rounded up to a whole number, e.g. 99.2 shows as "100".
				return (Mathf.CeilToInt(value)).ToString();
		}
	}

	/// <summary>
	/// Gets the average of the stat's total damage range.
	/// </summary>
	/// <value>The get average damage of the total range.</value>
	public float GetAverageDamage { get {return damage.GetTotalRange().Average;}}

	/// <summary>
	/// Gets the average damage as a visually pleasing string.
	/// </summary>
	/// <returns>The average damage readable.</returns>
	public string GetAverageDamageReadable() {return Mathf.CeilToInt(GetAverageDamage).ToString("0");}

	/// <summary>
	/// Gets the DPS.
	/// </summary>
	/// <value>The get DP.</value>
	public float GetDPS { get {
			// The last factor simplifies to 1 + critical * criticalDamage, treating critical as a
			// chance and criticalDamage as extra damage on a crit; average 10, attackSpeed 1.5,
			// critical 0.2 and criticalDamage 0.5 give 10 * 1.5 * 1.1 = 16.5.
			return damage.GetTotalRange().Average * attackSpeed * (1 - critical + critical * (criticalDamage + 1));}}

	/// <summary>
	/// Gets the DPS as a visually pleasing string.
	/// </summary>
	/// <returns>The DPS readable.</returns>
	public string GetDPSReadable() {return Mathf.CeilToInt(GetDPS).ToString("0");}

	/// <summary>
	/// Gets the basic DPS.
	/// </summary>
	/// <returns>The basic DPS.</returns>
	public float GetBasicDPS() {
		// Same multiplier as GetDPS, applied only to the average of the basic damage range.
		return damage.GetBasicRange().Average * attackSpeed * (1 - critical + critical * (criticalDamage + 1));}
	/// <summary>
	/// Gets the basic DPS as a visually pleasing string.
	/// </summary>
	/// <returns>The basic DPS readable.</returns>
	public string GetBasicDPSReadable() {return Mathf.CeilToInt(GetBasicDPS()).ToString("0");}

	/// <summary>
	/// Gets the elemental DPS.
	/// </summary>
	/// <returns>The elemental DPS.</returns>
	/// <param name="element">Element.</param>
	public float GetElementalDPS(DamageElement element)
	{
		// GetElementalRange returns null when the set has no range for that element.
		DamageRange e = damage.GetElementalRange(element);
		// A missing element counts as zero DPS instead of failing.
		if (e == null)
			return 0;
		return e.Average * attackSpeed * (1 - critical + critical * (criticalDamage + 1));
	}

	/// <summary>
	/// Gets the elemental DPS as a visually pleasing string.
	/// </summary>
	/// <returns>The elemental DPS readable.</returns>
	/// <param name="element">Element.</param>
	public string GetElementalDPSReadable(DamageElement element) {return Mathf.CeilToInt(GetElementalDPS(element)).ToString("0");}

	/// <summary>
	/// Builds a new set from the field-wise sums and leaves both operands unchanged; damage is
	/// combined with DamageSet's own + operator, and a null operand throws a NullReferenceException
	/// on its first field read.
	/// </summary>
	public static StatSet operator+(StatSet s1, StatSet s2){
			return new StatSet{
				maxLife = s1.maxLife + s2.maxLife,
				armor = s1.armor + s2.armor,
				armorAir = s1.armorAir + s2.armorAir,
				armorElectric = s1.armorElectric + s2.armorElectric,
				armorFire = s1.armorFire + s2.armorFire,
				armorIce = s1.armorIce + s2.armorIce,
				armorPoison = s1.armorPoison + s2.armorPoison,
				damage = s1.damage + s2.damage,
				toughness = s1.toughness + s2.toughness,
				critical = s1.critical + s2.critical,
				criticalDamage = s1.criticalDamage + s2.criticalDamage,
				attackSpeed = s1.attackSpeed + s2.attackSpeed,
				dodge = s1.dodge + s2.dodge,
				attackDistance = s1.attackDistance + s2.attackDistance,
				walkSpeed = s1.walkSpeed + s2.walkSpeed,
				vision = s1.vision + s2.vision,
				skillDamage = s1.skillDamage + s2.skillDamage,
				skillCooldown = s1.skillCooldown + s2.skillCooldown,
				skillDuration = s1.skillDuration + s2.skillDuration,
				skillResistence = s1.skillResistence + s2.skillResistence,
				findFood = s1.findFood + s2.findFood,
				findGold = s1.findGold + s2.findGold,
				findItems = s1.findItems + s2.findItems,
				meleeResistence = s1.meleeResistence + s2.meleeResistence,
				projectileResistence = s1.projectileResistence + s2.projectileResistence,
				controlTimeResistence = s1.controlTimeResistence + s2.controlTimeResistence
			};
        }

}
