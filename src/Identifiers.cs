using UnityEngine;

/// <summary>
/// Request signatures: SHA-1 (lowercase hex) of the signed value followed by a secret, the game's
/// secret unless another is given.
/// </summary>
public static class Identifiers
{
	public static string GetSignature(string value, string secret = null)
	{
		return SHA1Hash.HashAsASCII(value + (secret ?? GameInfo.Secret));
	}

	/// <summary>
	/// The values are signed joined with nothing between them.
	/// </summary>
	public static string GetSignature(string[] values)
	{
		return GetSignature(string.Concat(values));
	}

	public static string GetAdsID()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}
}
