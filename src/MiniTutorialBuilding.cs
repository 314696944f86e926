/*
 * Extends the mini tutorial with an arrow-only form: the second constructor shows a dialog and a
 * green arrow at a given transform, and records in player prefs that this hint has been shown,
 * which IsFirstBuild reads back. Update and Finish fall back to the base behaviour when no arrow
 * exists, as with the first constructor.
 */
using System;

public class MiniTutorialBuilding : MiniTutorial
{
	TutorialArrow _arrow;
	BuildingType _buildingType;
	UnityEngine.Transform _arrowPosition;
	
	public MiniTutorialBuilding(Building building,UnityEngine.Vector2 offsetHand, string dialog, string dialog2) : base(building, offsetHand, dialog, dialog2)
	{

	}

	public MiniTutorialBuilding(BuildingType buildingType, UnityEngine.Transform arrowPosition, string dialog , string dialog2, UnityEngine.Vector2 offSet, float angle) : base(dialog, dialog2)
	{
		_buildingType = buildingType;
		_arrowPosition = arrowPosition;
		_arrow = PopupUtil.CreateTutorialArrowGreen();
		_arrow.Setup(arrowPosition, offSet, angle, true, false);
		ValteRixPlayerPrefs.SetInt("MiniTutorialBuilding", 1);
	}
	
	public override void Update()
	{
		if (_arrow == null)
		{
			base.Update();
			return;
		}
		_timeToDie -= UnityEngine.Time.deltaTime;
		if (_arrowPosition == null)
		{
			Finish();
		}
		else if(_timeToDie < 0.0f)
		{
			Finish();
		}
		else if((_timeToDie < (TIME_TO_DIE - 1.0f)) && PopupManager.Instance.IsAnyPopupOpen())
		{
			Finish();
		}
		else if (_buildingType != BuildingType.Invalid)
		{
			if (CacheHomeCastle.GetBuildingBasicInfo(_buildingType).IsUpgrading() == false)
			{
				Finish();
			}
		}
	}
	
	public static bool IsFirstBuild()
	{
		int firstBuild = ValteRixPlayerPrefs.GetInt("MiniTutorialBuilding", 0);
		return firstBuild == 0;
	}
	
	public override void Finish()
	{
		if (_arrow == null)
		{
			base.Finish();
			return;
		}
		if(!_finished)
		{
			_dialog.Hide();
			UnityEngine.Object.Destroy(_arrow.gameObject);
			_finished = true;
		}
	}
}
