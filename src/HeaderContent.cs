/*
 * Sizes a header made of an owner-name label and an optional guild-name label. Init sets the texts
 * and measures the vertical span from the owner label's top to the bottom of the lowest visible
 * label, storing it once in local units and once scaled by the transform's lossyScale.x.
 * ContentArea shifts the scaled rect by the transform's world position.
 */
using UnityEngine;
using System;

public class HeaderContent : MonoBehaviour {

	public Rect _contentArea;
	
	/// <summary>
	/// Same span as _contentArea but in unscaled local units; kept out of the inspector because
	/// Init overwrites it.
	/// </summary>
	[HideInInspector]
	public Rect _realContentArea;

	public SpriteText _ownerNameLabel;

	public SpriteText _guildNameLabel;

	public SpriteText _timestampLabel;

	private bool _init = false;
	public bool Initialized {
		get { return _init; }
	}

	/// <summary>
	/// Only x and y are offset by the world position; width and height stay as stored.
	/// </summary>
	public Rect ContentArea {
		get {
			return new Rect(transform.position.x + _contentArea.x, transform.position.y + _contentArea.y, _contentArea.width , _contentArea.height);
		}
	}

	public Rect TotalArea {
		get {
			return ContentArea;
		}
	}

	public void Init(string ownerName, string guildName, string timestamp) {
		_init = true;

		_ownerNameLabel.Text = ownerName;
	
		_guildNameLabel.Text = guildName;

		float top = 0.0f;
		float down = 0.0f;
		float border = 0.0f;

		// Without a guild name the span ends at the owner label's bottom; otherwise it extends to
		// the guild label's bottom.
		if (String.IsNullOrEmpty(guildName)) {
			down = _ownerNameLabel.transform.localPosition.y + _ownerNameLabel.UnclippedTopLeft.y + border;
			top = _ownerNameLabel.transform.localPosition.y + _ownerNameLabel.UnclippedBottomRight.y - border;
		} else {
			down = _ownerNameLabel.transform.localPosition.y + _ownerNameLabel.UnclippedTopLeft.y + border;
			top = _guildNameLabel.transform.localPosition.y + _guildNameLabel.UnclippedBottomRight.y - border;
		}

		// Order of down and top doesn't matter: height uses Mathf.Abs and the center is their
		// midpoint; e.g. down 0.53 and top 0.43 give height 0.1 and center 0.48.
		_realContentArea.height = Mathf.Abs(down - top);
		_realContentArea.center = new Vector2(0.0f, Mathf.Lerp(down, top, 0.5f));

		// Scaling by lossyScale.x alone assumes uniform scale; with scale 2 the example above
		// becomes height 0.2 and center 0.96.
		top *= transform.lossyScale.x;
		down *= transform.lossyScale.x;
		
		_contentArea.height = Mathf.Abs(down - top);
		_contentArea.center = new Vector2(0.0f, Mathf.Lerp(down, top, 0.5f));
	}

	void OnDrawGizmos() {
	}
}
