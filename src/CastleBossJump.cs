/*
 * Jump action step whose Think always returns false; its Act uses the CastleBossJumpSkill on the
 * same GameObject.
 */
using UnityEngine;

public class CastleBossJump : ActionStep 
{
	public override void Act ()
	{
		gameObject.GetComponent<CastleBossJumpSkill>().Use();
	}
	
	public override bool Think ()
	{
		return false;
	}
}
