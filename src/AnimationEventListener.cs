/*
 * Relays animation-event strings to EventAnimationTrigger when a handler is attached and the
 * object has an animation.
 */
using System;
using UnityEngine;

public class AnimationEventListener : MonoBehaviour
{
	public Action<string> EventAnimationTrigger;

	public void AnimationTrigger(string param)
	{
		if (this.EventAnimationTrigger != null)
		{
			if (base.gameObject.animation != null)
			{
				this.EventAnimationTrigger(param);
			}
		}
	}
}
