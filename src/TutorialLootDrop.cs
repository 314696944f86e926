/*
 * A currency pickup without the launch or the timeout. It enables the same trigger physics in
 * Start, stops on the terrain in Update, and hands itself to an Action when a friendly,
 * non-escorted hero touches it. The collected flag is checked in OnTriggerEnter rather than in
 * CollidedWith, so only trigger entries are filtered after pickup.
 */
using UnityEngine;

public class TutorialLootDrop : MonoBehaviour
{
	public CurrencyAmount currencyAmount;
	private System.Action<TutorialLootDrop> dropCollectedDelegate;
	private bool collected = false;
	
	public void Initialize(CurrencyAmount currencyAmount, System.Action<TutorialLootDrop> dropCollectedDelegate)
	{
		this.currencyAmount = currencyAmount;
		this.dropCollectedDelegate = dropCollectedDelegate;
	}
	
	private void Start()
	{		
		this.gameObject.layer = 15;
		EnablePhysics();
	}
	
	public void EnablePhysics()
	{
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
		// Once the Rigidbody is gone, Update returns at its first check.
		GetComponent<SphereCollider>().enabled = false;
	}
	
	private void Update()
	{
		if(this.rigidbody == null || this.rigidbody.isKinematic)
			return;

		float floorY = LevelManager.GetInstance().terrain.GetYAtX(transform.position.x);
		// Same landing test as the timed drop: with the 0.08 radius, the fall stops when the
		// centre comes within 0.01 of the terrain height.
		if((transform.position.y + GetComponent<SphereCollider>().radius - 0.09f) < floorY)
		{
			this.rigidbody.isKinematic = true;
			transform.position = new Vector3(transform.position.x, floorY, 0);
		}
	}
	
	void OnTriggerEnter(Collider other) 
	{
		if(collected)
			return;
		
		CollidedWith(other);
	}
	
	public void CollidedWith(Collider other)
	{
		Hero hero = other.gameObject.GetComponent<Hero>();
		if(hero != null && hero.isEnemy == false && hero.CharType != CharType.Escorted)
		{
			this.collected = true;
			if(dropCollectedDelegate != null)
			{
				dropCollectedDelegate(this);
				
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
			// Touching the level layer freezes the drop and places it one radius above the terrain
			// at its x.
			rigidbody.isKinematic = true;
			transform.position = new Vector3(transform.position.x,
				LevelManager.GetInstance().terrain.GetYAtX(transform.position.x) + GetComponent<SphereCollider>().radius, 0);
		}
	}
}
