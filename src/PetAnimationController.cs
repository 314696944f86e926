/*
 * Plays a pet's legacy animations each frame: "walk" while the pet moves and "idle" otherwise,
 * cross-fading over 0.2 seconds. Models without an "idle" state always walk.
 */
using UnityEngine;

public class PetAnimationController : MonoBehaviour
{
  private Animation myAnimation;
  private Pet pet;
  private bool hasIdleAnim;

  private void Awake()
  {
    this.myAnimation = ((Component) this).GetComponentInChildren<Animation>();
    this.myAnimation.wrapMode = WrapMode.Loop;
    this.hasIdleAnim = (TrackedReference) this.myAnimation["idle"] != (TrackedReference) null;
  }

  public void Setup(Pet pet) => this.pet = pet;

  private void Update()
  {
    // The check short-circuits before touching pet when there is no idle state; otherwise Setup
    // must have run first.
    if (!this.hasIdleAnim || this.pet.IsMoving())
      this.myAnimation.CrossFade("walk", 0.2f);
    else
      this.myAnimation.CrossFade("idle", 0.2f);
  }

  public void Animate(bool animate) => this.myAnimation.enabled = animate;
}
