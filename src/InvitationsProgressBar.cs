/*
 * Progress bar for friend invitations, split into five equal segments between checkpoint counts.
 * Setup reads the invitation count from the cache and turns it into a fill fraction and the index
 * of the segment that count falls in. For each checkpoint below that index, it swaps the locked
 * label for the unlocked one.
 */
using UnityEngine;

public class InvitationsProgressBar : GenericBar
{
	const int MAX_CHECKPOINT_INDEX = 5;
	private int[] INVITATIONS_CHECKPOINTS = {0, 1, 3, 8, 15, 30};
	
	public SpriteText[] _lockedCheckPointLabels;
	public SpriteText[] _unlockedCheckPointLabels;

	protected override void Awake()
	{
		base.Awake();
		Hierarchy.EnsureGameObjectsActivity(_lockedCheckPointLabels, true);
		Hierarchy.EnsureGameObjectsActivity(_unlockedCheckPointLabels, false);
		
		SetPercentage(0.0f);
	}
	
	public void Setup()
	{
		int currentInvitationCount = CacheInvitationRewards.InvitationsCount;
		
		float currentPercentage = 0;
		int currentCheckPointIndex = 0;
		GetPercentageAndCheckpointIndex(currentInvitationCount, ref currentPercentage, ref currentCheckPointIndex);
		SetPercentage(currentPercentage);
		
		SetupCheckpointColors(currentCheckPointIndex);
	}
	
	private void GetPercentageAndCheckpointIndex(int invitationsCount, ref float percentage, ref int checkpointIndex)
	{
		//Compute the checkpoint index
		if(invitationsCount >= INVITATIONS_CHECKPOINTS[MAX_CHECKPOINT_INDEX])	
		{
			// At 30 or more invitations the bar is full and the last index is used.
			percentage = 1.0f;
			checkpointIndex = MAX_CHECKPOINT_INDEX;
			return;
		}
		
		// Finds the first checkpoint above the count; the segment index is the one before it. For
		// 5 invitations, 5 is not below 1 or 3 but is below 8, so the index is 2.
		for (int i = 1; i <= MAX_CHECKPOINT_INDEX; i++) {
			if(invitationsCount < INVITATIONS_CHECKPOINTS[i])
			{
				checkpointIndex = i-1;
				break;
			}
		}
		
		//Compute the percentage within a checkpoint range (cyclical function)
		if(checkpointIndex != MAX_CHECKPOINT_INDEX)
		{
			float currrentRangeLowerBound = INVITATIONS_CHECKPOINTS[checkpointIndex];
			float currentRangeUpperBound = INVITATIONS_CHECKPOINTS[checkpointIndex + 1];
			float checkpointRangePercentage = 1.0f / (MAX_CHECKPOINT_INDEX);
			float baseCurrentPercentage = checkpointIndex * checkpointRangePercentage;
			float gap = invitationsCount - currrentRangeLowerBound;
			// Each segment covers 0.2 of the bar. For 5 invitations, the count is 2 of 5 steps
			// into the range 3 to 8, giving 0.4 + 0.4 * 0.2 = 0.48.
			percentage = baseCurrentPercentage + (gap / (currentRangeUpperBound - currrentRangeLowerBound)) * checkpointRangePercentage;
		}
	}
	
	private void SetupCheckpointColors(int checkPointIndex)
	{
		SpriteText lockedLabel = null;
		SpriteText unlockedLabel = null;
		
		for (int i = 0; i < MAX_CHECKPOINT_INDEX; i++) {
			lockedLabel = _lockedCheckPointLabels[i];
			unlockedLabel = _unlockedCheckPointLabels[i];
			
			// Labels whose index is below the checkpoint index show the unlocked label; with index
			// 2, labels 0 and 1 do. Both label arrays need five entries.
			bool isLocked = checkPointIndex > i;
			
			Hierarchy.EnsureGameObjectActivity(lockedLabel.gameObject, !isLocked);
			Hierarchy.EnsureGameObjectActivity(unlockedLabel.gameObject, isLocked);
		}
	}
}
