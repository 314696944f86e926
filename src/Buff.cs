/*
 * Manages one timed status effect on a CharController. AddBuff calls Activate to set the expiry
 * and first tick, then applies the effect once to the target. Update expires the buff through
 * DestroyBuff and re-applies the effect at each tick through ApplyTick. DestroyBuff reverses the
 * first application and every tick at once, then marks the buff removable. Expiry and next tick
 * are absolute Time.time values in timer and tickCounter, and both start at 0, so a timed buff
 * whose Update runs before AddBuff is destroyed on that first Update.
 */
using UnityEngine;

public class Buff 
{
    /// <summary>
    /// Lifetime in seconds. 0 marks the buff permanent (IsPermanent), and Update only expires buffs
    /// whose duration is above 0.
    /// </summary>
    float duration;
    /// <summary>
    /// Seconds between repeated applications. At 0 or below there is no ticking, because Activate
    /// and Update both require tick &gt; 0.
    /// </summary>
    float tick;
    /// <summary>
    /// Amount added to the target stat, or life removed for Poison and Burning. AddBuff may
    /// overwrite it for MoveSpeed, and DestroyBuff scales it for a moment.
    /// </summary>
    float effect;
    /// <summary>
    /// DamageSet added by a Damage buff, kept so DestroyBuff subtracts exactly that amount.
    /// </summary>
    DamageSet damageEffect;

    public EffectType effectType;

    /// <summary>
    /// Set only by DestroyBuff and read through IsRemovable.
    /// </summary>
    bool isRemovable;
    /// <summary>
    /// Absolute Time.time at which a timed buff expires.
    /// </summary>
    float timer;
    /// <summary>
    /// Absolute Time.time of the next tick.
    /// </summary>
    float tickCounter;
    /// <summary>
    /// Count of ticks applied so far. DestroyBuff removes effect times (1 + appliedTicks).
    /// </summary>
    int appliedTicks;

    /// <summary>
    /// Faded out by DestroyBuff when not null. Every constructor leaves it null.
    /// </summary>
    private VisualEffect visualEffect;

    /// <summary>
    /// With effect 0, stat types change nothing. MindControl does not read effect, and Stun is
    /// passed 0.
    /// </summary>
    public Buff(float Duration, EffectType effectType)
    {
        duration = Duration;
        effect = 0;
        this.effectType = effectType;
        tick = 0;
        tickCounter = 0;
        timer = 0;
        isRemovable = false;
        visualEffect = null;
    }

    public Buff(float Duration, EffectType effectType, float numericalEffect)
    {
        duration = Duration;
        effect = numericalEffect;
        this.effectType = effectType;
        tick = 0;
        tickCounter = 0;
        timer = 0;
        isRemovable = false;
        visualEffect = null;
    }

    /// <summary>
    /// A tick above 0 makes Update reapply the effect every tick seconds until the buff expires.
    /// </summary>
    public Buff(float Duration, EffectType effectType, float numericalEffect, float tick)
    {
        duration = Duration;
        effect = numericalEffect;
        this.effectType = effectType;
        this.tick = tick;
        tickCounter = 0;
        timer = 0;
        isRemovable = false;
        visualEffect = null;
    }

    public Buff(float Duration, EffectType effectType, float numericalEffect, float tick, bool showEffect)
    {
        duration = Duration;
        effect = numericalEffect;
        this.effectType = effectType;
        this.tick = tick;
        tickCounter = 0;
        timer = 0;
        isRemovable = false;
        visualEffect = null;
    }

    public bool IsRemovable
    {
        get
        {
            return isRemovable;
        }
    }

    /// <summary>
    /// Delegates to the static rule, so a type and amount can also be classified without an
    /// instance.
    /// </summary>
    public bool IsDebuff
    {
        get
        {
            return IsDebuffFromTypeAndEffect(effectType, effect);
        }
    }

    /// <summary>
    /// For Burning and Poison, a positive value means damage. For other types a negative value is a
    /// debuff, and MindControl, Silence and Stun always count as debuffs.
    /// </summary>
    public static bool IsDebuffFromTypeAndEffect(EffectType effectType, float effect)
    {
        if(effectType == EffectType.Burning ||
           effectType == EffectType.Poison)
        {
            return effect > 0;
        }

        return effect < 0 ||
               /*debuffs*/
               effectType == EffectType.MindControl ||
               effectType == EffectType.Silence ||
               effectType == EffectType.Stun;
    }

    public bool IsPermanent
    {
        get
        {
            // Exact comparison with 0. SetEternal sets duration to 0 so the buff reports as
            // permanent.
            return duration == 0;
        }
    }

