/*
 * Fires a physics-driven explosive shot and detonates it once, damaging and knocking back nearby
 * enemies. GenerateMissile clones a prefab, adds a Rigidbody, a small trigger sphere, a
 * DontGoThroughThings component and this component, then copies its arguments into the new
 * component. Start replaces the prefab's effect with a fire trail, spawns a muzzle effect and
 * starts a timer that forces detonation after maximumTime. Trigger contacts after the first
 * quarter second, or that timer, reach TerrainCollided. It explodes once, hides the shot and
 * records lastTime, which Update then uses to destroy the object two seconds later.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExplosiveProjectile : MonoBehaviour 
{
	public CharController parent;
	public float radius;
	public VisualEffect particles;
	public VisualEffect lifetimeParticles;
	public float damageMultiplier;
	public float knockbackForce;
	public float knockBackTime;
	public float maximumTime;
	/// <summary>
	/// When true, a hero in a team is pushed away from the team's centre instead of its own
	/// position, and that team also gets a knockback once the blast is resolved.
	/// </summary>
	public bool separatesTeams;
	
	/// <summary>
	/// Time of detonation; it stays zero until then, which keeps Update from destroying the object
	/// early.
	/// </summary>
	private float lastTime;
	/// <summary>
	/// Seconds alive, accumulated in Update; trigger contacts are ignored until it passes 0.25.
	/// </summary>
	private float counter;

	public System.Action playSFX;
	
	/// <summary>
	/// Guards the explosion so it runs once, since OnTriggerEnter, OnTriggerStay and the forced
	/// timer can all call TerrainCollided again.
	/// </summary>
	private bool collided;

	// Aplica un buff al daño directo de la spell
	private Buff _buffToApply;

	public Transform weaponTip;
	public Vector3 weaponTipOffset;

	public float _tremorTime;
	public float _tremorMagnitude;

	/// <summary>
	/// The tremor values and lifetimeParticles are not parameters here, so they keep their field
	/// values unless set later on the returned object's component.
	/// </summary>
	public static GameObject GenerateMissile(CharController controller, float radius, Vector3 position, Vector3 velocity, GameObject img, VisualEffect particles, float damageMultiplier, float knockbackForce, float knockBackTime, System.Action playSFX, float maximumTime, bool separatesTeams = false, Buff buffToApply = null, Transform weaponTip = null)
	{
		GameObject missile = Instantiate(img) as GameObject;
		missile.transform.position = position;

		missile.layer = (int) Globals.Layer.ActiveChar;

		Rigidbody rig = missile.AddComponent<Rigidbody>();
		rig.velocity = velocity;

		SphereCollider col = missile.AddComponent<SphereCollider>();
		// The contact sphere is tiny and fixed; radius is used only for the blast overlap at
		// detonation.
		col.radius = 0.04f;
		col.isTrigger = true;

		DontGoThroughThings dgtt = missile.AddComponent<DontGoThroughThings>();
		// Layer 0 is the same layer that TerrainCollided treats as terrain.
		dgtt.layerMask = (1<<0);

		ExplosiveProjectile proj = missile.AddComponent<ExplosiveProjectile>();
		proj.parent = controller;
		proj.radius = radius;
		proj.particles = particles;
		proj.damageMultiplier = damageMultiplier;
		proj.knockbackForce = knockbackForce;
		proj.knockBackTime = knockBackTime;
		proj.playSFX = playSFX;
		proj.separatesTeams = separatesTeams;
		proj.maximumTime = maximumTime;
		proj._buffToApply = buffToApply;
		proj.weaponTip = weaponTip;

		return missile;
	}

	void Start() 
	{	
		// Removes the first child effect of the prefab, then parents a fire trail at local (0, 0,
		// 3).
		VisualEffect tmp = GetComponentInChildren<VisualEffect>();
		if (tmp != null)
			Destroy(tmp.gameObject);

		VisualEffect particleFX = PrefabBank.Instance.GetWeaponParticleEffectByStyle(WeaponParticleEffectStyle.Fire, CharType.Cannoneer);
		lifetimeParticles = VisualEffectsUtil.CreateVFXOnPosition (particleFX, Vector3.zero, this.transform.position.z, 10);
		lifetimeParticles.transform.parent = this.transform;
		lifetimeParticles.transform.localPosition = new Vector3(0, 0, 3);

		// Child particle systems are reset to the trail's own origin.
		ParticleSystem[] children = lifetimeParticles.GetComponentsInChildren<ParticleSystem>();
		for (int i = 0; i < children.Length; i++)
			children [i].transform.localPosition = Vector3.zero;

		VisualEffect tempFX = VisualEffectsUtil.CreateVFXOnPosition(PrefabBank.Instance.particles.cannoneerBombardWeapon, this.transform.position, -5, 5);
		Vector3 newPos;
		// The offset is mirrored by CurrentDirection, and only the offset is scaled by 1.3.
		// Example: parent at (10,0,0), weaponPosition (1,2,0), direction -1 gives (10,0,0) +
		// (-1.3, 2.6, -6.5) = (8.7, 2.6, -6.5).
		if (parent.GetComponent<RangedAttackSkill>() != null)
			newPos = parent.transform.position + new Vector3(parent.GetComponent<RangedAttackSkill>().weaponPosition.x * parent.CurrentDirection,
		                                             parent.GetComponent<RangedAttackSkill>().weaponPosition.y,
		                                             parent.GetComponent<RangedAttackSkill>().weaponPosition.z - 5) * 1.3f;
		else if (weaponTip != null)
			newPos = new Vector3(weaponTip.position.x,
		                     weaponTip.position.y,
		                     weaponTip.position.z - 1);
		else
		newPos = parent.transform.position + new Vector3(parent.GetComponent<CastleBossRangedAttackSkill>().cannonTransform.position.x * parent.CurrentDirection,
		                                                 parent.GetComponent<CastleBossRangedAttackSkill>().cannonTransform.position.y,
		                                                 parent.GetComponent<CastleBossRangedAttackSkill>().cannonTransform.position.z - 5) * 1.3f;

			
		tempFX.transform.position = newPos;
		// Facing a positive direction turns the muzzle effect 180 degrees about Y.
		if (parent.CurrentDirection > 0)
			tempFX.transform.localRotation = Quaternion.Euler(0, 180, 0);

		collided = false;
		// Passing null makes TerrainCollided treat this as a terrain hit, so the shot explodes
		// even without contact.
		StartCoroutine( ForcedTimedTrigger(maximumTime) );
	}

	private System.Collections.IEnumerator ForcedTimedTrigger(float time)
	{
		yield return new WaitForSeconds(time);
		TerrainCollided(null);
	}

	void Update()
	{
		//Correct for rotation
		if (this.rigidbody != null)
		{
			// Converts the velocity angle from radians to degrees and adds 180. Example: velocity
			// (0, 5) gives 90, so Z rotation becomes 270.
			float rotZ = 57.29578f * Mathf.Atan2( this.rigidbody.velocity.y, this.rigidbody.velocity.x );
			gameObject.transform.rotation = Quaternion.Euler(0, 0, 180+rotZ);
		}
		counter += Time.deltaTime;
		if (lastTime > 0 && lastTime + 2 < Time.time)
		{
			// The trail is detached first so it can fade out on its own instead of being destroyed
			// with the projectile.
			lifetimeParticles.transform.parent = null;
			lifetimeParticles.TriggerSlowDestruction();
			Destroy(gameObject);
		}

	}

	void OnTriggerEnter(Collider other)
	{
		if (counter > 0.25f)
			TerrainCollided (other);
	}

	void OnTriggerStay(Collider other)
	{
		// A collider already overlapping when the 0.25 s window ends still detonates the shot
		// through this path.
		if (counter > 0.25f)
			TerrainCollided (other);
	}

	private void TerrainCollided (Collider other)
	{
		TeamController team = null;
		if (!collided)
		{
			// Contacts on any other layer are ignored and the shot keeps flying.
			if (other == null || other.gameObject.layer == 0) // Collided with terrain
			{
				// Daño en area
				int enemyMask = parent.GetEnemiesMask();
				Collider[] others = Physics.OverlapSphere (transform.position, radius, enemyMask);
				
				foreach (Collider col in others) 
				{
					Targetable enemy = col.gameObject.GetComponent<Targetable>();
					// Only enemies that pass ConsidersEnemy are damaged, pushed and buffed.
					if (parent.ConsidersEnemy(enemy))
					{						
						enemy.HitByCharacter(parent, damageMultiplier, DamageType.Spell);

						if (enemy is CharController)
						{
							float direction;
	
							if (separatesTeams && enemy is Hero && (enemy as Hero).team != null)
							{
								// Pushes along the sign of the gap. Example: team centre at x 12
								// and blast at x 10 gives +1, pushing right.
								direction = Mathf.Sign((enemy as Hero).team.CenterX - this.transform.position.x);
								team = (enemy as Hero).team;
							}
							else
							{
								direction = Mathf.Sign(enemy.X - this.transform.position.x);
							}
							
							// Knockback is purely horizontal.
							enemy.StartCoroutine((enemy as CharController).ApplyKnockBack(new Vector3(knockbackForce * direction, 0, 0), knockBackTime));
							
							// Le aplica el buff que recibió de antemano
							if (_buffToApply != null)
								(enemy as CharController).AddBuffToMyself(_buffToApply);
						}
					}
				}

				// Particulas
				VisualEffectsUtil.CreateVFXOnPosition(particles, this.transform.position + new Vector3(0, 0.1f, 0), 0.5f, 10f);
				CameraController.Instance.Tremor(_tremorMagnitude, _tremorTime);
				
				if (playSFX != null)
					playSFX();
				// Starts the two-second countdown checked in Update.
				lastTime = Time.time;
				
				collided = true;

				GetComponentInChildren<Renderer>().enabled = false;
				// Removing the Rigidbody stops the flight and the rotation correction in Update.
				Destroy(rigidbody);
				lifetimeParticles.StopEmitting();
			}
		}

		// Runs once after the loop, using the last team found in it.
		if (team != null)
		{
			team.StartCoroutine(team.ApplyKnockBack(knockBackTime));
		}
	}
}
