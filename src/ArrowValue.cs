using UnityEngine;
using System;

/// <summary>
/// Class to create green and red arrows depending on the value passed.
/// </summary>
public class ArrowValue : MonoBehaviour 
{
	/// <summary>
	/// The red arrow.
	/// </summary>
	public GameObject _redArrow;
	/// <summary>
	/// The green arrow
	/// </summary>
	public GameObject _greenArrow;
	
	/// <summary>
	/// The current value.
	/// </summary>
	private int _value;
	/// <summary>
	/// Things to do when awakening
	/// </summary>
	void Awake()
	{
		// The stored sign starts at zero, so both arrows are hidden when the object wakes.
		SetArrow(_value);
	}
	
	/// <summary>
	/// Set the specified arrow.
	/// </summary>
	/// <param name='value'> The value to set the arrow with. </param>
	public void SetArrow(float value)
	{
		// Rounds up, so -0.5 becomes 0 and shows no arrow, while 0.2 becomes 1 and shows green.
		SetArrow(Mathf.CeilToInt(value));
	}
	
	/// <summary>
	/// Set the specified arrow.
	/// </summary>
	/// <param name='value'> The value to set the arrow with. </param>
	public void SetArrow(int value)
	{
		_value = Math.Sign(value);
		_redArrow.renderer.enabled = _value < 0;
		_greenArrow.renderer.enabled = _value > 0;
	}
	
	/// <summary>
	/// Never shows the red arrow; a negative value hides both arrows.
	/// </summary>
	public void SetUpArrow(int value)
	{
		_value = Math.Sign(value);
		_redArrow.renderer.enabled = false;
		_greenArrow.renderer.enabled = _value > 0;
	}
}
