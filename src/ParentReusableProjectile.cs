/*
 * Restarts the child VisualEffect, if there is one, every time this projectile is enabled.
 */
using UnityEngine;

public class ParentReusableProjectile : Projectile
{
	private void OnEnable()
	{
		VisualEffect componentInChildren = GetComponentInChildren<VisualEffect>();
		if (componentInChildren != null)
		{
			componentInChildren.ClearAndPlay();
		}
	}
}
