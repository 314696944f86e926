/*
 * Base for a team AI step that carries a fixed priority and a team controller; callers ask Think
 * whether the step applies, then call Act to carry it out.
 */
using UnityEngine;

public abstract class TeamActionStep
{

    protected int _priority;
    protected AITeamController _teamController;

    public int Priority { get { return _priority; } }

    public TeamActionStep(int priority, AITeamController teamController)
    {
        this._priority = priority;
        this._teamController = teamController;
    }

    public virtual void Init(AITeamController teamController){
        this._teamController = teamController;
    }

    public abstract bool Think();
    public abstract void Act();

    public virtual string Log()
    {
        return this.ToString();
    }
}
