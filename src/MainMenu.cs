/*
 * Draws one Play button with Unity's immediate-mode GUI at the top-left, with a height of 10% of
 * the screen height, which loads the scene at build index 2 when clicked.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	void OnGUI ()
	{
		float btnW = 100f;
		float btnH = Screen.height * 0.1f;
		
		float btnX = 10f;
		float btnY = 0f;
		
		float pad = Screen.height * 0.05f;
		
		if (GUI.Button (new Rect(btnX, btnY, btnW, btnH), "Play")) {
			Application.LoadLevel(2);
		}
		
		btnY += btnH + pad;
	}
	
	public void AlertBtnClicked (string message)
	{
		if (message == "OK") {
		}
		else if (message == "Cancel") {
		}
	}
	
	void OnDestroy ()
	{
	}
}
