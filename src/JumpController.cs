using UnityEngine;
using System.Collections;

/// <summary>
/// Lifts a character limitY units above where it stands, slowing to a stop at the apex; gravity
/// is held off during the rise and handed back there, so the fall is the usual one.
/// </summary>
public class JumpController
{
	private const float riseTime = 0.5f;

	private CharController _owner;

	private MovementController _movementController;

	public bool HasReachedApex { get; private set; }

	public JumpController(CharController owner, MovementController movementController)
	{
		_owner = owner;
		_movementController = movementController;
		HasReachedApex = true;
	}

	public void ApplyJumping(float limitY)
	{
		_owner.StartCoroutine(JumpCoroutine(limitY));
	}

	private IEnumerator JumpCoroutine(float limitY)
	{
		HasReachedApex = false;
		_movementController.antiGravity = true;
		// Constant deceleration from v0 to 0 over riseTime covers v0 * riseTime / 2 = limitY.
		float riseSpeed = 2f * limitY / riseTime;
		float deceleration = riseSpeed / riseTime;
		while (riseSpeed > 0f)
		{
			Vector3 position = _owner.transform.position;
			position.y += riseSpeed * Time.deltaTime;
			_owner.transform.position = position;
			riseSpeed -= deceleration * Time.deltaTime;
			yield return null;
		}
		_movementController.verticalSpeed = 0f;
		_movementController.antiGravity = false;
		HasReachedApex = true;
	}
}
