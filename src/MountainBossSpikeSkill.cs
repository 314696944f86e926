/*
 * Boss melee skill. It sends the Special and Attack02 messages, waits for the power-up and
 * initialDelay, then knocks back opposing characters near the "Weapon_2" and "Weapon_3" children
 * and around the boss's own position. All checks happen in a single frame after the waits, and
 * IsUsingSkill is cleared right after.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MountainBossSpikeSkill : Skill
{
    public List<GameObject> weapons;
    public float initialDelay = .6f;
    public float radius = 1;
    public float multiplier = 2;
    public float damageProgressionPercentage = 3;
    public float knockBackDistance = 1;
    public float initAttackAnimationSpeed = 2;

    void Start()
    {
        weapons = new List<GameObject>();
        foreach (Transform x in gameObject.GetComponentsInChildren<Transform>())
        {
            // Children whose names contain either string are collected once, in Start.
            if (x.gameObject.name.Contains("Weapon_2") || x.gameObject.name.Contains("Weapon_3"))
            {
                weapons.Add(x.gameObject);
            }
        }
    }

    public override bool Use()
    {
        if (base.Use())
        {
            StartCoroutine(SkillCoroutine());
            return true;
        }
        return false;
    }

    IEnumerator SkillCoroutine()
    {
        IsUsingSkill = true;

        SendMessage("Special", initAttackAnimationSpeed);

        owner.animationController.Special(1f);
        // The animation is started at speed 1 but the wait divides the clip length by
        // initAttackAnimationSpeed, for example a 1.2 s clip with speed 2 waits 0.6 s. The wait is
        // skipped when the clip is missing or the speed is not positive.
        if (owner.bossController.anims.myAnimation["powerUp"] != null && initAttackAnimationSpeed > 0)
            yield return new WaitForSeconds(owner.bossController.anims.myAnimation["powerUp"].length / initAttackAnimationSpeed);

        SendMessage("Attack02", 1f);

        yield return new WaitForSeconds(initialDelay);

        // Only the first hero with a team triggers the team knockback, across all weapons.
        bool teamKb = false;
        foreach (GameObject weapon in weapons)
        {
            // A character inside the spheres of both weapons receives two knockback coroutines.
            foreach (Collider c in Physics.OverlapSphere(new Vector3(weapon.transform.position.x, weapon.transform.position.y, 0), radius))
            {
                    CharController target = null;
                    if ((target = c.gameObject.GetComponent<CharController>()) != null)
                    {
                        if ((target.isEnemy && !owner.isEnemy) || (!target.isEnemy && owner.isEnemy))
                        {
                            target.StartCoroutine(target.ApplyKnockBack(new Vector3(owner.CurrentDirection, 0, 0) * knockBackDistance, 0.6f));
                            if (!teamKb && target as Hero != null && (target as Hero).team != null)
                            {
                                target.StartCoroutine((target as Hero).team.ApplyKnockBack(0.6f));
                                teamKb = true;
                            }
                        }
                    }
            }
        }

        // A second sweep around the boss itself. It knocks back again anyone already hit by a
        // weapon, but never triggers the team knockback.
        foreach (Collider c in Physics.OverlapSphere(new Vector3(owner.X, owner.transform.position.y, 0), radius))
        {
            CharController target = null;
            if ((target = c.gameObject.GetComponent<CharController>()) != null)
            {
                if ((target.isEnemy && !owner.isEnemy) || (!target.isEnemy && owner.isEnemy))
                {
                    target.StartCoroutine(target.ApplyKnockBack(new Vector3(owner.CurrentDirection, 0, 0) * knockBackDistance, 0.6f));
                }
            }
        }
        IsUsingSkill = false;
    }

}
