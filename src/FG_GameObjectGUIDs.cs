/*
 * Component holding a string array and an object array, both hidden in the Inspector. It sets the
 * shared static _dirty flag whenever an instance is constructed, awakened, disabled or destroyed.
 */
using UnityEngine;

public class FG_GameObjectGUIDs : MonoBehaviour {
	
	[System.NonSerialized()]
	public static bool _dirty = true;	
	
	[HideInInspector]
	public string[] guids = new string[0];
	[HideInInspector]
	public Object[] objects = new Object[0];
	
	FG_GameObjectGUIDs() {
		_dirty = true;
	}
	void Awake() {
		_dirty = true;
	}
	void OnDisable() {
		_dirty = true;
	}
	void OnDestroy() {
		_dirty = true;
	}
	
	
}
