/*
 * Base for ScriptableObject assets that supply a mode descriptor through GetDescriptor.
 */
using UnityEngine;

public abstract class IngameModeDescriptorAsset : ScriptableObject
{
	public abstract IngameModeDescriptor GetDescriptor();
}
