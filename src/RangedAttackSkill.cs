using UnityEngine;
using System.Collections;

/// <summary>
/// Ranged attack skill: Works for Wizard, Rogue, Archer attacks.
/// Throws an arc projectile at an enemy in range, dealing damage on contact.
/// projectileSfx will be played when the projectile explodes, and this class is agnostic to
/// everything else: for example it doesn't even know it's a wizard attack
/// (think of it as an "abstract" class).
/// </summary>
public class RangedAttackSkill : BasicAttackSkill
{
	///factor to accomodate for flat fight
	private const float factor = 1.1f;
	/// <summary>
	/// An unused threshold here.
	/// </summary>
	private const float limit = .05f;

	public float radiusExplosion;
	public int enemiesLimit;
	public float colliderRadius = .1f;
	public float splashDamageMultiplier = 1;
	public float _tremorTime = 0f ;
	public float _tremorMagnitude = 0f;
	public string [] projectileName;
	public Vector3 weaponPosition;
	public Vector3 setAmmoTransformRotation;
	public Vector3 setAmmoTransformScale;
	public float Zadjust;
	public bool alternativeAttack;
	public bool forceHighArc;
	public Ammunition ammo;
	public AudioClip _projectileSfx;
	public float _projectileVolume = 1f;
	bool canMiss = true;
	public float damageMultiplier = 1;
	float t;
	float maxTime;
	float aspd;

	/// <summary>
	/// Fraction of the attack animation to wait before firing; negative uses half of the animation.
	/// </summary>
	public float initialDelay = -1;
	public bool hideProjectile = true;
	
	void Start()
	{
		Vector3 ammoSetTransformScale = new Vector3(setAmmoTransformScale.x, 
		                                            setAmmoTransformScale.y, 
		                                            -setAmmoTransformScale.z);
		// Z scale is negated before building the ammunition, so the inspector value is mirrored on
		// Z.
		ammo = new Ammunition(owner,colliderRadius, projectileName, setAmmoTransformRotation, ammoSetTransformScale, hideProjectile);
		RegisterInterruptableCoroutine("RangedAttackCoroutine");
	}
	
	void OnEnable()
	{
		// Hides any projectile left visible when the object is re-enabled.
		if (ammo != null) ammo.HideAmmo();
	}
	
	public override bool Use ()
	{
		if (!base.Use())
		{
			return false;
		}

		// get starting position from weaponPosition local position
		Vector2 xyPos = Vector3Util.XY(owner.transform.position);
		// weaponPosition.x is mirrored by facing so the muzzle stays in front of the owner.
		Vector3 pos = new Vector3(xyPos.x + weaponPosition.x * owner.CurrentDirection, xyPos.y + weaponPosition.y, 0);
		
		// The target and projectile are fixed at use time; the projectile is drawn before the
		// wind-up.
		owner.StartCoroutine(RangedAttackCoroutine(pos, owner.mind.Target, ammo.DrawAmmo()));
		return true;
	}

	public override void RecalculateAttackSpeed (float lastASPD, float newASPD)
	{
		base.RecalculateAttackSpeed (lastASPD, newASPD);

		if(owner.animationController != null)
		{
			// This reads aspd before it is recomputed below, so it uses the previous value; the
			// coroutine recomputes maxTime anyway.
			if(initialDelay < 0)
				maxTime = owner.animationController.attack01.length / aspd / 2f;
			else
				maxTime = owner.animationController.attack01.length / aspd * initialDelay;
		}

		aspd = 1;
		aspd = Mathf.Clamp(aspd, owner.status.currentStats.attackSpeed, 1);
	}
		
