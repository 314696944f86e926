/*
 * Base for components that play or skip a destruction effect on demand.
 */
using UnityEngine;

public abstract class DestructionEffect : MonoBehaviour {
	
	public abstract void StartEffect();
	public abstract void SkipEffect();
	
}
