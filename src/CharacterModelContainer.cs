/*
 * Extends ModelContainer for characters. Setup finds the owning CharController on the parent and
 * gives non-escorted models a box collider on layer 19, sized and centred from the owner's tint
 * settings. Weapon effect anchors are resolved lazily and cached, and which one is chosen depends
 * on the attack skill component the owner carries. Update runs the base per-frame logic only for
 * non-pacifist owners and removes the collider once the owner is dead. Owner is assigned only in
 * Setup, so the other members need Setup to have run first.
 */
using System;
using UnityEngine;


public class CharacterModelContainer : ModelContainer
{
	public CharShadow GetShadow()
	{
		return this.shadowObject;
	}

	public override void SetVirtualZ(float virtualZ)
	{
		base.SetVirtualZ(virtualZ);
		// The collider exists only if Setup added one; its centre is reapplied from the owner's
		// offset after the base class moves the model.
		if (base.GetComponent<BoxCollider>() != null)
		{
			base.GetComponent<BoxCollider>().center = this.owner.tintColliderOffset;
		}
	}

	public override GameObject Setup(GameObject parent, GameObject modelPrefab, float baseScale, bool invertModel, float yOffset = 0f)
	{
		GameObject result = base.Setup(parent, modelPrefab, baseScale, invertModel, yOffset);
		this.owner = parent.GetComponent<CharController>();
		// Escorted characters and models with zero or negative scale get no collider.
		if (this.owner.CharType != CharType.Escorted && baseScale > 0f)
		{
			BoxCollider boxCollider = base.gameObject.AddComponent<BoxCollider>();
			boxCollider.size = this.owner.tintColliderSize;
			boxCollider.center = this.owner.tintColliderOffset;
			base.gameObject.layer = 19;
		}
		return result;
	}

	public Vector3 GetCenter()
	{
		// Half the owner's height above the pivot: height 2 puts the centre 1 unit up.
		return base.transform.position + this.owner.height / 2f * Vector3.up;
	}

	public Transform FindWeaponEffectAnchor()
	{
		// Takes the first anchor; chain-lightning characters have three.
		return FindWeaponEffectAnchors()[0];
	}

	public Transform[] FindWeaponEffectAnchors()
	{
		if (this.weaponAnchor == null)
		{
			ChainLightAttackSkill chainLightning = this.owner.GetComponent<ChainLightAttackSkill>();
			if (chainLightning != null)
			{
				// Chain-lightning anchors are looked up again on every call and never cached, and
				// the null check below does not cover this branch.
				return new Transform[] {
					Hierarchy.FindChildTransformByName(base.transform, "ParticlePoint1"),
					Hierarchy.FindChildTransformByName(base.transform, "ParticlePoint2"),
					Hierarchy.FindChildTransformByName(base.transform, "ParticlePoint3")
				};
			}
			else
			{
				RangedAttackSkill rangedAttack = this.owner.GetComponent<RangedAttackSkill>();
				if (rangedAttack != null)
				{
					// Ranged attackers anchor at the child named after their first projectile.
					this.weaponAnchor = Hierarchy.FindChildTransformByName(base.transform, rangedAttack.projectileName[0]);
				}
				else
				{
					CastleBossRangedAttackSkill cannoneerAttack = this.owner.GetComponent<CastleBossRangedAttackSkill>();
					if (cannoneerAttack != null)
					{
						this.weaponAnchor = cannoneerAttack.cannonTransform;
					}
					else
					{
						this.weaponAnchor = Hierarchy.FindChildTransformByName(base.transform, "ParticlePoint");
					}
				}
			}
			// Every lookup failed: the error is logged and an empty array returned, and because
			// weaponAnchor is still null the next call searches again.
			if (this.weaponAnchor == null)
			{
				Debug.LogError("FindWeaponEffectAnchor failed for " + this.owner);
				return new Transform[0];
			}
		}
		return new Transform[] { this.weaponAnchor };
	}
	
	public void FindWeaponEffectDirectionAnchor(out Transform from, out Transform to)
	{
		// Both ends are cached once the From point is found; if it isn't, the search repeats on
		// each call.
		if (this.weaponAnchorFrom == null)
		{
			this.weaponAnchorFrom = Hierarchy.FindChildTransformByName(base.transform, "ParticlePoint001");
			this.weaponAnchorTo = Hierarchy.FindChildTransformByName(base.transform, "ParticlePoint");
		}
		from = this.weaponAnchorFrom;
		to = this.weaponAnchorTo;
	}

	private void Update()
	{
		if (this.owner != null)
		{
			// Pacifist owners skip the base per-frame update entirely.
			if (!this.owner.IsPacifist)
			{
				base.BaseUpdate();
			}
			// Removing the collider once the owner is dead stops the body from being hit again.
			if (this.owner.IsDead() && base.collider != null)
			{
				UnityEngine.Object.Destroy(base.collider);
			}
		}
	}

	public void OnDeath()
	{
		// Inactive children are included; updating skinned meshes while off-screen keeps the death
		// animation correct when the model leaves the camera view.
		SkinnedMeshRenderer[] componentsInChildren = base.GetComponentsInChildren<SkinnedMeshRenderer>(true);
		foreach (var renderer in componentsInChildren)
			renderer.updateWhenOffscreen = true;
	}

	public void HideModel()
	{
		// Hides both the owner's model and the shadow; IsHidden below checks only the model's
		// active flag.
		this.owner.model.gameObject.SetActiveRecursively(false);
		this.shadowObject.gameObject.SetActiveRecursively(false);
	}

	public bool IsHidden
	{
		get
		{
			return this.owner.model.gameObject.active == false;
		}
	}

	private void RecursiveInvertZ(Transform t, float referenceZ)
	{
		Vector3 position = t.position;
		foreach (Transform target in t)
		{
			this.RecursiveInvertZ(target, position.z);
		}
		// Mirrors z around referenceZ: z' = 2·ref − z, so ref 5 and z 6 gives 4. Children are
		// mirrored first around this node's old z, and then moving this node shifts them by the
		// same amount. With ref 5, a parent at 6 and a child at 7, the child goes to 5 and then,
		// as the parent moves 6→4, to 3, the child's mirror around 5.
		position.z = 2f * referenceZ - position.z;
		t.position = position;
	}

	public void InvertZ()
	{
		// Each direct child subtree is mirrored around the container's own z.
		foreach (Transform target in base.transform)
		{
			Transform t = target;
			Vector3 position = base.transform.position;
			this.RecursiveInvertZ(t, position.z);
		}
	}

	private CharController owner;
	private Transform weaponAnchor;
	private Transform weaponAnchorFrom;
	private Transform weaponAnchorTo;
}
