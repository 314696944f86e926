/// <summary>
/// Map label over a quest, placed like the castle labels.
/// </summary>
public class QuestInfoLabel : MapInfoLabel
{
	protected override float XOffset
	{
		get { return 0f; }
	}

	protected override float YOffset
	{
		get { return -0.25f; }
	}
}
