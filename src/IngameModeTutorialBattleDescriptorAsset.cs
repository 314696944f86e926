/*
 * Asset wrapper that returns its serialized tutorial battle descriptor as the mode descriptor.
 */
using UnityEngine;

public class IngameModeTutorialBattleDescriptorAsset : IngameModeDescriptorAsset {

	public IngameModeTutorialBattleDescriptor descriptor;
	public override IngameModeDescriptor GetDescriptor()
	{
		return descriptor;
	}
}
