using UnityEngine;

public static class RectUtil
{
	/// <summary>
	/// Top-left, top-right, bottom-left, bottom-right; flipX swaps left and right.
	/// </summary>
	public static Vector2[] GetCorners(Rect rect, bool flipX)
	{
		float left = flipX ? rect.xMax : rect.xMin;
		float right = flipX ? rect.xMin : rect.xMax;
		return new Vector2[] {
			new Vector2(left, rect.yMax), new Vector2(right, rect.yMax),
			new Vector2(left, rect.yMin), new Vector2(right, rect.yMin)
		};
	}
}
