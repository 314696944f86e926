/*
 * Adds a weapon trail under a model's child named ParticlePoint, and fades it in and out by
 * changing the trail's time. CreateTrail builds the renderer and immediately runs the fade.
 * ActivateTrail cancels any running fade and restores the full time. DeactivateTrail runs
 * VanishTrail on the given MonoBehaviour, which shrinks the time to zero over trailVanishTime
 * seconds.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TrailRendererHelper
{
	public Material trailMaterial;
	
	public TrailRenderer trail;

	public float trailTime = 0.1f;
	public float trailWidthInitial = 0.1f;
	public float trailWidthEnd = 0.1f;
	public float trailVanishTime = 0.01f;

	private Coroutine vanishRoutine;
	
	public void CreateTrail(Transform root, MonoBehaviour m)
	{
		if (trailMaterial == null)
			return;
		
		Transform trans;
		if ((trans = Hierarchy.FindChildTransformByName(root, "ParticlePoint")) != null)
		{
			GameObject trailGo = new GameObject("WeaponTrail");
			trailGo.transform.parent = trans;
			trailGo.transform.localPosition = Vector3.zero;
			
			trail = trailGo.AddComponent<TrailRenderer>();
			trail.material = this.trailMaterial;
			trail.startWidth = trailWidthInitial;
			trail.endWidth = trailWidthEnd;
			trail.time = 0;
		}

		DeactivateTrail(m);
	}
	
	/// <summary>
	/// Activates the trail.
	/// </summary>
	public void ActivateTrail(MonoBehaviour m)
	{
		if(trail!=null)
		{
			if (vanishRoutine != null)
			{
				m.StopCoroutine(vanishRoutine);
				vanishRoutine = null;
			}
			trail.time = trailTime;
		}
	}
	
	/// <summary>
	/// Deactivates the trail.
	/// </summary>
	public void DeactivateTrail(MonoBehaviour m)
	{
		if (trail != null)
		{
			vanishRoutine = m.StartCoroutine(VanishTrail());
		}
	}
	
	/// <summary>
	/// Vanishs the trail.
	/// </summary>
	/// <returns>
	/// The trail.
	/// </returns>
	private IEnumerator VanishTrail()
	{
		float currentTrailTime = trailVanishTime;
		while (currentTrailTime > 0)
		{
			// Example: trailTime 0.1 and trailVanishTime 0.01 give 0.1 on the first frame, then 0
			// once elapsed frame time passes 0.01 seconds.
			trail.time = trailTime * (currentTrailTime / trailVanishTime);
			yield return null;
			currentTrailTime -= Time.deltaTime;
		}
		trail.time = 0;
	}
}
