/*
 * Drives a frightened character that alternates between two phases: running for a random time, in
 * a random direction or away from the enemy, and standing still for a random time. It keeps this
 * up until Time.time passes timeLimit, an absolute time, at which point the behaviour removes
 * itself from the mind.
 */
using UnityEngine;

public class Fear : ActionStep
{
    public float timeLimit;
    public bool runToOppositeDirectionFromEnemy;

    public float timeRunningMin = 0.8f;
    public float timeRunningMax = 2;
    public float timeWaitingMin = 1;
    public float timeWaitingMax = 2;

    public bool runWhenIsCloseToEnemy = true;

    /// <summary>
    /// Zero marks the waiting phase; otherwise this holds the sign of the current run.
    /// </summary>
    float direction;
    float lastTime;
    float limitTimeRunning;
    float limitTimeWaiting;

    public Fear()
    {
    }

    public override void Act()
    {
        Targetable target = controller.mind.Target;

        if (Time.time >= limitTimeRunning && Time.time >= limitTimeWaiting && direction == 0)
        {
            limitTimeRunning = Time.time + Random.Range(timeRunningMin, timeRunningMax);
            // Mathf.Sign returns 1 for zero, so a target at exactly the same X makes the character
            // run toward positive X.
            direction = Mathf.Sign(target != null && runToOppositeDirectionFromEnemy ?
                    controller.X - target.X :
                    Random.Range(-1f, 1f));
        }

        if (Time.time >= limitTimeRunning && direction != 0)
        {
            limitTimeWaiting = Time.time + Random.Range(timeWaitingMin, timeWaitingMax);
            direction = 0;
        }
        else if (Time.time < limitTimeWaiting)
        {
            if ((target != null && runWhenIsCloseToEnemy && Distance.X(controller, target) < 0.4f) ||
                    controller.animationController.myAnimation.IsPlaying("attacked"))
            {
                // Being within 0.4 of the enemy on X, or playing the attacked animation, ends the
                // wait early, so the next Act starts a new run.
                limitTimeWaiting = 0;
            }
        }

        Hero hero = controller.GetComponent<Hero>();
        if (hero != null && hero.team != null)
        {
            if (hero.team.TeamOffsets.magnitude > 0.0f)
            {
                Vector2 offsets = hero.team.TeamOffsets;

                // Outside the team's offset range, the run direction is overridden to head back
                // toward the team's X.
                if (controller.X < offsets.x || controller.X > offsets.y)
                {
                    direction = Mathf.Sign(hero.team.X - controller.X);
                }
            }
        }

        controller.Walk(direction, false, false);
    }

    public override bool Think()
    {
        if (Time.time > timeLimit)
        {
            controller.mind.DestroyBehaviour(this);
            return false;
        }
        return true;
    }
}
