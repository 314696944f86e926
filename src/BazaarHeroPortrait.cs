/*
 * Shows one hero's portrait and name under an anchor. On press it raises one of three navigation
 * events, chosen by whether the hero is in the party and which buildings are built.
 */
using System;
using UnityEngine;

public class BazaarHeroPortrait : MonoBehaviour
{
	public GameObject _inYourTeam;

	public PackedSprite _portrait;

	public SpriteText _name;

	private bool _heroInTeam;

	public Action EventGotoArmory;

	public Action EventGotoBlacksmith;

	public Action EventGotoWarehouse;

	public void Show(CharType charType, Transform anchor)
	{
		_heroInTeam = CacheTeamInfo.IsHeroOnParty(charType);
		_portrait.SetFrame(charType.ToString(), 0);
		_name.Text = CharInformation.HeroNameAtArmory(charType);
		Hierarchy.ParentToAndResetLocals(base.gameObject.transform, anchor);
	}

	/// <summary>
	/// A hero in the party goes to the Warehouse if it is built, otherwise to the Blacksmith. Any
	/// other hero goes to the Armory. When no fitting building exists, only a warning is logged and
	/// no event fires.
	/// </summary>
	public void OnPress()
	{
		if (_heroInTeam)
		{
			if (CacheHomeCastle.IsBuildingBuilt(BuildingType.Warehouse))
			{
				if (EventGotoWarehouse != null)
				{
					EventGotoWarehouse();
				}
			}
			else if (CacheHomeCastle.IsBuildingBuilt(BuildingType.Blacksmith))
			{
				if (EventGotoBlacksmith != null)
				{
					EventGotoBlacksmith();
				}
			}
			else
			{
				Debug.LogWarning("Can't go to Blacksmith since the player doesn't built it yet.");
			}
		}
		else if (CacheHomeCastle.IsBuildingBuilt(BuildingType.Armory))
		{
			if (EventGotoArmory != null)
			{
				EventGotoArmory();
			}
		}
		else
		{
			Debug.LogWarning("Can't go to Armory since the player doesn't built it yet.");
		}
	}

	public void Update()
	{
		if (!_heroInTeam && _inYourTeam.active)
		{
			_inYourTeam.SetActiveRecursively(false);
		}
	}
}
