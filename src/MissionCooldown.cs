/*
 * Builds a mission from schema data and only sets its type to None.
 */
using UnityEngine;

public class MissionCooldown : Mission
{
    public MissionCooldown(SchemaMissionLogin sml, MissionReward reward) : base(sml, reward)
    {
        _type = CacheMission.MissionType.None;
    }
}
