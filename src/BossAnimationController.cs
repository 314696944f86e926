/*
 * Sets up and plays a boss's legacy Unity Animation clips. The constructor gives each named clip
 * that exists a wrap mode and a layer. Because higher layers take blend weight first, death (4)
 * overrides powerUp, attackSpecial and intro (3), which override the attacks (2), which override
 * the hit reaction (1). Most action methods cross-fade to their clip over 0.2 seconds, and
 * IsAttacking checks the attack-like clips by name.
 */
using UnityEngine;

public class BossAnimationController : CharAnimationController 
{
	public BossAnimationController(CharController owner) : base(owner)
	{
		AnimationState state;
		
		state = myAnimation["powerUp"];
		// The indexer gives null for a clip the Animation lacks, and the implicit bool test skips
		// it, so a boss without some clips still builds.
		if (state)
		{
			state.wrapMode = WrapMode.Once;
			state.layer = 3;
		}
		
		// Clips left at their default wrap mode now loop, unlike the one-shot clips set up after
		// this.
		myAnimation.Stop();
		myAnimation.wrapMode = WrapMode.Loop;

		state = myAnimation["attack1"];
		if (state)
		{
			state.wrapMode = WrapMode.Once;
			state.layer = 2;
		}

		state = myAnimation["attack2"];
		if (state)
		{
			state.wrapMode = WrapMode.Once;
			state.layer = 2;
		}

		state = myAnimation["attack3"];
		if (state)
		{
			state.wrapMode = WrapMode.Once;
			state.layer = 2;
		}

		state = myAnimation["death"];
		if (state)
		{
			// ClampForever holds the last frame of death instead of returning to idle.
			state.wrapMode = WrapMode.ClampForever;
			state.layer = 4;
		}

		state = myAnimation["attacked"];
		if (state)
		{
			state.wrapMode = WrapMode.Once;
			state.layer = 1;
		}

		state = myAnimation["attackSpecial"];
		if (state)
		{
			state.wrapMode = WrapMode.Once;
			state.layer = 3;
		}

		state = myAnimation["intro"];
		if (state)
		{
			state.wrapMode = WrapMode.Once;
			state.layer = 3;
		}

	}

	public override bool IsAttacking
	{
		get 
		{ 
			// attack2start and attack2end use ClampForever, so IsPlaying stays true after they
			// finish; the normalizedTime < 1 test stops a clamped, finished clip from counting as
			// an attack.
			return (myAnimation.IsPlaying("attack1") || myAnimation.IsPlaying("attack2")
				|| (myAnimation.IsPlaying("attack2start") && myAnimation["attack2start"].normalizedTime < 1f)
				|| (myAnimation.IsPlaying("attack2end") && myAnimation["attack2end"].normalizedTime < 1f)
				|| myAnimation.IsPlaying("attack3") || myAnimation.IsPlaying("powerup") || myAnimation.IsPlaying("powerUp")
				|| myAnimation.IsPlaying("special"));		
		} 
	}

	public override void Attack01( float speed)
	{
		myAnimation.CrossFade( "attack1", 0.2f );
		myAnimation[ "attack1" ].speed = speed;
		myAnimation[ "attack1" ].wrapMode = WrapMode.Once;

	}

	public void Attack02start( float speed)
	{
		// Play starts the wind-up at once without blending, and ClampForever holds its last pose
		// until Attack02end cross-fades away.
		myAnimation.Play( "attack2start" );
		myAnimation[ "attack2start" ].speed = speed;
		myAnimation[ "attack2start" ].wrapMode = WrapMode.ClampForever;
	}

	public void Attack02end( float speed)
	{
		myAnimation.CrossFade( "attack2end", 0.2f );
		myAnimation[ "attack2end" ].speed = speed;
		myAnimation[ "attack2end" ].wrapMode = WrapMode.ClampForever;
	}

	public void Attack03( float speed)
	{
		myAnimation.CrossFade( "attack3", 0.2f );
		myAnimation[ "attack3" ].speed = speed;
		myAnimation[ "attack3" ].wrapMode = WrapMode.Once;
	}

	public override void Special(float speed)
	{
		// Only this method checks that its clip exists; the others assume their clip is present.
		if(myAnimation["powerUp"] != null){
			myAnimation.CrossFade( "powerUp", 0.2f );
			myAnimation[ "powerUp" ].speed = speed;
			myAnimation[ "powerUp" ].wrapMode = WrapMode.Once;
		}
	}

	public override void OnHit()
	{
		myAnimation.CrossFade( "attacked", 0.2f );
	}

	public override void Die()
	{
		myAnimation.CrossFade( "death", 0.2f );
	}

	public void AttackSpecial()
	{
		myAnimation.CrossFade( "attackSpecial", 0.2f );
	}

	public void Intro()
	{
		myAnimation.CrossFade( "intro", 0.2f );
	}
}
