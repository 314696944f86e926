/// <summary>
/// Fight outcome codes, used to centralize this kind of information.
/// </summary>
public enum QuestOutcome
{
	/// <summary>
	/// Surrender outcomes are kept apart from plain Defeat and Victory so they can be told apart.
	/// </summary>
	Defeat,
	Victory,
	SurrenderDefeat,
	SurrenderVictory
}
