/*
 * Acts as a damageable gate: hits and direct damage lower its life, and once life reaches zero it
 * plays a sound, reports mission progress, deactivates itself and shows destruction effects. Setup
 * must run first, since it sets max life, the collider-based radius, the layer and the life bar. A
 * healable life value trails the real one each frame.
 */
using UnityEngine;

public class GateTargetable : Targetable
{
	private const float _height = 1.5f;

	private const float _toughness = 10f;

	private float _radius;

	public float _life;

	private float _healableLife;

	private float _maxLife;

	public AudioClip _gateDestroySFX;

	private int _questLvl;

	public GameObject _destructionEffects;

	/// <summary>
	/// A max life of 0 is replaced by the current life, so 800 current and 0 max gives a full bar
	/// of 800. Enemy and non-enemy gates go on different layers, and the radius is the
	/// BoxCollider's x size.
	/// </summary>
	public void Setup(float currentLife, float maxLife, bool isEnemy, int questLvl)
	{
		if (maxLife == 0f)
		{
			Debug.LogWarning("Gate HP coming from server is 0");
			maxLife = currentLife;
		}
		_maxLife = maxLife;
		_healableLife = currentLife;
		_life = currentLife;
		_questLvl = questLvl;
		_radius = GetComponent<BoxCollider>().size.x;
		if (isEnemy)
		{
			base.gameObject.layer = 18;
		}
		else
		{
			base.gameObject.layer = 17;
		}
		InitializeLifeBar();
		_lifeBar.transform.localScale = new Vector3(2f, 1f, 1f);
		if (_destructionEffects != null)
		{
			_destructionEffects.SetActiveRecursively(false);
		}
	}

	private void Update()
	{
		// The trailing value moves a tenth of max life per second, so with max 1000 a drop from
		// 1000 to 500 is caught up in 5 seconds.
		_healableLife = Mathf.MoveTowards(_healableLife, _life, Time.deltaTime * _maxLife / 10f);
		if (IsDead())
		{
			SoundManager.Instance.PlaySoundEffect(_gateDestroySFX, false);
			CacheMission.TryReportProgress(1, MissionPVPRaid.RaidResource.DestroyGate, _questLvl);
			// Deactivating the object stops further Update calls, so the sound and the progress
			// report happen once.
			base.gameObject.SetActiveRecursively(false);
			if (_destructionEffects != null)
			{
				_destructionEffects.SetActiveRecursively(true);
			}
		}
	}

	public override bool IsDead()
	{
		return _life <= 0f;
	}

	public override float GetRadius()
	{
		return _radius;
	}

	public override float GetHeight()
	{
		return 1.5f;
	}

	public override bool TryToDodge()
	{
		return false;
	}

	public override bool HitByCharacter(CharController attacker, float multiplier, DamageType type)
	{
		bool isCritical = attacker.status.GetCriticalChance();
		DamageInfos damageInfos = new DamageInfos();
		// Damage is rolled from the attacker's stats and passed by ref to its passive skills,
		// which may change it before it is applied; the call always reports a hit.
		damageInfos.Setup(attacker.status.currentStats.damage.RollDamage(multiplier), isCritical, false);
		attacker.motionController.HeroSkillController.PassiveSkillControl.UpdatePreDamageDone(ref damageInfos, this);
		TakeDamageOnArmor(damageInfos, type, attacker);
		DamageElement randomElementFromDamage = damageInfos.GetRandomElementFromDamage();
		VisualEffectsDamageUtil.PlayImpactEffect(GetModelCenter(), randomElementFromDamage);
		return true;
	}

	public override bool HealedByCharacter(CharController attacker, float multiplier)
	{
		return false;
	}

	public override float TakeDamageOnArmor(DamageInfos damageInfo, DamageType type, CharController enemy = null)
	{
		// Type and armor are not used here, and the returned value is the full final damage even
		// when clamping removes less life: life 5 and damage 12 leave life 0 but return 12.
		float finalDamage = damageInfo.CalculateFinalDamage();
		_life -= finalDamage;
		_life = Mathf.Clamp(_life, 0f, _maxLife);
		if (JumpingNumber.featureEnabled)
		{
			JumpingNumber jumpingNumber = VisualEffectsDamageUtil.CreateJumpingNumber();
			if (jumpingNumber != null)
			{
				// CeilToInt shows 12.1 as 13.
				jumpingNumber.SetupDamage(Mathf.CeilToInt(finalDamage), base.transform);
			}
		}
		return finalDamage;
	}

	public override float TakeDamage(DamageInfos damageInfo, CharController enemy = null)
	{
		// Same steps as TakeDamageOnArmor; a negative final damage would raise life, but never
		// above max.
		float finalDamage = damageInfo.CalculateFinalDamage();
		_life -= finalDamage;
		_life = Mathf.Clamp(_life, 0f, _maxLife);
		if (JumpingNumber.featureEnabled)
		{
			JumpingNumber jumpingNumber = VisualEffectsDamageUtil.CreateJumpingNumber();
			if (jumpingNumber != null)
			{
				jumpingNumber.SetupDamage(Mathf.CeilToInt(finalDamage), base.transform);
			}
		}
		return finalDamage;
	}

	public override Transform GetEffectsParentTransform()
	{
		return base.transform;
	}

	public override float GetLifePercentage()
	{
		return _life / _maxLife;
	}

	public override float GetMaxLifePercentage()
	{
		return GetLifePercentage();
	}

	public override float GetCurrentLife()
	{
		return _life;
	}

	public override float GetCurrentHealableLife()
	{
		return _healableLife;
	}

	public override float GetMaxLife()
	{
		return _maxLife;
	}

	public override float GetArmor()
	{
		return 0f;
	}

	public override Vector3 GetModelPosition()
	{
		return base.transform.position + Vector3.up * 0.4f;
	}

	public override Vector3 GetModelLocalPosition()
	{
		return base.transform.localPosition;
	}

	public override Vector3 GetModelCenter()
	{
		return GetModelPosition();
	}

	public void SetLifePercentage(float pct)
	{
		// Neither clamped nor copied into the healable value, which catches up in Update; 0.5 with
		// max 1000 gives 500.
		_life = pct * _maxLife;
	}
}
