/*
 * Moves the team toward the enemy until its front hero is close enough to strike, then halts so
 * that hero can attack. Think stores a direction and an in-range flag that Act reads, so Think
 * must run first.
 */
using System.Collections.Generic;

using UnityEngine;

using Game.AI;

public class TeamFollowAssureAttack : TeamActionStep,  IAITeamStopCondition{

    protected float _direction;
    protected bool _attackRange;

    public TeamFollowAssureAttack (int priority, AITeamController team) : base(priority, team) {
		_attackRange = false;
		_direction = 0;
	}

    public override void Act()
    {
        if(_attackRange){
            _teamController.StopForSeconds(1.5f, StopCondition);
        } else {
            _teamController.Walk((int)_direction);
        }

    }

    public override bool Think()
    {
        _direction = _teamController.EnemyDirection;
        _attackRange = false;

        // The step declines when there is no enemy direction or when a lone healer is the only
        // living member.
        if (_direction == 0 || ((_teamController.GetAliveMembers().Count == 1) && (_teamController.GetAliveMembers()[0].charType == CharType.Healer)))
        {
            return false;
        }

        List<Hero> availableSelection = this.SelectionCriteria(_direction);

        Hero closestEnemy = _teamController.GetClosestEnemy();

        // Example: an attackDistance of 4 gives a threshold of 3 against a moving enemy team and
        // 3.6 against a still one.
        float safeDist = this._teamController.GetEnemyTeam().IsMoving ? 0.75f : 0.9f;

        // _attackRange ends true only if every selected hero is in range. The first out-of-range
        // hero clears it and stops the loop, and an empty selection leaves it false.
        foreach (var h in availableSelection)
        {
            if (Distance.FatX(h, closestEnemy) < h.CurrentStats.attackDistance * safeDist)
	            _attackRange = true;
			else {
				_attackRange = false;
				break;
			}
		}
		return true;
    }

    protected virtual List<Hero> SelectionCriteria(float dir){
		List<Hero> availableSelection = new List<Hero>();	
		availableSelection.Add(dir > 0 ? this._teamController.GetRightmostXChar() as Hero : this._teamController.GetLeftmostXChar() as Hero);
		return availableSelection;
	}

    public virtual bool StopCondition (AITeamController team)
    {
        float direction = team.EnemyDirection;
        if (direction == 0)
        {
            return false;
        }

        Hero character = direction > 0 ? team.GetRightmostXChar() as Hero : team.GetLeftmostXChar() as Hero;
        return character.GetMemory().CheckLastAttackTimeRange(1f);
    }
}
