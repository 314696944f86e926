/// <summary>
/// Plays the hired animation, then walks the builder to a randomly chosen free spawn point.
/// </summary>
public class BuilderHiredState : BuilderState
{
	public override void OnEnter(BuilderController owner)
	{
		owner.AnimationController.PlayHired(delegate
		{
			owner.ChangeState(new BuilderMovingState(BuilderSpawnPointsManager.Instance.GetEmptyRandomSpawnPoint(owner)));
		});
	}
}
