using UnityEngine;

/// <summary>
/// Extra trigger that forwards to the drop; it skips the collected check in
/// LootDrop.OnTriggerEnter.
/// </summary>
public class LootDropPickupArea : MonoBehaviour
{
	public LootDrop lootDrop;
	
	void OnTriggerEnter(Collider other) 
	{
		lootDrop.CollidedWith(other);
	}
}
