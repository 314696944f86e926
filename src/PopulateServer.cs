/*
 * On Start, clears the core user id, then issues one registration request per entry of _names, or
 * _numberOfPlayers requests otherwise. It waits for each request to complete and then for _delay
 * seconds before starting the next one.
 */
using System.Collections;
using UnityEngine;

public class PopulateServer : MonoBehaviour
{
    public float _delay = 0.1f;
    public int _numberOfPlayers = 20;
    public bool _useNameList;
    public string[] _names;  
    private IEnumerator Start ()
	{
        PlayerId.CoreUserId = string.Empty;
	    if (_useNameList)
	    {
	        int playerCount = 0;
	        while (playerCount < _names.Length)
	        {
	            yield return StartCoroutine(Register(_names[playerCount]));
                ++playerCount;
	        }
	    }
	    else
	    {
	        int playerCount = 0;
	        while (playerCount < _numberOfPlayers)
	        {
	            yield return StartCoroutine(Register(StringUtil.RandomLetters(11)));
	            ++playerCount;
	        }
	    }
        Debug.Log ("Finished");
        yield return null;
	}

    private IEnumerator Register(string userName)
    {
        RegisterRequest registerRequest = new RegisterRequest();
        RequestQueue.Instance.Add(registerRequest);
        yield return StartCoroutine(registerRequest.WaitForCompletion());
        // The pause spaces consecutive requests _delay seconds apart, 0.1 s by default.
        yield return new WaitForSeconds(_delay);
    }
}
