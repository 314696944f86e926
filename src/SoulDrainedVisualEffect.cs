/*
 * Flies a particle effect toward a target transform and retires it on arrival. Setup gives it a
 * random starting velocity. Update steers that velocity toward the target and clamps each step so
 * it cannot overshoot. Once the effect is within 0.1 units, or the target is gone, the particles
 * stop and the object deactivates two seconds later.
 */
using UnityEngine;
using System.Collections;

public class SoulDrainedVisualEffect : MonoBehaviour {

	public void Setup(Transform target)
	{
		if (target == null)
		{
			Debug.LogError("Missing ParticlePoint in some model that uses DrainLife");
			transform.position = new Vector3(1000, 1000, 0);
			Destroy(gameObject);
		}
		this.target = target;
		speed = Random.insideUnitCircle * startSpeed;
		destroying = false;
	}
	
	const float startSpeed = 5;
	const float maxSpeed = 2;
	const float accel = 1;
	Vector2 speed;
	bool destroying;


	Transform target;
	void Update () {
		if (target == null)
		{
			if (!destroying)
				StartCoroutine(DestroyOnArrive());
			
			return;
		}
		
		Vector2 thisPos = Vector3Util.XY(transform.position);
		Vector2 targetPos = Vector3Util.XY(target.position);
		Vector2 distance = targetPos - thisPos;
		Vector2 direction = distance.normalized;
		speed = Vector2.MoveTowards(direction*maxSpeed, speed, accel);
		Vector2 actualSpeed = speed * Time.deltaTime;
		// If a step would pass the target, it is shortened to land exactly on the target.
		if (actualSpeed.sqrMagnitude > distance.sqrMagnitude)
			actualSpeed = actualSpeed * distance.magnitude / actualSpeed.magnitude;
		
		
		Vector2 newPos = thisPos + actualSpeed;
		transform.position = Vector3Util.MoveXY(transform.position, newPos);
		
		if (!destroying && Vector2.Distance(newPos, targetPos) < 0.1f)
			StartCoroutine(DestroyOnArrive());
	}
	
	IEnumerator DestroyOnArrive()
	{
		destroying = true;
		particleSystem.Stop(true);
		yield return new WaitForSeconds(2);
		gameObject.SetActiveRecursively(false);
	}
}
