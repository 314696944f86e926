/*
 * Receives the castle boss's animation events; only FireProjectile does anything, passing the
 * event on to the owner's ranged attack skill.
 */
using UnityEngine;

public class CastleBossAnimationListener : BossAnimationListener {
	
	public void FireProjectile()
	{
		((Component)_owner).gameObject.GetComponent<CastleBossRangedAttackSkill>().FireProjectiles();
	}
	
	public void Jump(){}
	
	public void Land(){}
	
	public void Regen(){}
	
	public void Summon(){}
}