    public void AddBuff(CharController target)
    {
        // Runs first so that expiry and the first tick are measured from this moment, and the
        // type's sound plays.
        Activate();

        switch (effectType)
        {
            case EffectType.Armor:
                target.status.currentStats.armor += effect;
                break;
            case EffectType.ASPD:
                target.status.currentStats.attackSpeed += effect;
                break;
            case EffectType.Critical:
                target.status.currentStats.critical += effect;
                break;
            case EffectType.CriticalDamage:
                target.status.currentStats.criticalDamage += effect;
                break;
            case EffectType.Life:
                // Life raises the maximum, the healable cap and current life by the same amount.
                // For example, effect 10 on a target at 80 of 100 gives 90 of 110.
                target.status.currentStats.maxLife += effect;
                target.status.currentHealableLife += effect;
                target.status.currentLife += effect;
                break;
            case EffectType.Poison:
            case EffectType.Burning:
                // Poison and Burning remove life once here. DestroyBuff does not give it back.
                target.status.currentLife -= effect;
                break;
            case EffectType.MoveSpeed:
                // A slow is capped so walkSpeed ends at 0.1. With walkSpeed 1.0 and effect -1.5
                // the result would be -0.5, so effect becomes -0.9 and speed lands on 0.1. The
                // clamped value stays in effect, so later ticks and DestroyBuff use -0.9.
                if (effect < 0)
                {
                    if (target.status.currentStats.walkSpeed + effect <= 0.1f) 
                        effect = -(target.status.currentStats.walkSpeed - 0.1f);
                }
                target.status.currentStats.walkSpeed += effect;
                break;
            case EffectType.MindControl:
                target.MindControl(true);
                break;
            case EffectType.Stun:
                target.Stun(effect);
                break;
            case EffectType.Evasion:
                target.status.currentStats.dodge += effect;
                break;
            case EffectType.SkillDamage:
                target.status.currentStats.skillDamage += effect;
                break;
            case EffectType.SkillCooldown:
                target.status.currentStats.skillCooldown += effect;
                break;
            case EffectType.SkillDuration:
                target.status.currentStats.skillDuration += effect;
                break;
            case EffectType.SkillResistence:
                target.status.currentStats.skillResistence += effect;
                break;
            case EffectType.FindFood:
                target.status.currentStats.findFood += effect;
                break;
            case EffectType.FindGold:
                target.status.currentStats.findGold += effect;
                break;
            case EffectType.FindItems:
                target.status.currentStats.findItems += effect;
                break;
            case EffectType.Damage:
                // The added DamageSet comes from the target's current damage times effect. It is
                // kept in damageEffect so removal subtracts this same amount even if damage
                // changes meanwhile.
                damageEffect = target.status.currentStats.damage * effect;
                target.status.currentStats.damage += damageEffect;
                break;
            // ArmorPierce changes no stat here, in ApplyTick or in DestroyBuff.
            case EffectType.ArmorPierce:
                break;
            case EffectType.ArmorAir:
                target.status.currentStats.armorAir += effect;
                break;
            case EffectType.ArmorElectric:
                target.status.currentStats.armorElectric += effect;
                break;
            case EffectType.ArmorFire:
                target.status.currentStats.armorFire += effect;
                break;
            case EffectType.ArmorIce:
                target.status.currentStats.armorIce += effect;
                break;
            case EffectType.ArmorPoison:
                target.status.currentStats.armorPoison += effect;
                break;          
        }
    }

    /// <summary>
    /// Refreshes expiry to now plus the other buff's duration. This buff's own duration, effect and
    /// tick count stay as they are.
    /// </summary>
    public void UpdateBuff( Buff b )
    {
        timer = Time.time + b.duration;
    }

    private void PlaySFX()
    {
        // A null lookup result means this type plays no sound.
        BuffSFX bufffSFX = PrefabBank.Instance.buffsParticles.GetSFXAudioClip(effectType);
        
        if (bufffSFX != null)
        {
            SoundManager.Instance.PlaySoundEffect( bufffSFX._sfx, bufffSFX._volume , false );
        }
    }

    public void Activate()
    {
        timer = Time.time + duration;
        
        PlaySFX();

        // Without a positive tick, tickCounter stays 0 and Update never ticks.
        if (tick > 0)
        {
            tickCounter = Time.time + tick;
        }
    }

