/*
 * One serialized pairing of a damage element with its visual effect prefab.
 */
using System;
using UnityEngine;

[Serializable]
public class ParticlesByElementEntry
{
	public DamageElement element;
	public VisualEffect prefab;
}
