/*
 * Moves the team toward or away from the enemy and decides when it should halt to attack, using
 * two swappable delegates. One picks which heroes' ranges count, and the other turns the raw
 * move/attack decision into the final one. Think fills _directionToMove, _shoulAttack and
 * _heroesMoving, which Act and StopCondition then read, so Think has to run before either.
 * AssignCriterias can swap the delegates at any time, and Think itself resets them when the radar
 * shows no enemies.
 */
using System.Collections.Generic;

using UnityEngine;

using Game.AI;

public class TeamMovementBehaviour : TeamActionStep,  IAITeamStopCondition
{
    public enum AgressorsCriteria
    {
        FirstMelee,
        AllRanged,
        HighestDPS,
        HighestRange,
        AllDPS,
        All
    }
    public enum MovementAttackCriteria
    {
        Follow,
        Kite,
        Run,
        Bersek,
    }
    
    private float _directionToMove;
    private bool _shoulAttack;

    private SelectCriteria _selectCriteria;
    private MoveAttackCriteria _moveAttackCriteria;

	private MovementAttackCriteria _movementAttackEnum;
    private AgressorsCriteria _agressorEnum;

	// hack for PVP stop condition
    private List<Hero> _heroesMoving;

    //Criterias:
    private delegate List<Hero> SelectCriteria(float dir);
    private delegate void MoveAttackCriteria(float currentDirection, bool currentAttackState, out float direction, out bool shouldAttack);

    public TeamMovementBehaviour(int priority, AITeamController team) : base(priority, team)
    {
		_shoulAttack = false;
		_directionToMove = 0;
        _agressorEnum = AgressorsCriteria.AllDPS;
		_selectCriteria = SelectAll;
        _movementAttackEnum = MovementAttackCriteria.Follow;
		_moveAttackCriteria = Follow;
    }

    public override void Act()
    {
        if (_shoulAttack) {
            _teamController.StopForSeconds(1.5f, StopCondition);
        } else {
            _teamController.Walk((int)_directionToMove);
        }
    }

    public override bool Think()
    {
        _directionToMove = _teamController.EnemyDirection;
        _shoulAttack = false;

        // The step declines when there is no enemy direction or when the only living member is a
        // healer.
        if (_directionToMove == 0 || ((_teamController.GetAliveMembers().Count == 1) && (_teamController.GetAliveMembers() [0].charType == CharType.Healer)))
        {
            return false;
        }

		_heroesMoving = this._selectCriteria.Invoke (_directionToMove);
        Hero closestEnemy = _teamController.GetClosestEnemy();

        // NOTE: If we're going to move anyways, let's use a safe distance at THIS point characters decide when to attack !
        float safeDist = this._teamController.GetEnemyTeam().IsMoving ? 0.7f : 0.85f;
        // One selected hero in range is enough to set the attack flag. For example, an
        // attackDistance of 5 gives a threshold of 3.5 against a moving enemy team and 4.25
        // otherwise.
        _shoulAttack = false;
		foreach (var h in _heroesMoving)
        {
            if (Distance.FatX(h, closestEnemy) < h.CurrentStats.attackDistance * safeDist)
            {
				_shoulAttack = true;
				break;
			}
		}

        //If there's no enemy in radar, then we push on, don't be afraid.
        if (_teamController.radar.EnemiesCount == 0)
        {
			// This overwrites the delegates, so the Follow/AllDPS criteria stay in force on later
			// ticks until AssignCriterias is called again.
			this.AssignCriterias(MovementAttackCriteria.Follow, AgressorsCriteria.AllDPS);
			_directionToMove = _teamController.EnemyDirection;
        }

        (this._moveAttackCriteria).Invoke(_directionToMove, _shoulAttack, out _directionToMove, out _shoulAttack);

        return true;
    }

	/// <summary>
	/// Only the two delegates change; the enum values read by SelectionCriteria and MoveCriteria
	/// are left as they are, and the new choice takes effect on the next Think.
	/// </summary>
	public void AssignCriterias(MovementAttackCriteria mac, AgressorsCriteria ac)
	{
		switch (mac)
		{
			case MovementAttackCriteria.Follow: this._moveAttackCriteria = Follow; break;
			case MovementAttackCriteria.Kite: this._moveAttackCriteria = Kite; break;
			case MovementAttackCriteria.Run: this._moveAttackCriteria = Run; break;
			case MovementAttackCriteria.Bersek: this._moveAttackCriteria = Bersek; break;
		}
		switch (ac)
		{
			case AgressorsCriteria.All: this._selectCriteria = SelectAll; break;
			case AgressorsCriteria.FirstMelee: this._selectCriteria = SelectFirstMelee; break;
			case AgressorsCriteria.AllRanged: this._selectCriteria = SelectAllRanged; break;
			case AgressorsCriteria.HighestDPS: this._selectCriteria = SelectHighestDPS; break;
			case AgressorsCriteria.HighestRange: this._selectCriteria = SelectHighestRange; break;
			case AgressorsCriteria.AllDPS: this._selectCriteria = SelectAllDPS; break;
		}
	}

