/*
 * Owns a tower's archer slots, its destructible parts and its tier Level. Life updates retire
 * parts from the end of the parts array as life falls, either silently or with effects.
 * DestroyTower drives life to zero, then replaces each occupied slot with a launched ragdoll, one
 * at a time. In HomeCastle mode, Update raises the tier of the existing archers when archer
 * research levels up.
 */
using UnityEngine;
using System.Collections;

public class ArcherTower : MonoBehaviour 
{
	public int Level { get; set; }

	public GameObject archerRagdoll;
	
	public ArcherRagdollLaunchParameters _launchParameters;
	
	public float _launchIntervalMinimum = 0.05f;
	public float _launchIntervalMaximum = 0.1f;

	public ArcherPosition[] archerPositions;
	
	public float archerScale = 1f;

	private DestructionEffect[] _parts;
	
	private int _partsAlive;
	private int _partsCount;

	void Awake()
	{
		// A Level of -1 means the manager never set it, and Update skips such towers.
		Level = -1;
	}
	
	/// <summary>
	/// Resets the alive count, so every part counts as standing.
	/// </summary>
	public void SetDestructibleParts(DestructionEffect[] parts)
	{
		_parts = parts;
		_partsCount = _parts.Length;
		_partsAlive = _partsCount;
	}
	
	public void DestroyTower(AudioClip _archerFallingSFX, AudioClip _towerBurningSFX, AudioClip _towerFallingSFX)
	{
		StartCoroutine(DestroyTowerCoroutine(_archerFallingSFX, _towerFallingSFX));
		
		if(_towerFallingSFX != null)
			SoundManager.Instance.PlaySoundEffect(_towerBurningSFX);
	}
	
	private IEnumerator DestroyTowerCoroutine(AudioClip _archerFallingSFX, AudioClip _towerFallingSFX)
	{
		// At life 0 the loop in UpdateTowerLife keeps going until no parts are alive, so every
		// remaining part starts its effect.
		UpdateTowerLife(0f);
		
		if (_towerFallingSFX != null)
		{
			SoundManager.Instance.PlaySoundEffect(_towerFallingSFX);
		}

		for (int i = 0; i < archerPositions.Length; i++)
		{
			if (archerPositions[i].HasArcher())
			{
				if(_archerFallingSFX != null)
				{
					SoundManager.Instance.PlaySoundEffect(_archerFallingSFX);
				}
				
				// Destroys the slot object, and a ragdoll takes the archer's place.
				Destroy(archerPositions[i].gameObject);
				
				GameObject ragdoll = Instantiate(archerRagdoll) as GameObject;
				
				CommonModelArcherGarrison modelScript = ragdoll.GetComponent<CommonModelArcherGarrison>();
				modelScript.Init(null, ragdoll);
				modelScript.Level = Level;
				modelScript.ChangeTier();
				
				// Schedules the ragdoll to be removed after RagdollDuration seconds.
				Destroy(ragdoll, _launchParameters.RagdollDuration);
				
				ragdoll.transform.localScale = Vector3.one * archerScale;
				
				Vector3 position = archerPositions[i].transform.position;
				// X and Y come from the slot, while Z comes from the launch parameters.
				position.z = _launchParameters.ZPosition;
				ragdoll.transform.position = position;
				
				Vector3 rootForce = new Vector3(Random.Range(_launchParameters.RootForceMinimumX, _launchParameters.RootForceMaximumX), 
				                                Random.Range(_launchParameters._rootForceMinimumY, _launchParameters._rootForceMaximumY), 
				                                0f);
				
				// The root push goes to the first Rigidbody found. Every body, the first included,
				// then gets a random push of up to PartsForce on X and Y and a spin about Z of up
				// to PartsTorque.
				ragdoll.transform.GetComponentInChildren<Rigidbody>().AddForce(rootForce);
				
				foreach(Rigidbody r in ragdoll.GetComponentsInChildren<Rigidbody>())
				{
					Vector3 partForce = new Vector3(Random.Range(-1f, 1f), 
					                                Random.Range(-1f, 1f), 
					                                0f) * _launchParameters.PartsForce;
					r.AddForce(partForce);
					
					float partTorque = Random.Range(-1f, 1f) * _launchParameters.PartsTorque;
					r.AddTorque(0f, 0f, partTorque);
				}
				
				// Waits a random interval before the next archer, and only after occupied slots.
				yield return new WaitForSeconds(Random.Range(_launchIntervalMinimum, _launchIntervalMaximum));
			}
		}
	}
	
	/// <summary>
	/// Retires parts from the end while life ≤ (alive−1)/count, skipping their effects. With 4
	/// parts and life 0.5, the threshold 0.75 retires one part, then 0.5 retires another, then 0.25
	/// stops the loop, leaving 2 parts. A count of zero is a no-op.
	/// </summary>
	public void SetStartingTowerLife(float lifePercentage)
	{
		if (_partsCount == 0)
			return;
		
		float currentPartPercentage = (_partsAlive - 1f) / _partsCount;
		while(lifePercentage <= currentPartPercentage)
		{
			_partsAlive--;
			_parts[_partsAlive].SkipEffect();
			currentPartPercentage = (_partsAlive - 1f) / _partsCount;
		}
	}
	
	/// <summary>
	/// Uses the same threshold rule but plays each part's effect. Since parts are never restored, a
	/// higher life than before changes nothing.
	/// </summary>
	public void UpdateTowerLife(float lifePercentage)
	{
		if (_partsCount == 0)
			return;
		
		float currentPartPercentage = (_partsAlive - 1f) / _partsCount;
		while(lifePercentage <= currentPartPercentage)
		{
			_partsAlive--;
			_parts[_partsAlive].StartEffect();
			currentPartPercentage = (_partsAlive - 1f) / _partsCount;
		}
	}
	
	void Update()
	{
		// Applies only to towers whose Level has been set, and only in HomeCastle mode.
		if (Level >= 0 && LevelManager.GetInstance().modeDescriptor.mode == IngameMode.HomeCastle)
		{
			ResearchBasicInfo upgrade = CacheHomeCastle.GetResearchBasicInfo(WarmasterResearch.Archer);
			if (Level < upgrade.schemaResearch.current.level)
			{
				Level = upgrade.schemaResearch.current.level;
				foreach (ArcherPosition defender in archerPositions)
				{
					if (defender == null || !defender.HasArcher())
						continue;
					TowerArcher towerDefender = (TowerArcher)defender.Archer;
					CommonModelArcherGarrison modelScript = towerDefender.gameObject.GetComponent<CommonModelArcherGarrison>();
					modelScript.Level = Level;
					modelScript.ChangeTier();
				}
			}
		}
	}
}
