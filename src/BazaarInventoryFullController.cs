/*
 * Shows a popup with one hero portrait per character passed in, laid out by the anchor group for
 * that count. A portrait press becomes EventGotoHomeCastleBuilding with the chosen building, and
 * then the popup closes. Show and Hide also toggle the input-filter collider and register or
 * unregister the popup with PopupManager. OnDestroy unregisters again in case the object is
 * destroyed while shown.
 */
using System;
using UnityEngine;

public class BazaarInventoryFullController : MonoBehaviour
{
	[Serializable]
	public class PortraitGroup
	{
		public Transform[] _portraitAnchor;

		public Transform[] PortraitAnchor
		{
			get
			{
				return _portraitAnchor;
			}
		}
	}

	public PortraitGroup[] _portraitGroup;

	public BazaarHeroPortrait _bazaarHeroPortraitPrefab;

	public BoxCollider _inputFilter;

	private BazaarHeroPortrait[] _bazaarHeroPortraits;

	public Action<BuildingType> EventGotoHomeCastleBuilding;

	public void Show(CharType[] inventoryFullCharacters)
	{
		// Portraits from an earlier Show are destroyed here rather than in Hide, so they stay
		// alive while the popup is hidden.
		if (_bazaarHeroPortraits != null && _bazaarHeroPortraits.Length > 0)
		{
			for (int i = 0; i < _bazaarHeroPortraits.Length; i++)
			{
				UnityEngine.Object.Destroy(_bazaarHeroPortraits[i].gameObject);
			}
		}
		_bazaarHeroPortraits = new BazaarHeroPortrait[inventoryFullCharacters.Length];
		for (int j = 0; j < inventoryFullCharacters.Length; j++)
		{
			_bazaarHeroPortraits[j] = UnityEngine.Object.Instantiate(_bazaarHeroPortraitPrefab) as BazaarHeroPortrait;
			// The group is chosen by count: three heroes use _portraitGroup[2] and its anchors 0
			// to 2, so that group needs at least three anchors.
			int groupIndex = inventoryFullCharacters.Length - 1;
			Transform anchor = _portraitGroup[groupIndex].PortraitAnchor[j];
			_bazaarHeroPortraits[j].Show(inventoryFullCharacters[j], anchor);
			_bazaarHeroPortraits[j].EventGotoArmory = OnGotoArmory;
			_bazaarHeroPortraits[j].EventGotoBlacksmith = OnGotoBlacksmith;
			_bazaarHeroPortraits[j].EventGotoWarehouse = OnGotoWarehouse;
		}
		base.gameObject.SetActiveRecursively(true);
		_inputFilter.enabled = true;
		PopupManager.Instance.RegisterPopup(this, false, true);
	}

	public void Hide()
	{
		base.gameObject.SetActiveRecursively(false);
		_inputFilter.enabled = false;
		PopupManager.UnregisterPopup(this);
	}

	private void OnDestroy()
	{
		PopupManager.UnregisterPopup(this);
	}

	private void OnGotoWarehouse()
	{
		if (EventGotoHomeCastleBuilding != null)
		{
			EventGotoHomeCastleBuilding(BuildingType.Warehouse);
		}
		Hide();
	}

	private void OnGotoBlacksmith()
	{
		if (EventGotoHomeCastleBuilding != null)
		{
			EventGotoHomeCastleBuilding(BuildingType.Blacksmith);
		}
		Hide();
	}

	private void OnGotoArmory()
	{
		if (EventGotoHomeCastleBuilding != null)
		{
			EventGotoHomeCastleBuilding(BuildingType.Armory);
		}
		Hide();
	}
}
