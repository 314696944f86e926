using System.Collections.Generic;

/// <summary>
/// Equality on the enum value itself, for dictionaries keyed by CharType.
/// </summary>
public class CharTypeComparer : IEqualityComparer<CharType>
{
	public bool Equals(CharType x, CharType y)
	{
		return x == y;
	}

	public int GetHashCode(CharType type)
	{
		return type.GetHashCode();
	}
}
