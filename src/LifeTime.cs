/*
 * Drains the controller's life linearly over timeToDie seconds and claims control once that time
 * has elapsed; Act then sets life to 0.
 */
using UnityEngine;

public class LifeTime : ActionStep
{
    float lastTime;
    public float timeToDie = 4.0f;

    public override void Act()
    {
        controller.status.currentLife = 0;
    }

    public override bool Think()
    {
        // lastTime of 0 marks the first call, so the countdown starts then.
        if (lastTime == 0)
            lastTime = Time.time;

        // For example, max life 100, timeToDie 4 and a 0.02 s frame drain 0.5 life.
        controller.status.currentLife -= Time.deltaTime * controller.GetMaxLife() * (1.0f / timeToDie);
        return Time.time > lastTime + timeToDie;
    }
}
