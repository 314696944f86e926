/*
 * Marks one tower slot that can hold a single spawned archer, and remembers whether it does.
 */
using UnityEngine;

public class ArcherPosition : MonoBehaviour 
{
	private bool _hasArcher = false;
	
	public TowerArcher Archer{ get; protected set; }
	
	void Awake()
	{
		_hasArcher = false;
	}
	
	public bool HasArcher()
	{
		return _hasArcher;
	}

	public TowerArcher InstantiateArcher(TowerArcher archerPrefab)
	{
		_hasArcher = true;
		// Spawns the archer 0.12 units above the slot, then hangs it under the slot's transform.
		Vector3 position = transform.position + Vector3.up * 0.12f;
		Archer = Instantiate(archerPrefab, position, Quaternion.identity) as TowerArcher;
		Hierarchy.Hang(transform, Archer);
		return Archer;
	}
}
