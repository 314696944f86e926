/*
 * Keeps the session token in memory only. The user id is persisted encrypted under the "UserId"
 * preference key, and an id stored in plain form under an older key can be moved into the new one.
 */
using UnityEngine;
using MiscUtils;

public static class PlayerId
{
	private const string _userIdKeyName = "UserId";
	private const string _oldUserIdKeyName = "Core_UserId";
	private static AESCrypt _crypt;
	private static string _token;
	
	static PlayerId ()
	{
		_token = string.Empty;
		_crypt = new AESCrypt();
	}
	
	public static string CoreUserId {
		get {
			string result = ValteRixPlayerPrefs.GetString(_userIdKeyName);
			// A missing or empty stored value returns empty instead of being passed to Decrypt.
			if (string.IsNullOrEmpty(result)) {
				return string.Empty;
			}
			return _crypt.Decrypt(result);
		}
		set {
			ValteRixPlayerPrefs.SetString(_userIdKeyName, _crypt.Encrypt(value));
			ValteRixPlayerPrefs.Save();
		}
	}
	
	/// <summary>
	/// Deletes the old key, then stores its value through CoreUserId, which encrypts and saves.
	/// Does nothing when the old key is absent or empty, so repeated calls are harmless.
	/// </summary>
	public static void ConvertIdToNewFormat() {
		string oldId = ValteRixPlayerPrefs.GetString(_oldUserIdKeyName);
		if (!string.IsNullOrEmpty(oldId)) {
			ValteRixPlayerPrefs.DeleteKey(_oldUserIdKeyName);
			CoreUserId = oldId;
		}
	}
	
	public static string Token {
		get {
			return _token;
		}
	
		set
		{
			_token = value;
		}
	}
}
