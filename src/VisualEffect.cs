/*
 * Groups a set of particle systems into one effect that can be played, cleared, paused or retired.
 * Setup can start TriggerSlowDestruction. That coroutine stops emission after the lifetime and
 * waits two more seconds for live particles. Then ReturnToPool deactivates the object and moves it
 * under the pool when one exists.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Visual effect: explosions, sweeps, etc.
/// </summary>
public class VisualEffect : MonoBehaviour {
	
	public ParticleSystem[] particleSystems;
	
	public bool _resize;
	
	void Start () 
	{
		if(_resize)
		{
			// With _resize, size, speed and gravity are multiplied by the x world scale once at
			// Start; a scale of 2 doubles each.
			float scale = transform.lossyScale.x;
			foreach(ParticleSystem ps in particleSystems)
			{
				ps.startSize = ps.startSize * scale;
				ps.startSpeed = ps.startSpeed * scale;
				ps.gravityModifier = ps.gravityModifier * scale;
			}
		}
	}
	
	//Setup for Projectile impacts and other static effects
	public void Setup(float lifeTime, Quaternion localRotation)
	{
		if(lifeTime > 0) 
		{
			StartCoroutine(TriggerSlowDestruction(lifeTime));
		}
		
		transform.localRotation = localRotation;
	}


	
	public void Play()
	{
		foreach (ParticleSystem ps in particleSystems)
		{
			ps.enableEmission = true;
			ps.Play(true);
		}
	}

	public void ClearAndPlay()
	{
		foreach (ParticleSystem ps in particleSystems)
		{
			ps.Stop(true);
			ps.Clear(true);
			ps.time = 0;
			if (ps.gameObject.active)
				ps.Play(true);
		}
	}

	public void Clear()
	{
		foreach (ParticleSystem ps in particleSystems)
			ps.Clear(true);
	}
	
	public void Stop()
	{
		// Stop only turns off looping, so each system finishes its current cycle instead of
		// halting.
		foreach(ParticleSystem ps in particleSystems)
			ps.loop = false;
	}
	
	public void Pause()
	{
		foreach(ParticleSystem ps in particleSystems)
			ps.Pause(true);
	}
	
	public void Emit()
	{
		foreach (ParticleSystem ps in particleSystems)
			ps.enableEmission = true;
	}

	public IEnumerator TriggerSlowDestruction(float lifeTime=0) 
	{
		yield return new WaitForSeconds(lifeTime);
		StopEmitting();
		yield return new WaitForSeconds(2);
		ReturnToPool();
	}
	
	public void StopEmitting()
	{
		foreach(ParticleSystem ps in particleSystems)
		{
			// GetComponentsInChildren includes the system itself, so each listed system is stopped
			// along with its children.
			ParticleSystem[] children = ps.transform.GetComponentsInChildren<ParticleSystem>();
			
			foreach(ParticleSystem childPS in children)
			{
		
				childPS.time = 0;
				childPS.Stop(true);
				childPS.enableEmission = false;
			}
		}
	}

	public void ReturnToPool()
	{
		gameObject.SetActiveRecursively(false);
		if (ObjectPool.instance != null)
			gameObject.transform.parent = ObjectPool.instance.transform;
	}
}
