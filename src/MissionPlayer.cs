using System;

/// <summary>
/// Mission about managing the castle and the account rather than winning battles. The objective
/// names what is reported: an Objectives member, a BuildingType, or a research as
/// "&lt;WarmasterResearch&gt;Research" (BalloonResearch for FastTravel).
/// </summary>
public class MissionPlayer : Mission
{
	public enum Objectives
	{
		PlayerLevel,
		Honor,
		Capacity,
		HireArcher,
		ReloadCatapult,
		Catapult,
		Revenge,
		Bookmark,
		FastTravel,
		JoinGuild,
		TrainHero,
		Mercenary,
		Pet,
		Rename,
		Scroll,
		BalloonResearch,
		Invalid,
	}

	private Objectives _objectiveType;

	/// <summary>
	/// Building and research objectives are no Objectives member and read as Invalid.
	/// </summary>
	public MissionPlayer(SchemaMissionLogin sml, MissionReward reward) : base(sml, reward)
	{
		_type = CacheMission.MissionType.Player;
		_objectiveType = Enum.IsDefined(typeof(Objectives), sml.objective) ? (Objectives)Enum.Parse(typeof(Objectives), sml.objective) : Objectives.Invalid;
	}

	public Objectives ObjectiveType
	{
		get { return _objectiveType; }
	}

	public void TryReportProgress(int amount, string objective, bool valueReached)
	{
		if (Objective != objective)
			return;

		if (valueReached)
			ReachAmount(amount);
		else
			IncreaseAmount(amount);
	}
}

/// <summary>
/// The resource objectives (Capacity) are reported under this name; they are MissionPlayer's Objectives.
/// </summary>
public abstract class MissionResources : MissionPlayer
{
	protected MissionResources(SchemaMissionLogin sml, MissionReward reward) : base(sml, reward)
	{
	}
}
