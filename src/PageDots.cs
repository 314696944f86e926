/*
 * Lays out a row of non-interactive button dots as a page indicator and marks the current page
 * through button state.
 */
using UnityEngine;

public class PageDots : MonoBehaviour {
	public GameObject dot;
	
	private GameObject[] dotList;
	private int lastIndex;
	
	public void CreateDots(int number) {
		dotList = new GameObject[number];
		float padding = 0.05f;
		// Dots sit 0.05 apart, starting at -0.025 per dot; four dots land at -0.1, -0.05, 0 and
		// 0.05.
		float start = -padding * number * 0.5f;
		for (int i = 0; i < number; i++) {
			dotList[i] = Instantiate(dot) as GameObject;
			dotList[i].transform.parent = transform;
			
			dotList[i].transform.localPosition = new Vector3(start + (i * padding), -0.02f, -0.7f);
			
			dotList[i].GetComponent<UIButton>().controlIsEnabled = false;
		}
	}
	
	/// <summary>
	/// CreateDots must run first; lastIndex starts at 0, so the first call resets dot 0 to up.
	/// </summary>
	public void UpdateIndex(int newIndex) {
		dotList[lastIndex].GetComponent<UIButton>().SetState((int)UIButton.BUTTONS_STATES.STATE_UP);
		dotList[newIndex].GetComponent<UIButton>().SetState((int)UIButton.BUTTONS_STATES.STATE_SELECTED);
		
		lastIndex = newIndex;
	}
}
