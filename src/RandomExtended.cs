using System.Collections.Generic;
using UnityEngine;

public static class RandomExtended
{
	private const string CHARACTERS = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

	public static T Choice<T>(this T[] options)
	{
		return options[Random.Range(0, options.Length)];
	}

	/// <summary>
	/// The same seed always picks the same option, whatever the global random state.
	/// </summary>
	public static T ChoiceSeeded<T>(T[] options, int seed)
	{
		return options[new System.Random(seed).Next(options.Length)];
	}

	/// <summary>
	/// Returns a shuffled copy; the array passed in keeps its order.
	/// </summary>
	public static T[] Shuffle<T>(this T[] items)
	{
		T[] result = (T[])items.Clone();
		for (int i = result.Length - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			T swap = result[i];
			result[i] = result[j];
			result[j] = swap;
		}
		return result;
	}

	/// <summary>
	/// -1 or 1 with equal chance.
	/// </summary>
	public static float RandomDirection()
	{
		return Random.value < 0.5f ? -1f : 1f;
	}

	/// <summary>
	/// Letters and digits.
	/// </summary>
	public static string GenerateString(int length)
	{
		return StringUtil.RandomString(length, CHARACTERS);
	}
}
