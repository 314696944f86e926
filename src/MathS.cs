using UnityEngine;

/// <summary>
/// Interpolation helpers; the plain forms clamp t or the result to [0, 1], the Unclamped forms do not.
/// </summary>
public static class MathS
{
	public static float Lerp(float from, float to, float t)
	{
		return LerpUnclamped(from, to, Mathf.Clamp01(t));
	}

	public static float LerpUnclamped(float from, float to, float t)
	{
		return from + (to - from) * t;
	}

	public static float InverseLerp(float from, float to, float value)
	{
		return Mathf.Clamp01(InverseLerpUnclamped(from, to, value));
	}

	/// <summary>
	/// Equal ends give 0.
	/// </summary>
	public static float InverseLerpUnclamped(float from, float to, float value)
	{
		return from == to ? 0f : (value - from) / (to - from);
	}

	public static Color ColorLerp(Color from, Color to, float t)
	{
		return new Color(LerpUnclamped(from.r, to.r, t), LerpUnclamped(from.g, to.g, t), LerpUnclamped(from.b, to.b, t), LerpUnclamped(from.a, to.a, t));
	}
}
