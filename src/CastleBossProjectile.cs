/*
 * A projectile collider that copies a reference object's position and scale every frame. It hits
 * the first eligible Targetable it touches, then deactivates itself and hides the reference's
 * renderer.
 */
using UnityEngine;

public class CastleBossProjectile : MonoBehaviour{
	
	public CharController parent;
	public GameObject reference;
	
	void Start()
	{
		SphereCollider mCollider = gameObject.AddComponent<SphereCollider>();
		mCollider.isTrigger = true;
		mCollider.radius = 0.1f;
	}
	
	void Update()
	{
		transform.localPosition = new Vector3(reference.transform.position.x, reference.transform.position.y, 0);
		transform.localScale = reference.transform.localScale;
	}
	
	public void ActivateProjectile()
	{
		Update();
		gameObject.active = true;
		reference.renderer.enabled = true;
	}
	void OnTriggerEnter(Collider other)
	{
		Targetable target = other.GetComponent<Targetable>();
		// Only hits others that are not on layer 12 and not on the shooter's layer; otherwise,
		// touching Unity's default layer 0 just stops the projectile.
		if (target!=null && target!=parent && target.gameObject.layer!=12 && other.gameObject.layer!=parent.gameObject.layer)
		{
			target.HitByCharacter(parent, 1, DamageType.Projectile);
			gameObject.active = false;
			reference.renderer.enabled = false;
		}else if (other.gameObject.layer == 0)
		{
			gameObject.active = false;
			reference.renderer.enabled = false;
		}
	}
}
