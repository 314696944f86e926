/// <summary>
/// Reads raw LZF data as liblzf's lzf_compress writes it (no header). A control byte below 32 starts a
/// run of control+1 literal bytes; any other is a back-reference of (control >> 5) + 2 bytes, where a
/// length field of 7 adds the next byte, starting ((control &amp; 31) &lt;&lt; 8 | next byte) + 1 bytes back.
/// </summary>
public static class Compressor
{
	/// <summary>
	/// Null when the data is empty, cut short or refers back before its start.
	/// </summary>
	public static byte[] Decompress(byte[] input)
	{
		if (input == null || input.Length == 0)
		{
			return null;
		}
		byte[] output = new byte[input.Length * 4];
		int o = 0;
		int i = 0;
		while (i < input.Length)
		{
			int control = input[i++];
			int length;
			int from;
			if (control < 32)
			{
				length = control + 1;
				if (i + length > input.Length)
				{
					return null;
				}
				from = -1;
			}
			else
			{
				length = control >> 5;
				if (length == 7)
				{
					if (i >= input.Length)
					{
						return null;
					}
					length += input[i++];
				}
				length += 2;
				if (i >= input.Length)
				{
					return null;
				}
				from = o - (((control & 31) << 8 | input[i++]) + 1);
				if (from < 0)
				{
					return null;
				}
			}
			if (o + length > output.Length)
			{
				System.Array.Resize(ref output, System.Math.Max(output.Length * 2, o + length));
			}
			for (int k = 0; k < length; k++)
			{
				// A back-reference may overlap the bytes it is writing, so it copies one byte at a time.
				output[o++] = from < 0 ? input[i++] : output[from + k];
			}
		}
		System.Array.Resize(ref output, o);
		return output;
	}
}
