/*
 * Alternates between attacking and retreating. Attacks are counted through the AttackTarget
 * component's attackCount. After a random number of attacks, and while in attack range, the
 * character runs away from the target until a random time passes or avoidDistance is reached. It
 * then stands facing the target until a random wait ends or the target is back within attack
 * distance.
 */
using UnityEngine;

public class HitNRun : BaseAvoidTarget
{
    private int lastAttackCount;
    private int currentAttackCount;
    private int currentMaxAttackCount;

    public int minAttackCount;
    public int maxAttackCount = 2;
    public float timeRunningMin;
    public float timeRunningMax;
    public float timeWaitingMin;
    public float timeWaitingMax;

    float limitTimeRunning;
    float limitTimeWaiting;

    bool running;
    bool waiting;


    AttackTarget component;


    protected override void Start()
    {

        base.Start();
        component = controller.GetComponent<AttackTarget>();
        // Integer Random.Range excludes its maximum, hence the +1; for example, min 0 and max 2
        // can draw 0, 1 or 2.
        currentMaxAttackCount = UnityEngine.Random.Range(minAttackCount, maxAttackCount + 1);
    }


    public override bool Think()
    {
        // The component is looked up again in case it was missing at Start.
        if (component == null)
        {
            component = controller.GetComponent<AttackTarget>();
        }


        if (component != null && controller.radar.HasEnemies)
        {
            Targetable target = controller.mind.Target;

            if (target == null || target.IsDead())
            {
                return false;
            }

            // Several attacks made between two calls count as one. Returning false leaves the
            // attack behaviour in control.
            if (lastAttackCount < component.attackCount)
            {
                lastAttackCount = component.attackCount;
                currentAttackCount++;
                return false;
            }


            // sign points away from the target.
            float sign = Mathf.Sign(controller.X - target.X);

            if (Distance.FatX(controller, target) <= controller.CurrentStats.attackDistance
                && currentAttackCount >= currentMaxAttackCount
                && CanMoveTowards(sign))
            {
                currentAttackCount = 0;
                direction = sign;
                limitTimeRunning = Time.time + UnityEngine.Random.Range(timeRunningMin, timeRunningMax);
                running = true;
                return true;
            }
            else if (running)
            {
                // This step keeps control on the frame the run ends as well. Clearing direction
                // and calling StopAndLookToMyTarget halt the retreat.
                if (Distance.X(controller, target) >= avoidDistance || Time.time >= limitTimeRunning)
                {
                    limitTimeWaiting = Time.time + UnityEngine.Random.Range(timeWaitingMin, timeWaitingMax);
                    running = false;
                    waiting = true;
                    direction = 0;
                    controller.StopAndLookToMyTarget();
                }
                return true;

            }
            else if (waiting)
            {
                // Waiting ends early once the target is within attack distance.
                if (Time.time < limitTimeWaiting && Distance.FatX(controller, target) > controller.CurrentStats.attackDistance)
                {
                    return true;
                }
                else
                {
                    waiting = false;
                    // Syncing lastAttackCount drops any attacks seen during the wait, so counting
                    // restarts from zero with a new random maximum.
                    lastAttackCount = component.attackCount;
                    currentMaxAttackCount = UnityEngine.Random.Range(minAttackCount, maxAttackCount + 1);
                }

            }
        }

        return false;
    }
}
