/*
 * Claims control when no remembered enemy is within nearbyLimit and a Tank or, failing that, a DPS
 * friend is remembered. Think does not set direction, so Act walks with the inherited value.
 */
using UnityEngine;

public class FollowFriends : BaseAvoidTarget
{
    public float nearbyLimit = 1.4f;
    public override bool Think()
    {
        if (!CheckNearbyEnemies())
        {
            CharController target = SelectTankerOrDPS();
            if (target != null)
            {
                float d = Mathf.Sign(target.X - controller.X);

                return true;
            }
        }
        return false;
    }

    bool CheckNearbyEnemies()
    {
        foreach (CharController aggroEnemy in controller.radar.EnemiesMemory)
        {
            // The comparison is strict, so an enemy exactly at nearbyLimit does not count as
            // nearby.
            if (Distance.FatX(aggroEnemy, controller) < nearbyLimit)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first Tank in FriendsMemory order. With no Tank, it returns the last DPS seen,
    /// or null when there is neither.
    /// </summary>
    CharController SelectTankerOrDPS()
    {
        CharController attacker = null;
        foreach (CharController friend in controller.radar.FriendsMemory)
        {
            if (friend.groupRole == CharFunction.Tank)
            {
                return friend;
            }
            else if (friend.groupRole == CharFunction.DPS)
            {
                attacker = friend;
            }
        }
        return attacker;
    }
}
