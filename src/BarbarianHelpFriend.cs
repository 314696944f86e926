/*
 * A team action step that walks the whole team toward the enemy when some other friendly team
 * looks threatened and this team's damage dealers are not yet in range of the enemy. Think only
 * reports that condition, and Act only walks.
 */
using UnityEngine;
using System.Collections.Generic;

public class BarbarianHelpFriend : TeamActionStep{
    private List<AITeamController> _friends;

    public BarbarianHelpFriend(int priority, AITeamController team, List<AITeamController> friends) : base(priority, team){
        _friends = friends;
    }

    public override bool Think()
    {
        return AnyFriendInDanger();
    }

    public override void Act()
    {
        _teamController.Walk(_teamController.EnemyDirection);
    }

    private bool AnyFriendInDanger(){
        if(_teamController.GetEnemyTeam() != null){
            foreach(AITeamController fr in _friends){
                // The team itself is skipped, and a threat measure above 1 counts as danger.
                if(fr != _teamController && fr.AIPlanner.Pacing.MeasureLastNSecondsOfThreat(3, 2, 1, 0) > 1){
                    Hero closestEnemy = _teamController.GetClosestEnemy();
                    foreach(Hero dps in _teamController.GetAllDPS()){
                        // A single DPS hero farther than its attack distance from this team's
                        // closest enemy is enough to return true.
                        if(Distance.FatX(dps, closestEnemy) > dps.CurrentStats.attackDistance){
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }
}
