/// <summary>
/// What a battle needs from the mission it was started for.
/// </summary>
public interface IMission
{
	void RessetProgress();
}
