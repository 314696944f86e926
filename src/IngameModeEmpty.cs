/*
 * Mode with no enemies. Its loot arrays are created empty, and only the base dead-team or
 * surrender checks can end it.
 */
using UnityEngine;

public class IngameModeEmpty : IngameModeController
{
	public override void Init(IngameModeDescriptor descriptor)
	{
		base.Init(descriptor);

		name = "IngameModeEmpty";

		CameraController.Instance.SetCameraLimits(new Vector2(StartX, endX));

		ShareEnemyLoot(0);
	}
}
