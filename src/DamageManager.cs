/*
 * Acts as a lazily created scene singleton that routes damage and heal requests to two strategy
 * objects. All damage calls go to one CommonDamageStrategy and the heal calls go to a
 * HealStrategy. The Instance getter builds a GameObject carrying this component when no instance
 * exists. OnDestroy clears the static reference, so the next access builds a fresh manager along
 * with new strategies.
 */
using UnityEngine;

/// <summary>
/// The Damage Manager contains method to apply damage to character.
/// </summary>
public class DamageManager : MonoBehaviour
{
	/// <summary>
	/// Set by the Instance getter and reset to null in OnDestroy.
	/// </summary>
	private static DamageManager _instance;
	private CommonDamageStrategy _commonDamageStrategy;
	private HealStrategy _healStrategy;

	/// <summary>
	/// Both strategies are created here, so they already exist when AddComponent hands back the new
	/// component.
	/// </summary>
	private DamageManager()
	{
		_commonDamageStrategy = new CommonDamageStrategy();
		_healStrategy =         new HealStrategy();
	}

	public static DamageManager Instance
	{
		get
		{
			// Unity's overloaded equality also reports a destroyed component as null, so a
			// destroyed manager is replaced here too.
			if (_instance == null)
			{
				_instance = new GameObject("DamageManager").AddComponent<DamageManager>();
			}
			return _instance;
		}
	}

	void OnDestroy()
	{
		_commonDamageStrategy = null;
		_healStrategy =			null;
		// Clearing the static lets the next Instance access create a new manager instead of
		// returning a destroyed one.
		_instance =				null;
	}

	/// <summary>
	/// 伤害计算
	/// 调用入口
	/// </summary>
	/// <param name="victim">受击方</param>
	/// <param name="aggressor">攻击方</param>
	/// <param name="damageMultiplier">damage multiplier</param>
	/// <param name="damageType">damage type</param>
	public bool HitByCharacter(CharController victim, CharController aggressor, float damageMultiplier, DamageType damageType)
	{
		// Typed as the abstract base, but the value is always the common strategy, so the abstract
		// HitByCharacter dispatches to that class's override.
		DamageStrategy damageStrategy = null;
		damageStrategy = _commonDamageStrategy;
		return damageStrategy.HitByCharacter(victim, aggressor, damageMultiplier, damageType);
	}

	/// <summary>
	/// 伤害计算
	/// </summary>
	/// <param name="aggressor">攻击方</param>
	/// <param name="target">受击方</param>
	/// <param name="damageMultiplier">damage multiplier</param>
	/// <param name="damageType">damage type</param>
	/// <param name="damageInfos">伤害信息</param>
	public void CalculateMyDamage(CharController aggressor, CharController target, float damageMultiplier, DamageType damageType, ref DamageInfos damageInfos)
	{
		_commonDamageStrategy.CalculateAttackDamage(aggressor, target, damageMultiplier, damageType, ref damageInfos);
	}

	/// <summary>
	/// 伤害计算
	/// </summary>
	/// <param name="aggressor">攻击方</param>
	/// <param name="target">受击方</param>
	/// <param name="damageMultiplier">damage multiplier</param>
	/// <param name="damageType">damage type</param>
	/// <param name="damageInfos">伤害信息</param>
	public void CalculateMyDamage(CharController aggressor, Targetable target, float damageMultiplier, DamageType damageType, ref DamageInfos damageInfos)
	{
		// The strategy passes the target on as a character only when it actually is one; any other
		// target is treated as null.
		_commonDamageStrategy.CalculateAttackDamage(aggressor, target, damageMultiplier, damageType, ref damageInfos);
	}

	public void ArmorTakeDamage(CharController victim, ref DamageInfos damageInfo)
	{
		_commonDamageStrategy.ArmorTakeDamage(victim, ref damageInfo);
	}

	public float TakeDamage(CharController victim, float damage)
	{
		// A hit through this overload is never critical.
		return TakeDamage(victim, damage, false);
	}

	public float TakeDamage(CharController victim, float damage, bool critical)
	{
		// The last argument is passed as null for every damage taken through this route.
		return _commonDamageStrategy.TakeDamage(victim, damage, critical, null);
	}

	public void CalculateDamageTaken (CharController victim, ref DamageInfos damageInfo, CharController enemy)
	{
		_commonDamageStrategy.CalculateDamageTaken (victim, ref damageInfo, enemy);
	}

	public float TakeDirectDamage(CharController victim, ref DamageInfos damageInfos)
	{
		return _commonDamageStrategy.TakeDirectDamage(victim, ref damageInfos);
	}

	// Heal methods
	public bool HealedByCharacter(CharController victim, CharController healer, float healMultiplier)
	{
		return _healStrategy.HealedByCharacter(victim, healer, healMultiplier);
	}

	public bool TakeDirectHeal(CharController victim, HealInfos healInfos)
	{
		return _healStrategy.TakeDirectHeal(victim, healInfos);
	}

}