	public AgressorsCriteria SelectionCriteria { get { return _agressorEnum; } }
	public MovementAttackCriteria MoveCriteria { get { return _movementAttackEnum; } }

    private List<Hero> SelectAll (float dir){
		List<Hero> availableSelection = new List<Hero>();
		foreach (var h in _teamController.GetAliveMembers()) {
			availableSelection.Add(h);
		}
		return availableSelection;
	}

    private List<Hero> SelectAllDPS (float dir){
        return _teamController.GetAllDPS();
    }

	private List<Hero> SelectFirstMelee(float dir) {
		List<Hero> availableSelection = new List<Hero>();
		if (dir != 0f) {
			// Because the starting index is -5, a melee hero is picked only if its team index
			// times dir exceeds -5. Example: with dir -1 and melee heroes at indices 0, 1 and 2,
			// the products are 0, -1 and -2, so index 0 wins; with dir 1, index 2 wins. If there
			// is no melee hero, the list comes back empty.
			int index = -5;
			Hero h = null;
			foreach (var m in _teamController.GetAliveMembers()) {
				if (m.GetComponent<MeleeAttackSkill>() != null && _teamController.CurrentTeamMemberIndex(m.charType) * dir > index) {
					h = m;
					index = (int)(_teamController.CurrentTeamMemberIndex (m.charType) * dir);
				}
			}
			if (h != null) {
				availableSelection.Add (h);
			}
		} else {
			// With no direction, the first melee hero in alive-member order is taken.
			foreach (var m in _teamController.GetAliveMembers()) {
				if (m.GetComponent<MeleeAttackSkill> () != null) {
					availableSelection.Add (m);
					break;
				}
			}
		}
		return availableSelection;
	}

	private List<Hero> SelectAllRanged(float dir) {
		List<Hero> availableSelection = new List<Hero>();
		foreach (var m in _teamController.GetAliveMembers()) {
			if (m.GetComponent<RangedAttackSkill>() != null) {
				availableSelection.Add(m);
			}
		}
		return availableSelection;
	}

	private List<Hero> SelectHighestDPS(float dir) {
		List<Hero> availableSelection = new List<Hero>();
		List<Hero> aliveMembers = _teamController.GetAliveMembers ();
		// This needs at least one alive member. A healer held in h is replaced by the next member
		// whatever its damage: for damage averages Healer 10, Warrior 5 and Mage 8, the result is
		// Mage.
		Hero h = aliveMembers [0];

		foreach (var m in aliveMembers) {
			if ((m.CurrentStats.damage.GetTotalRange().Average > h.CurrentStats.damage.GetTotalRange().Average) || (h.charType == CharType.Healer)) {
				h = m;
			}
		}
		availableSelection.Add(h);
		return availableSelection;
	}

	private List<Hero> SelectHighestRange(float dir) {
		List<Hero> availableSelection = new List<Hero>();
		List<Hero> aliveMembers = _teamController.GetAliveMembers ();
		// This uses the same healer rule as SelectHighestDPS, but compares attackDistance instead
		// of average damage.
		Hero h = aliveMembers [0];

		foreach (var m in aliveMembers) {
			if ((m.CurrentStats.attackDistance > h.CurrentStats.attackDistance) || (h.charType == CharType.Healer)) {
				h = m;
			}
		}
		availableSelection.Add(h);
		return availableSelection;
	}

	private void Follow (float currentDirection, bool currentAttackState, out float direction, out bool shouldAttack)
	{
		direction = currentDirection;
		shouldAttack = currentAttackState;
	}
	private void Kite (float currentDirection, bool currentAttackState, out float direction, out bool shouldAttack)
	{
		// Kite reverses the direction and flips the attack flag. With direction 1 and nobody in
		// range, the team stops to attack; once a hero is in range, it walks away at -1 instead.
		direction = -currentDirection;
		shouldAttack = !currentAttackState;
	}
	private void Run (float currentDirection, bool currentAttackState, out float direction, out bool shouldAttack)
	{		
		// Run ignores its inputs and retreats from the current enemy direction without stopping.
		direction = -_teamController.EnemyDirection;
		shouldAttack = false;
	}
	private void Bersek (float currentDirection, bool currentAttackState, out float direction, out bool shouldAttack)
	{
		// Bersek keeps walking toward the enemy and never stops to attack.
		direction = _teamController.EnemyDirection;
		shouldAttack = false;
	}



    public virtual bool StopCondition (AITeamController team)
    {
		const float AttackDelayTimeRangeOffset = 1f;
		Hero closestEnemy = _teamController.GetClosestEnemy ();
		// The stop ends at once when CanMove reports that the team cannot move further toward the
		// closest enemy.
		if (closestEnemy != null && !_teamController.CanMove (_teamController.EnemyDirection, closestEnemy.X)) {
			return true;
		} else if (_heroesMoving != null) {
			foreach (var h in _heroesMoving) {
				if (!h.GetMemory ().CheckLastAttackTimeRange (AttackDelayTimeRangeOffset)) {
					return false;
				}
			}
			return true;
		}
        return false;
    }
}
