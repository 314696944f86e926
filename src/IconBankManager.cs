using System;
using UnityEngine;

/// <summary>
/// Icon prefabs for resources, buildings, researches, pets, heroes, mercenaries and scrolls. Arrays
/// are indexed by the enum value, then by level or variant (clamped to the last one). Every call makes
/// a new copy that the caller owns; framed icons get a copy of Frame around them.
/// </summary>
public class IconBankManager : MonoBehaviour
{
	[Serializable]
	public class IconList
	{
		public GameObject[] icons;
	}

	private static IconBankManager _instance = null;

	public PackedSprite Frame;

	public IconList[] _resourceIcons;
	public IconList[] _buildingIcons;
	public IconList[] _researchIcons;
	public IconList[] _scrollIcons;
	public IconList[] _scrollFeedbacks;
	public GameObject[] _keepUpgradeIcons;
	public GameObject[] _mercenaryIcons;
	public GameObject[] _petIcons;
	public GameObject[] _petSpriteIcons;
	public GameObject[] _characterIcons;

	public static IconBankManager Instance
	{
		get
		{
			if (!_instance)
			{
				_instance = FindObjectOfType(typeof(IconBankManager)) as IconBankManager;
			}
			return _instance;
		}
	}

	private void Awake()
	{
		_instance = this;
	}

	private void OnDestroy()
	{
		_instance = null;
	}

	public GameObject GetResoucesIcon(ResourcesIconType type, int variant)
	{
		return Create(Pick(_resourceIcons[(int)type].icons, variant), false);
	}

	public GameObject GetBuildingIcon(BuildingType type, int level)
	{
		return Create(Pick(_buildingIcons[(int)type].icons, level), false);
	}

	/// <summary>
	/// Research levels start at 1.
	/// </summary>
	public GameObject GetWarmasterResearchesIcon(WarmasterResearch research, int level, bool framed)
	{
		return Create(Pick(_researchIcons[(int)research].icons, level - 1), framed);
	}

	public GameObject GetKeepUpgradeIcon(KeepUpgradeIcon type, bool framed)
	{
		return Create(_keepUpgradeIcons[(int)type], framed);
	}

	public GameObject GetMercenaryIcon(int level, bool framed)
	{
		return Create(Pick(_mercenaryIcons, level), framed);
	}

	public GameObject GetPetIcon(PetType type, bool framed)
	{
		return Create(_petIcons[(int)type], framed);
	}

	public GameObject GetPetSpriteIcon(PetType type)
	{
		return Create(_petSpriteIcons[(int)type], false);
	}

	public GameObject GetCharacterIcon(CharType type, bool framed)
	{
		return Create(_characterIcons[(int)type], framed);
	}

	/// <summary>
	/// ScrollType.None gives the last icon of the scroll.
	/// </summary>
	public GameObject GetScrollIcon(ScrollAsset scroll, ScrollType type)
	{
		return Create(Pick(_scrollIcons[(int)scroll].icons, (int)type), false);
	}

	public GameObject GetScrollFeedback(ScrollAsset scroll, ScrollType type)
	{
		return Create(Pick(_scrollFeedbacks[(int)scroll].icons, (int)type), false);
	}

	private static GameObject Pick(GameObject[] icons, int index)
	{
		return icons[Mathf.Clamp(index, 0, icons.Length - 1)];
	}

	private GameObject Create(GameObject prefab, bool framed)
	{
		GameObject icon = Instantiate(prefab) as GameObject;
		if (framed)
		{
			GameObject frame = Instantiate(Frame.gameObject) as GameObject;
			Hierarchy.ParentToAndResetLocals(frame.transform, icon.transform);
			Hierarchy.LocalPositionZ(frame.transform, -0.1f);
		}
		return icon;
	}
}
