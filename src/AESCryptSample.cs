/*
 * Pressing E encrypts the stored string with AESCrypt and pressing D decrypts it, each time
 * replacing _value with the result and logging both input and output.
 */
using UnityEngine;

public class AESCryptSample : MonoBehaviour {

	public string _value = @"52584e947413d71c0000003b";
	public AESCrypt _crypt;

	public void Awake () {
		_crypt = new AESCrypt();
	}

	private void Update () {
		if (Input.GetKeyDown(KeyCode.E))
		{
			Debug.Log("In Encrypt: "+_value);
			_value = _crypt.Encrypt(_value);
			Debug.LogWarning("Out Encrypt: "+_value);
		}

		if (Input.GetKeyDown(KeyCode.D))
		{
			Debug.Log("In Decrypt: "+_value);
			_value = _crypt.Decrypt(_value);
			Debug.LogWarning("Out Decrypt: "+_value);
		}
	}
}
