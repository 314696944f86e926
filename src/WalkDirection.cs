/// <summary>
/// Two walking directions; Left is 0, which is the default value, and Right is 1.
/// </summary>
public enum WalkDirection
{
	Left,
	Right
}
