/*
 * Starts particle systems from an inspector-set array: plays the emitter at the given index, then
 * every emitter.
 */
using UnityEngine;

public class AnimationFXHelper : MonoBehaviour {

	public ParticleSystem[] emitters;

	private void EmitParticle (int particleE)
	{
		// An index outside the array throws before any emitter plays.
		emitters [particleE].Play ();
		for (int i=0; i<emitters.Length; i++) {
			emitters [i].Play ();
		}
	}

}
