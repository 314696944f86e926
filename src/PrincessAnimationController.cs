/*
 * Drives a princess's legacy Animation. Each frame it crossfades between walk and idle depending
 * on whether the PrincessController is moving, and a one-shot surprised clip plays over them.
 * Setup must run before the first Update, which reads princess.
 */
using UnityEngine;

public class PrincessAnimationController : MonoBehaviour {

    private Animation myAnimation;
    private PrincessController princess;
    private bool hasIdleAnim;

	private void Awake() 
    {
        myAnimation = GetComponentInChildren<Animation>();
        myAnimation.wrapMode = WrapMode.Loop;
        // Without an idle clip, walk plays even while standing.
        hasIdleAnim = myAnimation["idle"] != null; 

        // Layer 10 places surprised above the looping clips, and it plays only once.
        myAnimation["surprised"].layer = 10;
        myAnimation["surprised"].wrapMode = WrapMode.Once;
    }

    public void Setup(PrincessController princess)
    {
        this.princess = princess;
    }

    public bool IsPlaying(string animationName)
    {
        // Returns true when a state with this name exists, whether or not it is playing.
        return myAnimation[animationName];
    }

	private void Update () 
    {
        if(!hasIdleAnim || princess.IsMoving())
            myAnimation.CrossFade("walk", 0.2f);
        else
            myAnimation.CrossFade("idle", 0.2f);
	}
    
    public void Animate( bool animate )
    {
        myAnimation.enabled = animate;
    }

    public void PlaySurprise()
    {
        myAnimation.CrossFade("surprised", 0.2f, PlayMode.StopAll);
    }

    public float GetSurprisedAnimationTime()
    {
        return myAnimation["surprised"].length;
    }
}
