/*
 * On Awake, activates the assigned front background and all its children.
 */
using UnityEngine;

public class StageBackground : MonoBehaviour
{
	public Background backLayer;
	public Background frontLayer;

	private void Awake()
	{
		if (frontLayer != null)
		{
			frontLayer.gameObject.SetActiveRecursively(true);
		}
	}
}
