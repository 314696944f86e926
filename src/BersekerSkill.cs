/*
 * Raises one target's attack speed for the skill's duration and plays caster and weapon effects on
 * the owner. Start pre-pools the two owner effects and the buff particle only for an owner in
 * battle who is not a pacifist. Use gates the cast through PlayerSkill.Use and adds the buff. It
 * then has the target's BasicAttackSkill rescale its timing from the attack speeds before and
 * after the buff. PredictTargets drops Escorted characters from the base preview.
 */
using System.Collections.Generic;
using UnityEngine;

public class BersekerSkill : PlayerSkill
{
    /// <summary>
    /// Multiplier.
    /// </summary>
    public float aspdUP;

    public void Start()
    {
        skillType = SkillType.AttackSpeedIncrease;

        if (owner.IsInBattle && (!owner.IsPacifist))
        {
            ObjectPool.instance.TryAddPoolElement(
                PrefabBank.Instance.particles.meleeBerserkerCaster.gameObject, 10);
            ObjectPool.instance.TryAddPoolElement(
                PrefabBank.Instance.particles.meleeBerserkerWeapon.gameObject, 10);
            ObjectPool.instance.TryAddPoolElement(
                PrefabBank.Instance.buffsParticles.GetEffectPrefab(skillType).gameObject, 10);
        }

        effectOnTarget = SkillEffectOnTarget.Benefical;
    }

    public override bool Use(Vector3 targetPos, Targetable target)
    {
        if (target == null || !base.Use())
        {
            return false;
        }
        // Escorted characters cannot receive this buff.
        if (target is CharController && (target as CharController).CharType == CharType.Escorted)
        {
            return false;
        }
        VisualEffectsUtil.CreateVFXOnTarget(PrefabBank.Instance.particles.meleeBerserkerCaster, owner,
                                            VisualEffectsAlignment.Feet, DurationTotal);
        VisualEffectsUtil.CreateVFXOnTarget(PrefabBank.Instance.particles.meleeBerserkerWeapon, owner,
                                            VisualEffectsAlignment.Weapon, DurationTotal);

        // Attack speed is read before and after the buff so RecalculateAttackSpeed can move the
        // basic attack from the old value to the new one.
        float prevASPD = (target.GetComponent<CharController>()).CurrentStats.attackSpeed;
        // The bonus is (aspdUP - 1) times the owner's attack speed, not the target's. For example,
        // aspdUP 1.5 with an owner speed of 2 adds 1.
        target.GetComponent<CharController>().AddBuffToMyself(new Buff(DurationTotal, EffectType.ASPD,
                                                                       (aspdUP - 1) * owner.status.currentStats.attackSpeed));

        target.GetComponent<CharController>().StatusFeedbackController.Add(skillType, DurationTotal);

        float newASPD = (target.GetComponent<CharController>()).CurrentStats.attackSpeed;
        target.GetComponent<BasicAttackSkill>().RecalculateAttackSpeed(prevASPD, newASPD);
        return true;
    }

    public override List<CharController> PredictTargets(Vector3 inputPosition, out Color colorToTint)
    {
        List<CharController> list = base.PredictTargets(inputPosition, out colorToTint);
        if(list != null)
        {
            for(int i = 0; i < list.Count;i++)
            {
                if(list[i].CharType == CharType.Escorted)
                {
                    // After a removal the next element shifts into slot i, so i steps back to test
                    // it too. The base list is edited in place.
                    list.Remove(list[i]);
                    i--;
                }
            }

        }
        return list;
    }
}
