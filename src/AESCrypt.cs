using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES-256 (CBC, PKCS7) over UTF-8 text; the cipher text is Base64, so it can be stored as a string.
/// </summary>
public class AESCrypt
{
	private const string KEY = "YOUR_PLAYER_ID_ENCRYPTION_KEY_32";
	private const string IV = "YOUR_INIT_VECTOR";

	public string Encrypt(string plainText)
	{
		using (Aes aes = this.CreateAes())
		using (ICryptoTransform encryptor = aes.CreateEncryptor())
		{
			byte[] plain = Encoding.UTF8.GetBytes(plainText);
			return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
		}
	}

	public string Decrypt(string cipherText)
	{
		using (Aes aes = this.CreateAes())
		using (ICryptoTransform decryptor = aes.CreateDecryptor())
		{
			byte[] cipher = Convert.FromBase64String(cipherText);
			return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
		}
	}

	private Aes CreateAes()
	{
		Aes aes = Aes.Create();
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		aes.Key = Encoding.ASCII.GetBytes(KEY);
		aes.IV = Encoding.ASCII.GetBytes(IV);
		return aes;
	}
}
