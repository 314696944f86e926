/*
 * Asset wrapper that returns its serialized boss descriptor instance directly.
 */
using UnityEngine;

public class IngameModeBossDescriptorAsset : IngameModeDescriptorAsset
{
	public IngameModeBossDescriptor descriptor;

	public override IngameModeDescriptor GetDescriptor()
	{
		return descriptor;
	}
}
