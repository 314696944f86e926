/*
 * Drives a reusable projectile from launch to impact and hiding. CreateImage must run first, since
 * it builds the container that Fire offsets for virtual depth. Fire sets damage and splash
 * parameters, reactivates the object and physics, and starts the lifetime clock. Update turns the
 * visual along the velocity and hides the projectile when its time runs out. OnTriggerEnter deals
 * single-target or area damage, then AfterHit plays cannoneer effects and hides the projectile.
 * HideCoroutine stops rendering and physics, then deactivates the object three seconds later.
 */
using UnityEngine;
using System.Collections;
using System;
using Utils;
using System.Collections.Generic;

public class Projectile : MonoBehaviour
{
	public float lifeTime = 2;
	public Vector3 target;
	public CharController parent;
	private float timeToDie;
	public float minAngle;
	public float maxAngle;
	private bool hiding;
	private float radius;
	private int enemiesCount;
	
	public float TremorTime { get; set; }
	public float TremorMagnitude { get; set; }
	private Vector3 initPos;
	public float DeltaYMultiplier;
	public float splashDamageMultiplier = 1f;
	public float damageMultiplier = 1f;
	bool canMiss = true;
	
	float initialZAngle;
	
	MeshRenderer image;
	Transform virtualZContainer;
	
	/// <summary>
	/// Invoked by AfterHit only for cannoneer owners; Fire replaces it on each launch.
	/// </summary>
	private System.Action _sfxHook;
	
	private Dictionary<DamageElement, VisualEffect> _impactPrefabs;
	
	public void CreateImage(GameObject prefab, CharController owner, Quaternion rotation, Vector3 scale)
	{
		virtualZContainer = new GameObject("Container").transform;
		virtualZContainer.parent = transform;
		virtualZContainer.localPosition = Vector3.zero;
		
		GameObject imageGo = Instantiate(prefab) as GameObject;
		
		image = imageGo.GetComponentInChildren<MeshRenderer>();
		imageGo.transform.parent = virtualZContainer.transform;
		imageGo.transform.localPosition = new Vector3(0, 0, ModelContainer.GetVirtualZOffset(owner.modelContainer.VirtualZ).z);
		imageGo.transform.rotation = rotation;
		imageGo.transform.localScale = scale;
	}
	
	void Start()
	{
		SetupPrefabs();
	}

	void Update()	
	{
		if (timeToDie < Time.time)
			Hide();

		// For 0.1 seconds after Fire, triggers only count against Targetable colliders, so ground
		// or other colliders at the launch point do not end the projectile.
		if (invunerable && invunerableCounter < Time.time)
			invunerable = false;
		
		// The visual faces along the velocity plus the launch angle from Fire; a velocity of (1,1)
		// adds 45 degrees.
		float angle = Mathf.Rad2Deg * Mathf.Atan2(rigidbody.velocity.y, rigidbody.velocity.x);
		UpdateZRotation(initialZAngle+angle);
	}
	
	void UpdateZRotation(float zAngle)
	{
		virtualZContainer.rotation = Quaternion.Euler(transform.rotation.x,transform.rotation.y, zAngle);
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (hiding)
			return;
		
		if (invunerable && other.GetComponent<Targetable>() == null)
			return;
		
		
		// With a radius, any trigger contact, even ground, sets off an area hit centered on the
		// projectile. Without a radius, only the owner's current target or the ground ends it, and
		// other colliders pass through.
		if (radius > 0)
		{
			HitArea(other.GetComponent<Targetable>());
			AfterHit();
		}
		else
		{
			Targetable target = other.GetComponent<Targetable>();
			if (target != null && parent.mind.Target == target)
			{
				HitChar(target, 1);
				AfterHit();
			}
			else if (other.gameObject.layer == (int)Layer.Ground)
			{
				AfterHit();
			}
		}
	}
	
	private void HitChar(Targetable hitChar, float multiplier)
	{
		bool hit;
		// When missing is disabled, the roll goes straight to armor damage and always counts as a
		// hit. Otherwise HitByCharacter decides and reports whether the hit landed.
		if(!canMiss)
		{
			hit = true;
			DamageInfos inf = new DamageInfos();
			inf.Setup(parent.status.currentStats.damage.RollDamage(damageMultiplier), false, false);
			hitChar.TakeDamageOnArmor(inf, DamageType.Projectile);
		}
		else
		{
			hit = hitChar.HitByCharacter(parent, damageMultiplier*multiplier, DamageType.Projectile);
		}
		
		if(hit)
		{
			WeaponParticleEffectStyle sty = VisualEffectsDamageUtil.GetWeaponParticleStyle(parent);
			VisualEffect impactEffect = PrefabBank.Instance.GetRangedImpactParticleEffectByStyle(sty);
			VisualEffectsUtil.CreateVFXOnPosition(impactEffect, hitChar.GetModelCenter() + Vector3.back, 2f, 1f); //instance Impact VFX Sprite on target	
		}
		
		
	}
	
	private void HitArea(Targetable target)
	{
		int enemiesLayerMask = parent.GetEnemiesMask();
		
		Collider[] colliders = Physics.OverlapSphere(transform.position,radius,enemiesLayerMask);
		int enCount = 0;
		foreach(Collider col in colliders)
		{
			Targetable t = col.gameObject.GetComponent<Targetable>();
			if(t != null)
			{
				// The directly struck target takes full damage and every other Targetable takes
				// the splash multiplier. OverlapSphere returns only colliders on the owner's enemy
				// layers.
				this.HitChar(t, t==target?1:splashDamageMultiplier);
				
				// An enemiesCount of zero or less means no cap; a value of 3 stops after the third
				// Targetable hit.
				if(enemiesCount>0)
				{
					enCount++;
					if(enCount >= enemiesCount)
						break;
				}
			}
		}
	}
	
