using UnityEngine;

/// <summary>
/// Distances along x, the axis battles are fought on. FatX also takes off both radii, so it is the gap
/// between the bodies rather than between their centres.
/// </summary>
public static class Distance
{
	public static float X(float a, float b)
	{
		return Mathf.Abs(a - b);
	}

	public static float X(Vector3 a, float b)
	{
		return X(a.x, b);
	}

	public static float X(Targetable a, Targetable b)
	{
		return X(a.X, b.X);
	}

	public static float FatX(Targetable a, Targetable b)
	{
		return X(a, b) - a.GetRadius() - b.GetRadius();
	}
}
