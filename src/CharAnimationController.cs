/*
 * Wraps the Animation component found under a CharController. The constructor sets each clip's
 * layer and wrap mode once. Update then picks walk or idle from the owner's movement and skill
 * state, and the attack, special, hit and death methods cross-fade to one-shot clips. These clips
 * sit on higher layers than the looping walk and idle: hit on 1, attacks, special and powerup on
 * 2, death on 4. While they play they override the base motion, and when a Clamp clip ends the
 * base layer shows again.
 */
using GaltaTo;
using UnityEngine;


public class CharAnimationController
{
	/// <summary>
	/// The search includes child objects; if no Animation is found, every clip field stays null and
	/// the guarded methods below do nothing.
	/// </summary>
	public CharAnimationController(CharController owner)
	{
		this.owner = owner;
		this.myAnimation = owner.GetComponentInChildren<Animation>();
		if (this.myAnimation == null)
			return;
		// Loop becomes the default for every clip, so walk and idle, which are not configured
		// below, keep repeating.
		this.myAnimation.Stop();
		this.myAnimation.wrapMode = WrapMode.Loop;
		// A lookup returns null when the model lacks that clip, and the implicit bool test on the
		// AnimationState skips its setup.
		this.attack01 = this.myAnimation["attack1"];
		if (this.attack01)
		{
			this.attack01.wrapMode = WrapMode.Clamp;
			this.attack01.layer = 2;
		}
		this.attack02 = this.myAnimation["attack2"];
		if (this.attack02)
		{
			this.attack02.wrapMode = WrapMode.Clamp;
			this.attack02.layer = 2;
		}
		this.death = this.myAnimation["death"];
		if (this.death)
		{
			// ClampForever holds the last death frame instead of stopping, and layer 4 keeps it
			// above every other clip.
			this.death.wrapMode = WrapMode.ClampForever;
			this.death.layer = 4;
		}
		this.special = this.myAnimation["special"];
		if (this.special)
		{
			this.special.wrapMode = WrapMode.Clamp;
			this.special.layer = 2;
		}
		this.onHit = this.myAnimation["attacked"];
		if (this.onHit)
		{
			// Layer 1 puts the hit reaction above walk and idle but below the layer-2 attacks, so
			// an attack in progress stays visible.
			this.onHit.layer = 1;
			this.onHit.wrapMode = WrapMode.Clamp;
		}
		this.powerUp = this.myAnimation["powerup"];
		if (this.powerUp)
		{
			this.powerUp.wrapMode = WrapMode.Clamp;
			this.powerUp.layer = 2;
		}
	}

	public virtual bool IsAttacking
	{
		get
		{
			// True while any of the three attack clips plays, including attack3, which the
			// constructor leaves at the default loop settings.
			return this.myAnimation.IsPlaying(AnimationDefines.ANIM_ATTACK1) || this.myAnimation.IsPlaying(AnimationDefines.ANIM_ATTACK2) || this.myAnimation.IsPlaying(AnimationDefines.ANIM_ATTACK3);
		}
	}

	public virtual void Update()
	{
		if (this.myAnimation == null)
		{
			return;
		}
		// Movement wins over everything; idle is not faded in while a skill is in use, so the
		// skill's clip keeps playing on the base layer.
		if (this.owner.IsMoving)
		{
			this.myAnimation.CrossFade(AnimationDefines.ANIM_WALK, 0.1f);
		}
		else if (!this.owner.IsUsingSkill)
		{
			this.myAnimation.CrossFade(AnimationDefines.ANIM_IDLE, 0.2f);
		}
	}
	
	public void Attack01()
	{
		Attack01(1f);
	}

	public virtual void Attack01(float speed)
	{
		if (this.myAnimation == null)
		{
			return;
		}
		float attackSpeed = 1f;
		// Clamp(1, stat, 1) gives 1 when the stat is at most 1 and the stat itself when it is
		// above 1, because value below min returns min. Multiplying by the clip length makes the
		// clip last 1/factor seconds whatever its length: a 0.5 s clip with stat 1.5 gets speed
		// 0.75 and plays in about 0.67 s.
		attackSpeed = Mathf.Clamp(attackSpeed, this.owner.status.currentStats.attackSpeed, 1f);
		this.myAnimation[AnimationDefines.ANIM_ATTACK1].speed = attackSpeed * this.attack01.length;
		this.myAnimation.CrossFade(AnimationDefines.ANIM_ATTACK1, 0.2f);
	}

	public virtual void Attack02(float speed)
	{
		if (this.myAnimation == null)
		{
			return;
		}
		float attackSpeed = 1f;
		attackSpeed = Mathf.Clamp(attackSpeed, this.owner.status.currentStats.attackSpeed, 1f);
		// Same timing rule as Attack01, but a model without attack2 is skipped instead of indexed.
		if (this.myAnimation[AnimationDefines.ANIM_ATTACK2] != null)
		{
			this.myAnimation[AnimationDefines.ANIM_ATTACK2].speed = attackSpeed * this.attack02.length;
			this.myAnimation.CrossFade(AnimationDefines.ANIM_ATTACK2, 0.2f);
		}
	}

