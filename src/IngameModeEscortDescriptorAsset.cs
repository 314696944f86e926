/*
 * Asset wrapper that returns its serialized escort descriptor instance directly.
 */
using UnityEngine;

public class IngameModeEscortDescriptorAsset : IngameModeDescriptorAsset
{
	public IngameModeEscortDescriptor descriptor;
	
	public override IngameModeDescriptor GetDescriptor()
	{
		return descriptor;
	}
}