    public void Update(CharController target)
    {
        // Only positive durations expire, so permanent buffs are never destroyed here.
        if (duration > 0)
            if (Time.time > timer)
            {
                DestroyBuff(target);
            }

        if (tick > 0)
        {
            if (Time.time > tickCounter)
            {
                // The next tick is scheduled from the current time, not from the missed deadline.
                // With tick 1 and a frame at 2.05, the next tick falls at 3.05.
                tickCounter = Time.time + tick;
                // Stacks the effect again each tick. DestroyBuff undoes these stacked gains
                // together with the first application.
                ApplyTick(target);
                appliedTicks++;
            }
        }
    }

    /// <summary>
    /// Mirrors AddBuff for one tick. MindControl, Damage and ArmorPierce add nothing, and Poison
    /// and Burning remove life again each tick.
    /// </summary>
    private void ApplyTick(CharController target)
    {
        switch (effectType)
        {
            case EffectType.Armor:
                target.status.currentStats.armor += effect;
                break;
            case EffectType.ASPD:
                target.status.currentStats.attackSpeed += effect;
                break;
            case EffectType.Critical:
                target.status.currentStats.critical += effect;
                break;
            case EffectType.CriticalDamage:
                target.status.currentStats.criticalDamage += effect;
                break;
            case EffectType.Life:
                target.status.currentStats.maxLife += effect;
                target.status.currentHealableLife += effect;
                target.status.currentLife += effect;
                break;
            case EffectType.Poison:
            case EffectType.Burning:
                target.status.currentLife -= effect;
                break;
            case EffectType.MoveSpeed:
                // Unlike AddBuff, this adds the stored value with no 0.1 floor check.
                target.status.currentStats.walkSpeed += effect;
                break;
            case EffectType.Stun:
                // Stun is requested again with effect on every tick.
                target.Stun(effect);
                break;
            case EffectType.MindControl:
                break;
            case EffectType.Evasion:
                target.status.currentStats.dodge += effect;
                break;
            case EffectType.SkillDamage:
                target.status.currentStats.skillDamage += effect;
                break;
            case EffectType.SkillCooldown:
                target.status.currentStats.skillCooldown += effect;
                break;
            case EffectType.SkillDuration:
                target.status.currentStats.skillDuration += effect;
                break;
            case EffectType.SkillResistence:
                target.status.currentStats.skillResistence += effect;
                break;
            case EffectType.FindFood:
                target.status.currentStats.findFood += effect;
                break;
            case EffectType.FindGold:
                target.status.currentStats.findGold += effect;
                break;
            case EffectType.FindItems:
                target.status.currentStats.findItems += effect;
                break;
            case EffectType.Damage:

                break;
            case EffectType.ArmorPierce:
                break;
            case EffectType.ArmorAir:
                target.status.currentStats.armorAir += effect;
                break;
            case EffectType.ArmorElectric:
                target.status.currentStats.armorElectric += effect;
                break;
            case EffectType.ArmorFire:
                target.status.currentStats.armorFire += effect;
                break;
            case EffectType.ArmorIce:
                target.status.currentStats.armorIce += effect;
                break;
            case EffectType.ArmorPoison:
                target.status.currentStats.armorPoison += effect;
                break;
        }
    }

