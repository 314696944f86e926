/*
 * Hangs a label under a parent, offset by subclass-chosen amounts in x and y and 20 units along
 * negative z.
 */
using UnityEngine;

public abstract class MapInfoLabel : MonoBehaviour
{		
	public void Init(GameObject parent)
	{
		Hierarchy.Hang(parent, this);
		transform.localPosition = Vector3.right * XOffset + Vector3.up * YOffset + Vector3.back * 20;
		transform.localRotation = Quaternion.identity;
	}

	protected abstract float XOffset { get; }	
	protected abstract float YOffset { get; }
}
