/*
 * References title, icon container and points label; Init does nothing.
 */
using UnityEngine;

public class EventContent : MonoBehaviour
{
	public SpriteText _titleLabel;
	
	public Transform _iconContainer;
	
	public SpriteText _pointsLabel;

	public void Init()
	{
	}
}
