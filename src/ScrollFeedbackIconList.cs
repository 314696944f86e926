/*
 * Shows an icon for each active battle scroll, stacking the icons downward under this object.
 * Update removes the icons of scrolls that are no longer active and restacks the rest. Init must
 * run first, since Update does nothing while the list is null.
 */
using UnityEngine;
using System.Collections.Generic;

// this class is just in charge of spawning battle scrolls icon at the debrief screen
public class ScrollFeedbackIconList : MonoBehaviour
{
	private class ScrollIcon
	{
		public ScrollAsset _type;
		public GameObject _icon;

		public ScrollIcon(ScrollAsset type, GameObject icon)
		{
			_type = type;
			_icon = icon;
		}
	}

	public float _firstYOffset;
	public float _yOffset;

	private ScrollAsset[] _battleScrolls = {
		ScrollAsset.scrollHeroDmg,
		ScrollAsset.scrollHeroHp,
		ScrollAsset.scrollHeroXp
	};
	
	private List<ScrollIcon> _scrollIconList;

	public void Init()
	{
		// first we find which scroll the player currently has active, then attach it as child
		// to this object (HomeCastle_Battle_Debrief->ScrollContainer)
		_scrollIconList = new List<ScrollIcon>();

		GameObject icon = null;

		float y = _firstYOffset;
		foreach (var scroll in _battleScrolls)
		{
			if (CacheScrolls.IsActive(scroll, ScrollType.Inferior))
			{
				// The Inferior icon wins when both grades are active.
				icon = IconBankManager.Instance.GetScrollIcon( scroll, ScrollType.Inferior);
			}
			else if (CacheScrolls.IsActive(scroll, ScrollType.Superior))
			{
				icon = IconBankManager.Instance.GetScrollIcon(scroll, ScrollType.Superior);
			}
			if (icon != null)
			{
				ScrollIcon scrollIcon = new ScrollIcon(scroll, icon);
				_scrollIconList.Add(scrollIcon);
				scrollIcon._icon.gameObject.SetLayerRecursively(gameObject.layer);
				scrollIcon._icon.transform.ParentToAndResetLocals(transform);
				// Icons sit at x -0.77, the first at _firstYOffset and each next one _yOffset
				// lower.
				scrollIcon._icon.transform.localPosition = new Vector3(-0.77f, y, 0f);
				y -= _yOffset;
			}
			// Reset so that a scroll with neither grade active does not reuse the previous icon.
			icon = null;
		}

	}

	void Update()
	{
		if (_scrollIconList != null)
		{
			int removedCount = _scrollIconList.RemoveAll(obj =>
			{
				if (!CacheScrolls.IsActive(obj._type))
				{
					Destroy(obj._icon);
					return true;
				}
				return false;
			});
			if (removedCount > 0 && _scrollIconList.Count > 0)
			{
				// Restacking starts at y 0 and runs only when something was removed and icons
				// remain.
				float y = 0.0f;
				foreach (var icon in _scrollIconList)
				{
					icon._icon.transform.localPosition = new Vector3(-0.77f, y, 0f);
					y -= _yOffset;
				}
			}
		}
	}
}
