/*
 * Drives a herald's legacy Animation component. Setup must run first to find the Animation in the
 * given hierarchy. After that, the Play methods switch clips and wrap modes, and the coroutines
 * chain a one-shot flag slam with follow-up talking. Animate pauses or resumes all playback.
 */
using System.Collections;
using UnityEngine;

public class HeraldAnimationController : MonoBehaviour
{
  public Animation myAnimation;
  public AnimationClip idle;
  public AnimationClip flagSlam;
  public AnimationClip bellRing;
  public AnimationClip bellRingFast;
  public AnimationClip talk;

  private void Awake()
  {
  }

  public void Setup(GameObject animationParent)
  {
    this.myAnimation = animationParent.GetComponentInChildren<Animation>();
    this.myAnimation.wrapMode = WrapMode.Loop;
  }

  /// <summary>
  /// Returns true when the Animation has a state with this name, through TrackedReference's
  /// implicit bool conversion, and not only while that state is playing.
  /// </summary>
  public bool IsPlaying(string animationName) => (bool) (TrackedReference) this.myAnimation[animationName];

  public IEnumerator PlaySlamAndTalkAnimation()
  {
    this.myAnimation.wrapMode = WrapMode.Once;
    // Waits on the nested coroutine, so PlayTalk runs only after it finishes.
    yield return (object) this.StartCoroutine(AnimationUtil.PlayAndWait(this.myAnimation, this.flagSlam));
    this.PlayTalk();
  }

  private void Update()
  {
  }

  public void Animate(bool animate) => this.myAnimation.enabled = animate;

  public IEnumerator PlaySlamAndWait()
  {
    this.myAnimation.wrapMode = WrapMode.Once;
    // Leaves wrapMode at Once; callers switch back with one of the looping Play methods.
    yield return (object) this.StartCoroutine(AnimationUtil.PlayAndWait(this.myAnimation, this.flagSlam));
  }

  public void PlayBellRing()
  {
    this.myAnimation.Play(this.bellRing.name);
    this.myAnimation.wrapMode = WrapMode.Loop;
  }

  public void PlayBellRingFast()
  {
    this.myAnimation.Play(this.bellRingFast.name);
    this.myAnimation.wrapMode = WrapMode.Loop;
  }

  public void PlayIdle()
  {
    this.myAnimation.Play(this.idle.name);
    this.myAnimation.wrapMode = WrapMode.Loop;
  }

  public void PlayTalk()
  {
    this.myAnimation.Play(this.talk.name);
    this.myAnimation.wrapMode = WrapMode.Loop;
  }

  public void PlayFlagSlam()
  {
    this.myAnimation.Play(this.flagSlam.name);
    this.myAnimation.wrapMode = WrapMode.Once;
  }
}
