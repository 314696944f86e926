/// <summary>
/// Base for builder states: OnEnter is required; Update and OnExit default to nothing.
/// </summary>
public abstract class BuilderState
{
	public abstract void OnEnter(BuilderController owner);

	public virtual void Update(BuilderController owner)
	{
	}

	public virtual void OnExit(BuilderController owner)
	{
	}
}
