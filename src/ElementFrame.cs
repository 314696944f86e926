/*
 * Serializable pairing of a DamageElement value with an icon GameObject.
 */
using System;
using UnityEngine;

[Serializable]
public class ElementFrame
{
	public DamageElement _type;

	public GameObject _icon;
}
