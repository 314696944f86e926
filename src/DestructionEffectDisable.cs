/*
 * Hides this object and shows an optional replacement; skipping does exactly the same.
 */
using UnityEngine;

public class DestructionEffectDisable : DestructionEffect {
		
	public GameObject _objectToEnable;
	
	/// <summary>
	/// Keeps the replacement hidden until the effect runs.
	/// </summary>
	private void Start() {
		if (_objectToEnable != null) {
			_objectToEnable.active = false;	
		}
	}
	
	public override void StartEffect() {
		gameObject.active = false;
		if (_objectToEnable != null) {
			_objectToEnable.active = true;
		}
	}
	
	public override void SkipEffect() {
		StartEffect();
	}
}
