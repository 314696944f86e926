/*
 * Keeps one shared, signature-checked data table. UpdateVersion verifies a downloaded table,
 * caches it and its signature under the temporary cache path, then deserializes it through
 * ThreadedJsonDeserialization, and InitFromDisk reloads that cache. Both coroutines assign the
 * table only after the check passes and parsing finishes, so until then the version getters return
 * "None" and Info is null.
 */
using System;
using UnityEngine;
using System.IO;
using JsonFx.Json;
using System.Collections;

public class TBTable
{
	private const string SECRET = "YOUR_TABLE_SIGNING_SECRET";

	private static TBTable _instance;
	public static TBTable Instance {
		get {
			if (_instance == null)
			{
				_instance = new TBTable();
			}
			return _instance;
		}
	}
	
	private SchemaTBTable _table;
	
	private static string TABLE_PATH = Application.temporaryCachePath + "/table.txt";
	private static string SIG_PATH = Application.temporaryCachePath + "/sig.txt";

	public string GetVersion()
	{
		if (_table != null)
		{
			return _table.GetVersion();
		}
		return "None";
	}

	public string GetABTestingVersion()
	{
		if (_table != null)
		{
			return _table.GetABTestingVersion();
		}
		return "None";
	}

	/// <summary>
	/// Nothing is written unless the signature matches, and the signature covers the plaintext, so
	/// the table file may be stored encrypted while sig.txt holds the same signature.
	/// </summary>
	public IEnumerator UpdateVersion(string newVersion, string newTable, string newSig)
	{
		if (!MatchesSignature(newTable, newSig))
		{
			Debug.LogWarning("Signature does not match");
			yield break;
		}

		AESCrypt crypt = new AESCrypt();
		using (StreamWriter sw = new StreamWriter(TABLE_PATH))
		{
			if (GameInfo.encryptTable)
			{
				sw.Write(crypt.Encrypt(newTable));
			}
			else
			{
				sw.Write(newTable);
			}
		}
		
		using (StreamWriter sw = new StreamWriter(SIG_PATH))
		{
			sw.Write(newSig);
		}
		
		ThreadedJsonDeserialization<SchemaTBTable> deserialization = new ThreadedJsonDeserialization<SchemaTBTable>(newTable); 

		// Polling once per frame lets the calling coroutine wait for the parse without blocking
		// the frame loop.
		while (deserialization.IsDone() == false)
		{
			yield return null;
		}
		
		_table = deserialization.GetResult();
	}
	
	public IEnumerator InitFromDisk()
	{
		if (File.Exists(TABLE_PATH) && File.Exists(SIG_PATH))
		{
			string tableString;
			using (StreamReader sr = new StreamReader(TABLE_PATH))
			{
				tableString = sr.ReadToEnd();
				// A file lacking the version key is treated as encrypted and decrypted before the
				// signature check, because the signature was computed over plaintext.
				if (!IsTableValid(tableString))
				{
					AESCrypt crypt = new AESCrypt();
					tableString = crypt.Decrypt(tableString);
				}
			}
			
			string sigString;
			using (StreamReader sr = new StreamReader(SIG_PATH))
			{
				sigString = sr.ReadToEnd();	
			}
			
			if (MatchesSignature(tableString, sigString))
			{
				ThreadedJsonDeserialization<SchemaTBTable> deserialization = new ThreadedJsonDeserialization<SchemaTBTable>(tableString); 
				
				while (deserialization.IsDone() == false)
				{
					yield return null;
				}
				
				_table = deserialization.GetResult();
			}
			else
			{
				Debug.LogWarning("Signature does not match");
			}
		}
	}
	
	public bool IsTableValid( string tableString )
	{
		return tableString.Contains("\"spreadsheetVersion\":");
	}
	
	public static bool MatchesSignature(string fileString, string sigString)
	{
		// The expected signature is the SHA-1 of the secret prefixed to the text, compared against
		// the stored string exactly.
		string value = SECRET + fileString;
		string sig = SHA1Hash.HashAsASCII(value);
		return sigString == sig;
	}
	
	public static SchemaTBTable Info
	{
		get { return Instance._table; }
	}
}
