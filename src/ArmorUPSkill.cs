/*
 * Grants an armor buff to the owner's allies when the skill is cast, and previews the allies it
 * would touch. Start sets the skill's type and beneficial effect, and pre-pools the buff particle
 * only for an owner in battle who is not a pacifist. Use gates the cast through PlayerSkill.Use
 * and then walks the owner's team radar memory. PredictTargets picks a friendly character under
 * the cursor for highlighting.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArmorUPSkill : PlayerSkill
{
    public bool needMainTarget;
    public float radius;

    /// <summary>
    /// Multiplies by 10000 when used on cs effect.
    /// </summary>
    public float armorUP;

    public void Start()
    {
        skillType = SkillType.ArmorIncrease;
        effectOnTarget = SkillEffectOnTarget.Benefical;

        if (owner.IsInBattle && (!owner.IsPacifist))
        {
            ObjectPool.instance.TryAddPoolElement(
                PrefabBank.Instance.buffsParticles.GetEffectPrefab(skillType).gameObject, 10);
        }
    }

    public override bool Use(Vector3 targetPos, Targetable target)
    {
        // target is tested first, so a call without a target returns before base.Use runs and
        // starts its animation watch.
        if (target == null || !base.Use() || owner == null)
        {
            return false;
        }

        // The owner is treated as a Hero to reach its team. Every remembered friend except
        // Escorted characters gets the same buff, stagger immunity and status icon, all lasting
        // DurationTotal.
        foreach (CharController targetController in (owner as Hero).team.radar.FriendsMemory)
        {
            if (targetController.CharType == CharType.Escorted)
            {
                continue;
            }

            // armorUP is scaled by 10000 for the buff value, so armorUP 0.2 gives a buff of 2000.
            Buff tempBuff = new Buff(DurationTotal, EffectType.Armor, armorUP * 10000);
            targetController.AddBuffToMyself(tempBuff);
            targetController.mind.GiveStaggerImmunity(DurationTotal);
            targetController.StatusFeedbackController.Add(skillType, DurationTotal);
        }

        return true;
    }

    public override float GetAreaRadius()
    {
        return radius;
    }

    public override bool GetNeedMainTarget()
    {
        return needMainTarget;
    }

    public override List<CharController> PredictTargets(Vector3 inputPosition, out Color colorToTint)
    {
        colorToTint = BattleColorPalette.mainFriendlyTarget;

        // A preview is built only for a Hero owner that passes one of the SkillController checks.
        // Any other owner gets null rather than an empty list.
        if (owner as Hero != null &&
            (SkillController.IsAttackSkill(owner as Hero) || SkillController.IsFriendlySkill(owner as Hero)))
        {
            List<CharController> HeroAndChildren = new List<CharController>();

            // z is set to 0 before the overlap test, which uses a 0.6 radius and the given layer
            // mask.
            inputPosition.z = 0;
            Collider[] colliders = Physics.OverlapSphere(inputPosition, 0.6f, 1280);
            if (colliders.Length > 0)
            {
                CharController targetController = null;
                foreach (Collider c in colliders)
                {
                    targetController = c.GetComponent<CharController>();
                    // The first collider with a CharController on the owner's side wins. Each
                    // non-match resets targetController, so it is null after the loop when nothing
                    // matched.
                    if (targetController != null && targetController.isEnemy == owner.isEnemy)
                    {
                        break;
                    }
                    targetController = null;
                }

                if (targetController != null)
                {
                    colorToTint = BattleColorPalette.mainFriendlyTarget;
                    HeroAndChildren.Add(targetController);

                    // The preview lists the picked character, then everyone in its own radar
                    // friend memory.
                    foreach (CharController escorted in targetController.radar.FriendsMemory)
                    {
                        HeroAndChildren.Add(escorted);
                    }
                }
            }

            return HeroAndChildren;
        }

        return null;
    }
}
