/*
 * Keeps itself alive across scene loads, then destroys its own component one frame into Start. Two
 * helpers read and set a saved flag of 1 in player prefs.
 */
using System.Collections;
using UnityEngine;

public class AdNetworkRegister : MonoBehaviour
{
	private const string _isAdNetworkRegisteredKey = "isAdNetworkRegistered";
	private const int _retryTimeInSeconds = 10;

	public void Awake()
	{
		DontDestroyOnLoad(this);
	}

	private IEnumerator Start()
	{
		yield return null;
		Destroy(this);
		yield break;
	}

	private bool IsAdNetworkRegisted()
	{
		return ValteRixPlayerPrefs.GetInt("isAdNetworkRegistered") == 1;
	}

	private void SetAdNetworkRegisted()
	{
		ValteRixPlayerPrefs.SetInt("isAdNetworkRegistered", 1);
		ValteRixPlayerPrefs.Save();
	}
}
