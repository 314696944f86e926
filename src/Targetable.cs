using UnityEngine;

/// <summary>
/// Anything in battle that can be aimed at, hit or healed: characters, gates, spawners and training
/// dummies. Each kind answers for its own life, armour and model points.
/// </summary>
public abstract class Targetable : MonoBehaviour
{
	[HideInInspector]
	public LifeBar _lifeBar;

	public float X
	{
		get
		{
			return base.transform.position.x;
		}
	}

	/// <summary>
	/// The bar hangs from the effects transform at the target's height, so it follows the target and
	/// can be rescaled locally (the gate doubles its width).
	/// </summary>
	protected void InitializeLifeBar()
	{
		if (_lifeBar == null)
		{
			_lifeBar = Object.Instantiate(PrefabBank.Instance.lifeBar) as LifeBar;
		}
		_lifeBar.transform.parent = GetEffectsParentTransform();
		_lifeBar.transform.localPosition = Vector3.up * GetHeight();
		_lifeBar.Setup(this);
	}

	public abstract bool IsDead();

	public abstract float GetRadius();

	public abstract float GetHeight();

	public abstract bool TryToDodge();

	public abstract bool HitByCharacter(CharController attacker, float multiplier, DamageType type);

	public abstract bool HealedByCharacter(CharController healer, float multiplier);

	public abstract float TakeDamageOnArmor(DamageInfos damageInfo, DamageType type, CharController enemy = null);

	public abstract float TakeDamage(DamageInfos damageInfo, CharController enemy = null);

	public abstract Transform GetEffectsParentTransform();

	public abstract float GetLifePercentage();

	public abstract float GetMaxLifePercentage();

	public abstract float GetCurrentLife();

	public abstract float GetCurrentHealableLife();

	public abstract float GetMaxLife();

	public abstract float GetArmor();

	public abstract Vector3 GetModelPosition();

	public abstract Vector3 GetModelLocalPosition();

	public abstract Vector3 GetModelCenter();
}
