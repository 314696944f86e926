using UnityEngine;

/// <summary>
/// Supplies speed and position to a movement controller.
/// </summary>
public interface MovementControllerListener
{
	/// <summary>
	/// Gets the speed.
	/// </summary>
	/// <returns>The speed.</returns>
	float GetSpeed();
	/// <summary>
	/// Gets the position.
	/// </summary>
	/// <returns>The position.</returns>
	Vector3 GetPosition();
}
