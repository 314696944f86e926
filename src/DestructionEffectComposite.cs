/*
 * Forwards each start or skip call to every listed child effect, in array order.
 */
using UnityEngine;

public class DestructionEffectComposite : DestructionEffect {
	
	/// <summary>
	/// Must be assigned, since both loops read its length.
	/// </summary>
	public DestructionEffect[] _componentEffects;

	public override void StartEffect() {
		for (int i = 0; i < _componentEffects.Length; i++) {
			_componentEffects[i].StartEffect();
		}
	}
	
	public override void SkipEffect() {
		for (int i = 0; i < _componentEffects.Length; i++) {
			_componentEffects[i].SkipEffect();
		}
	}
}
