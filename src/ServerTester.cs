/*
 * Debug screen with one full-width button per test URL, covering success, error codes, a timeout,
 * an external site and a host name that should not resolve. Each press sends a GET and logs the
 * result, the error and the elapsed time.
 */
using UnityEngine;
using System.Collections;

public class ServerTester : MonoBehaviour {
	
	private bool requesting;
	
	private static readonly string[] urls = new string[7] {
		GameInfo.ServerUrl + "/200",
		GameInfo.ServerUrl + "/404",
		GameInfo.ServerUrl + "/500",
		GameInfo.ServerUrl + "/666",
		GameInfo.ServerUrl + "/timeout",
		"http://www.google.com",
		"http://www.sjnofijdsiofjiosdfjios.com"
	};
	
	void OnGUI() {
		// While a test is running no buttons are drawn, so only one request runs at a time.
		if (requesting) {
			return;
		}
		float width = Screen.width;
		float height = Screen.height;
		
		for (int i = 0; i < 7; ++i) {
			// Each button takes a tenth of the screen height, stacked from the top, so the seven
			// buttons fill the top 70%.
			if (GUI.Button(new Rect(0, i * height * 0.1f, width, height * 0.1f), urls[i])) {
				StartCoroutine(Test(urls[i]));	
			}
		}
	}
	
	private IEnumerator Test(string url) {
		
		requesting = true;
	
		float savedTime = Time.time;
		Debug.Log("Accessing " + url);
		var wwwRequest = new WWWGetRequest(url);
		yield return StartCoroutine(wwwRequest.Execute());
		Debug.Log ("result " + wwwRequest.GetResult());
		Debug.Log ("error " + wwwRequest.GetError());
		// Elapsed game time, rounded up to whole milliseconds.
		Debug.Log ("ping " + Mathf.CeilToInt((Time.time - savedTime) * 1000) + " ms");
		
		requesting = false;
	}

}
