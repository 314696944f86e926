public static class DiscreteMath
{
	public static int NumberOfSetBits(int value)
	{
		uint bits = (uint)value;
		int count = 0;
		while (bits != 0)
		{
			count += (int)(bits & 1);
			bits >>= 1;
		}
		return count;
	}

	/// <summary>
	/// Never negative for a positive modulus: Mod(-1, 5) is 4.
	/// </summary>
	public static int Mod(int value, int modulus)
	{
		int result = value % modulus;
		return result < 0 ? result + modulus : result;
	}
}
