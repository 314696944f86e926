/*
 * Runs a short guided hint: a dialog with a portrait, plus, in the building form, an arrow
 * controller aimed at the building and a pointing hand on its construction spot or upgrade button.
 * The owner calls Update every frame until IsFinished returns true. Update counts down TIME_TO_DIE
 * seconds and calls Finish when time runs out or, after the first second, when any popup is open.
 * Finish tears down the dialog, arrow and hand, and the _finished guard means it does so only
 * once.
 */
using UnityEngine;

public class MiniTutorial
{
	public const float TIME_TO_DIE = 10.0f;
	
	protected float _timeToDie;
	protected bool _finished;
	protected Building _building;
	
	protected GoArrowController _goArrowController;
	protected TutorialDialog _dialog;
	protected TutorialDrag _hand;
	
	public MiniTutorial(Building building, Vector2 offsetHand, string dialog = "M'lord, upgrade the Keep by the village entrance in order to expand our buildings.", string dialog2 = "Upgrade your Keep", PortraitFace portrait = PortraitFace.GameAssistant)
	{
		_building = building;
		_finished = false;
		_timeToDie = TIME_TO_DIE;
		_dialog = PopupUtil.CreateDialog(dialog, dialog2, TutorialDialog.Side.Left, portrait);
		
		_goArrowController = new GoArrowController(LevelManager.GetInstance(), 1.2f);
		_goArrowController.SetTarget(_building.transform);
		
		_hand = PopupUtil.CreateTutorialDrag();
		Transform transform;
		bool alsoTransformTarget = false;
		if(CacheHomeCastle.GetBuildingBasicInfo(_building.buildingType).FloorIndexToBuild == 0)
		{
			transform = _building.GetConstructionTrasform();
		}
		else
		{
			transform = _building.GetUpgradeButton().transform;
		}

		_hand.SetupAsSinglePosition(transform, offsetHand, 0.0f, true, alsoTransformTarget);
		
		Update();
	}
	
	/// <summary>
	/// Dialog-only form: no building, arrow or hand are created, so _goArrowController stays null
	/// and Update only runs the countdown; SetupHand must not be called on this form because
	/// _building is unset.
	/// </summary>
	public MiniTutorial(string dialog, string dialog2)
	{
		_finished = false;
		_timeToDie = TIME_TO_DIE;
		_dialog = PopupUtil.CreateDialog(dialog, dialog2, TutorialDialog.Side.Left, PortraitFace.Cannoneer);
	}

	public void SetupHand()
	{
		if(CacheHomeCastle.GetBuildingBasicInfo(_building.buildingType).FloorIndexToBuild != 0)
		{
			Transform transform = _building.GetButtonForUpgradableFloor().transform;
			_hand.SetupAsSinglePosition(transform,Vector2.zero, 0f, true, false);
		}
		else
		{
			_hand.SetupAsSinglePosition(_building.GetUpgradeButton().transform, Vector2.zero, 0f, true, false);
		}
	}
	
	public virtual void Update()
	{
		if(_goArrowController != null)
		{
			_goArrowController.Update();
		
			if(_goArrowController.IsDisplaying())
			{	
				_hand.Hide();			
			}
			else
			{
				_hand.Show();
			}	
		}
		
		_timeToDie -= Time.deltaTime;
		
		if(_timeToDie < 0.0f)
		{
			Finish();
		}
		else if(_timeToDie < (TIME_TO_DIE - 1.0f))
		{
			if(PopupManager.Instance.IsAnyPopupOpen())
			{
				Finish();
			}
		}
	}

	public bool IsFinished()
	{
		return _finished;
	}
	
	public virtual void Finish()
	{
		Debug.Log("Finish");
		
		if(!_finished)
		{
			_dialog.HideAndDestroy();
			
			if(_goArrowController != null)
			{
				_goArrowController.Dispose();
				Object.Destroy(_hand.gameObject);	
			}	
			_finished = true;
		}
	}
}
