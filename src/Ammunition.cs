using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Projectiles for ranged attacks. Built from image names, it clones the named parts of the
/// owner's model into reusable projectiles, handing out a parked one before making another.
/// Built from an AmmoList, it picks shell prefabs at random.
/// </summary>
public class Ammunition
{
	private CharController _owner;

	private float _colliderRadius;

	private Quaternion _rotation;

	private Vector3 _scale;

	private List<GameObject> _images = new List<GameObject>();

	private List<GameObject> _projectiles = new List<GameObject>();

	private AmmoList _ammoList;

	/// <summary>
	/// The shell prefab picked last, matched by reference against the AmmoList entries; built from image
	/// names, the first named part (the look of a skill's own projectiles).
	/// </summary>
	public GameObject img;

	public Ammunition(CharController owner, float colliderRadius, string[] projectileNames, Vector3 rotation, Vector3 scale, bool hideProjectile)
	{
		_owner = owner;
		_colliderRadius = colliderRadius;
		_rotation = Quaternion.Euler(rotation);
		_scale = scale;
		foreach (string projectileName in projectileNames)
		{
			Transform image = Hierarchy.FindChildTransformByName(owner.modelContainer.transform, projectileName);
			if (image == null)
			{
				Debug.LogError("Projectile " + projectileName + " not found in " + owner.name);
				continue;
			}
			// The model's own copy is only the template; hidden, it no longer shows in the hand.
			if (hideProjectile && image.renderer != null)
			{
				image.renderer.enabled = false;
			}
			_images.Add(image.gameObject);
			if (img == null) img = image.gameObject;
		}
	}

	public Ammunition(CharController owner, float colliderRadius, Vector3 rotation, Vector3 scale, bool rotatesWithBehaviour, AmmoList ammoList)
	{
		_owner = owner;
		_colliderRadius = colliderRadius;
		_rotation = Quaternion.Euler(rotation);
		_scale = scale;
		_ammoList = ammoList;
		if (ammoList != null && ammoList.ammoObjects.Length > 0)
		{
			img = ammoList.ammoObjects[0].projectile;
		}
	}

	public GameObject getRandomImg()
	{
		img = _ammoList.ammoObjects[Random.Range(0, _ammoList.ammoObjects.Length)].projectile;
		return img;
	}

	/// <summary>
	/// A parked projectile, or a new one when all are in flight, ready for Fire.
	/// </summary>
	public GameObject DrawAmmo()
	{
		foreach (GameObject projectile in _projectiles)
		{
			if (projectile != null && !projectile.active)
			{
				return projectile;
			}
		}
		GameObject go = new GameObject(_owner.name + " Projectile");
		go.AddComponent<Rigidbody>();
		SphereCollider sphereCollider = go.AddComponent<SphereCollider>();
		sphereCollider.radius = _colliderRadius;
		sphereCollider.isTrigger = true;
		ParentReusableProjectile reusable = go.AddComponent<ParentReusableProjectile>();
		reusable.parent = _owner;
		if (_images.Count > 0)
		{
			reusable.CreateImage(_images[Random.Range(0, _images.Count)], _owner, _rotation, _scale);
		}
		go.SetActiveRecursively(false);
		_projectiles.Add(go);
		return go;
	}

	/// <summary>
	/// Parks every projectile, including any still in flight.
	/// </summary>
	public void HideAmmo()
	{
		foreach (GameObject projectile in _projectiles)
		{
			if (projectile != null)
			{
				projectile.SetActiveRecursively(false);
			}
		}
	}

	public void Destroy()
	{
		foreach (GameObject projectile in _projectiles)
		{
			if (projectile != null)
			{
				Object.Destroy(projectile);
			}
		}
		_projectiles.Clear();
	}
}
