/*
 * Makes the flailing clip loop on layer 3. Suicide crossfades into it at a given speed, and
 * SuicideSetSpeed changes the speed of the running loop without restarting it.
 */
using UnityEngine;

public class SuicideAnimationHelper : MonoBehaviour
{
	public Animation myAnimation;

	// Use this for initialization
	void Start ()
    {
		myAnimation = GetComponentInChildren<Animation>();
        AnimationState animState = myAnimation["flailing"];
        if (animState)
        {
            animState.wrapMode = WrapMode.Loop;
            animState.layer = 3;
        }
	}

    public virtual void Suicide(float speed)
    {
        myAnimation["flailing"].speed = speed;
        myAnimation.CrossFade("flailing", 0.2f);
    }

    public void SuicideSetSpeed(float speed)
    {
        myAnimation["flailing"].speed = speed;
    }
}
