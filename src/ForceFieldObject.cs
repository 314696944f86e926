/*
 * Runs a timed spherical force field that damages targets and pushes enemies out of its radius.
 * Init must be called before Start runs, because Start reads the radius, duration, owner and enemy
 * layer that Init stores. Start is a coroutine that plays the intro animation. Partway through the
 * intro it enables the trigger, pushes enemies already inside and hits the nearest target,
 * chaining lightning to up to five more. It then holds the middle animation for the set time,
 * plays the end animation with the trigger off, and destroys itself. OnTriggerEnter computes each
 * push with GetDistanceAndTimeForKnockBack. It flips the push direction through IsNearOrOutOfLimit
 * when the field reaches the level's character bounds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class ForceFieldObject : MonoBehaviour
{
    /// <summary>
    /// Animation scale per unit of radius; radius 4 gives a scale of 2.2.
    /// </summary>
    private const float scaleValue = 0.55f;
	public GameObject animationInit;
    public GameObject animationMiddle;
    public GameObject animationEnd;
	public ParticleSystem[] _particlesStart;
	public ParticleSystem[] _particlesEnd;
	public bool _debugGizmos;

	private float _radius;
    private float _time;
	private CharController _controller;
	private Targetable _target;
	private int _enemyLayer;
	/// <summary>
	/// Fraction of the intro animation's length that passes before the field activates.
	/// </summary>
	private float _damageTime = 0.5f;
	/// <summary>
	/// Multiplies every knockback distance.
	/// </summary>
	public float forceScale = 2.5f;

	public void Init(float radius, float time, CharController controller, Targetable target, int enemyLayer)
	{
		_controller = controller;
		_target = target;
		_radius = radius;
		_time = time;
		_enemyLayer = enemyLayer;
		gameObject.GetComponent<SphereCollider>().radius = _radius;
		// The trigger stays off during the intro so nothing is pushed before activation.
		gameObject.GetComponent<SphereCollider>().enabled = false;

		animationInit.transform.localScale = new Vector3(_radius * scaleValue, _radius * scaleValue, _radius * scaleValue);
		animationMiddle.transform.localScale = new Vector3(_radius * scaleValue, _radius * scaleValue, _radius * scaleValue);
		animationEnd.transform.localScale = new Vector3(_radius * scaleValue, _radius * scaleValue, _radius * scaleValue);

		animationEnd.SetActiveRecursively(false);
		animationMiddle.SetActiveRecursively(false);
		animationInit.SetActiveRecursively(true);
	}

	IEnumerator Start()
	{
        animationInit.animation.Play();
		PlayParticles(_particlesStart);
		
        // With a 1.2 s intro and _damageTime 0.5, activation comes after 0.6 s, and the remaining
        // 0.6 s is waited out further down.
        yield return new WaitForSeconds(animationInit.animation["SunShield Inicio"].length * _damageTime);
		

		// If its a mind controlled dragon its enemy layer will change so check for current enemy on overlap sphere too
		gameObject.GetComponent<SphereCollider>().enabled = true;
		// Enemies already inside on the enemy layer are pushed by calling OnTriggerEnter directly.
		Collider[] cols = Physics.OverlapSphere(transform.position, _radius, 1 << _enemyLayer);
		foreach (Collider col in cols)
			OnTriggerEnter(col);

		// The first target takes the direct hit at multiplier 2, then its slot is set to null
		// before the array is passed on for chain lightning.
		Targetable[] targets = GetSkillTargets(_controller, _target, transform.position, 6, _radius);
		if (targets != null) 
		{
			DamageInfos damageInfo = new DamageInfos();
			damageInfo.Setup(0f, false, false);
			DamageManager.Instance.CalculateMyDamage(_controller, targets[0], 2f, DamageType.Spell, ref damageInfo);
			targets[0].TakeDamageOnArmor(damageInfo, DamageType.Spell, _controller);
			targets[0] = null;

			(_controller.motionController.MainAttack as ChainLightAttackSkill).ChainLighting(targets, 0.1f);
			_controller.Attack();
		}

		yield return new WaitForSeconds(animationInit.animation["SunShield Inicio"].length * (1f - _damageTime));

		animationInit.SetActiveRecursively(false);
		animationMiddle.SetActiveRecursively(true);
		
        animationMiddle.animation.Play();
		
        yield return new WaitForSeconds(_time);

		
		animationMiddle.SetActiveRecursively(false);
        animationEnd.SetActiveRecursively(true);
		
        animationEnd.animation.Play();
		StopParticles(_particlesStart);
		PlayParticles(_particlesEnd);
		// Turning the trigger off during the end animation stops further pushes.
		gameObject.GetComponent<SphereCollider>().enabled = false;

        yield return new WaitForSeconds(animationEnd.animation["SunShield Final"].length);
		Destroy(gameObject);
	}

	void OnTriggerEnter (Collider col)
	{
		CharController heroController = col.gameObject.GetComponent<CharController>(); 
		// Characters already being knocked back are skipped, so repeated entries don't stack
		// pushes.
		if (heroController != null && !heroController.IsKnockBacking)
		{
			if (col.gameObject.layer == _enemyLayer || heroController.HasBuff(EffectType.MindControl))
			{	
				bool isTeamHero = heroController is Hero && ((heroController as Hero).team != null);
				Vector3 distance;
				float time;
				float dir = 1;
				
				if (!isTeamHero)
				{
					dir = heroController.transform.position.x < this.transform.position.x ? -1 : 1;
					// Flips the push so characters are not driven past the level's edge.
					if(IsNearOrOutOfLimit(dir))
						dir *= -1;

					GetDistanceAndTimeForKnockBack(heroController.transform.position, dir, out distance, out time);
					heroController.StartCoroutine(heroController.ApplyKnockBack(distance, time));
					heroController.animationController.OnHit();
				} 
				else
				{
					TeamController team = (heroController as Hero).team;
					
					dir = team.TeamMiddleX() < this.transform.position.x ? -1 : 1;
					if(IsNearOrOutOfLimit(dir))
						dir *= -1;
				
					bool OneMemberIsTarget = false;
					// Only team members on the enemy layer are pushed, and only those whose push
					// exceeds 1 unit. If any member qualifies, the whole team is also knocked back
					// from its terrain position.
					foreach (Hero hero in (heroController as Hero).team.GetAliveMembers())
					{
						if (hero.gameObject.layer != _enemyLayer)
							continue;
							
						OneMemberIsTarget = true;

						GetDistanceAndTimeForKnockBack(hero.transform.position, dir, out distance, out time);
						if(distance.magnitude > 1f)
						{
							hero.StartCoroutine(hero.ApplyKnockBack(distance, time));
							hero.animationController.OnHit();
						}
					}
					
					if(OneMemberIsTarget)
					{
						Vector3 heroPos = new Vector3(team.X, LevelManager.GetInstance().terrain.GetYAtX(team.X));
						GetDistanceAndTimeForKnockBack(heroPos, dir, out distance, out time);
						team.StartCoroutine(team.ApplyKnockBack(distance.magnitude, dir, time));
					}
					
				}
			}
		}
	}

	bool IsNearOrOutOfLimit(float direction)
	{
		// For each pair, x is the left value and y the right. Example: field at 18 with radius 2
		// has its right edge at 20, and MaxCharacterX 19.5 makes a rightward push return true.
		Vector2 spellWidth = new Vector2(transform.position.x - _radius, transform.position.x + _radius);
		Vector2 heroWidth = new Vector2(LevelManager.GetInstance().modeController.MinCharacterX, LevelManager.GetInstance().modeController.MaxCharacterX);

		return ((direction > 0) && (spellWidth.y >= heroWidth.y || Distance.X(spellWidth.y, heroWidth.y) < 0.7f)) ||
		       ((direction < 0) && (spellWidth.x <= heroWidth.x || Distance.X(spellWidth.x, heroWidth.x) < 0.7f));
	}

	void GetDistanceAndTimeForKnockBack(Vector3 pos, float direction, out Vector3 distance, out float time)
	{
		float maxDistance = _radius * 1.3f * 2;
		// Distance is measured from the field's edge opposite the push direction. InverseLerp
		// gives 1 there and falls to 0 at maxDistance or beyond. Example: radius 2 gives max 5.2;
		// centre 0, dir +1, hero at x 1.4 gives magnitude 3.4 and t ≈ 0.346. That makes the push
		// 5.2 × 0.346 × 2.5 ≈ 4.5 and the time ≈ 0.61 s.
		Vector3 heroPos = pos - (this.transform.position - new Vector3(direction, 0) * _radius);
		float t = Mathf.InverseLerp(maxDistance, 0, heroPos.magnitude);
		distance = maxDistance * t * forceScale * new Vector3(direction, 0);
		time = t * (0.9f) + 0.3f;
	}

	Targetable[] GetSkillTargets(CharController owner, Targetable target, Vector3 targetPos, int maxTargets, float radius)
	{
		int enemyMask = owner.GetEnemiesMask();
		Targetable[] targets = null;
		
		Collider[] colliders = Physics.OverlapSphere(target != null ? target.gameObject.transform.position : targetPos, radius, enemyMask);
		List<Targetable> availableTargets = new List<Targetable>();
		
		foreach (Collider col in colliders) 
		{
			Targetable enemy = col.gameObject.GetComponent<Targetable>();
			if (enemy != null)
				availableTargets.Add(enemy);
		}
		
		// Sorted ascending by each candidate's Distance.X value against the target's position.
		availableTargets.Sort (delegate(Targetable a, Targetable b) 
		{
			float distA = Distance.X(a.X, target != null ? target.X : targetPos.x);
			float distB = Distance.X(b.X, target != null ? target.X : targetPos.x);
			
			if (distA > distB)
				return 1;
			else if (distA < distB)
				return -1;
			else
				return 0;
		});
		
		// The given target is moved to the front whatever its sorted place.
		if (target != null && availableTargets.Contains(target))
		{
			availableTargets.Remove(target);
			availableTargets.Insert(0, target);
		}
		
		if (availableTargets.Count > 0)
		{
			// Truncated to maxTargets; the result stays null when nothing was found.
			targets = new Targetable[availableTargets.Count > maxTargets ? maxTargets : availableTargets.Count];
			availableTargets.CopyTo(0, targets, 0, targets.Length);
		}
		
		return targets;
	}

    void PlayParticles(ParticleSystem[] particleSystems)
    {
        foreach (ParticleSystem particleSystem in particleSystems)
            particleSystem.Play();
    }

    void StopParticles(ParticleSystem[] particleSystems)
    {
        foreach (ParticleSystem particleSystem in particleSystems)
            particleSystem.Stop();
    }

	void OnDrawGizmos()
	{
		if (_debugGizmos) {
			Gizmos.color = Color.blue;
			Gizmos.DrawWireSphere(transform.position, _radius);
		}
	}
}
