using UnityEngine;

/// <summary>
/// Shrinks the characters of this SpriteText until its text fits in _limitHeight. It never grows them.
/// </summary>
public class ResizeSpriteText : MonoBehaviour
{
	public float _limitHeight;

	private float _initialCharacterSize;

	private void Awake()
	{
		_initialCharacterSize = GetComponent<SpriteText>().characterSize;
	}

	public void Start()
	{
		SpriteText label = GetComponent<SpriteText>();
		label.SetCharacterSize(_initialCharacterSize);
		if (label.TotalHeight > _limitHeight)
		{
			label.SetCharacterSize(_initialCharacterSize * _limitHeight / label.TotalHeight);
		}
	}
}
