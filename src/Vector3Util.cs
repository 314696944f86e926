using UnityEngine;

public static class Vector3Util
{
	public static Vector2 XY(this Vector3 v)
	{
		return new Vector2(v.x, v.y);
	}

	/// <summary>
	/// The same point with z set to 0.
	/// </summary>
	public static Vector3 XY3(this Vector3 v)
	{
		return new Vector3(v.x, v.y, 0f);
	}

	public static Vector3 MoveZ(this Vector3 v, float z)
	{
		return new Vector3(v.x, v.y, z);
	}

	/// <summary>
	/// Takes x and y from xy and keeps the z of v.
	/// </summary>
	public static Vector3 MoveXY(this Vector3 v, Vector3 xy)
	{
		return new Vector3(xy.x, xy.y, v.z);
	}

	public static Vector3 LerpXY(Vector3 from, Vector3 to, float t, float z)
	{
		return new Vector3(Mathf.Lerp(from.x, to.x, t), Mathf.Lerp(from.y, to.y, t), z);
	}

	public static float DistancePointToRay(Ray ray, Vector3 point)
	{
		return Vector3.Cross(ray.direction, point - ray.origin).magnitude;
	}
}