	private void AfterHit()
	{
		if(parent.CharType==CharType.Cannoneer)
		{
			// The owner's element must be one of the six keys filled in SetupPrefabs.
			VisualEffect imp = _impactPrefabs[parent.status.GetDamageElement()];
			
			VisualEffectsUtil.CreateVFXOnPosition(imp,(transform.position + new Vector3(0, 0.1f, 0)), 0, 4f); //instance Impact VFX Sprite on target
			
			if(_sfxHook != null)
				_sfxHook();
			
			CameraController.Instance.Tremor(TremorMagnitude,TremorTime);
		}
		Hide();
	}
	
	private void Hide()
	{
		// The hiding flag keeps repeated timeouts and hits from starting the coroutine twice.
		if (!hiding)
			StartCoroutine(HideCoroutine());
	}

	private IEnumerator HideCoroutine()
	{
		hiding = true;
		if (image)
			image.renderer.enabled = false;
		rigidbody.isKinematic = true;
		foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
			ps.Stop();
		// The three-second wait lets the stopped particles fade out before the object deactivates.
		yield return new WaitForSeconds(3f);
		gameObject.SetActiveRecursively(false);
		enabled = false;
	}

	public void Fire(Vector3 pos, Vector3 speed, float radius,int enemiesCount, float dMultiplier,float splashDMultiplier, bool canMiss, float launchHardCodedAngle, float virtualZ, System.Action _sfxHit)
	{
		this.radius = radius;
		this.enemiesCount = enemiesCount;
		this.damageMultiplier = dMultiplier;
		this.splashDamageMultiplier = splashDMultiplier;
		this.canMiss = canMiss;
		
		this._sfxHook = _sfxHit;
		
		transform.position = pos;
		initialZAngle = launchHardCodedAngle;
		
		Vector3 zOffset;
		if(!LevelManager.IsOnBattle())
		{
			zOffset = ModelContainer.GetVirtualZOffsetForTrainingProjectile(this.parent.CharType, virtualZ);
		}
		else 
		{
			zOffset = ModelContainer.GetVirtualZOffset(virtualZ);
		}
		this.virtualZContainer.localPosition = zOffset;
		
		
		gameObject.SetActiveRecursively(true);
		enabled = true;
		if (image)
			image.renderer.enabled = true;
		hiding = false;
		rigidbody.isKinematic = false;
		foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
			ps.Play();
		timeToDie = Time.time + lifeTime;
		
		invunerable = true;
		
		// Opens the 0.1 second window that Update and OnTriggerEnter check.
		invunerableCounter = Time.time + 0.1f;
		
		rigidbody.velocity = speed;
		// Running Update here turns the visual to the new velocity on the launch frame.
		Update();
	}

	private bool invunerable;
	private float invunerableCounter;
	
	private void SetupPrefabs()
	{
		_impactPrefabs = new Dictionary<DamageElement, VisualEffect>();
		_impactPrefabs[DamageElement.Neutral] = PrefabBank.Instance.particles.cannoneerNormalTargetByElement.GetPrefabForElement(DamageElement.Neutral);
		_impactPrefabs[DamageElement.Air] = PrefabBank.Instance.particles.cannoneerNormalTargetByElement.GetPrefabForElement(DamageElement.Air);
		_impactPrefabs[DamageElement.Electric] = PrefabBank.Instance.particles.cannoneerNormalTargetByElement.GetPrefabForElement(DamageElement.Electric);
		_impactPrefabs[DamageElement.Fire] = PrefabBank.Instance.particles.cannoneerNormalTargetByElement.GetPrefabForElement(DamageElement.Fire);
		_impactPrefabs[DamageElement.Ice] = PrefabBank.Instance.particles.cannoneerNormalTargetByElement.GetPrefabForElement(DamageElement.Ice);
		_impactPrefabs[DamageElement.Acid] = PrefabBank.Instance.particles.cannoneerNormalTargetByElement.GetPrefabForElement(DamageElement.Acid);
		
		WeaponParticleEffectStyle[] stylesToCache = new WeaponParticleEffectStyle[]{
			WeaponParticleEffectStyle.Normal,
			WeaponParticleEffectStyle.Air,
			WeaponParticleEffectStyle.Electric,
			WeaponParticleEffectStyle.Fire,
			WeaponParticleEffectStyle.Ice,
			WeaponParticleEffectStyle.Poison
		};
		
		GameObject[] prefs = new GameObject[stylesToCache.Length];
		for(int i = 0; i < stylesToCache.Length; i++)
		{
			prefs[i] =  PrefabBank.Instance.GetRangedImpactParticleEffectByStyle(stylesToCache[i]).gameObject;
		}
		
		
		// Effect prefabs are added to the object pool, two of each, only for owners that are in
		// battle and not pacifist.
		if(parent.IsInBattle && !parent.IsPacifist)
		{
			foreach(GameObject go in prefs)
			{
				ObjectPool.instance.TryAddPoolElement(go,2);
			}
			
			foreach(KeyValuePair<DamageElement, VisualEffect> kvp in _impactPrefabs)
			{
				ObjectPool.instance.TryAddPoolElement(kvp.Value.gameObject,2);
			}
		}
	}
}

public class Weapon
{

}
