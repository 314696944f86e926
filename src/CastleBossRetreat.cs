/*
 * Sets up the castle boss's retreat strategy from three GenericSteps on a child object: a ranged
 * attack at priority 4, a backing-off walk at 2, and a run-away at 8. Each step pairs a Think that
 * checks its condition with an Act that carries it out. The two movement steps both walk away from
 * the hero team's X and differ only in trigger distance: 1.6 for running away and 3.4 for backing
 * off. base.Init runs only after all three steps are registered.
 */
using UnityEngine;

public class CastleBossRetreat : StrategyStep
{
	class RunAwayParams
	{
		public float targetX;
		public float minDistance;
	}	
	
	class SafeRetreatParams
	{
		public float targetX;
		public float maxDistance;
	}	
	
	RunAwayParams _runAwayParams;
	SafeRetreatParams _retreatParams;
	public override void Init()
	{
		if (_behavioursHolder == null)
		{
			GameObject newBehavioursHolder = new GameObject("Retreat");
			newBehavioursHolder.transform.parent = 
				controller.transform;
			
			_behavioursHolder = newBehavioursHolder;
		}
	
		CreateRangedAttackBehaviour(4);
		CreateWalkBackwardsBehaviour(2);
		CreateRunAwayBehaviour(8);
		
		_behavioursHolder.name = "Retreat";
		
		base.Init();
	}
	
	bool Cornered()
	{
		return false;
	}
	
	#region RunAway
	
	void CreateRunAwayBehaviour(int prior)
	{
		_runAwayParams = new RunAwayParams();
		_runAwayParams.minDistance = 1.6f;
		
		_steps.Add(
			EnumCaslteBossRetreat.RunAway, 
			_behavioursHolder.AddComponent<GenericStep>().Setup(prior, controller, "RunAway", RunAwayThink, RunAwayAct)
			);
	}
	
	void RunAwayAct()
	{
		// Walks opposite the sign of team X minus boss X: with the team at 5 and the boss at 3,
		// the sign is -1 and the boss walks away from the team.
		controller.Walk(-Mathf.Sign(_runAwayParams.targetX - controller.X), false, false);
	}
	
	bool RunAwayThink()
	{
		Targetable target = controller.mind.GetValidTarget();
		bool teamNear = false;
		
		
		// Only a hero that belongs to a team counts, and the team's X, not the hero's, is measured
		// and stored for the Act.
		if(target != null && target is Hero && 
			(target as Hero).team != null &&
			Distance.X((target as Hero).team.X, controller.X) < 
			_runAwayParams.minDistance)
		{
			_runAwayParams.targetX = (target as Hero).team.X;
			teamNear = true;
		}
		
		// CanMoveTo is asked about the boss's current X.
		return controller.CanMoveTo(controller.X) && teamNear;
	}
	
	
	#endregion
	
	#region SafeRetreat
	
	void CreateWalkBackwardsBehaviour(int prior)
	{
		_retreatParams = new SafeRetreatParams();
		_retreatParams.maxDistance = 3.4f;
		
		_steps.Add(
			EnumCaslteBossRetreat.Retreat, 
			_behavioursHolder.AddComponent<GenericStep>().Setup(prior, controller, "Retreat", SafeRetreatThink, SafeRetreatAct)
			);
	}
	
	void SafeRetreatAct()
	{
		controller.Walk(-Mathf.Sign(_retreatParams.targetX - controller.X), false, false);
	}
	
	bool SafeRetreatThink()
	{
		Targetable target = controller.mind.GetValidTarget();
		bool teamNear = false;
		
		
		if(target != null && target is Hero && 
			(target as Hero).team != null)
		{
			_retreatParams.targetX = (target as Hero).team.X;
		
			// The team X is stored even when the team is farther than 3.4, but the step only fires
			// inside that distance.
			if(Distance.X(_retreatParams.targetX, 
				controller.X) < 
				_retreatParams.maxDistance)
			{
				teamNear = true;
			}
		}
		
		return controller.CanMoveTo(controller.X) && teamNear;
	}
	
	
	#endregion
	
	
	#region Ranged attack
	
	void CreateRangedAttackBehaviour(int prior)
	{
		_steps.Add(EnumCaslteBossRetreat.RangedAttack, 
			_behavioursHolder.AddComponent<GenericStep>().Setup(prior, 
			controller, "RangedAttack", AttackThink, AttackAct));	
	}
	
	void AttackAct()
	{
		controller.gameObject.GetComponent<CastleBossRangedAttackSkill>().Use();
	}
	
	bool AttackThink()
	{
		Targetable target = controller.mind.GetValidTarget();	
		// Fires whenever a valid target exists and the ranged skill is ready, at any distance.
		if(target != null && controller.gameObject.GetComponent<CastleBossRangedAttackSkill>().IsReady)
		{
			return true;
		}
		return false;
	}
	
	
	#endregion
}
