/*
 * Offensive strategy for the boss. Init registers four GenericStep behaviours on one child holder:
 * follow (3), ranged attack (4), offensive summon (5) and jump attack (6). The Think delegates
 * record what their Act needs in the private params objects: follow stores the target's X, and
 * jump stores the target and its position at the moment of decision.
 */
using UnityEngine;

public class CastleBossFight : StrategyStep 
{
	private class JumpAttackParams
	{
		public float time;
		public CharController target;
		public Vector3 pos;
	}

	private class FollowParams
	{
		public float targetX;
		public float minDistance;
	}

	private JumpAttackParams _jumpParams;
	private FollowParams _followParams;

	public CastleBossFight() : base()
	{
	}
	
	override public void Init()
	{
		// The holder is created once and reused if Init runs again.
		if(_behavioursHolder == null)
		{
			var go = new GameObject("Fight");
			go.transform.parent = controller.transform;
			_behavioursHolder = go;
		}
		CreateFollowBehaviour(3);
		CreateOffensiveSummonBehaviour(5);
		CreateRangedAttackBehaviour(4);
		CreateJumpAttackBehaviour(6);
		base.Init();
	}

	void CreateOffensiveSummonBehaviour(int prior)
	{
		//First Step
		GenericStep newBehaviour = _behavioursHolder.AddComponent<GenericStep>().Setup(prior, controller, "Summon", OffensiveSummonThink, OffensiveSummonAct);
		
		//Adding Step
		_steps.Add(EnumCaslteBossFight.Summon, newBehaviour);
	}
	
	void OffensiveSummonAct()
	{
		controller.gameObject.GetComponent<CastleBossCreateSpawnerSkill>().Use();
	}
	
	bool OffensiveSummonThink()
	{
		if(controller.radar.HasEnemies && controller.gameObject.GetComponent<CastleBossCreateSpawnerSkill>().IsReady)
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
		// Takes up to the first three remembered enemies and repeats the last one to fill the
		// empty slots. For example, two enemies A and B give [A,B,B], and none gives three zero
		// vectors.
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

	void CreateJumpAttackBehaviour(int prior)
	{
		_jumpParams = new JumpAttackParams();
		// Think records the target and its position here, and Act passes them on to the
		// skill.
		_jumpParams.time = 3f;

		//First Step
		GenericStep newBehaviour = _behavioursHolder.AddComponent<GenericStep>().Setup(prior, controller, "Jump", JumpAttackThink, JumpAttackAct);
		
		//Adding Step
		_steps.Add(EnumCaslteBossFight.Jump, newBehaviour);
	}

	void JumpAttackAct()
	{
		// The skill gets the recorded position, the recorded target and 2.
		controller.GetComponent<CastleBossJumpAttackSkill>().SetInfo(_jumpParams.pos, _jumpParams.target, 2f);
		controller.GetComponent<CastleBossJumpAttackSkill>().Use();
	}

	bool JumpAttackThink()
	{
		CharController t = controller.mind.GetValidCharTarget();
		// The target's position is captured here, so the jump aims where the target was when the
		// step was chosen.
		if(controller.GetComponent<CastleBossJumpAttackSkill>().IsReady && t != null)
		{		
			_jumpParams.pos = t.GetPosition();
			_jumpParams.target = t;
			return true;
		}
		return false;
	}

	void CreateFollowBehaviour(int prior)
	{
		_followParams = new FollowParams();
		// Follow runs only while the target is more than 2.6 units away on X.
		_followParams.minDistance = 2.6f;

		//First Step
		var newBehaviour = _behavioursHolder.AddComponent<GenericStep>().Setup(prior, controller, "Follow", FollowThink, FollowAct);
		
		//Adding Step
		_steps.Add(EnumCaslteBossFight.Follow, newBehaviour );
	}

	void FollowAct()
	{
		// Walks with the sign of the stored X minus the boss X, so the input is -1 or +1.
		controller.Walk( Mathf.Sign(_followParams.targetX - controller.X), false, false);
	}

	bool FollowThink()
	{
		Targetable t = controller.mind.GetValidTarget();
		bool value = false;
		// Example: target at 8, boss at 4 gives 4 > 2.6, so targetX becomes 8 and Act walks with
		// +1.
		if(t != null && Distance.X(t.X, controller.X) > _followParams.minDistance)
		{
			_followParams.targetX = t.X;
			value = true;
		}

		// A far target still fails the check if the boss cannot move.
		return value && controller.CanMoveTo(controller.X);
	}
}
