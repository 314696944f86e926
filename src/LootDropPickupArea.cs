using UnityEngine;

/// <summary>
/// Extra trigger that forwards to the drop, which ignores it once collected.
/// </summary>
public class LootDropPickupArea : MonoBehaviour
{
	public LootDrop lootDrop;
	
	void OnTriggerEnter(Collider other) 
	{
		lootDrop.CollidedWith(other);
	}
}
