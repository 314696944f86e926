using System;

/// <summary>
/// What finishing a mission pays, as the server describes it in the mission.
/// </summary>
public class MissionReward
{
	public enum MissionRewardType { Gold, Silver, Stone, Scroll, Craft, Invalid }

	public string reward;
	public int amount;
	public MissionRewardType rewardTypeEnum;

	/// <summary>
	/// A reward type that names no member reads as Invalid.
	/// </summary>
	public MissionReward(SchemaMissionLogin sml)
	{
		reward = sml.reward;
		amount = sml.amount;
		rewardTypeEnum = MissionRewardType.Invalid;
		if (!string.IsNullOrEmpty(sml.rewardType) && Enum.IsDefined(typeof(MissionRewardType), sml.rewardType))
		{
			rewardTypeEnum = (MissionRewardType)Enum.Parse(typeof(MissionRewardType), sml.rewardType);
		}
	}
}
