/// <summary>
/// Integer bounds given by minimum and maximum X and Y.
/// </summary>
public class WorldRect {
	public int minX;
	public int minY;
	public int maxX;
	public int maxY;
}
