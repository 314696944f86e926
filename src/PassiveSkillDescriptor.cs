/*
 * Describes one passive skill as a skill type plus named float parameters, with optional nested
 * descriptors that the RiskBonus type reads as a pair. Descriptors are merged into lists (values
 * with matching keys are summed for stackable types, and other types get their own copies), turned
 * into display text through templates with [value] and [value2] placeholders, and applied to stat
 * sets for base stats, item bonuses and character bonuses. AddPassiveSkill instead attaches a
 * PassiveSkill component to a character, fills it from the parameters and table constants, then
 * tells the owner to refresh. Parameter reads by key go through a lazily built dictionary that
 * CombineWith invalidates.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class PassiveSkillDescriptor {
	/// <summary>
	/// Only read by GetKillBonusDamageDescription, which passes it to the table to look up the kill
	/// count shown in the text.
	/// </summary>
	public string _id;
	public SkillType skillType;
	/// <summary>
	/// Parallel to parametersValues: the key at index i names the value at index i. Parameters
	/// walks the keys and indexes the values, so the values array must be at least as long as the
	/// keys array.
	/// </summary>
	public string[] parametersKeys;
	/// <summary>
	/// Several readers take index 0 directly instead of going through a key (the generic
	/// description path, GetAbsolutDescription, GetKillBonusDamageDescription and
	/// GetRiskBonusDescription), so those types need at least one value.
	/// </summary>
	public float[] parametersValues;
	/// <summary>
	/// RiskBonus reads elements 0 and 1 as its two halves, and ignores them unless there are at
	/// least two. Copy clones this array but the copy still points at the same nested descriptor
	/// objects.
	/// </summary>
	public PassiveSkillDescriptor[] passiveSkillDescriptors;
	
	/// <summary>
	/// Empty arrays let Parameters and CombineWith run with zero iterations instead of failing on
	/// null. The nested array stays null, which the RiskBonus checks allow for.
	/// </summary>
	public PassiveSkillDescriptor() {
		skillType = SkillType.None;
		parametersKeys = new string[0];
		parametersValues = new float[0];
	}
	
	/// <summary>
	/// The arrays are stored as given, not copied, so a later CombineWith on this descriptor writes
	/// into the caller's values array as well.
	/// </summary>
	public PassiveSkillDescriptor( SkillType skillType, string[] parametersKeys, float[] parametersValues ) {
		this.skillType = skillType;
		this.parametersKeys = parametersKeys;
		this.parametersValues = parametersValues;
	}
	
	/// <summary>
	/// Cache behind Parameters; null means it must be rebuilt from the arrays on the next read.
	/// </summary>
	Dictionary<string, float> _parameters;
	public Dictionary<string, float> Parameters {
		get {
			// Built only once, so direct writes to the arrays after the first read are not seen
			// until something resets the cache, as CombineWith does. If a key appears twice, the
			// indexer keeps the later value, and a null key makes the Dictionary throw.
			if( _parameters == null ) {
				_parameters = new Dictionary<string, float>();
				for( int i = 0; i < parametersKeys.Length; i++ ) {
					_parameters[parametersKeys[i]] = parametersValues[i];
				}
			}
			return _parameters;
		}
	}
	/// <summary>
	/// The key and value arrays are cloned so that CombineWith on the copy never changes the
	/// source. The nested passiveSkillDescriptors array is cloned and keeps the same nested
	/// descriptors. The cached dictionary is not carried over, so the copy rebuilds its dictionary
	/// from the cloned arrays.
	/// </summary>
	public PassiveSkillDescriptor Copy() {
		var result = new PassiveSkillDescriptor() {
			skillType = skillType,
			_id = _id,
			parametersKeys = parametersKeys.Clone() as string[],
			parametersValues = parametersValues.Clone() as float[],
			passiveSkillDescriptors = passiveSkillDescriptors == null ? null : passiveSkillDescriptors.Clone() as PassiveSkillDescriptor[]
		};
		return result;
	}
	
	/// <summary>
	/// Adds each value of other into the entry of this descriptor that has the same key, changing
	/// this descriptor in place. Keys that exist only in other are dropped rather than appended,
	/// and only the first matching key here receives the sum. For example, {value: 0.10} combined
	/// with {value: 0.05, extra: 2} gives {value: 0.15}.
	/// </summary>
	public void CombineWith( PassiveSkillDescriptor other ) {
		// Mismatched types are logged and leave this descriptor unchanged.
		if( other.skillType != skillType ) {
			Debug.LogError( "Can't combine two different Passive Skills" );
			return;
		}
		
		for( int o = 0; o < other.parametersKeys.Length; o ++ ) {
			for( int me = 0; me < parametersKeys.Length; me ++ ) {
				if( other.parametersKeys[o] == parametersKeys[me] )  {
					parametersValues[me] += other.parametersValues[o];
					break;
				}
			}
			
		}
		// The values were summed in the arrays, so the cached dictionary is cleared to make
		// Parameters rebuild it with the new totals.
		_parameters = null;
		
	}
	
	/// <summary>
	/// Returns the display template for a type. [value] is replaced later with a number, and
	/// [value2] appears only for AllyMagicalArmorIncrease and KillBonusDamage. Every branch returns
	/// a non-null string. The base-stat types Armor, Damage and HP give an empty string, and
	/// unlisted types fall back to "[value] " followed by the enum name.
	/// </summary>
	private static string GetDescriptionStringRaw( SkillType type ) {
		switch(type) {
		case SkillType.AllyAttackSpeedIncrease:
			return "[value] Ally +Att.Speed chance";
		case SkillType.AllyDamageIncrease:
			return "[value] Ally +Damage chance";
		case SkillType.AllyArmorIncrease:
			return "[value] Ally +Armor chance";
		case SkillType.AllyMagicalArmorIncrease:
			return "[value] Ally +[value2] Armor chance";
		case SkillType.AllySpellDamageReduction:
			return "[value] -Spell Damage chance";
		case SkillType.AllyReflectDamage:
			return "[value] Ally Reflect chance";
		case SkillType.Armor:
			return string.Empty;
		case SkillType.ArmorAir:
			return "[value] Armor Air";
		case SkillType.ArmorElectric:
			return "[value] Armor Electric";
		case SkillType.ArmorFire:
			return "[value] Armor Fire";
		case SkillType.ArmorIce:
			return "[value] Armor Ice";
		case SkillType.ArmorPoison:
			return "[value] Armor Poison";
		case SkillType.ArmorAll:
			return "[value] Armor All";
		case SkillType.ArmorIncrease:
			return "+[value] Armor";
		case SkillType.ArmorReduction:
			return "[value] Reduce Armor Chance";
		case SkillType.AttackSpeedIncrease:
			return "+[value] Att. Speed";
		case SkillType.Block:
		case SkillType.BlockAttack:
			return "[value] Block Chance";
		case SkillType.ControlDuractionReduction:
			return "-[value] Control Duration";
		case SkillType.CriticalChanceIncrease:
			return "+[value] Critical Hit Chance";
		case SkillType.CriticalDamageIncrease:
			return "+[value] Critical Hit Damage";
		case SkillType.Damage:
			return string.Empty;
		case SkillType.DamageIncrease:
			return "+[value] Damage";
		case SkillType.DamageOverTime:
			return "+[value] Damage Over Time";
		case SkillType.DamageReduction:
			return "[value] Reduce Damage Chance";
		case SkillType.Dodge:
			return "+[value] Dodge";
		case SkillType.DrainLife:
			return "[value] Lifesteal Chance";
		case SkillType.Enrage:
			return "+[value] Enrage";
		case SkillType.ExplodeOnKill:
			return "[value] Explode on Kill Chance";
		case SkillType.Fear:
			return "[value] Fear Chance";
		case SkillType.FoodFindIncrease:
			return "+[value] Food Drop";
		case SkillType.GroupHealing:
			return "[value] Team Heal Chance";
		case SkillType.Haste:
			return "+[value] Walk Speed";
		case SkillType.HP:
			return string.Empty;
		case SkillType.HPIncrease:
			return "+[value] HP";
		case SkillType.ItemFindIncrease:
			return "+[value] Item Drop";
		case SkillType.KnockBack:
			return "[value] KnockBack Chance";
		case SkillType.MagicalDamageIncrease:
			return "+[value] Magical Damage";
		case SkillType.MeleeDamageReduction:
			return "-[value] Melee Damage Taken";
		case SkillType.MissileDamageReduction:
			return "-[value] Missile Damage Taken";
		case SkillType.ReflectDamage:
			return "[value] Reflect Damage Chance";
		case SkillType.RemoveDebuff:
			return "[value] Remove Debuff Chance";
		case SkillType.Silence:
			return "[value] Silence Chance";
		case SkillType.SilverFindIncrease:
			return "+[value] Silver Drop";
		case SkillType.Slow:
			return "[value] Slow Chance";
		case SkillType.SpellCooldownReduction:
			return "-[value] Spell Cooldown";
		case SkillType.SpellDamageIncrease:
			return "+[value] Spell Damage";
		case SkillType.SpellDamageReduction:
			return "-[value] Enemy Spell Damage";
		case SkillType.SpellDurationIncrease:
			return "+[value] Spell Duration";
		case SkillType.SpellImmunity:
			return "[value] Spell Immunity Chance";
		case SkillType.Stun:
			return "[value] Stun Chance";
		case SkillType.XPIncrease:
			return "[value] XP Increase";
		case SkillType.BarbarianDamageBonus:
			return "+[value] Damage VS Barbarians";
		case SkillType.GateDamageBonus:
			return "+[value] Damage VS Gates";
		case SkillType.KillBonusDamage:
			return "+[value] Damage for [value2] kills";
		case SkillType.Regen:
			return "+[value] HP Regeneration";
		case SkillType.BonusAllStats:
			return "+[value] Bonus to All Status";
		case SkillType.PhysicalDamageConversion:
			return "[value] Magical Conversion";
		case SkillType.ItemPhysicalDamageConversion:
			return "[value] Magical Conversion";
		default:
			return "[value] " + type.ToString();
		}
	}
	
	/// <summary>
	/// Returns a label with no number. Unlike the raw template, its default case gives an empty
	/// string rather than the enum name.
	/// </summary>
	public static string GetDescriptionStringWithoutValue( SkillType type ) {
		switch( type ) {
		case SkillType.AllyAttackSpeedIncrease:
			return "+ Ally Att.Speed";
		case SkillType.AllyDamageIncrease:
			return "+ Ally Damage";
		case SkillType.AllyArmorIncrease:
			return "+ Ally Armor";
		case SkillType.AllyMagicalArmorIncrease:
			return "+ Ally Elemental Armor";
		case SkillType.AllySpellDamageReduction:
			return "- Enemy Spell Damage";
		case SkillType.AllyReflectDamage:
			return "+ Ally Reflect Damage";
		case SkillType.Armor:
			return string.Empty;
		case SkillType.ArmorAir:
			return "Armor Air";
		case SkillType.ArmorElectric:
			return "Armor Electric";
		case SkillType.ArmorFire:
			return "Armor Fire";
		case SkillType.ArmorIce:
			return "Armor Ice";
		case SkillType.ArmorPoison:
			return "Armor Poison";
		case SkillType.ArmorAll:
			return "Armor All";
		case SkillType.ArmorIncrease:
			return "+ Armor";
		case SkillType.ArmorReduction:
			return "Reduce Armor";
		case SkillType.AttackSpeedIncrease:
			return "+ Att. Speed";
		case SkillType.Block:
		case SkillType.BlockAttack:
			return "Block Chance";
		case SkillType.ControlDuractionReduction:
			return "- Control Duration";
		case SkillType.CriticalChanceIncrease:
			return "+ Critical Hit Chance";
		case SkillType.CriticalDamageIncrease:
			return "+ Critical Hit Damage";
		case SkillType.Damage:
			return string.Empty;
		case SkillType.DamageIncrease:
			return "+ Damage";
		case SkillType.DamageOverTime:
			return "+ Damage Over Time";
		case SkillType.DamageReduction:
			return "Reduce Damage";
		case SkillType.Dodge:
			return "+ Dodge";
		case SkillType.DrainLife:
			return "Lifesteal Chance";
		case SkillType.Enrage:
			return "+ Enrage";
		case SkillType.ExplodeOnKill:
			return "Explode on Kill Chance";
		case SkillType.Fear:
			return "Fear Chance";
		case SkillType.FoodFindIncrease:
			return "+ Food Drop";
		case SkillType.GroupHealing:
			return "Team Heal Chance";
		case SkillType.Haste:
			return "+ Walk Speed";
		case SkillType.HP:
			return string.Empty;
		case SkillType.HPIncrease:
			return "+ HP";
		case SkillType.ItemFindIncrease:
			return "+ Item Drop";
		case SkillType.KnockBack:
			return "KnockBack Chance";
		case SkillType.MagicalDamageIncrease:
			return "+ Magical Damage";
		case SkillType.MeleeDamageReduction:
			return "- Melee Damage Taken";
		case SkillType.MissileDamageReduction:
			return "- Missile Damage Taken";
		case SkillType.ReflectDamage:
			return "Reflect Damage Chance";
		case SkillType.RemoveDebuff:
			return "Remove Debuff Chance";
		case SkillType.Silence:
			return "Silence Chance";
		case SkillType.SilverFindIncrease:
			return "+ Silver Drop";
		case SkillType.Slow:
			return "Slow Chance";
		case SkillType.SpellCooldownReduction:
			return "- Spell Cooldown";
		case SkillType.SpellDamageIncrease:
			return "+ Spell Damage";
		case SkillType.SpellDamageReduction:
			return "- Enemy Spell Damage";
		case SkillType.SpellDurationIncrease:
			return "+ Spell Duration";
		case SkillType.SpellImmunity:
			return "Spell Immunity Chance";
		case SkillType.Stun:
			return "Stun Chance";
		case SkillType.XPIncrease:
			return "XP Increase";
		case SkillType.BarbarianDamageBonus:
			return "+ Damage VS Barbarians";
		case SkillType.GateDamageBonus:
			return "+ Damage VS Gates";
		case SkillType.KillBonusDamage:
			return "+ Damage for kills";
		case SkillType.Regen:
			return "+ HP Regen";
		case SkillType.BonusAllStats:
			return "+ Bonus to All Status";
		case SkillType.PhysicalDamageConversion:
			return "Magical Conversion";
		case SkillType.ItemPhysicalDamageConversion:
			return "Magical Conversion";
		default:
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Treats the value as a fraction and shows it as a whole percentage rounded up. For example,
	/// 0.125 becomes 12.5, then 13, then "13%". A negative fraction such as -0.1 becomes -10, which
	/// makes "+[value] Damage" read "+-10% Damage"; GetRiskBonusDescription removes that plus sign.
	/// </summary>
	public static string GetDescriptionStringProcessed( SkillType type, float percentage ) {
		var rawString = GetDescriptionStringRaw( type );
		if( rawString != null ) {
			var value = Mathf.CeilToInt( 100 * percentage );
			return rawString.Replace( "[value]", value.ToString() + "%" );
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Unlike the float overload, this one does not scale by 100: 15 becomes "15%". An int argument
	/// binds here rather than to the float overload.
	/// </summary>
	public static string GetDescriptionStringProcessed( SkillType type, int value ) {
		var rawString = GetDescriptionStringRaw( type );
		if( rawString != null ) {
			return rawString.Replace( "[value]", value.ToString() + "%" );
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Picks a formatter for the types whose text is not a single percentage. Every other type,
	/// including a RiskBonus with fewer than two nested descriptors, falls through to the generic
	/// percentage path, which reads parametersValues[0].
	/// </summary>
	public string GetDescriptionStringProcessed() {
		string result = string.Empty;
		
		if( skillType == SkillType.RiskBonus && passiveSkillDescriptors != null && passiveSkillDescriptors.Length > 1 ) {
			result = GetRiskBonusDescription();
		}
		else if( skillType == SkillType.KillBonusDamage )
		{
			result = GetKillBonusDamageDescription();
		}
		else if( skillType == SkillType.AllyMagicalArmorIncrease ) {
			result = GetAllyMagicalArmorIncreaseDescription();
		}
		else if( skillType == SkillType.ArmorAir || 
				 skillType == SkillType.ArmorAll || 
				 skillType == SkillType.ArmorElectric || 
				 skillType == SkillType.ArmorFire || 
				 skillType == SkillType.ArmorIce || 
				 skillType == SkillType.ArmorPoison) 	{
			// Elemental armor values are flat amounts, so they are shown without scaling and
			// without a percent sign.
			result = GetAbsolutDescription();
		}
		else {
			result = GetDescriptionStringProcessed( skillType, parametersValues[0] );
		}
		
		return result;
	}
	
	/// <summary>
	/// Rounds the first value up and writes no percent sign. For example, 12.3 becomes 13 and
	/// ArmorFire reads "13 Armor Fire".
	/// </summary>
	private string GetAbsolutDescription() {
		var rawString = GetDescriptionStringRaw( skillType );
		var value = Mathf.CeilToInt( parametersValues[0] );
		if( rawString != null ) {
			return rawString.Replace( "[value]", value.ToString() );
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Builds the text directly instead of filling the raw template's [value2]. The percentage
	/// comes from the first value, and the kill count comes from the table entry looked up by _id.
	/// </summary>
	private string GetKillBonusDamageDescription(){
		PSSchemaKillBonusDamageSkill item = TBTable.Info.Crafting.Params.KillBonusDamage;
		var value = Mathf.CeilToInt( 100 * parametersValues[0] );
		string result = string.Format( "+{0}% Damage for {1} kills", value, item.QuantityFromItemId(_id) );
		return result;
	}
	
	/// <summary>
	/// Reads "value" and "element" by key rather than by position. A missing key leaves 0, which
	/// gives "0%" or element 0. For example, value 0.2 gives "20% Ally +" followed by the element's
	/// readable name and " Armor chance".
	/// </summary>
	private string GetAllyMagicalArmorIncreaseDescription(){
		var rawString = GetDescriptionStringRaw( skillType );
		
		float value = 0;
		float elementFlag = 0;
		
		Parameters.TryGetValue( "value", out value );
		Parameters.TryGetValue( "element", out elementFlag );
		
		var percentage = Mathf.CeilToInt( 100 * value );
		// The element is stored as a float parameter, so it is truncated to int before being cast
		// to DamageElement.
		var elementName = ((DamageElement)(int)elementFlag).GetReadableName();
		
		if( rawString != null ) {
			return rawString.Replace( "[value]", percentage.ToString() + "%" ).Replace( "[value2]", elementName );
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Joins the descriptions of the first two nested descriptors with " BUT ". The caller has
	/// already checked that there are at least two.
	/// </summary>
	private string GetRiskBonusDescription()
	{
		var skill1 = passiveSkillDescriptors[0];
		var skill2 = passiveSkillDescriptors[1];
		var modifier1 = GetDescriptionStringProcessed( skill1.skillType, skill1.parametersValues[0] );
		var modifier2 = GetDescriptionStringProcessed( skill2.skillType, skill2.parametersValues[0] );
		// For a negative value, every "+" is removed from the text. For example, DamageIncrease at
		// -0.1 turns "+-10% Damage" into "-10% Damage". A non-negative value replaces "+" with
		// itself, which leaves the text unchanged.
		modifier1 = modifier1.Replace( "+", skill1.parametersValues[0] < 0 ? string.Empty : "+" );
		modifier2 = modifier2.Replace( "+", skill2.parametersValues[0] < 0 ? string.Empty : "+" );
		
		return string.Format( "{0} BUT {1}", modifier1, modifier2 );
	}
	
	/// <summary>
	/// Array overload: merges each element in order through the single-descriptor overload.
	/// </summary>
	public static void AccumulatePassiveSkillsIgnoringBaseStats( List<PassiveSkillDescriptor> accumulatedPassiveSkills, PassiveSkillDescriptor[] passivesToAdd ) {
		foreach( var descriptor in passivesToAdd ) {
			AccumulatePassiveSkillsIgnoringBaseStats( accumulatedPassiveSkills, descriptor );
		}
	}
	
	/// <summary>
	/// List overload, with the same per-element behaviour as the array overload.
	/// </summary>
	public static void AccumulatePassiveSkillsIgnoringBaseStats( List<PassiveSkillDescriptor> accumulatedPassiveSkills, List<PassiveSkillDescriptor> passivesToAdd ) {
		foreach( var descriptor in passivesToAdd ) {
			AccumulatePassiveSkillsIgnoringBaseStats( accumulatedPassiveSkills, descriptor );
		}
	}
	
	/// <summary>
	/// Merges one descriptor into the list by type. Listed stackable types are summed into the
	/// first entry of the same type. Unique types such as RiskBonus always get their own entry.
	/// Types in neither group, which include the base stats HP, Armor and Damage as well as Stats
	/// and None, are not added at all.
	/// </summary>
	public static void AccumulatePassiveSkillsIgnoringBaseStats( List<PassiveSkillDescriptor> accumulatedPassiveSkills, PassiveSkillDescriptor passiveToAdd ) {
		switch(passiveToAdd.skillType) {
		case SkillType.KnockBack:
		case SkillType.ReflectDamage:
		case SkillType.Enrage:
		case SkillType.DamageOverTime:
		case SkillType.Slow:
		case SkillType.Stun:
		case SkillType.DrainLife:
		case SkillType.Silence:
		case SkillType.ExplodeOnKill:
		case SkillType.Fear:
		case SkillType.ArmorReduction:
		case SkillType.DamageReduction:
		case SkillType.DamageIncrease:
		case SkillType.Haste:
		case SkillType.CriticalChanceIncrease:
		case SkillType.CriticalDamageIncrease:
		case SkillType.MagicalDamageIncrease:
		case SkillType.SpellDamageIncrease:
		case SkillType.ArmorIncrease:
		case SkillType.SilverFindIncrease:
		case SkillType.ItemFindIncrease:
		case SkillType.FoodFindIncrease:
		case SkillType.HPIncrease:
		case SkillType.SpellDurationIncrease:
		case SkillType.SpellDamageReduction:
		case SkillType.SpellCooldownReduction:
		case SkillType.Block:
		case SkillType.BlockAttack:
		case SkillType.Dodge:
		case SkillType.MissileDamageReduction:
		case SkillType.MeleeDamageReduction:
		case SkillType.ControlDuractionReduction:
		case SkillType.AttackSpeedIncrease:
		case SkillType.AllyAttackSpeedIncrease:
		case SkillType.AllyDamageIncrease:
		case SkillType.AllyArmorIncrease:
		case SkillType.AllySpellDamageReduction:
		case SkillType.AllyReflectDamage:
		case SkillType.SpellImmunity:
		case SkillType.GroupHealing:
		case SkillType.RemoveDebuff:
		case SkillType.XPIncrease:
		case SkillType.BarbarianDamageBonus:
		case SkillType.GateDamageBonus:
		case SkillType.Regen:
		case SkillType.BonusAllStats:
		case SkillType.ArmorAir:
		case SkillType.ArmorAll:
		case SkillType.ArmorElectric:
		case SkillType.ArmorFire:
		case SkillType.ArmorIce:
		case SkillType.ArmorPoison:
			// Example: if the list holds DamageIncrease {value: 0.10} and DamageIncrease {value:
			// 0.05} is added, the existing entry becomes 0.15 and the list length stays the same.
			var existing = accumulatedPassiveSkills.Find( skill => skill.skillType == passiveToAdd.skillType );
			if( existing != null ) {
				existing.CombineWith( passiveToAdd );
			}
			else {
				// A copy is stored so that later CombineWith calls on the list entry change the
				// copy's cloned arrays and leave the incoming descriptor unchanged.
				accumulatedPassiveSkills.Add( passiveToAdd.Copy() );
			}
			break;
		case SkillType.RiskBonus:
		case SkillType.KillBonusDamage:
		case SkillType.PhysicalDamageConversion:
		case SkillType.AllyMagicalArmorIncrease:
		case SkillType.ItemPhysicalDamageConversion:
			// These types are never summed, so two of them stay as two separate entries, each a
			// copy.
			accumulatedPassiveSkills.Add( passiveToAdd.Copy() );
		break;
		}
	}
	
	/// <summary>
	/// Adds flat base stats for the HP, Armor and Damage types only, and does nothing for any other
	/// type. Parameters are read by key, and a missing key adds 0. Passing by ref lets the caller's
	/// StatSet keep the changes even if it is a value type.
	/// </summary>
	public void AddStatBase( ref StatSet statSet ) {
		switch( skillType ) {
			case SkillType.HP:
			float life = 0;
				Parameters.TryGetValue( "value", out life );
				statSet.maxLife += life;
				break;
			case SkillType.Armor:
				float armor = 0;
				Parameters.TryGetValue( "value", out armor );
				statSet.armor += armor;
				break;
			case SkillType.Damage :
				float minDamage, maxDamage;
				float element = 0;
				// TryGetValue sets its out value to 0 when the key is missing, so these locals are
				// always assigned before use.
				Parameters.TryGetValue( "minDamage", out minDamage );
				Parameters.TryGetValue( "maxDamage", out maxDamage );
				Parameters.TryGetValue( "element", out element );
			
				// As elsewhere, the element float is truncated to int before being cast to the
				// enum.
				statSet.damage.AddDamageRange( new DamageRange( (DamageElement)(int)element, minDamage, maxDamage ) );
				break;
		}
	}
	
	/// <summary>
	/// Applies the bonuses that scale an item's own stats. Only ArmorIncrease and HPIncrease add to
	/// factors here. DamageIncrease, MagicalDamageIncrease and ItemPhysicalDamageConversion are
	/// listed but add nothing, and unlisted types are ignored.
	/// </summary>
	public void AddStatBonusAppliedToItem( ref StatSetModification statSetModification) {
		float value = 0;
		Parameters.TryGetValue( "value", out value);
		switch(skillType) {
			case SkillType.DamageIncrease:
			case SkillType.MagicalDamageIncrease:
				break;
			case SkillType.ArmorIncrease:
				statSetModification.armorFactor += value;
				break;
			case SkillType.HPIncrease:
				statSetModification.maxLifeFactor += value;
				break;
			// Both halves are applied to the same modification, so a negative half subtracts. For
			// example, HPIncrease 0.2 with ArmorIncrease -0.1 gives maxLifeFactor +0.2 and
			// armorFactor -0.1.
			case SkillType.RiskBonus:
				if(passiveSkillDescriptors != null && passiveSkillDescriptors.Length > 1) {
					passiveSkillDescriptors[0].AddStatBonusAppliedToItem( ref statSetModification );
					passiveSkillDescriptors[1].AddStatBonusAppliedToItem( ref statSetModification );
				}
				break;
			case SkillType.ItemPhysicalDamageConversion:
				break;
		}
	}
	
	/// <summary>
	/// Applies bonuses to the character's modification. Most types add the "value" parameter to a
	/// single factor or flat field, and a missing key adds 0. RiskBonus recurses into its two
	/// halves, each of which reads its own "value"; the value read at the top of this method is not
	/// used for that case.
	/// </summary>
	public void AddStatBonusAppliedToChar( ref StatSetModification statSetModification ) {
		float value = 0;
		Parameters.TryGetValue( "value", out value );
		switch(skillType) {
			case SkillType.Haste:
				statSetModification.walkSpeedFactor += value;
				break;
			case SkillType.CriticalChanceIncrease:
				statSetModification.criticalChanceFlat += value;
				break;
			case SkillType.CriticalDamageIncrease:
				statSetModification.criticalDamageFlat += value;
				break;
			case SkillType.SpellDamageIncrease:
				statSetModification.skillDamageIncreaseFactor += value;
				break;
			case SkillType.ArmorAir:
				statSetModification.armorAirFlat += value;
				break;
			case SkillType.ArmorElectric:
				statSetModification.armorElectricFlat += value;
				break;
			case SkillType.ArmorFire:
				statSetModification.armorFireFlat += value;
				break;
			case SkillType.ArmorIce:
				statSetModification.armorIceFlat += value;
				break;
			case SkillType.ArmorPoison:
				statSetModification.armorPoisonFlat += value;
				break;
			// ArmorAll adds the same flat amount to each of the five elemental armor fields.
			case SkillType.ArmorAll:
				statSetModification.armorAirFlat += value;
				statSetModification.armorElectricFlat += value;
				statSetModification.armorFireFlat += value;
				statSetModification.armorIceFlat += value;
				statSetModification.armorPoisonFlat += value;
				break;
			case SkillType.SilverFindIncrease:
				statSetModification.findGoldFlat += value;
				break;
			case SkillType.ItemFindIncrease:
				statSetModification.findItemsFlat += value;
				break;
			case SkillType.FoodFindIncrease:
				statSetModification.findFoodFlat += value;
				break;
			case SkillType.SpellDurationIncrease:
				statSetModification.skillDurationFactor += value;
				break;
			case SkillType.SpellDamageReduction:
				statSetModification.skillResistenceFactor += value;
				break;
			case SkillType.SpellCooldownReduction:
				statSetModification.skillCooldownReductionFactor += value;
				break;
			case SkillType.Dodge:
				statSetModification.dodgeChanceFlat += value;
				break;
			case SkillType.MissileDamageReduction:
				statSetModification.projectileResistenceFactor += value;
				break;
			case SkillType.MeleeDamageReduction:
				statSetModification.meleeResistenceFactor += value;
				break;
			case SkillType.ControlDuractionReduction:
				statSetModification.controlTimeResistenceFactor += value;
				break;
			case SkillType.AttackSpeedIncrease:
				statSetModification.attackSpeedFactor += value;
				break;
			// BonusAllStats raises the life, armor and damage factors by the same amount.
			case SkillType.BonusAllStats:
				statSetModification.maxLifeFactor += value;
				statSetModification.armorFactor += value;
				statSetModification.damageFactor += value;
				break;
			case SkillType.RiskBonus:
				if(passiveSkillDescriptors != null && passiveSkillDescriptors.Length > 1) {
					passiveSkillDescriptors[0].AddStatBonusAppliedToChar( ref statSetModification );
					passiveSkillDescriptors[1].AddStatBonusAppliedToChar( ref statSetModification );
				}
				break;
			case SkillType.PhysicalDamageConversion:
				// Left unassigned here, but TryGetValue always assigns it, with 0 when "element"
				// is missing.
				float element;
				Parameters.TryGetValue( "element", out element );
				// Registers a conversion pair that combines the element parameter with this
				// descriptor's value.
				statSetModification.damageConversion.AddDamageConversion( new DamageElementFactorPair( (DamageElement)(int)element, value ));
				break;
		}
	}
	
	/// <summary>
	/// Attaches a new component for the type to the owner's GameObject and writes parameters
	/// straight into its fields, where a missing key leaves 0. None and unlisted types return
	/// before anything is added. Each call adds another component, so calling it twice for the same
	/// descriptor attaches two.
	/// </summary>
	public void AddPassiveSkill( CharController owner, int itemLevel ) {
		PassiveSkill passiveSkill = null;
		// The component's recorded type can differ from the descriptor's type: the stat-effect
		// types below are recorded as Stats.
		SkillType passiveSkillType = skillType;
		switch(skillType) {
		case SkillType.None:
			return;
		case SkillType.Regen:
			passiveSkill = owner.gameObject.AddComponent<RegenSkill>();
			Parameters.TryGetValue( "value", out (passiveSkill as RegenSkill).lifePercentage );
			break;
		case SkillType.KillBonusDamage:
			passiveSkill = owner.gameObject.AddComponent<KillBonusDamageSkill>();
			Parameters.TryGetValue( "value", out (passiveSkill as KillBonusDamageSkill).DamageMultiplier );
			break;
		case SkillType.GateDamageBonus:
			passiveSkill = owner.gameObject.AddComponent<GateDamageBonusSkill>();
			Parameters.TryGetValue( "value", out (passiveSkill as GateDamageBonusSkill).DamageMultiplier );
			break;
		case SkillType.BarbarianDamageBonus:
			passiveSkill = owner.gameObject.AddComponent<BarbarianDamageBonusSkill>();
			Parameters.TryGetValue( "value", out (passiveSkill as BarbarianDamageBonusSkill).DamageMultiplier );
			break;
		case SkillType.DamageOverTime:
			passiveSkill = owner.gameObject.AddComponent<DamageOverTimeSkill>();
			Parameters.TryGetValue( "value", out (passiveSkill as DamageOverTimeSkill).procChance );
			break;
		case SkillType.DrainLife:
			passiveSkill = owner.gameObject.AddComponent<DrainLifeSkill>();
			Parameters.TryGetValue( "value", out (passiveSkill as DrainLifeSkill).procChance );
			break;
		case SkillType.Enrage:
			passiveSkill = owner.gameObject.AddComponent<EnrageSkill>();
			Parameters.TryGetValue( "damageRatio", out (passiveSkill as EnrageSkill).damageRatio );
			break;
		case SkillType.KnockBack:
			passiveSkill = owner.gameObject.AddComponent<KnockBackSkill>();
			Parameters.TryGetValue( "value", out (passiveSkill as KnockBackSkill).procChance );
			break;
		case SkillType.ReflectDamage:
			passiveSkill = owner.gameObject.AddComponent<DamageReflectionSkill>();
			passiveSkill.lifeSpan = 0;
			passiveSkill.skillType = skillType;
			passiveSkill.cooldown = 0;
			Parameters.TryGetValue( "value", out (passiveSkill as DamageReflectionSkill).procChance );
			break;
		case SkillType.Slow:
			passiveSkill = owner.gameObject.AddComponent<SlowSkill>();
			Parameters.TryGetValue( "value", out (passiveSkill as SlowSkill).procChance );
			break;
		case SkillType.Stun:
			passiveSkill = owner.gameObject.AddComponent<StunSkill>();
			Parameters.TryGetValue( "value", out (passiveSkill as StunSkill).procChance );
			break;
		case SkillType.Silence:
			passiveSkill = owner.gameObject.AddComponent<SilenceSkill>();
			Parameters.TryGetValue( "value", out (passiveSkill as SilenceSkill).procChance );
			break;
		// A generic stat effect configured entirely from named parameters. The effect kind is
		// stored as a float and truncated to int before being cast to EffectType.
		case SkillType.Stats:
			passiveSkill = owner.gameObject.AddComponent<StatEffectSkill>();
			Parameters.TryGetValue( "valuePercentage", out (passiveSkill as StatEffectSkill).valuePercentage );
			Parameters.TryGetValue( "procChance", out (passiveSkill as StatEffectSkill).procChance );
			Parameters.TryGetValue( "duration", out (passiveSkill as StatEffectSkill).Duration );
			Parameters.TryGetValue( "tickTime", out (passiveSkill as StatEffectSkill).tickTime );
			Parameters.TryGetValue( "selfUse", out (passiveSkill as StatEffectSkill).selfUse );
			float fEffectType = 0;
			Parameters.TryGetValue( "effect", out fEffectType );
			(passiveSkill as StatEffectSkill).effect = (EffectType)(int)fEffectType;
			break;
		case SkillType.ExplodeOnKill:
			passiveSkill = owner.gameObject.AddComponent<ExplodeOnKillSkill>();
			Parameters.TryGetValue( "value", out (passiveSkill as ExplodeOnKillSkill).procChance );
			break;
		case SkillType.Fear:
			passiveSkill = owner.gameObject.AddComponent<FearSkill>();
			Parameters.TryGetValue( "value", out (passiveSkill as FearSkill).procChance );
			break;
		case SkillType.ArmorReduction:
		case SkillType.DamageReduction:
		case SkillType.AllyAttackSpeedIncrease:
		case SkillType.AllyDamageIncrease:
		case SkillType.AllyArmorIncrease:
		case SkillType.AllySpellDamageReduction:
		case SkillType.SpellImmunity:
			// These types are implemented as a StatEffectSkill, with the effect chosen by
			// SkillToEffect and the proc chance taken from "value".
			passiveSkillType = SkillType.Stats;
			
			passiveSkill = owner.gameObject.AddComponent<StatEffectSkill>();
			(passiveSkill as StatEffectSkill).effect = SkillToEffect( skillType );
			(passiveSkill as StatEffectSkill).skillReference = SkillType.Invalid;
			Parameters.TryGetValue( "value", out (passiveSkill as StatEffectSkill).procChance );
			break;
		case SkillType.AllyMagicalArmorIncrease:
			// A missing level is only logged; the component is still created with that level.
			if( itemLevel <= 0 ) {
				Debug.LogWarning("AllyMagicalArmorIncrease should have a level");
			}
			
			passiveSkillType = SkillType.Stats;
			passiveSkill = owner.gameObject.AddComponent<AllyMagicalArmorSkill>();
			float element = 0;
			Parameters.TryGetValue( "element", out element );
			(passiveSkill as AllyMagicalArmorSkill).effect = SkillAndElementToEffect( skillType, (DamageElement)(int)element );
			(passiveSkill as AllyMagicalArmorSkill).skillReference = SkillType.Invalid;
			(passiveSkill as AllyMagicalArmorSkill).level = itemLevel;
			Parameters.TryGetValue( "value", out (passiveSkill as AllyMagicalArmorSkill).procChance );
			break;
		case SkillType.GroupHealing:
			passiveSkill = owner.gameObject.AddComponent<GroupHealSkill>();
			Parameters.TryGetValue( "value", out (passiveSkill as GroupHealSkill).procChance );
			break;
		case SkillType.RemoveDebuff:
			passiveSkill = owner.gameObject.AddComponent<RemoveDebuffSkill>();
			Parameters.TryGetValue( "value", out (passiveSkill as RemoveDebuffSkill).procChance );
			break;
		case SkillType.AllyReflectDamage:
			passiveSkill = owner.gameObject.AddComponent<AllyReflectDamageSkill>();
			passiveSkill.lifeSpan = 0;
			passiveSkill.skillType = skillType;
			passiveSkill.cooldown = 0;
			Parameters.TryGetValue( "value", out (passiveSkill as AllyReflectDamageSkill).procChance );
			break;
		case SkillType.Block:
		case SkillType.BlockAttack:
			passiveSkill = owner.gameObject.AddComponent<BlockPassiveSkill>();
			Parameters.TryGetValue( "value", out (passiveSkill as BlockPassiveSkill).procChance );
			break;
		default:
			return;
		}
		
		// Shared setup for every type that produced a component. The recorded type may be the
		// remapped Stats, but AddTableConstants receives the original type, so for example
		// ArmorReduction gets its own table entry rather than the StatEffect one.
		passiveSkill.lifeSpan = 0;
		passiveSkill.cooldown = 0;
		passiveSkill.skillType = passiveSkillType;
		AddTableConstants( passiveSkill, skillType );
		// The owner is assigned before UpdatePassiveSkills so that the refresh sees a component
		// that is already linked to it.
		passiveSkill._owner = owner;
		owner.UpdatePassiveSkills();
	}
	
	/// <summary>
	/// Maps a stat-style skill type to the effect it applies. Several types share one effect, for
	/// example ArmorReduction, ArmorIncrease and AllyArmorIncrease all map to Armor. Any type not
	/// listed gives Invalid.
	/// </summary>
	private EffectType SkillToEffect(SkillType type) {
		switch(type) {
			case SkillType.ArmorReduction:
			case SkillType.ArmorIncrease:
			case SkillType.AllyArmorIncrease:
				return EffectType.Armor;
			case SkillType.DamageReduction:
			case SkillType.DamageIncrease:
			case SkillType.AllyDamageIncrease:
				return EffectType.Damage;
			case SkillType.Haste:
				return EffectType.MoveSpeed;
			case SkillType.CriticalChanceIncrease:
				return EffectType.Critical;
			case SkillType.CriticalDamageIncrease:
				return EffectType.CriticalDamage;
			case SkillType.MagicalDamageIncrease:
				return EffectType.Damage;
			case SkillType.SpellDamageIncrease:
				return EffectType.SkillDamage;
			case SkillType.SilverFindIncrease:
				return EffectType.FindGold;
			case SkillType.ItemFindIncrease:
				return EffectType.FindItems;
			case SkillType.FoodFindIncrease:
				return EffectType.FindFood;
			case SkillType.HPIncrease:
				return EffectType.Life;
			case SkillType.SpellDurationIncrease:
				return EffectType.SkillDuration;
			case SkillType.SpellDamageReduction:
			case SkillType.AllySpellDamageReduction:
			case SkillType.SpellImmunity:
				return EffectType.SkillResistence;
			case SkillType.SpellCooldownReduction:
				return EffectType.SkillCooldown;
			case SkillType.Dodge:
				return EffectType.Evasion;
			case SkillType.AttackSpeedIncrease:
			case SkillType.AllyAttackSpeedIncrease:
				return EffectType.ASPD;
		}
		return EffectType.Invalid;
	}
	
	/// <summary>
	/// Only AllyMagicalArmorIncrease with one of the five listed elements gives an armor effect,
	/// and Acid maps to ArmorPoison. Every other type or element gives Invalid.
	/// </summary>
	private EffectType SkillAndElementToEffect(SkillType type, DamageElement element) {
		switch(type) {
			case SkillType.AllyMagicalArmorIncrease:
				switch(element) {
					case DamageElement.Acid:
						return EffectType.ArmorPoison;
					case DamageElement.Air:
						return EffectType.ArmorAir;
					case DamageElement.Electric:
						return EffectType.ArmorElectric;
					case DamageElement.Fire:
						return EffectType.ArmorFire;
					case DamageElement.Ice:
						return EffectType.ArmorIce;
					default:
						break;
				}
				break;
			}
		return EffectType.Invalid;
	}
	
	/// <summary>
	/// Loads the table schema for a type into an existing component. Block and BlockAttack share
	/// the BlockAttack schema. None, and types with no case here such as GateDamageBonus,
	/// BarbarianDamageBonus, GroupHealing and RemoveDebuff, load nothing. Regen returns instead of
	/// breaking, which has the same effect here.
	/// </summary>
	public void AddTableConstants( PassiveSkill skill, SkillType sktype) {
		switch(sktype) {
		case SkillType.None:
			return;
		case SkillType.Regen:
			skill.CreateUsingSchema(TBTable.Info.Crafting.Params.Regen);
			return;
		case SkillType.KillBonusDamage:
			skill.CreateUsingSchema(TBTable.Info.Crafting.Params.KillBonusDamage);
			break;
		case SkillType.DamageOverTime:
			skill.CreateUsingSchema(TBTable.Info.Crafting.Params.DamageOverTime);
			break;
		case SkillType.DrainLife:
			skill.CreateUsingSchema(TBTable.Info.Crafting.Params.DrainLife);
			break;
		case SkillType.Enrage:
			skill.CreateUsingSchema( TBTable.Info.Crafting.Params.Enrage );
			break;
		case SkillType.KnockBack:
			skill.CreateUsingSchema(TBTable.Info.Crafting.Params.KnockBack);
			break;
		case SkillType.ReflectDamage:
			skill.CreateUsingSchema(TBTable.Info.Crafting.Params.ReflectDamage);
			break;
		case SkillType.Slow:
			skill.CreateUsingSchema(TBTable.Info.Crafting.Params.Slow);
			break;
		case SkillType.Stun:
			skill.CreateUsingSchema(TBTable.Info.Crafting.Params.Stun);
			break;
		case SkillType.Silence:
			skill.CreateUsingSchema(TBTable.Info.Crafting.Params.Silence);
			break;
		case SkillType.Stats:
			skill.CreateUsingSchema(TBTable.Info.Crafting.Params.StatEffect);
			break;
		case SkillType.ExplodeOnKill:
			skill.CreateUsingSchema(TBTable.Info.Crafting.Params.ExplodeOnKill);
			break;
		case SkillType.Fear:
			skill.CreateUsingSchema(TBTable.Info.Crafting.Params.Fear);
			break;
		case SkillType.ArmorReduction:
			skill.CreateUsingSchema(TBTable.Info.Crafting.Params.ArmorReduction);
			break;
		case SkillType.DamageReduction:
			skill.CreateUsingSchema(TBTable.Info.Crafting.Params.DamageReduction);
			break;
		case SkillType.AllyAttackSpeedIncrease:
			skill.CreateUsingSchema(TBTable.Info.Crafting.Params.AllyAttackSpeedIncrease);
			break;
		case SkillType.AllyDamageIncrease:
			skill.CreateUsingSchema(TBTable.Info.Crafting.Params.AllyDamageIncrease);
			break;
		case SkillType.AllyArmorIncrease:
			skill.CreateUsingSchema(TBTable.Info.Crafting.Params.AllyArmorIncrease);
			break;
		case SkillType.AllyMagicalArmorIncrease:
			skill.CreateUsingSchema(TBTable.Info.Crafting.Params.AllyMagicalArmorIncrease);
			break;
		case SkillType.AllySpellDamageReduction:
			skill.CreateUsingSchema(TBTable.Info.Crafting.Params.AllySpellDamageReduction);
			break;
		case SkillType.SpellImmunity:
			skill.CreateUsingSchema(TBTable.Info.Crafting.Params.SpellImmunity);
			break;
		case SkillType.AllyReflectDamage:
			skill.CreateUsingSchema( TBTable.Info.Crafting.Params.AllyReflectDamage );
			break; 
		case SkillType.Block:
		case SkillType.BlockAttack:
			skill.CreateUsingSchema(TBTable.Info.Crafting.Params.BlockAttack);
			break;
		default:
			break;
		}
	}
}
