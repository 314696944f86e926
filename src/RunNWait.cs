/*
 * While an enemy is remembered within avoidDistance (checked at most every 0.5 s), cooldown time
 * builds up. Once it reaches a random currentCD, the character runs in a direction from
 * RandomDirectionConsideringBounds for a random currentRunningTime. Think claims control only
 * while running. When the run ends, StartAttacking draws a new cooldown.
 */
using UnityEngine;

public class RunNWait : BaseAvoidTarget
{
    public float timeRunningMax;
    public float timeRunningMin;
    float timeRunned;

    float cooldownTime;
    public float cooldownMax;
    public float cooldownMin;
    public float currentCD;
    public float currentRunningTime;

    public bool run;

    float timer;
    bool lazyNearbyEnemiesCheck;

    protected override void Start()
    {
        base.Start();
        currentCD = Random.Range(cooldownMin, cooldownMax);
        currentRunningTime = Random.Range(timeRunningMin, timeRunningMax);
        timer = 0;
        lazyNearbyEnemiesCheck = false;
    }

    public override bool Think()
    {

        if (LazyHasEnemyNearby())
        {

            if (!run)
            {
                // Cooldown grows only while an enemy is nearby, in frame time.
                cooldownTime += Time.deltaTime;

                if (cooldownTime >= currentCD)
                {
                    // The frame that starts a run returns false, so running takes control from the
                    // next Think.
                    StartRunning();
                }
            }
            else
            {
                // If enemies leave mid-run, run stays true and timeRunned pauses until they
                // return.
                timeRunned += Time.deltaTime;
                if (timeRunned >= currentRunningTime)
                {
                    StartAttacking();
                    return false;
                }
                return true;
            }
        }

        return false;

    }

    protected bool HasEnemyNearby()
    {
        foreach (CharController c in controller.radar.EnemiesMemory)
        {
            // An enemy exactly at avoidDistance is not counted.
            if (Distance.X(c, controller) < avoidDistance)
            {
                return true;
            }
        }

        return false;
    }

    protected bool LazyHasEnemyNearby()
    {
        if (timer < Time.time)
        {
            lazyNearbyEnemiesCheck = HasEnemyNearby();
            // The cached result can be up to 0.5 s old.
            timer = Time.time + 0.5f;
        }
        return lazyNearbyEnemiesCheck;
    }

    protected virtual void StartRunning()
    {
        run = true;
        timeRunned = 0;
        // StartRunning is virtual so subclasses can replace the chosen direction after these
        // resets.
        currentRunningTime = Random.Range(timeRunningMin, timeRunningMax);
        direction = RandomDirectionConsideringBounds();
    }

    protected void StartAttacking()
    {
        run = false;
        currentCD = Random.Range(cooldownMin, cooldownMax);
        cooldownTime = 0;
    }
}
