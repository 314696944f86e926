/*
 * Serializable lookup tables that pair damage elements with prefabs and skill ids with button
 * icons. Element lookup returns the first matching entry's prefab, or null when no entry matches.
 */
using System;
using UnityEngine;

[Serializable]
public class PrefabByElement
{
	public PrefabByElementEntry[] entries;
	
	public GameObject GetPrefabForElement(DamageElement element)
	{
		PrefabByElementEntry entry = Array.Find(entries, x => x.element == element);
		return entry != null ? entry.prefab : null;
	}
}

[Serializable]
public class PrefabByElementEntry
{
	public DamageElement element;
	public GameObject prefab;
}

[Serializable]
public class SkillButtonMapping
{
	public SkillId id;
	public PackedSprite iconPrefab;
}
