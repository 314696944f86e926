/// <summary>
/// The priorities of the characters' action steps, named after the action they stand for.
/// </summary>
public enum ActionType
{
	FOLLOW_TARGET = 4,
}
