/*
 * Moves a summon along with its summoner's team while no enemies are remembered. It walks in the
 * team's direction when the summoner is ahead that way, or when the summoner is within
 * avoidDistance.
 */
using UnityEngine;

public class SummonFollowGroup : BaseAvoidTarget
{
    [HideInInspector]
    public CharController summoner;

    public override bool Think()
    {
        // summoner must be a Hero with a team.
        Hero summoner = this.summoner as Hero;
        if (controller.radar != null && !controller.radar.HasEnemies)
        {
            // A team direction of 0 falls to the negative branch.
            if (summoner.team.CurrentDirection > 0)
            {
                if (summoner.X > controller.X)
                {
                    direction = 1;
                    return true;
                }
                else if (Distance.X(controller, summoner) < avoidDistance)
                {
                    direction = 1;
                    return true;
                }
            }
            else
            {
                if (summoner.X < this.controller.X)
                {
                    direction = -1;
                    return true;
                }
                else if (Distance.X(controller, summoner) < avoidDistance)
                {
                    direction = -1;
                    return true;
                }
            }
        }
        return false;
    }
}
