/*
 * Cycles the controller between walking in direction for a random 3 to 5 seconds and idling for a
 * random 2 to 4 seconds by default, using Time.time deadlines.
 */
using UnityEngine;

public class EscortPosition : ActionStep
{
    public float direction;

    float currentWalkTime;
    float currentIdleTime;
    public float minWalkingTime = 3;
    public float maxWalkingTime = 5;
    public float minIdleTime = 2;
    public float maxIdleTime = 4;

    bool isWalking = true;

    public override void Act()
    {
        // Both deadlines start at 0, so the first Act starts an idle period rather than a walk.
        if (Time.time < currentWalkTime)
        {
            controller.Walk(direction, false, false);
        }
        else if (isWalking)
        {
            currentIdleTime = Time.time + UnityEngine.Random.Range(minIdleTime, maxIdleTime);
            isWalking = false;
        }
        else
        {
            currentWalkTime = Time.time + UnityEngine.Random.Range(minWalkingTime, maxWalkingTime);
            isWalking = true;
        }
    }

    public override bool Think()
    {
        // During the idle period Think returns false, so this step does not claim control then.
        return Time.time > currentIdleTime;
    }
}
