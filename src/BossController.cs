/*
 * Tracks whether a boss is busy: IsActing is true while its animations attack or isUsingSkill is
 * set.
 */
using UnityEngine;

public class BossController 
{
	public CharController owner; 
	public BossAnimationController anims;

	public bool isUsingSkill;
	public BossController(BossAnimationController anims, CharController owner){
		this.anims = anims; 
		this.owner = owner;
	}

	public bool IsActing
	{
		get{
			return anims.IsAttacking || isUsingSkill;
		}
	}

}
