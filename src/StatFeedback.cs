/// <summary>
/// The arrow a stat display shows: its sign picks down, none or up.
/// </summary>
public enum StatFeedback
{
	Lower = -1,
	Base = 0,
	Higher = 1
}
