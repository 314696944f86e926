/*
 * Asset wrapper that returns its serialized defense descriptor instance directly.
 */
using UnityEngine;

public class IngameModeDefenseDescriptorAsset : IngameModeDescriptorAsset
{
	public IngameModeDefenseDescriptor descriptor;

	public override IngameModeDescriptor GetDescriptor()
	{
		return descriptor;
	}
}
