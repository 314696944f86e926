/// <summary>
/// Holds a guild crest as background, front and color indices; the parameterless constructor sets
/// all three to 0.
/// </summary>
public class CrestDescription
{
	public int backIndex;
	public int frontIndex;
	public int colorIndex;

	public CrestDescription()
	{
		this.backIndex = 0;
		this.frontIndex = 0;
		this.colorIndex = 0;
	}

	public CrestDescription(int backIndex, int frontIndex, int colorIndex)
	{
		this.backIndex = backIndex;
		this.frontIndex = frontIndex;
		this.colorIndex = colorIndex;
	}
}
