/*
 * Boss ranged skill that throws a reusable minecar. Start creates one car and gives it this owner.
 * Each use configures the car from the mouth transform, plays the power-up, waits initialTime and
 * launches the car in the boss's facing direction. The skill stays flagged as in use until the car
 * hides itself.
 */
using UnityEngine;
using System.Collections;

public class MountainBossFlyingCarSkill : Skill
{
    public GameObject car;
    public GameObject carPrefab;
    public float initialTime;

    public float multiplier;
    public float stunTime;

    public Transform mouth;
    public float damageProgressionPercentage = 3;
    public float initAttackAnimationSpeed = 2;
    // Use this for initialization
    void Start()
    {
        car = Instantiate(carPrefab) as GameObject;
        car.GetComponent<Minecar>().owner = owner;
    }

    public override bool Use()
    {
        // Refuses before the base checks when the radar has no enemies.
        if (!this.owner.radar.HasEnemies)
        {
            return false;
        }
        if (base.Use())
        {
            StartCoroutine(SkillCoroutine());
            return true;
        }
        return false;
    }

    IEnumerator SkillCoroutine()
    {
        // Setup runs on every use, so the launch origin follows the mouth's current position.
        car.GetComponent<Minecar>().Setup(multiplier, stunTime, damageProgressionPercentage, mouth);
        IsUsingSkill = true;
        SendMessage("Special", initAttackAnimationSpeed);
        owner.animationController.Special(initAttackAnimationSpeed);

        if (owner.bossController.anims.myAnimation["powerUp"] != null && initAttackAnimationSpeed > 0)
            yield return new WaitForSeconds(owner.bossController.anims.myAnimation["powerUp"].length / initAttackAnimationSpeed);

        SendMessage("Attack03", 1f);
        yield return new WaitForSeconds(initialTime);
        car.GetComponent<Minecar>().Launch(owner.CurrentDirection);
        // Polled each frame; Minecar.Update hides the car once its animation ends, which ends this
        // loop.
        while (car.GetComponent<Minecar>().IsActive)
            yield return null;
        IsUsingSkill = false;

    }

}
