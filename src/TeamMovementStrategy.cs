/*
 * Strategy step with no behaviour beyond its base constructor.
 */
using UnityEngine;

public class TeamMovementStrategy : TeamStrategyStep {
	public TeamMovementStrategy(int priority, AITeamController team) : base (priority, team) {}
}