	public void Special()
	{
		Special(1f);
	}

	public virtual void Special(float speed)
	{
		if (this.myAnimation == null)
		{
			return;
		}
		// The clip depends on CharType. Archer, Summoner, Cannoneer and Wizard snap to special
		// with no fade, and Melee and Healer snap to powerup. Mounted plays powerup at half speed,
		// so speed 1 gives 0.5 and the clip takes twice as long. Pikeman plays nothing, and any
		// other type fades into special over 0.2 s. Speed is applied after CrossFade; the
		// parameterless Special uses 1.
		switch (this.owner.CharType)
		{
			case CharType.Archer:
			case CharType.Summoner:
			case CharType.Cannoneer:
			case CharType.Wizard:
				if (this.myAnimation[AnimationDefines.ANIM_SPECIAL] != null)
				{
					this.myAnimation.CrossFade(AnimationDefines.ANIM_SPECIAL, 0f);
					this.myAnimation[AnimationDefines.ANIM_SPECIAL].speed = speed;
				}
				break;
			case CharType.Melee:
			case CharType.Healer:
				if (this.myAnimation[AnimationDefines.ANIM_POWERUP] != null)
				{
					this.myAnimation.CrossFade(AnimationDefines.ANIM_POWERUP, 0f);
					this.myAnimation[AnimationDefines.ANIM_POWERUP].speed = speed;
				}
				break;
			case CharType.Mounted:
				if (this.myAnimation[AnimationDefines.ANIM_POWERUP] != null)
				{
					this.myAnimation.CrossFade(AnimationDefines.ANIM_POWERUP, 0f);
					this.myAnimation[AnimationDefines.ANIM_POWERUP].speed = 0.5f * speed;
				}
				break;
			case CharType.Pikeman:
				return;
			default:
				if (this.myAnimation[AnimationDefines.ANIM_SPECIAL] != null)
				{
					this.myAnimation.CrossFade(AnimationDefines.ANIM_SPECIAL, 0.2f);
					this.myAnimation[AnimationDefines.ANIM_SPECIAL].speed = speed;
				}
				break;
		}
	}

	public virtual void OnHit()
	{
		if (this.myAnimation == null)
		{
			return;
		}
		float hitTime = this.owner.onHitAnimationSpeed;
		// The upper bound equals the value, so this only floors it at 0.05, the longest hit then
		// lasting 20 s. Speed is hitTime times the clip length, so the clip lasts 1/hitTime
		// seconds: onHitAnimationSpeed 4 gives 0.25 s.
		hitTime = Mathf.Clamp(hitTime, 0.05f, hitTime);
		if (this.myAnimation[AnimationDefines.ANIM_HIT] != null)
		{
			this.myAnimation[AnimationDefines.ANIM_HIT].speed = hitTime * this.onHit.length;
			this.myAnimation.CrossFade(AnimationDefines.ANIM_HIT, 0.2f);
		}
	}

	public virtual void Die()
	{
		if (this.myAnimation == null)
		{
			return;
		}
		// The death state was set to ClampForever on layer 4, so after this fade the body stays on
		// the final frame.
		this.myAnimation.CrossFade(AnimationDefines.ANIM_DEATH, 0.2f);
	}

	public void InterruptAnimation(string animationName)
	{
		if (this.myAnimation.IsPlaying(animationName))
		{
			// Moving time to the clip's length makes a Clamp clip reach its end and stop on its
			// own; a clip that isn't playing is left alone.
			this.myAnimation[animationName].time = this.myAnimation[animationName].length;
		}
	}
	
	public void RestartAnimation(string animationName, float newAttackSpeed, float lastAttackSpeed)
	{
		if (this.myAnimation.IsPlaying(animationName))
		{
			float animationTime = this.myAnimation[animationName].time;
			// Keeps progress proportional to the speed change: time 0.3 with new 2 and old 1
			// becomes 0.6. lastAttackSpeed must be nonzero.
			animationTime *= newAttackSpeed / lastAttackSpeed;
			this.myAnimation[animationName].time = animationTime;
			if (this.myAnimation == null)
			{
				return;
			}
			float attackSpeed = 1f;
			// Same max(1, speed) factor as Attack01; the playback speed is scaled by attack01's
			// length whichever clip is named.
			attackSpeed = Mathf.Clamp(attackSpeed, newAttackSpeed, 1f);
			this.myAnimation[animationName].speed = attackSpeed * this.attack01.length;
			this.myAnimation.CrossFade(animationName, 0.2f);
		}
	}
	
	public bool IsAnimationPlaying(string animationID)
	{
		return this.myAnimation.IsPlaying(animationID);
	}

	/// <summary>
	/// Null when the model has no Animation component; each AnimationState field below is null when
	/// its clip is missing.
	/// </summary>
	public Animation myAnimation;
	public AnimationState attack01;
	public AnimationState attack02;
	public AnimationState death;
	public AnimationState special;
	public AnimationState onHit;
	public AnimationState powerUp;
	public AnimationState take001;
	public CharController owner;
}
