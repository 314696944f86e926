/// <summary>
/// Tags given to game objects, by name (Enemy tags itself Danger).
/// </summary>
public static class LayerTag
{
	public enum Tag
	{
		Danger
	}
}
