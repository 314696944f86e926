/*
 * Healer version of hiding behind a tank. When both enemies and friends are remembered, it
 * averages the x positions of enemies within EnemyDistanceToBeConsidered, recomputing that center
 * at most once a second. If the center is closer than avoidDistance and a tank is near enough, the
 * decision goes to ThinkKnowingTanker.
 */
using UnityEngine;

public class HealerHideUsingFriend : BaseHideUsingFriends
{
    private const float timer = 1.0f;
    public float EnemyDistanceToBeConsidered = 1;
    float enemiesCenter = -1000;
    /// <summary>
    /// Starting at -2 keeps this deadline in the past, so the first call always computes the
    /// center.
    /// </summary>
    float lazyCenterCounter = -2;

    public ActionStep Create(int priority, CharController controller, float avoidDistance, float EnemyDistanceToBeConsidered)
    {
        this.EnemyDistanceToBeConsidered = EnemyDistanceToBeConsidered;
        return base.Create(priority, controller, avoidDistance);
    }

    public override bool Think()
    {
        if (controller.radar.HasEnemies && controller.radar.HasFriends)
        {
            float enemiesCenterBarycenter = GetEnemiesLazyCenter();
            // NaN arises when no enemy qualified, because 0 is then divided by 0 valid enemies.
            if (float.IsNaN(enemiesCenterBarycenter))
            {
                return false;
            }

            if (Distance.X(enemiesCenterBarycenter, controller.X) < this.avoidDistance)
            {
                CharController tanker = GetTanker();

                if (tanker != null)
                {
                    return ThinkKnowingTanker(tanker.X, enemiesCenterBarycenter);
                }
            }
        }
        return false;
    }

    float GetEnemiesLazyCenter()
    {
        if (lazyCenterCounter < Time.time)
        {
            enemiesCenter = GetEnemiesCenter();
            lazyCenterCounter = Time.time + timer;
        }

        return enemiesCenter;
    }

    float GetEnemiesCenter()
    {
        float barycenter = 0;
        float validEnemies = 0;
        foreach (CharController enemy in controller.radar.EnemiesMemory)
        {
            // A zero or negative EnemyDistanceToBeConsidered excludes every enemy, so the center
            // comes out as NaN.
            if (EnemyDistanceToBeConsidered > 0
                && Distance.FatX(enemy, controller) < EnemyDistanceToBeConsidered)
            {
                barycenter += enemy.X;
                validEnemies++;
            }
        }
        // For example, enemies in range at x 2 and 4 give (2 + 4) / 2 = 3.
        barycenter /= validEnemies;
        return barycenter;
    }
}
