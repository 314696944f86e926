/*
 * Abstract TeamActionStep subclass that only passes priority and team to its base constructor.
 */
using Midgard;

public abstract class TeamAssureFormation : TeamActionStep
{
    public TeamAssureFormation(int priority, AITeamController team)
        : base(priority, team)
    { }
}
