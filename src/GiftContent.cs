/*
 * Displays one vault gift as a scroll-list entry, with its icon, the signer's name, the time left
 * and a grab button. Show swaps in a new icon under the anchor and stores the callback and gift
 * data. Update then refreshes the countdown each frame and turns the grab button's collider off
 * whenever the button falls outside the scroll list's area. Pressing grab passes this item to the
 * stored callback, and FadeOutEffect plays an effect and fades the icon out.
 */
using UnityEngine;
using System;
using System.Collections;

public class GiftContent : MonoBehaviour
{
	public Transform _giftAnchor;
	SimpleSprite _giftIcon;
	Action<GiftContent> EventGrabGift;
	public UIButton _grabButton;
	public SpriteText _titleLabel;
	public SpriteText _timeLabel;
	public SpriteText _nameLabel;

	public GuildVaultGiftDescription GiftInfo { get; protected set; }

	void Awake()
	{
		_grabButton.scriptWithMethodToInvoke = this;
		_grabButton.methodToInvoke = "OnGrabGift";
	}

	public void Show(Action<GiftContent> eventGrabGift, GuildVaultGiftDescription giftInfo, GameObject giftIcon)
	{
		// Destroys any icon left from an earlier gift before the new one is parented.
		foreach(Transform t in _giftAnchor)
		{
			Destroy(t.gameObject);
		}

		this.EventGrabGift = eventGrabGift;
		this.GiftInfo = giftInfo;

		_nameLabel.Text = GiftInfo.signedBy;

		Hierarchy.ParentToAndResetLocals(giftIcon.transform, _giftAnchor);
		Hierarchy.SetLayerRecursively(giftIcon, _giftAnchor.gameObject.layer);

		_giftIcon = giftIcon.GetComponentInChildren<SimpleSprite>();
		_giftIcon.SetColor(new Color(1,1,1,1));
		gameObject.SetActiveRecursively(true);
	}

	public void Hide()
	{
		gameObject.SetActiveRecursively(false);
	}

	void Update()
	{
		if(GiftInfo == null)
		{
			return;
		}

		int timeInSecs = GiftInfo.RestingTime;

		_timeLabel.Text = TimeUtil.SecondsToString(timeInSecs);
		if (timeInSecs <= 0)
		{
			_titleLabel.Text = "Expired";
		}
		else
		{
			_titleLabel.Text = "Grab";
		}

		DisableOutList();
	}

	UIPoolScrollList _scrollList;
	void DisableOutList()
	{
		if(_scrollList == null)
		{
			// The scroll list is looked up once through the parent list item and then cached; if
			// no list is found, the check is skipped this frame.
			if(transform.parent.GetComponent<UIListItem>().GetScrollList() != null)
			{
				_scrollList = transform.parent.GetComponent<UIListItem>().GetScrollList() as UIPoolScrollList;
			}
			else
			{
				return;
			}
		}

		Bounds bounds = _scrollList.collider.bounds;
		// Both boxes are moved to z = 0, so only their x and y overlap decides whether the button
		// can be hit.
		bounds.center = new Vector3(bounds.center.x, bounds.center.y);

		Bounds giftBounds = _grabButton.collider.bounds;
		giftBounds.center = new Vector3(giftBounds.center.x, giftBounds.center.y);

		bool insideBounds = giftBounds.Intersects(bounds);
		_grabButton.collider.enabled = insideBounds;
	}

	void OnGrabGift()
	{
		if(EventGrabGift != null)
		{
			EventGrabGift(this);
		}
	}

	public IEnumerator FadeOutEffect(VisualEffect effect)
	{
		if(_giftAnchor != null)
		{
			VisualEffect ve = Instantiate(effect) as VisualEffect;
			Hierarchy.SetLayerRecursively(ve.gameObject, gameObject.layer);
			ve.transform.position = _giftAnchor.position + Vector3.back * 0.1f;
			ve.ClearAndPlay();
			Destroy(ve.gameObject, 3);
		}

		if(_giftIcon == null)
		{
			yield break;
		}

		float totalTime = 1.5f;
		float t = 0;
		Color c = new Color(1,1,1,1);
		// Alpha drops linearly from 1 toward 0 over 1.5 seconds; at t = 0.75 it is 0.5.
		do
		{
			t += Time.deltaTime;
			c.a = 1 - t/totalTime;
			_giftIcon.SetColor(c);
			yield return null;
		}
		while(t < totalTime);
	}
}