	IEnumerator RangedAttackCoroutine(Vector3 initialPos, Targetable target, GameObject projectile)
	{
		owner.animationController.Attack01(owner.status.currentStats.attackSpeed);

		t = 0f;
		maxTime = 0f;
		aspd = 1;
		aspd = Mathf.Clamp(aspd, owner.status.currentStats.attackSpeed, 1);
		if(owner.animationController != null)
		{
			// A negative initialDelay waits half the clip, e.g. 0.8 s at aspd 1 gives 0.4 s.
			if(initialDelay < 0)
				maxTime = owner.animationController.attack01.length / aspd / 2f;
			else
				maxTime = owner.animationController.attack01.length / aspd * initialDelay;
		}



		while(t < maxTime)
		{
			//if animation stopped playing, interrupt (cancel) Skill
			if(!owner.animationController.myAnimation.IsPlaying("attack1"))
			{
				Interrupt();
				yield break;
			}
			
			t += Time.deltaTime;
			yield return null;
		}

		if (owner.IsDead())
		{
			yield break;
		}

		// Aim at the collider center when there is one, otherwise at the transform origin.
		Vector3 targetPos = ((target.collider != null) ? target.collider.bounds.center : target.transform.position);
		
		// FIRE!!!
		Vector3 speed = FireRangedAttack(initialPos, targetPos, owner.status.currentStats.attackDistance, false);
		// The damage multiplier drops for targets above the muzzle but never below 1; e.g. 2 with
		// a 0.5 rise gives 2 - 0.55 = 1.45.
		projectile.GetComponent<ParentReusableProjectile>().Fire(initialPos, speed, radiusExplosion, enemiesLimit, Mathf.Max(1, Mathf.Min(damageMultiplier, damageMultiplier - (targetPos.y - initialPos.y) * factor)), splashDamageMultiplier, canMiss, Zadjust, owner.modelContainer.VirtualZ, PlaySFXHit);
		projectile.GetComponent<ParentReusableProjectile>().TremorMagnitude = _tremorMagnitude;
		projectile.GetComponent<ParentReusableProjectile>().TremorTime = _tremorTime;
		projectile.layer = (int)_owner.ProjectileLayer;

		// wait for a second for impact to calculate damage and play vfx
		t = 0f;
		if(owner.animationController != null)
		{
			// The remaining attack cycle after firing; e.g. attackSpeed 1 and a 0.4 s wind-up
			// leave 0.6 s.
			maxTime = 1/owner.status.currentStats.attackSpeed - maxTime;
		}
		while (t < maxTime)
		{
			//if animation stopped playing, interrupt (cancel) Skill
			if(!owner.animationController.myAnimation.IsPlaying("attack1"))
			{
				// Leaving here does not recall the projectile, which is already fired.
				yield break;
			}
			
			t += Time.deltaTime;
			yield return null;
		}
	}
	private void PlaySFXHit(){

		if(_projectileSfx != null)
		{
			SoundManager.Instance.PlaySoundEffect(_projectileSfx, _projectileVolume, false);
		}
	}

	IEnumerator AlternativeAttack()
	{
		owner.animationController.Attack02(owner.status.currentStats.attackSpeed);
		float aspd = 1;
		aspd = Mathf.Clamp(aspd, owner.status.currentStats.attackSpeed, 1);
		float t = 0f;
		float maxTime = initialDelay < 0 ? owner.animationController.attack02.length / aspd / 3f : owner.animationController.attack02.length / aspd * initialDelay;

		// Uses the target without a null check, unlike the melee skill.
		float fatdist = Distance.FatX(owner.mind.Target, owner);
		float repulsion = 0;

		if(fatdist<0.15f)
		{
			repulsion = 0.15f/maxTime;
		}

		while(t < maxTime)
		{
			if(repulsion > 0 && Distance.FatX(owner.mind.Target, owner)<0.15f)
			{
				// SimpleMove takes a speed, so it is not scaled by deltaTime.
				owner.controller.SimpleMove(Vector3.right * repulsion * -owner.CurrentDirection);
			}

			//if animation stopped playing, interrupt (cancel) Skill
			if (!owner.animationController.myAnimation.IsPlaying("attack2"))
			{
				yield break;
			}

			t += Time.deltaTime;
			yield return null;
		}


		if (owner.IsDead())
		{
			yield break;
		}


		int mask = owner.GetEnemiesMask ();
		Collider[] cols = Physics.OverlapSphere(owner.transform.position, owner.CurrentStats.attackDistance + 1f, mask);
		foreach (Collider col in cols)
		{
			Targetable other = col.gameObject.GetComponent<Targetable>();
			
			if (other != null && owner.mind.Target == other)
			{
				if (Distance.FatX(owner, other) < owner.CurrentStats.attackDistance)
				{
					float direction = Mathf.Sign(other.X - owner.X);
					
					if (owner.CurrentDirection == direction)
					{
						// Alternative attack hits only the mind's target, within attackDistance
						// and faced.
						other.HitByCharacter(owner, 1, DamageType.Melee);
					}
				}
			}
		}
	}

	static float CalculateY(float x, float g, float v0, float theta)
	{
		// Height at horizontal distance x for launch speed v0 and angle theta: y = x tanθ - g
		// x²/(2 v0² cos²θ).
		float temp = x / v0 / Mathf.Cos(theta);
		return Mathf.Tan(theta) * x - g * temp * temp / 2;
	}

