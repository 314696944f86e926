/*
 * Asset wrapper that returns its serialized carry descriptor instance directly.
 */
using UnityEngine;

public class IngameModeCarryDescriptorAsset : IngameModeDescriptorAsset
{
	public IngameModeCarryDescriptor descriptor;

	public override IngameModeDescriptor GetDescriptor()
	{
		return descriptor;
	}
}
