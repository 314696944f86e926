using System;
using System.Globalization;
using System.Text;

public static class StringUtil
{
	private const string LETTERS = "abcdefghijklmnopqrstuvwxyz";

	public static string RandomLetters(int length)
	{
		return RandomString(length, LETTERS);
	}

	/// <summary>
	/// length characters drawn from characters; RandomString(3, "*") is "***".
	/// </summary>
	public static string RandomString(int length, string characters)
	{
		StringBuilder builder = new StringBuilder(length);
		for (int i = 0; i < length; i++)
		{
			builder.Append(characters[UnityEngine.Random.Range(0, characters.Length)]);
		}
		return builder.ToString();
	}

	/// <summary>
	/// Replaces every occurrence, matched with the given comparison.
	/// </summary>
	public static string Replace(string text, string oldValue, string newValue, StringComparison comparison)
	{
		StringBuilder builder = new StringBuilder();
		int start = 0;
		int index = text.IndexOf(oldValue, comparison);
		while (index >= 0)
		{
			builder.Append(text, start, index - start).Append(newValue);
			start = index + oldValue.Length;
			index = text.IndexOf(oldValue, start, comparison);
		}
		return builder.Append(text, start, text.Length - start).ToString();
	}

	/// <summary>
	/// "José" becomes "Jose", for fonts without accented letters.
	/// </summary>
	public static string RemoveAccents(string text)
	{
		StringBuilder builder = new StringBuilder();
		foreach (char c in text.Normalize(NormalizationForm.FormD))
		{
			if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
			{
				builder.Append(c);
			}
		}
		return builder.ToString().Normalize(NormalizationForm.FormC);
	}

	/// <summary>
	/// Splits a name at its capitals: "VeryRare" becomes "Very Rare".
	/// </summary>
	public static string Nicify(string name)
	{
		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < name.Length; i++)
		{
			if (i > 0 && char.IsUpper(name[i]) && !char.IsUpper(name[i - 1]))
			{
				builder.Append(' ');
			}
			builder.Append(name[i]);
		}
		return builder.ToString();
	}

	public static int GetASCIISum(string text)
	{
		int sum = 0;
		foreach (char c in text)
		{
			sum += c;
		}
		return sum;
	}
}
