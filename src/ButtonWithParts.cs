/*
 * Keeps a UIButton and its extra sprite parts on the same state index. The stored index is
 * reapplied to all of them every frame, so SetState only takes effect on the next Update.
 */
using UnityEngine;

public class ButtonWithParts : MonoBehaviour {
	
	public UIButton _mainButton;
	
	public PackedSprite[] _buttonParts;
	
	int _index;
	
	private void Update()
	{
		_mainButton.SetState(_index);
		
		System.Array.ForEach(_buttonParts, obj => obj.SetState(_index));
	}
	
	public void SetState(int stateIndex)
	{
		_index = stateIndex;
	}
}
