/*
 * Holds references to a reward bar's bar object and value label.
 */
using UnityEngine;

public class RewardBar : MonoBehaviour {

	public GameObject currentBar;
	public SpriteText valueText;
	
}
