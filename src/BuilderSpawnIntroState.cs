/// <summary>
/// Builder state that does nothing on entry, update or exit.
/// </summary>
public class BuilderSpawnIntroState : BuilderState
{
	public override void OnEnter(BuilderController owner)
	{
	}
}
