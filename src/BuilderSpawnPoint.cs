/*
 * Marks a resting spot for builders, records which builder has claimed it, and builds the resting
 * state matching its animation type.
 */
using UnityEngine;

public class BuilderSpawnPoint : MonoBehaviour
{
	public BuilderIdleAnimationType _animationType;

	public BuilderController CurrentBuilder { get; set; }

	public BuilderState GetState()
	{
		// Fishing receives no point and uses its own fixed depth. Unlisted types fall back to
		// idling.
		switch (_animationType)
		{
		case BuilderIdleAnimationType.Drinking:
			return new BuilderDrinkingState(this);
		case BuilderIdleAnimationType.Sleeping:
			return new BuilderSleepingState(this);
		case BuilderIdleAnimationType.Fishing:
			return new BuilderFishingState();
		default:
			return new BuilderIdleState(this);
		}
	}
}
