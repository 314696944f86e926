/*
 * Names the animation clips a character model is expected to carry, as keys into Unity's Animation
 * component, plus a cross-fade duration in seconds; ANIM_HIT names the clip called attacked.
 */
using UnityEngine;


public class AnimationDefines
{
	public const float crossFadeConstant = 0.2f;
	public const string ANIM_WALK = "walk";
	public const string ANIM_IDLE = "idle";
	public const string ANIM_DEATH = "death";
	public const string ANIM_ATTACK1 = "attack1";
	public const string ANIM_ATTACK2 = "attack2";
	public const string ANIM_ATTACK3 = "attack3";
	public const string ANIM_SPECIAL = "special";
	public const string ANIM_POWERUP = "powerup";
	public const string ANIM_HIT = "attacked";
}
