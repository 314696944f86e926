/*
 * Descriptor that adds nothing; the inherited GetEnemyCount returns zero.
 */
using System;

[Serializable]
public class IngameModeEmptyDescriptor : IngameModeDescriptor
{
	public IngameModeEmptyDescriptor()
	{
	}
}
