/*
 * Random helpers that perturb a reading within a percentage band or swap it for one of several
 * alternatives.
 */
using System;
using UnityEngine;

public class NoiseGenerator
{
	/// <summary>
	/// Uniform over the band: reading 100 with percentage 0.1 gives a value from 90 to 110.
	/// CreatesNoiseUp and CreatesNoiseDown use only the upper or lower half.
	/// </summary>
	public static float CreatePercentageNoise(float reading, float percentage)
	{
		//lets try uniform distribution
		return UnityEngine.Random.Range(
			(1 - percentage) * reading,
			(1 + percentage) * reading);
	}

	public static float CreatesNoiseUp(float reading, float percentage)
	{
		return UnityEngine.Random.Range(
			reading,
			(1 + percentage) * reading);
	}

	public static float CreatesNoiseDown(float reading, float percentage)
	{
		return UnityEngine.Random.Range(
			(1 - percentage) * reading,
			reading);
	}

	public static object DisturbReading(object readingOutcome, float percentage, params object[] readingDisturb)
	{
		if (UnityEngine.Random.Range(0f, 1f) < percentage)
		{
			return readingDisturb[UnityEngine.Random.Range(0, readingDisturb.Length)];
		}

		return readingOutcome;
	}

	public static object RandomReading(params object[] readingDisturb)
	{ 
			return readingDisturb[UnityEngine.Random.Range(0, readingDisturb.Length)];
	}
}
