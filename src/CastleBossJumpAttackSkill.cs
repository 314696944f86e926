/*
 * Runs the castle boss's jump-slam through the cast phases of CompleteCastSkill. Use wires the
 * phase callbacks, so the end of the cast launches the jump, the end of use starts the fall, and
 * the end of refresh restores movement. The jump coroutine lifts the boss to maxHeight. While
 * following is set, Update slides the boss sideways toward its target. The fall drops the boss
 * onto the terrain, deals area damage with knockback, and then waits for the landing animation to
 * finish. Update also scales the shadow with height throughout.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CastleBossJumpAttackSkill : CompleteCastSkill {
	
	public CharShadow _shadow;
	
	public float timeIdle = 3.0f;
	public float timeFollowing = 5.0f;
	public float jumpSpeedScale = 1.0f;
	public float velocityFollowing = 1;
	public float timeBeforeFall = 1;
	
	const float maxHeight = 4.0f;
	
	public float areaDamageRadius = 1;

	public float damageMultiplier = 2;
	
	bool following = false;
	
	public float sizeMultiplierFactor = 5;
	
	Vector3 originalScale;
	
	BossAnimationController myAnim;
	
	Targetable target;
	
	float velocity = 0;
	
	public override bool Use ()
	{
		target = null;
		
		if(owner.mind.Target != null && IsReady)
		{
			// The phase times are set here, before SetAttack assigns the phase callbacks and
			// base.Use starts the skill.
			Setup(1,5,0.2f,true);
			
			SetAttack();
			
			base.Use();
			return true;
		}
		return false;
	}
	
	void SetAttack()
	{
		target = owner.mind.Target;
		
		myAnim = owner.animationController as BossAnimationController;
		owner.animationController.Special(1);
		
		FindShadow();
		
		OnCastEnd = Jump;
		OnUseEnd = Fall;
		OnRefreshEnd = EndAttack;	
	}
	
	void FindShadow()
	{
		_shadow = owner.GetShadow();
		// ExternalShadowResize hands shadow scaling over to this skill's Update;
		// WaitEndFallAnimation hands it back.
		_shadow.ExternalShadowResize = true;

		// The ground-level scale is kept so that Update multiplies from it each frame instead of
		// compounding.
		originalScale = new Vector3(_shadow.transform.localScale.x,_shadow.transform.localScale.y,
									 _shadow.transform.localScale.z);
	}
	
	public override void Update ()
	{
		base.Update();
		
		if(owner.IsDead())
		{
			Interrupt();
			return;
		}
		
		if(following && target!=null)
		{
			float range = 0.1f;
			float distance = Distance.FatX(target,owner);
			
			// Within 0.1 horizontal units of the target, the boss stops sliding.
			if(distance > range)
			{
				float sign = Mathf.Sign(target.X-owner.X);
			
				
				// a caps the per-frame step: with velocityFollowing 1 it is 0.008 units toward the
				// target, and the clamp below keeps velocity within plus or minus a.
				float a = sign * velocityFollowing * 8 * 0.001f;
				
				
				
				velocity += a * Time.time;
				
				velocity = Mathf.Clamp(velocity, -Mathf.Abs(a), Mathf.Abs(a));
				
				owner.controller.Move(new Vector3(velocity,0));
			}
		}
	
		if(_shadow != null)
		{
			// The shadow grows with height: at y 2 of maxHeight 4 with factor 5, it is 1 + 0.5 * 5
			// = 3.5 times the original size; heights outside 0 to 4 are clamped.
			_shadow.transform.localScale = originalScale * (1 + Mathf.Clamp(transform.position.y / maxHeight, 0,1) * sizeMultiplierFactor);
		}
	}
	
	void Jump()
	{
		owner.FlipBlock = true;
		StartCoroutine(JumpCoroutine());
	}
	
	IEnumerator JumpCoroutine()
	{
		owner.motionController.AntiGravity = true;
		Vector3 position = owner.transform.position;
		float movementSpeed = 4.0f*jumpSpeedScale;
		float jumpAngle = 1.3089969389957472f;
		float jumpAngleCos = Mathf.Cos(jumpAngle);
		float jumpAngleSin = Mathf.Sin(jumpAngle);
		myAnim.Attack02start(jumpSpeedScale);
		// Stuns the boss for the length of the take-off animation, scaled by jumpSpeedScale.
		owner.Stun (myAnim.myAnimation ["attack2start"].length * jumpSpeedScale);
		
		// When facing left, the horizontal component is flipped so the jump arcs forward in either
		// direction.
		if (owner.CurrentDirection < 0) {
						jumpAngleCos *= -1;
		}
		
		while(position.y<maxHeight)
		{
			// Climbing pauses while the animation controller reports an attack playing.
			if(!myAnim.IsAttacking)
			{
				// With scale 1 the speed is 4; at this steep angle that is about 3.9 units up and
				// 1.0 sideways per second.
				position.y += jumpAngleSin*movementSpeed*Time.deltaTime;
				position.x += jumpAngleCos * movementSpeed * Time.deltaTime;
				owner.transform.position = position;
			}
			yield return null;
		}
		// At maxHeight, following starts and canMove is cleared; the fall is started by OnUseEnd,
		// not by the end of this wait.
		yield return StartCoroutine(TrackBeforeFall());
	}

	IEnumerator TrackBeforeFall()
	{
		following = true;
		owner.canMove = false;

		yield return new WaitForSeconds(timeFollowing);
	}
	
	void Fall()
	{	
		StartCoroutine(FallCoroutine());
	}
	
	IEnumerator FallCoroutine()
	{
		Terrain terrain = LevelManager.GetInstance().terrain;
		Vector3 position = owner.transform.position;
		float fallSpeed = jumpSpeedScale * 3;
		myAnim.Attack02end(0);
		following = false;
		
		// Descends at 3 times jumpSpeedScale per second until at or below the terrain height, then
		// snaps onto the terrain.
		while(position.y > terrain.GetYAtX(position.x))
		{
			position.y -= fallSpeed * Time.deltaTime;
			owner.transform.position = position;
			yield return null;
			
		}
		position.y = terrain.GetYAtX(position.x);
		myAnim.Attack02end(jumpSpeedScale);
		owner.transform.position = position;
		DoDamage();
		yield return StartCoroutine(WaitEndFallAnimation());
	}
	
	IEnumerator WaitEndFallAnimation()
	{
		while(myAnim.IsAttacking)
		{
			yield return null;
		}
		owner.FlipBlock = false;
		_shadow.ExternalShadowResize = false;


	}
	
	void DoDamage()
	{
		// Turns the layer index into a bit mask for OverlapSphere; for example, layer 9 becomes
		// 512.
		int enemyLayer = 1 << (int)(owner.EnemyLayer);
		
		Collider[] enemies = Physics.OverlapSphere(owner.transform.position, areaDamageRadius, enemyLayer);
		
		Vector3 _knockbackForce = new Vector3();
		float _knockbackTime = 0.5f;
		TeamController team=null;
		
		float knockBackForce = 3.0f;
		foreach(Collider enemyCollider in enemies){
			CharController enemy = enemyCollider.gameObject.GetComponent<CharController>();
			if(enemy != null)
			{
				// A hero in a team is pushed with double force away from the team's middle, and
				// the last such team is knocked back once after the loop; anything else is pushed
				// away from the boss.
				bool isHero = (enemy is Hero && ((Hero)enemy).team!=null);
				// Damage is rolled separately for each enemy from the boss's damage range, then
				// multiplied by damageMultiplier.
				float dano = owner.status.currentStats.damage.GetTotalRange().Random * damageMultiplier;
				
				DamageManager.Instance.TakeDamage(enemy,	dano, false);
				if(!isHero)
				{
					int direction = enemy.GetPosition().x < this.transform.position.x ? -1 : 1;
					_knockbackForce.x = direction*knockBackForce;
				}else 
				{
					team = ((Hero)enemy).team;
					int directionTeam = team.TeamMiddleX() < this.transform.position.x ? -1 : 1;
					_knockbackForce.x = 2*directionTeam*knockBackForce;
				}
				enemy.StartCoroutine(enemy.ApplyKnockBack(_knockbackForce, _knockbackTime));
				
				
			}
		}
		
		if(team!=null)
			team.StartCoroutine(team.ApplyKnockBack(_knockbackTime));
	}
	
	void EndAttack()
	{
		owner.canMove = true;
		owner.StopAndLookToMyTarget();
		// After landing, the regeneration skill is used if the ratio of current to max life is
		// below that skill's threshold.
		if (owner.status.currentLife/owner.status.currentStats.maxLife < owner.GetComponent<CastleBossRegenerationSkill>().percentLifeToBeginRegenerate)
		{
			owner.GetComponent<CastleBossRegenerationSkill>().Use();
		}
	}
}
