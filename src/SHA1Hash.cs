using System.Security.Cryptography;
using System.Text;

public static class SHA1Hash
{
	/// <summary>
	/// SHA-1 of the text's ASCII bytes, as 40 lowercase hex digits.
	/// </summary>
	public static string HashAsASCII(string text)
	{
		byte[] hash;
		using (SHA1 sha = SHA1.Create())
		{
			hash = sha.ComputeHash(Encoding.ASCII.GetBytes(text));
		}
		StringBuilder hex = new StringBuilder(hash.Length * 2);
		foreach (byte b in hash)
		{
			hex.AppendFormat("{0:x2}", b);
		}
		return hex.ToString();
	}
}
