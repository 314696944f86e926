using UnityEngine;

/// <summary>
/// Keeps a fast rigidbody from passing through thin colliders between two physics steps: when the
/// path since the last step crosses a collider on layerMask, the body is put back at the contact.
/// </summary>
public class DontGoThroughThings : MonoBehaviour
{
	/// <summary>
	/// Share of the body's smallest extent it may sink into what it hits.
	/// </summary>
	private const float skinWidth = 0.1f;

	public int layerMask = -1;

	private float _minimumExtent;

	private float _partialExtent;

	private float _sqrMinimumExtent;

	private Vector3 _previousPosition;

	private void Awake()
	{
		_previousPosition = base.transform.position;
		Vector3 extents = base.collider.bounds.extents;
		_minimumExtent = Mathf.Min(Mathf.Min(extents.x, extents.y), extents.z);
		_partialExtent = _minimumExtent * (1f - skinWidth);
		_sqrMinimumExtent = _minimumExtent * _minimumExtent;
	}

	private void FixedUpdate()
	{
		Vector3 movement = base.transform.position - _previousPosition;
		float sqrMovement = movement.sqrMagnitude;
		// Steps shorter than the body cannot skip anything.
		if (sqrMovement > _sqrMinimumExtent)
		{
			float movementMagnitude = Mathf.Sqrt(sqrMovement);
			RaycastHit hit;
			if (Physics.Raycast(_previousPosition, movement, out hit, movementMagnitude, layerMask))
			{
				base.transform.position = hit.point - movement / movementMagnitude * _partialExtent;
			}
		}
		_previousPosition = base.transform.position;
	}
}
