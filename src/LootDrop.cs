/*
 * Drives a dropped currency pickup. Initialize stores the amount and a callback, Start enables
 * physics and throws the drop upward, and Update halts it on the terrain. A trigger from a
 * friendly hero collects it and reports true through the callback. If it is not collected, the
 * timer coroutine reports the same drop through that callback with false.
 */
using UnityEngine;
using System.Collections;

public class LootDrop : MonoBehaviour
{
	public CurrencyAmount currencyAmount;
	private DropCollectedDelegate dropCollectedDelegate;
	public Renderer render;
	private bool blinkBeforeDisappearing = false;
	private bool collected = false;
	public float explosionForce = 2;
	
	public void Initialize(CurrencyAmount currencyAmount, DropCollectedDelegate dropCollectedDelegate, bool blinkBeforeDisappearing)
	{
		this.currencyAmount = currencyAmount;
		this.dropCollectedDelegate = dropCollectedDelegate;
		this.blinkBeforeDisappearing = blinkBeforeDisappearing;
	}
	
	private void Start()
	{
		this.gameObject.layer = 15;
		EnablePhysics();		
		Fly();
		StartCoroutine(Disappear());
	}
	
	private void Fly()
	{
		// x falls in [-1, 1] and y in [0.5, 2]; the vector is normalized and then scaled, so the
		// speed always equals explosionForce. For example, (0, 1) gives straight up at 2.
		Vector3 force = new Vector3(Random.Range(-1f, 1f), 1 + Random.Range(-0.5f, 1), 0).normalized * explosionForce;
		this.rigidbody.velocity = force;
	}
	
	public void EnablePhysics()
	{
		// The guard keeps repeated calls from adding a second Rigidbody and collider.
		if(this.rigidbody == null)
		{
			this.gameObject.AddComponent<Rigidbody>();
			rigidbody.isKinematic = false;
			rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
			this.gameObject.AddComponent<SphereCollider>();		
			(collider as SphereCollider).radius = 0.08f;
			(collider as SphereCollider).isTrigger = true;
		}
	}
	
	public void DisablePhysics()
	{
		Destroy(rigidbody);
		GetComponent<SphereCollider>().enabled = false;
	}
	
	IEnumerator Disappear()
	{
		yield return new WaitForSeconds(7f);
		
		if(blinkBeforeDisappearing)
		{
			float time = 0;
			// time runs from 0 to 1 over 4 seconds, and visibility flips every 0.05 of time (0.2
			// s): time 0.04 shows the drop, 0.06 hides it. Destroy is deferred to the end of the
			// frame, so the callback below still runs.
			while(time < 1)
			{
				render.enabled = ((int)(time * 2f * 10f) % 2 == 0);
				time += Time.deltaTime / 4f;
				yield return null;
			}

			Destroy(gameObject);
		}
		else
		{
			yield return new WaitForSeconds(4f);
		}
		
		if(dropCollectedDelegate != null)
		{
			dropCollectedDelegate(this, false);
		}
	}
	
	private void Update()
	{
		if(this.rigidbody == null || this.rigidbody.isKinematic)
			return;

		float floorY = LevelManager.GetInstance().terrain.GetYAtX(transform.position.x);
		// With the 0.08 radius, the drop stops once its centre is less than 0.01 above the terrain
		// height, and is then snapped to that height.
		if((transform.position.y + GetComponent<SphereCollider>().radius - 0.09f) < floorY)
		{
			this.rigidbody.isKinematic = true;
			transform.position = new Vector3(transform.position.x, floorY, 0);
		}
	}
	
	void OnTriggerEnter(Collider other) 
	{
		CollidedWith(other);
	}
	
	public void CollidedWith(Collider other)
	{
		// Both the drop's own trigger and LootDropPickupArea come here, so a drop is collected once
		// whichever trigger a hero enters.
		if(collected)
			return;
		
		Hero hero = other.gameObject.GetComponent<Hero>();
		// collected is set before the callback runs. Enemies and escorted characters never pick
		// the drop up, and the collect sound plays only when a callback is set.
		if(hero != null && hero.isEnemy == false && hero.CharType != CharType.Escorted)
		{
			this.collected = true;
			if(dropCollectedDelegate != null)
			{
				dropCollectedDelegate(this, true);
				
				if(currencyAmount.currency == Currency.Silver)
				{
					SoundManager.Instance.PlaySoundEffect(
						PrefabBank.Instance.prefabBankSound.silverLootCollect,
						PrefabBank.Instance.prefabBankSound.silverLootVolume);
				}
				else if(currencyAmount.currency == Currency.Stone)
				{
					SoundManager.Instance.PlaySoundEffect(
						PrefabBank.Instance.prefabBankSound.stoneLootCollect,
						PrefabBank.Instance.prefabBankSound.stoneLootVolume);
				}
			}
			CancelInvoke();
		}
		else if(other.gameObject.layer == 0) // level layer
		{
			rigidbody.isKinematic = true;
			transform.position = new Vector3(transform.position.x,
				LevelManager.GetInstance().terrain.GetYAtX(transform.position.x) + GetComponent<SphereCollider>().radius, 0);
		}
	}
}
