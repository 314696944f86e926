/*
 * Shared helpers for steps that keep a character behind a friendly tank. GetTanker picks the
 * nearest remembered friend with the Tank role, but only while it is within MaxDistanceFromTanker.
 * ThinkKnowingTanker then compares the tank and enemy x positions and decides whether to step away
 * from the enemies.
 */
using UnityEngine;

public class BaseHideUsingFriends : BaseAvoidTarget
{
    public float EnemyTankerLimitDistance = 0.2f;
    public float MaxDistanceFromTanker = 0.6f; // This is useful for when the tanker is dropping aggro on the enemies

    protected CharController GetTanker()
    {
        CharController tanker = null;
        foreach (CharController c in controller.radar.FriendsMemory)
        {
            // Because of the <=, a later tank at an equal distance replaces the earlier one.
            if (c.groupRole == CharFunction.Tank
                && (tanker == null || (tanker != null && Distance.FatX(c, controller) <= Distance.FatX(tanker, controller))))
            {
                tanker = c;
            }
        }

        // Only the nearest tank is checked against the limit, so a farther tank is never used
        // instead of it.
        if (tanker != null && Distance.FatX(tanker, controller) > MaxDistanceFromTanker)
        {
            return null;
        }
        return tanker;
    }

    protected bool ThinkKnowingTanker(float tankerX, float enemiesX)
    {
        float enemyTankerDistance = Distance.X(enemiesX, controller.X);
        float tankerDistance = Distance.X(tankerX, controller.X);
        float d;
        bool sideOfTheBattlefield;
        // d points away from the enemies: enemies at lower x give +1. sideOfTheBattlefield is true
        // when the tank sits on the same side of us as the enemies.
        if (enemiesX < controller.X)
        {
            d = 1;
            sideOfTheBattlefield = tankerX < controller.X;
        }
        else
        {
            d = -1;
            sideOfTheBattlefield = tankerX > controller.X;
        }


        // With the tank on the enemy side and nearer than the enemies, we move away only while
        // within EnemyTankerLimitDistance of the tank. Otherwise we move only when the enemies
        // themselves are that close.
        if (sideOfTheBattlefield && tankerDistance < enemyTankerDistance)
        {
            if (tankerDistance < EnemyTankerLimitDistance)
            {
                return TryToWalkTowards(d);
            }
            else
            {
                return false;
            }
        }
        else if (enemyTankerDistance < EnemyTankerLimitDistance)
        {
            return TryToWalkTowards(d);
        }
        return false;
    }


}
