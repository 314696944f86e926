/// <summary>
/// Tutorial tracks with explicit values: Main is 0 and Tavern is 1.
/// </summary>
public enum TutorialType
{
	Main = 0,
	Tavern = 1
}