	//based on http://wiki.unity3d.com/index.php/Jump_To
	public static Vector3 FireRangedAttack(Vector3 initialPosition, Vector3 targetPosition, float distance, bool useHighArc = false)
	{
		// estimate the arc
		float v = Mathf.Sqrt(Mathf.Abs(Physics.gravity.y) * distance);
		float g = Mathf.Abs(Physics.gravity.y);
		
		// remove dependance on z-axis, rotate on y-axis to face target
		// no direction stored since we are only using x, y
		// we do need to know if direction is pos or neg x
		float x = targetPosition.x - initialPosition.x;
		float y = targetPosition.y - initialPosition.y;
		float direction = (x >= 0) ? 1 : -1;
		// The minimum of 0.1 avoids division by zero in Atan and CalculateY when the target is
		// directly above or below.
		x = Mathf.Max(Mathf.Abs(x), 0.1f);
		
		// choose highest possible theta (but at least 10 degrees)
		float thetaMin = 10 * Mathf.Deg2Rad;
		// Atan(v²/(g x)) is the angle that gives the greatest height at x; it is at least 10
		// degrees.
		float thetaMax = Mathf.Max(Mathf.Atan(v * v / g / x), thetaMin);
		
		// Since thetas are in [thetaMin, 90] 
		// and trayYs are monotonic in [thetaMin, thetaMax]  
		// and monotonic in [thetaMax, 90]:
		// we can binary search if yMin < y < yMax
		// if not, return whether the projectile hits or misses

		float TargetY = CalculateY(x, g, v, thetaMax);

		
		float theta = 0;
		// A target above the reachable peak cannot be hit; fire at the highest-height angle
		// anyway.
		if (y > TargetY) { // miss
			theta = thetaMax;	
		} else if (useHighArc) {
			// find highest angle where ray hits target
			
			
			//binary search
			float thetaLo = thetaMax;
			float thetaHi = 89.9f * Mathf.Deg2Rad;
			// Twenty halvings narrow the angle interval by about a factor of 10^6.
			for (int i=0; i<20; i++) {
				theta = (thetaLo + thetaHi) / 2;
				float thisY = CalculateY(x, g, v, theta);
				// Above thetaMax, height falls as the angle rises, so the comparison is inverted
				// relative to the low-arc search.
				if (thisY > y) {
					thetaLo = theta;
				} else {
					thetaHi = theta;
				}
			}
			theta = (thetaLo + thetaHi) / 2;
			
		} else if (y >= CalculateY(x, g, v, thetaMin)) {
			// find the equivalent lowest angle where it hits target
			
			// binary search
			float thetaLo = thetaMin;
			float thetaHi = thetaMax;
			for (int i=0; i<20; i++) {
				theta = (thetaLo + thetaHi) / 2;
				float thisY = CalculateY(x, g, v, theta);
				if (thisY < y) {
					thetaLo = theta;
				} else {
					thetaHi = theta;
				}
			}
			theta = (thetaLo + thetaHi) / 2;
			
		} else {
			
			// well, low angle might be out of bounds and in that case, min is enough
			theta = thetaMin;
			
			// we know 0 < vel < v, and vel < v / cos(ang)
			// that means that must be small enough for all velocity 
			// we can go from there by adding a triangle
			float minVel = 0;
			float maxVel = v;
			
			// binary search on velocity at the minimum angle
			
			for (int i=0; i<20; i++) {
				v = (minVel + maxVel) / 2;
				float thisY = CalculateY(x, g, v, thetaMin);
				// At a fixed angle, height at x rises with speed, so too low means raise minVel.
				if (thisY < y) {
					minVel = v;
				} else {
					maxVel = v;
				}
			}
			v = (minVel + maxVel) / 2;
			
		}
		
		return new Vector3(direction * (v * Mathf.Cos(theta)), v * Mathf.Sin(theta), 0);
	}


	// derived from http://en.wikipedia.org/wiki/Trajectory_of_a_projectile
	// solved for initial angle-setting velocity and returning initial velocity vector
	public static Vector3 FirePerfectArc(Vector3 initialPosition, Vector3 targetPosition)
	{
		// get horizontal direction heading and remove dependance on z-axis
		Vector2 delta = Vector3Util.XY(targetPosition - initialPosition);
		float direction;
		if (delta.x >= 0) {
			direction = 1;
		} else {
			direction = -1;
		}
		// A minimum of 0.01 keeps Atan finite for near-vertical shots.
		delta.x = Mathf.Max (Mathf.Abs (delta.x), 0.01f);
		
		// assign gravity a constant for multiple uses
		float gravity = Mathf.Abs(Physics.gravity.y);
		
		// derived from simplification of formula for initial angle-setting velocity
		float v = Mathf.Sqrt(gravity * (delta.y + delta.magnitude));
		
		// solve for theta and get the vY and vX equivalents
		float theta = Mathf.Atan(v * v / gravity / delta.x);
		return new Vector3 (direction * (v * Mathf.Cos (theta)), v * Mathf.Sin (theta), 0);
	}
	
	public static Vector3 FireHighArc(Vector3 initialPosition, Vector3 targetPosition)
	{
		return FireHighArc(initialPosition, targetPosition, 0f);
	}

	// high-arc version: adjust minVelocity to establish minimum arc height
	public static Vector3 FireHighArc(Vector3 initialPosition, Vector3 targetPosition, float minVelocity)
	{
		Vector2 delta = Vector3Util.XY(targetPosition - initialPosition);
		float gravity = Mathf.Abs(Physics.gravity.y);
		float v = Mathf.Sqrt(gravity * (delta.y + delta.magnitude));
		
		// enforce minimum-velocity for tall ugly tower shot
		v = Mathf.Max(minVelocity, v);
		
		// Turns the speed into the flat-ground range distance that FireRangedAttack expects, so
		// the high-arc search uses at least minVelocity.
		float distance = v * v / Mathf.Abs (Physics.gravity.y);
		
		return FireRangedAttack(initialPosition, targetPosition, distance, true);
	}
	
	void OnDestroy()
	{
		// Releases the pooled projectiles owned by this skill.
		if (ammo != null)
		{
			ammo.Destroy();
		}
	}
}
