/*
 * Sets up one scroll feedback entry: it moves the icon under the anchor at quarter scale on the
 * frame's layer, tints the frame and shows the name upper-cased.
 */
using System;
using UnityEngine;

public class ScrollFeedback : MonoBehaviour
{
	public Transform _iconAnchor;
	public PackedSprite _backFrame;
	public SpriteText _text;

	public void Init(ScrollAsset type, GameObject icon, Color color)
	{
		icon.transform.ParentToAndResetLocals(_iconAnchor);
		icon.transform.localScale *= 0.25f;
		icon.layer = _backFrame.gameObject.layer;
		_backFrame.SetColor(color);
		_text.Text = CacheScrolls.GetName(type).ToUpper();
	}
}