    public void DestroyBuff(CharController target)
    {
        // Lets the holder see through IsRemovable that this buff has ended.
        isRemovable = true;

        float baseEffect = effect;
        // Scales the amount to cover the first application plus every tick. For example, armor +5
        // with 3 ticks removes 20. The original value is restored at the end.
        effect *= 1 + appliedTicks;

        // A non-null visual is told to fade out immediately.
        if(visualEffect != null)
        {
            visualEffect.TriggerSlowDestruction(0f);
        }
        
        switch (effectType)
        {
            case EffectType.Armor:
                target.status.currentStats.armor -= effect;
                break;
            case EffectType.ASPD:
                target.status.currentStats.attackSpeed -= effect;
                break;
            case EffectType.Critical:
                target.status.currentStats.critical -= effect;
                break;
            case EffectType.CriticalDamage:
                target.status.currentStats.criticalDamage -= effect;
                break;
            case EffectType.Life:
                target.status.currentStats.maxLife -= effect;
                target.status.currentHealableLife -= effect;
                // Life lowers the maximum and healable cap, but current life is only clamped down
                // to the cap, not reduced. With a cap of 110, life 108 and effect 10, the cap
                // becomes 100 and life drops to 100. Life of 95 would stay at 95.
                if (target.status.currentLife > target.status.currentHealableLife)
                {
                    target.status.currentLife = target.status.currentHealableLife;
                }
                break;
            case EffectType.Poison:
            case EffectType.Burning:
                // Damage already dealt by Poison or Burning is not restored.
                break;
            case EffectType.MoveSpeed:
                target.status.currentStats.walkSpeed -= effect;
                break;
            case EffectType.MindControl:
                // Releases the mind control that AddBuff enabled.
                target.MindControl(false);
                break;
            case EffectType.Stun:
                // Stun is ended through RemoveStun instead of by subtracting effect.
                target.RemoveStun();
                break;
            case EffectType.Evasion:
                target.status.currentStats.dodge -= effect;
                break;
            case EffectType.SkillDamage:
                target.status.currentStats.skillDamage -= effect;
                break;
            case EffectType.SkillCooldown:
                target.status.currentStats.skillCooldown -= effect;
                break;
            case EffectType.SkillDuration:
                target.status.currentStats.skillDuration -= effect;
                break;
            case EffectType.SkillResistence:
                target.status.currentStats.skillResistence -= effect;
                break;
            case EffectType.FindFood:
                target.status.currentStats.findFood -= effect;
                break;
            case EffectType.FindGold:
                target.status.currentStats.findGold -= effect;
                break;
            case EffectType.FindItems:
                target.status.currentStats.findItems -= effect;
                break;
            case EffectType.Damage:
                // Uses the stored DamageSet, unscaled, since ApplyTick adds no damage.
                target.status.currentStats.damage -= damageEffect;
                break;
            case EffectType.ArmorAir:
                target.status.currentStats.armorAir -= effect;
                break;
            case EffectType.ArmorElectric:
                target.status.currentStats.armorElectric -= effect;
                break;
            case EffectType.ArmorFire:
                target.status.currentStats.armorFire -= effect;
                break;
            case EffectType.ArmorIce:
                target.status.currentStats.armorIce -= effect;
                break;
            case EffectType.ArmorPoison:
                target.status.currentStats.armorPoison -= effect;
                break;
        }

        // Restores the per-application amount so that IsDebuff and any later use see the original
        // value.
        effect = baseEffect;
    }

    /// <summary>
    /// Returns a reference stat for the given type. Most ratio stats come back as 1 plus the stat
    /// (critical 0.25 gives 1.25), and SkillCooldown as 1 minus it. Damage, ArmorPierce and the
    /// elemental armors give 1. Types with no case, such as MindControl, Stun and Silence, give 0.
    /// </summary>
    public static float GetKeyValueFromEffect(EffectType type, CharController owner)
    {
        switch (type)
        {
            case EffectType.Armor:
                return owner.status.currentStats.armor;
            case EffectType.ASPD:
                return owner.status.currentStats.attackSpeed;
            case EffectType.Critical:
                return (1 + owner.status.currentStats.critical);
            case EffectType.CriticalDamage:
                return (1 + owner.status.currentStats.criticalDamage);
            case EffectType.Life:
                return (owner.status.currentStats.maxLife);
            case EffectType.Poison:
                return (owner.status.currentStats.maxLife);
            case EffectType.Burning:
                return (owner.status.currentStats.maxLife);
            case EffectType.MoveSpeed:
                return (owner.status.currentStats.walkSpeed);
            case EffectType.Evasion:
                return (1 + owner.status.currentStats.dodge);
            case EffectType.SkillDamage:
                return (1 + owner.status.currentStats.skillDamage);
            case EffectType.SkillCooldown:
                return (1 - owner.status.currentStats.skillCooldown);
            case EffectType.SkillDuration:
                return (1 + owner.status.currentStats.skillDuration);
            case EffectType.SkillResistence:
                return (1 + owner.status.currentStats.skillResistence);
            case EffectType.FindFood:
                return (1 + owner.status.currentStats.findFood);
            case EffectType.FindGold:
                return (1 + owner.status.currentStats.findGold);
            case EffectType.FindItems:
                return (1 + owner.status.currentStats.findItems);
            case EffectType.Damage:
                return 1.0f;
            case EffectType.ArmorPierce:
                return 1.0f;
            case EffectType.ArmorAir:
            case EffectType.ArmorElectric:
            case EffectType.ArmorFire:
            case EffectType.ArmorIce:
            case EffectType.ArmorPoison:
                return 1.0f;
            default:
                return 0;
        }
    }

    public float GetDuration()
    {
        return duration;
    }

    /// <summary>
    /// Restarts the countdown from now with the new length.
    /// </summary>
    public void SetDuration(float newDuration)
    {
        duration = newDuration;
        timer = Time.time + duration;
    }

    /// <summary>
    /// Duration 0 makes IsPermanent true and stops Update from expiring the buff, and the timer is
    /// pushed to the largest float as well.
    /// </summary>
    public void SetEternal()
    {
        duration = 0;
        timer = float.MaxValue;
    }
}
