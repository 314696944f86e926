/*
 * Defensive strategy for the boss. Init creates one child GameObject to hold GenericStep
 * components. It then registers three Think/Act delegate pairs in _steps before base.Init: ranged
 * attack (priority 2), defensive summon (6) and retreat (8). Each Think checks a skill's readiness
 * or a distance, and Act uses that skill or moves the boss. The retreat pair shares
 * _retreatParams, which Think fills and Act reads.
 */
using UnityEngine;

public class CastleBossBuildUpDefenses : StrategyStep
{
	private class SafeRetreatParams
	{
		public float targetX;
		public float maxDistance;
	}

	private SafeRetreatParams _retreatParams;

	public CastleBossBuildUpDefenses() : base()
	{
	}
	
	override public void Init()
	{
		// The holder is made once and reused on later Init calls.
		if(_behavioursHolder == null)
		{
			var go = new GameObject("BuildUpDefenses");
			go.transform.parent = controller.transform;
			_behavioursHolder = go;
		}
		CreateRangedAttackBehaviour(2);
		CreateDefensiveSummonBehaviour(6);
		CreateWalkBackwardsBehaviour(8);
		base.Init();
	}

	void CreateRegenerationBehaviour(int prior)
	{
		//First Step
		GenericStep newBehaviour = _behavioursHolder.AddComponent<GenericStep>().Setup(prior, controller, "Regeneration", RegenerationThink, RegenerationAct);
		
		//Adding Step
		_steps.Add(EnumCaslteBossBuildUpDefenses.Regeneration, newBehaviour);
	}

	void RegenerationAct()
	{
		controller.gameObject.GetComponent<CastleBossRegenerationSkill>().Use();
	}

	bool RegenerationThink()
	{
		if(controller.gameObject.GetComponent<CastleBossRegenerationSkill>().IsReady)
		{		
			return true;
		}
		return false;
	}

	void CreateRangedAttackBehaviour(int prior)
	{
		//First Step
		GenericStep newBehaviour = _behavioursHolder.AddComponent<GenericStep>().Setup(prior, controller, "Attack", RangedAttackThink, RangedAttackAct);
		
		//Adding Step
		_steps.Add(EnumCaslteBossFight.RangedAttack, newBehaviour);

	}

	void RangedAttackAct()
	{
		// Fills three target slots from the first enemies in radar memory. With fewer than three
		// enemies, the last found position repeats: one enemy at P gives [P,P,P], and two enemies
		// A and B give [A,B,B]. With no enemies, all slots stay at Vector3.zero.
		Vector3[] t = new Vector3[3];
		var i = 0;
		foreach(CharController c in controller.radar.EnemiesMemory)
		{
			t[i] = c.GetPosition();
			i++;
			if( i >= 3)
			{
				break;
			}
		}
		
		if(i == 2)
		{
			t[2] = t[1];
		}
		
		if(i == 1)
		{
			t[1] = t[0];
			t[2] = t[1];
		}

		controller.gameObject.GetComponent<CastleBossRangedAttackSkill>().SetTargets(t);
		controller.gameObject.GetComponent<CastleBossRangedAttackSkill>().Use();
	}

	bool RangedAttackThink()
	{
		Targetable tar = controller.mind.GetValidTarget();
		if(tar != null && controller.gameObject.GetComponent<CastleBossRangedAttackSkill>().IsReady){
			return true;
		}

		return false;
	}

	void CreateWalkBackwardsBehaviour(int prior)
	{

		_retreatParams = new SafeRetreatParams();
		// Retreat runs while the hero team's X is within 1.6 units of the boss.
		_retreatParams.maxDistance = 1.6f;
		
		//First Step
		GenericStep newBehaviour = _behavioursHolder.AddComponent<GenericStep>().Setup(prior, controller, "Retreat", SafeRetreatThink, SafeRetreatAct);
		
		//Adding Step
		_steps.Add(EnumCaslteBossBuildUpDefenses.Retreat, newBehaviour);
		
	}

	void SafeRetreatAct()
	{
		// Moves back at 0.4 of full input, with the sign of the team's X minus the boss's X.
		controller.WalkBack(Mathf.Sign(_retreatParams.targetX - controller.X)*0.4f);
	}

	bool SafeRetreatThink()
	{
		Targetable t = controller.mind.GetValidTarget();
		// Retreat applies only when the target is a Hero with a team, and the distance is measured
		// to the team's X rather than the hero's.
		if(t != null && t is Hero && (t as Hero).team != null)
		{
			_retreatParams.targetX = (t as Hero).team.X;

			//if its distant enough, no need to walk backwards
			if(Distance.X(_retreatParams.targetX, controller.X) < _retreatParams.maxDistance)
			{
				// Example: team at 10, boss at 9 gives distance 1 < 1.6, so retreat runs if the
				// boss can move.
				return controller.CanMoveTo(controller.X);
			}
		}
		
		return false;
	}

	void CreateDefensiveSummonBehaviour(int prior)
	{
		//First Step
		GenericStep newBehaviour = _behavioursHolder.AddComponent<GenericStep>().Setup(prior, controller, "Summon", DefensiveSummonThink, DefensiveSummonAct);
		
		//Adding Step
		_steps.Add(EnumCaslteBossBuildUpDefenses.Summon, newBehaviour);
	}

	void DefensiveSummonAct()
	{
		controller.gameObject.GetComponent<CastleBossCreateSpawnerSkill>().Use();
	}

	bool DefensiveSummonThink()
	{
		// Summons only when the radar has enemies and the spawner skill is ready.
		if(controller.radar.HasEnemies && controller.gameObject.GetComponent<CastleBossCreateSpawnerSkill>().IsReady)
		{		
			return true;
		}
		return false;
	}
}
