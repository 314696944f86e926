/*
 * Finds the first entry for a damage element and returns its effect prefab, or null when no entry
 * matches.
 */
using System;
using UnityEngine;

[Serializable]
public class ParticlesByElement
{
	public ParticlesByElementEntry[] entries;

	public VisualEffect GetPrefabForElement(DamageElement element)
	{
		ParticlesByElementEntry result = Array.Find(entries, (ParticlesByElementEntry x) => x.element == element);
		return result != null ? result.prefab : null;
	}
}
