/*
 * RunNWait whose runs take their direction from the remembered enemies instead of a random choice.
 */
using UnityEngine;

public class SmarterRunNWait : RunNWait
{
    float smarterTimer;
    float lazyDirection;
    public float flatFlootedDistance = 1;


    protected override void StartRunning()
    {
        base.StartRunning();
        // This overrides the random direction chosen in base.StartRunning.
        direction = LazyEnemiesDirectionToRun();
    }

    float LazyEnemiesDirectionToRun()
    {
        if (smarterTimer < Time.time)
        {
            // The cached direction may be up to 0.4 s old when a run starts.
            lazyDirection = EnemiesDirectionToRun();
            smarterTimer = Time.time + 0.4f;
        }

        return lazyDirection;
    }

    float EnemiesDirectionToRun()
    {
        float count = 0;
        foreach (CharController c in controller.radar.EnemiesMemory)
        {
            // For example, enemies at higher, higher and lower x sum to +1. Mathf.Sign of 0 is 1,
            // so an enemy at the same x counts as higher.
            count += Mathf.Sign(c.X - controller.X);
        }

        if (count == 0)
        {
            // A tie, including no enemies, picks a random direction.
            return RandomExtended.RandomDirection();
        }

        return ReflectDirectionIfTowardsDeadEnd(Mathf.Sign(count));
    }
}
