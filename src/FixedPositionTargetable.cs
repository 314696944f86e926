/*
 * FixedPositionTargetable is a stationary target with its own life pool. Characters can damage it,
 * but it cannot dodge or be healed, and it turns off its whole object when life reaches zero. A
 * second value, _healableLife, trails the real life at a steady rate each frame. Setup must run
 * first, because it sets max life and reads the radius from a BoxCollider.
 */
using UnityEngine;

public class FixedPositionTargetable : Targetable
{
    const float _height = 1.5f;
    /// <summary>
    /// _healableLife moves at _maxLife/_toughness per second, so any gap closes in at most 10
    /// seconds; with max life 200 that is 20 per second.
    /// </summary>
    const float _toughness = 10f;

    float _radius;

    public AudioClip _deathSFX;
    
    public float _life;
    float _healableLife;

    float _maxLife;
    int _questLvl;

    /// <summary>
    /// Requires a BoxCollider on the same object; the radius is the box's x size.
    /// </summary>
    public void Setup(float currentLife, float maxLife, bool isEnemy)
    {
        _maxLife = maxLife;
        _healableLife = currentLife;
        _life = currentLife;

        //Assuming they are boxcolliders and we are interested in only one dimension
        _radius = this.GetComponent<BoxCollider>().size.x;

        InitializeLifeBar();
    }

    void Update()
    {
        _healableLife = Mathf.MoveTowards(_healableLife, _life, Time.deltaTime * _maxLife/_toughness);

        // Deactivating the whole hierarchy also stops this Update, so the sound plays once per
        // death.
        if(IsDead())
        {
            SoundManager.Instance.PlaySoundEffect(_deathSFX, false);
            this.gameObject.SetActiveRecursively(false);
        }

    }

    public override bool IsDead()
    {
        // Life is clamped at 0 when damage is taken, so this triggers at exactly zero.
        return (_life <= 0f);
    }
    
    public override float GetRadius()
    {
        return _radius;
    }

    public override float GetHeight()
    {
        // Returns the transform's world y, not the _height constant.
        return GetModelPosition().y;
    }
	
	public override bool TryToDodge()
	{
		return false;
	}

    /// <summary>
    /// The attacker rolls its critical chance and damage scaled by the multiplier, then the damage
    /// goes through TakeDamageOnArmor. The method always reports a hit.
    /// </summary>
    public override bool HitByCharacter(CharController attacker, float multiplier, DamageType type)
    {
        // O atacante rola pra crítico
        bool criticalAttack = attacker.status.GetCriticalChance();
        // O atacante rola o dano
        DamageInfos damageInfos = new DamageInfos();
        damageInfos.Setup(attacker.status.currentStats.damage.RollDamage(multiplier), criticalAttack, false);
        // O defensor processa o dano, modificado por sua armadura
        TakeDamageOnArmor(damageInfos, type, attacker);

        return true;
    }

    public override bool HealedByCharacter(CharController attacker, float multiplier)
    {
        return false;
    }

    public override float TakeDamageOnArmor(DamageInfos damageInfo, DamageType type, CharController enemy = null)
    {
        float damage = damageInfo.CalculateFinalDamage();
        _life -= damage;
        // Life stays within 0.._maxLife, but the returned damage is unclamped; with 5 life and 12
        // damage, life becomes 0 and 12 is returned.
        _life = Mathf.Clamp(_life, 0, _maxLife);

        if(JumpingNumber.featureEnabled)
        {
            GameObject go = ObjectPool.instance.Create("JumpingNumber", Vector3.zero);
            if(go != null)
            {
                JumpingNumber jn = go.GetComponent<JumpingNumber>();
                // The popup shows damage rounded up, so 7.2 becomes 8; nothing is shown if the
                // pool returns no object.
                jn.SetupDamage(Mathf.CeilToInt(damage), this.transform);
            }
        }

        return damage;
    }

    public override float TakeDamage(DamageInfos damageInfo, CharController enemy = null)
    {
        // Same damage and clamping as TakeDamageOnArmor, without the number popup.
        float damage = damageInfo.CalculateFinalDamage();
        _life -= damage;
        _life = Mathf.Clamp(_life, 0, _maxLife);

        return damage;
    }

    public override Transform GetEffectsParentTransform()
    {
        return this.transform;
    }

    public override float GetLifePercentage()
    {
        return _life / _maxLife;
    }

    public override float GetMaxLifePercentage()
    {
        // _maxLife is only set in Setup, so this simply repeats the current percentage.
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
        return this.transform.position;
    }

    public override Vector3 GetModelLocalPosition()
    {
        return this.transform.localPosition;
    }

    public override Vector3 GetModelCenter()
    {
        return GetModelPosition();
    }

    public void SetLifePercentage(float pct)
    {
        // Not clamped; for example 0.5 with max 200 sets life to 100, and _healableLife then moves
        // toward it in Update.
        _life = pct * _maxLife;
    }
}
