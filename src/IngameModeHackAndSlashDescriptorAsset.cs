/*
 * Asset that hands its serialized hack-and-slash descriptor to callers through the base
 * GetDescriptor.
 */
using UnityEngine;

public class IngameModeHackAndSlashDescriptorAsset : IngameModeDescriptorAsset {

	public IngameModeHackAndSlashDescriptor descriptor;

	public IngameModeHackAndSlashDescriptorAsset() : base()
	{
	}


	public override IngameModeDescriptor GetDescriptor()
	{
		return descriptor;
	}
}
