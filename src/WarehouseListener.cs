using UnityEngine;

/// <summary>
/// Told when warehouse slots should be unlocked.
/// </summary>
public interface WarehouseListener
{
	/// <summary>
	/// Unlocks the slots.
	/// </summary>
	void UnlockSlots();
}
