using UnityEngine;

/// <summary>
/// Integer grid coordinates (map tiles, quadrants). Equal coordinates are equal keys. x and y are
/// public fields so it reads and writes as JSON {"x":..,"y":..}.
/// </summary>
public class IntVector2
{
	public int x;
	public int y;

	public IntVector2()
	{
	}

	public IntVector2(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public IntVector2(Vector2 v)
	{
		this.x = (int)v.x;
		this.y = (int)v.y;
	}

	public Vector2 ToVector2()
	{
		return new Vector2(this.x, this.y);
	}

	public static float CartesianDistance(IntVector2 a, IntVector2 b)
	{
		float dx = a.x - b.x;
		float dy = a.y - b.y;
		return Mathf.Sqrt(dx * dx + dy * dy);
	}

	public override bool Equals(object obj)
	{
		IntVector2 other = obj as IntVector2;
		return other != null && other.x == this.x && other.y == this.y;
	}

	public override int GetHashCode()
	{
		return this.x * 73856093 ^ this.y * 19349663;
	}

	public override string ToString()
	{
		return "(" + this.x + ", " + this.y + ")";
	}
}
