/*
 * Jump attack action step. Start caches the skill, so Think and Act need Start to have run first.
 * Think wants to act when the skill is ready and the mind has a target, and Act uses the skill.
 */
using UnityEngine;

public class CastleBossJumpAttack : ActionStep 
{
	CastleBossJumpAttackSkill skill;

	private void Start()
	{
		skill = gameObject.GetComponent<CastleBossJumpAttackSkill>();
	}

	public override void Act ()
	{
		skill.Use();
	}
	
	public override bool Think ()
	{
		return skill.IsReady && controller.mind.Target != null;
	}
}
