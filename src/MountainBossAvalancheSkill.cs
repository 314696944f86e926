/*
 * Boss area skill. After a power-up animation, it knocks back opposing characters around the boss,
 * then repeatedly stuns those near its weapon children for durationTime. Use only starts the
 * coroutine when the base skill accepts. IsUsingSkill stays true from the first frame of the
 * coroutine until the last stun pass.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MountainBossAvalancheSkill : Skill
{
    public List<GameObject> weapons;
    private float initialDelay = .6f;
    public float radius = 1;
    public float multiplier = 2;
    public float damageProgressionPercentage = 3;
    public float stunTime = 2;
    public float durationTime = 3;
    public float damageTickTime = 0.3f;
    public float knockBackDistance = 1;
    public float initAttackAnimationSpeed = 2;

    void Start()
    {
        weapons = new List<GameObject>();
        // GetComponentsInChildren also returns this object's own transform, and any name
        // containing "Weapon" qualifies. The list is built only once, in Start.
        foreach (Transform x in gameObject.GetComponentsInChildren<Transform>())
        {
            if (x.gameObject.name.Contains("Weapon"))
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

        owner.animationController.Special(initAttackAnimationSpeed);
        // Waits for the power-up clip at the chosen speed, for example a 1.2 s clip at speed 2
        // waits 0.6 s. The wait is skipped when the clip is absent or the speed is not positive,
        // which avoids dividing by zero.
        if (owner.bossController.anims.myAnimation["powerUp"] != null && initAttackAnimationSpeed > 0)
            yield return new WaitForSeconds(owner.bossController.anims.myAnimation["powerUp"].length / initAttackAnimationSpeed);
        SendMessage("AttackSpecial", 1f);
        yield return new WaitForSeconds(initialDelay);


        bool teamKb = false;

        foreach (Collider c in Physics.OverlapSphere(new Vector3(owner.X, owner.transform.position.y, 0), radius))
        {
            CharController target = null;
            if ((target = c.gameObject.GetComponent<CharController>()) != null)
            {
                if ((target.isEnemy && !owner.isEnemy) || (!target.isEnemy && owner.isEnemy))
                {
                    target.StartCoroutine(target.ApplyKnockBack(new Vector3(owner.CurrentDirection, 0, 0) * knockBackDistance, 0.6f));
                    // teamKb limits the team knockback to one call, however many heroes of that
                    // team are hit.
                    if (!teamKb && target as Hero != null && (target as Hero).team != null)
                    {
                        target.StartCoroutine((target as Hero).team.ApplyKnockBack(0.6f));
                        teamKb = true;
                    }
                }
            }
        }

        float tick = 0;
        float total = 0;
        // Frame times add to both tick and total, so each stun pass comes after at least
        // damageTickTime. The pass during which total crosses durationTime still runs, giving
        // about ten passes with the defaults of 3 and 0.3. Resetting tick to 0 discards any
        // overshoot.
        while(total < durationTime)
        {
            
            while (tick < damageTickTime)
            {
                yield return null;
                tick += Time.deltaTime;
                total += Time.deltaTime;
            }

            tick = 0;

            foreach (GameObject w in weapons)
            {
                foreach (Collider c in Physics.OverlapSphere(new Vector3(w.transform.position.x, w.transform.position.y, 0), radius))
                {
                    CharController target = null;
                    if ((target = c.gameObject.GetComponent<CharController>()) != null)
                    {
                        if ((target.isEnemy && !owner.isEnemy) || (!target.isEnemy && owner.isEnemy))
                        {
                            // Stun is reapplied on every pass to opposing characters still within
                            // radius of any weapon, so one character can be stunned once per
                            // weapon.
                            target.Stun(stunTime);
                        }
                    }
                }
            }
        }
        IsUsingSkill = false;
    }

}
