using UnityEngine;

/// <summary>
/// Holds this object's world Z at relativeTo's Z plus relativeOffsetZ, whatever its animated parent
/// does, so it keeps drawing in front of or behind the model.
/// </summary>
public class ForceRelativeZ : MonoBehaviour
{
	public Transform relativeTo;

	public float relativeOffsetZ;

	private void LateUpdate()
	{
		if (relativeTo != null)
		{
			Vector3 position = base.transform.position;
			position.z = relativeTo.position.z + relativeOffsetZ;
			base.transform.position = position;
		}
	}
}
