/*
 * Sets the cast, mid and end clips to play once on layer 2 and plays them by crossfade. Each call
 * sets the clip speed and returns its real playing time, length divided by speed: a 1.2 second
 * clip at speed 2 returns 0.6, and speed 0 yields infinity.
 */
using UnityEngine;

public class PullSkillAnimationController : MonoBehaviour
{
	public Animation myAnimation;

	// Use this for initialization
	void Start ()
    {
		myAnimation = GetComponentInChildren<Animation>();
        AnimationState animState = myAnimation["specialCast"];
        // Clips absent from the model are skipped here, but the play methods still index them.
        if (animState)
        {
            animState.wrapMode = WrapMode.Once;
            animState.layer = 2;
        }
        animState = myAnimation["specialmid"];
        if (animState)
        {
            animState.wrapMode = WrapMode.Once;
            animState.layer = 2;
        }
        animState = myAnimation["specialEnd"];
        if (animState)
        {
            animState.wrapMode = WrapMode.Once;
            animState.layer = 2;
        }
	}

    public float SpecialCast(float speed)
    {
        myAnimation["specialCast"].speed = speed;
        myAnimation.CrossFade("specialCast", 0.2f);
        return myAnimation["specialCast"].length / speed;
    }

    public float SpecialSending()
    {
        // Plays at normal speed.
        return SpecialSending(1f);
    }

    public float SpecialSending(float speed)
    {
        myAnimation["specialmid"].speed = speed;
        myAnimation.CrossFade("specialmid", 0.2f);
        return myAnimation["specialmid"].length / speed;
    }

    private void SpecialPullBack( float time )
    {
        
    }

    public float SpecialEnd(float speed)
    {
        myAnimation["specialEnd"].speed = speed;
        myAnimation.CrossFade("specialEnd", 0.2f);
        return myAnimation["specialEnd"].length / speed;
    }
}
