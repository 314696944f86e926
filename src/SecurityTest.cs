using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System.Text;

public class SecurityTest : MonoBehaviour
{
		
	// Use this for initialization
	IEnumerator Start ()
	{
		string playerID = PlayerId.CoreUserId;
		
		SHA1 sha = new SHA1CryptoServiceProvider();
		// The signature is the lowercase hex SHA-1 of the ASCII player id followed by
		// GameInfo.Secret. The 20 hash bytes give 40 hex characters.
		byte[] loginHash = sha.ComputeHash( Encoding.ASCII.GetBytes( playerID+GameInfo.Secret ) );
		
		// Create a new Stringbuilder to collect the bytes
        // and create a string.
        StringBuilder loginHex = new StringBuilder( loginHash.Length * 2 );

        // Loop through each byte of the hashed data 
        // and format each one as a hexadecimal string.
        foreach (byte b in loginHash )
            loginHex.AppendFormat("{0:x2}", b);

        string loginSignature = loginHex.ToString();
		
		string url = GameInfo.ServerUrl+"/players/" + playerID + "/signature/" + loginSignature;
		
		print (GameInfo.ServerUrl+"/players/" + playerID);
		
        WWW login = new WWW(url);
        // The coroutine resumes only after the request finishes, so error and text are final when
        // printed.
        yield return login;
		
		print (login.error);
		print (login.text);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
