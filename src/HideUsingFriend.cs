/*
 * Hides behind a tank relative to the mind's current target. It needs both enemies and friends
 * remembered, and it does nothing when the hero is flat-footed between close enemies on both
 * sides. The target is re-fetched at most every 1.5 seconds or whenever it is null. If the target
 * is within avoidDistance and a tank is near enough, ThinkKnowingTanker decides.
 */
using UnityEngine;

public class HideUsingFriend : BaseHideUsingFriends
{
    private const float timer = 1.5f;
    public float flatFootedDistance = 0.7f;
    /// <summary>
    /// Starting at -2 puts the first deadline in the past, so the first call fetches a target.
    /// </summary>
    float lazyCenterTimer = -2;
    CharController lazyTarget;

    public override bool Think()
    {
        if (controller.radar.HasEnemies && controller.radar.HasFriends)
        {

            if (IsFlatFooted(controller, this.flatFootedDistance))
            {
                return false;
            }

            float lazyTargetPosition = GetLazyTargetPosition();
            if (float.IsNaN(lazyTargetPosition))
            {
                return false;
            }

            if (Distance.X(lazyTargetPosition, controller.X) < this.avoidDistance)
            {
                CharController tanker = GetTanker();

                if (tanker != null
                    && ThinkKnowingTanker(tanker.X, lazyTargetPosition))
                {
                    return true;
                }
            }
        }
        return false;
    }

    float GetLazyTargetPosition()
    {
        if (lazyTarget == null || Time.time > lazyCenterTimer)
        {
            lazyTarget = controller.mind.GetValidCharTarget();
            this.lazyCenterTimer = Time.time + HideUsingFriend.timer;
        }

        if (lazyTarget == null)
        {
            return float.NaN;
        }

        return lazyTarget.X;
    }


    bool IsFlatFooted(CharController c, float flatFootDist)
    {
        // left tracks the nearest enemy offset on the higher-x side and right the nearest on the
        // lower-x side. The ±10 start values stand in when a side has no enemy, which keeps the
        // gap large.
        float left = 10;
        float right = -10;
        foreach (CharController enemy in c.radar.EnemiesMemory)
        {
            float side = enemy.X - c.X;
            if (side < 0)
            {
                if (side > right)
                {
                    right = side;
                }
            }
            else
            {
                if (side < left)
                {
                    left = side;
                }
            }

        }

        // For example, enemies at offsets -0.3 and +0.2 span 0.5, which is below the default 0.7,
        // so the hero is flat-footed.
        if (Distance.X(left, right) < flatFootDist)
        {
            return true;
        }
        return false;
    }
}
