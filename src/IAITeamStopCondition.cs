/// <summary>
/// Object form of the team stop test: takes an AI team controller and returns a bool.
/// </summary>
public interface IAITeamStopCondition {
    bool StopCondition(AITeamController team);
}
