/*
 * Plays or stops one particle system from the Emitters array, chosen by index.
 */
using UnityEngine;


public class AnimationFXControl : MonoBehaviour
{
	public ParticleSystem[] Emitters;

	private void EmitParticles(int i)
	{
		this.Emitters[i].Play();
	}

	private void StopParticles(int i)
	{
		this.Emitters[i].Stop();
	}
}
