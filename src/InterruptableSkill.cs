/*
 * Skill base whose Interrupt refreshes the skill, resets the owner's attack cooldown, flags sounds
 * to stop and can stop a registered coroutine by name on the owner.
 */
using UnityEngine;

public class InterruptableSkill : Skill
{
	private string _coroutine;
	
	protected void RegisterInterruptableCoroutine(string coroutineName) {
		_coroutine = coroutineName;
	}

	public virtual void Interrupt(bool killRoutine = false)
	{
		Refresh();
		
		owner.motionController.ResetAttackCooldown();
		
		_killSound = true;
		_killVoiceSound = true;
		
		if (killRoutine) {
			owner.StopCoroutine(_coroutine);
		}
	}
}
