/*
 * Drives a lobbed projectile that lands as a burning patch on the ground. Setup must run first,
 * because it stores the owner and target, finds the child sprite and trail effect, and starts a
 * fallback timer. Update, the trigger callbacks and that timer all lead into TerrainCollided,
 * which acts only once. On landing it scatters ground fire at the target, hides the projectile and
 * switches on the damage field if CreateDotField was called earlier.
 */
using UnityEngine;
using System.Collections;

public class AoEDoTProjectile : MonoBehaviour
{
	public CharController owner;
	public Vector3 targetPosition;
	public int particlesCount;
	public int direction;
	
	public float lifeTime = 3f;
	
	private float duration;
	
	private VisualEffect effect;
	private float counter;
	
	private VisualEffect groundParticles;
	private bool collided;
	
	private bool activateField;
	private GameObject dotField;
	private Renderer sprite; 
	
	private System.Action _playSFX;
	
	void Start () {
		collided = false;
	}
	
	// Update is called once per frame
	void Update () {
		// Passing the target's x in the travel direction counts as landing even without a collider
		// hit; with a direction of 0 neither test can match.
		if ((direction > 0 && transform.position.x > targetPosition.x) || (direction < 0 && transform.position.x < targetPosition.x)) {
			TerrainCollided(null);
		}
		
		counter += Time.deltaTime;
		// This is a hard lifetime cap that applies whether or not the projectile has landed, and
		// counter also gates the trigger callbacks below.
		if (counter > lifeTime) {
			Destroy(gameObject);
		}
		
		if (rigidbody != null) {		
			// The sprite is turned to the velocity angle minus 90 degrees; for example, a velocity
			// of (1,1) gives 45 degrees and a z rotation of -45.
			float angle = Mathf.Rad2Deg * Mathf.Atan2(rigidbody.velocity.y, rigidbody.velocity.x);
			sprite.transform.rotation = Quaternion.Euler(0, 0, -90f + angle);
		}
	}
	
	public void Setup(CharController owner, Vector3 target, int particlesCount, int direction, float duration, System.Action playSFX, float maximumTime) {
		this.owner = owner;
		this.targetPosition = target;
		this.particlesCount = particlesCount;
		this.direction = direction;
		this.duration = duration;
		
		this._playSFX = playSFX;
		
		effect = GetComponentInChildren<VisualEffect>();
		sprite = transform.GetChild(0).renderer;
		
		if (effect == null) {
			// When no child effect exists, a fire trail prefab is spawned and parented to the
			// sprite at its local origin.
			VisualEffect prefabParticle = VisualEffectsUtil.CreateVFXOnPosition(PrefabBank.Instance.GetWeaponParticleEffectByStyle(WeaponParticleEffectStyle.Fire, CharType.Archer), Vector3.zero, 10f);
			prefabParticle.transform.parent = sprite.transform;
			prefabParticle.transform.localPosition = Vector3.zero;
			effect = prefabParticle;
		}
		
		// This guarantees a landing after maximumTime even if neither the x check nor a trigger
		// fires.
		StartCoroutine(ForcedTimedTrigger(maximumTime));
	}
	
	IEnumerator ForcedTimedTrigger(float time) {
		yield return new WaitForSeconds(time);
		
		TerrainCollided(null);
	}
	
	void OnTriggerEnter(Collider other) {
		// Contacts while counter is still under 0.25 s are ignored.
		if (counter > 0.25f) {
			TerrainCollided(other);
		}
	}
	
	void OnTriggerStay(Collider other) {
		if (counter > 0.25f) {
			TerrainCollided(other);
		}
	}
	
	void TerrainCollided(Collider other) {
		if (!collided) {
			// Only a null collider (timed or x-based landing) or a collider on layer 0 lands the
			// projectile; contacts on other layers leave collided false.
			if (other == null || other.gameObject.layer == 0) {
				for (int i = 0; i < particlesCount; i++) {
					float counterHack = Random.Range(0f, 1f);
					// Each ground effect sits at the target x with up to 0.02 of jitter;
					// counterHack 0.7 passes 0.3 to CreateVFXOnPosition and raises the effect by
					// 0.21.
					Vector3 position = new Vector3(targetPosition.x - Random.Range(-0.02f, 0.02f), targetPosition.y, 0);
					VisualEffect effectG = VisualEffectsUtil.CreateVFXOnPosition(PrefabBank.Instance.particles.archerBurningGround, position, 1 - counterHack, duration);
					if (effectG != null) {
						effectG.transform.position = new Vector3(position.x, position.y + (counterHack * 0.3f), effectG.transform.position.z - 0.02f);
					}
				}
				
				if (effect != null) {
					effect.StopEmitting();
				}
				
				sprite.renderer.enabled = false;
				// Removing the rigidbody stops the motion and the rotation in Update, and the
				// object itself is destroyed 3 s later.
				Destroy(rigidbody);
				Destroy(gameObject, 3);
				
				// Once set, the outer check turns every later call into a no-op, so ground effects
				// spawn a single time.
				collided = true;
				
				if (activateField) {
					dotField.SetActiveRecursively(true);
				}
			}
		} 
	}
	
	public void CreateDotField(DamageSet damage, float duration, float tickTime, float radius, Vector3 target) {
		activateField = true;
		
		// The field is built on layer 23 at the given target and left inactive until landing; it
		// reads owner, so it needs Setup to have run, and the SFX plays now rather than at
		// landing.
		dotField = new GameObject("ZDotField");
		dotField.layer = 23;
		dotField.transform.position = target;
		
		DamageArea da = dotField.AddComponent<DamageArea>();
		da.Setup(damage, duration, radius, this.owner.GetEnemiesMask(), tickTime);
		
		if(_playSFX != null)
			_playSFX();
		
		dotField.gameObject.SetActiveRecursively(false);
	}
}
