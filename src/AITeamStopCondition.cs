/// <summary>
/// Callback that takes an AI team controller and returns a bool.
/// </summary>
public delegate bool AITeamStopCondition(AITeamController team);
