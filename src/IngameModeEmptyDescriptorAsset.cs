/*
 * Asset wrapper that returns its serialized empty-mode descriptor instance directly.
 */
using UnityEngine;

public class IngameModeEmptyDescriptorAsset : IngameModeDescriptorAsset
{
	public IngameModeEmptyDescriptor descriptor;
	
	public override IngameModeDescriptor GetDescriptor()
	{
		return descriptor;
	}
}
