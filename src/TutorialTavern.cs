/*
 * A one-shot guided tutorial walks the player through the Tavern in four saved stages: build it,
 * enter it, hire a mercenary, and learn how to call the mercenary in battle. The static
 * CheckForTutorial coroutine polls every frame and creates a TutorialTavern when the saved stage
 * and the game state fit. Start then runs the steps in order, and each step skips itself based on
 * the saved stage, so a session can resume partway through. Steps wait on building and popup
 * events, share the dialog, arrow and hand fields, and can halt later steps through
 * _continueSteps. Terminate tears everything down.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Controls the Tavern tutorial.
/// </summary>

public class TutorialTavern : MonoBehaviour
{
	#region Constants

	const string buildTavernStepMainText = "There is a new mercenary in our village's Tavern M'lord. Go to the Tavern.";
	const string buildTavernStepActionText = "Build a Tavern";

	const string enterTavernStepMainText = "The Tavern attracts various types mercenaries whom you can hire to strengthen your team.";
	const string enterTavernStepActionText = "Tap to enter the Tavern";
	
	const string battleTavernStepMainText = "The mercenary will join your team in battle when you tap and drag the double crossed axes.";
	const string battleTavernStepActionText = "Tap to continue";
	
	#endregion
	
	#region Public Properties
	
	/// <summary>
	/// The flag is static, so it is shared across instances. CheckForTutorial reads it to avoid
	/// starting a second tutorial. Init sets it, and both Terminate and OnDestroy clear it.
	/// </summary>
	static bool _isActive = false;
    public static bool IsActive { get { return _isActive; } }
	
	#endregion
	
	#region Public Methods
	
	public static bool CanInitTutorial(TavernTutorialType type)
	{
		// The next stage to do must equal the requested type, on top of the general conditions
		// below.
		return CacheTutorial.GetNextTavernTutorialToDo()==type && 
			   CanInitTutorial();
	}
	
	public static bool CanInitTutorial()
    {
        // The tutorial must not be over, the team must have at least one mercenary, and no
        // building may be upgrading. The last clause amounts to "the tavern can be built or is
        // already built".
        return (!CacheTutorial.IsTutorialOver(TutorialType.Tavern) && 
                CacheMercenaries.MercenaryCount > 0 && 
                CacheHomeCastle.GetBuildingOnUpgrade() == BuildingType.Invalid &&
                ((CacheHomeCastle.CanBuild(BuildingType.Tavern, 0) && !CacheHomeCastle.IsBuildingBuilt(BuildingType.Tavern, 0)) ||
                CacheHomeCastle.IsBuildingBuilt(BuildingType.Tavern, 0))
                );
    }
	
	public static TutorialTavern Create()
	{
		GameObject tutorialObject = new GameObject("TutorialTavern");
		return tutorialObject.AddComponent<TutorialTavern>();
	}
	
	/// <summary>
	/// Create and Init are called back to back, so the fields are set before Unity runs Start on
	/// the next frame.
	/// </summary>
	public void Init(Building building, MenuTavernController controller)
	{
		_building = building;
		_tavernController = controller;
		_isActive = true;
	}
	
	#endregion
	
	#region Monobehaviour Methods
	
	/// <summary>
	/// Each step returns at once when its stage is already saved or _continueSteps is false.
	/// Terminate therefore always runs after the last step.
	/// </summary>
	IEnumerator Start()
	{
		// Step 1 : Build tavern
		yield return StartCoroutine(BuildTavernStep());

		// Step 2 : Enter tavern
		yield return StartCoroutine(EnterTavernStep());

		yield return StartCoroutine(UseTavernStep());

		// Step 4 : Battle with tavern
		yield return StartCoroutine(BattleTavernStep());
		
		Terminate();
	}

	void OnBuildingActivate()
	{
		_buildingActivated = true;
	}
	
	void Terminate()
    {
        Object.Destroy(this.gameObject);
		_isActive = false;
		// Upgrading is turned back on only if EnterTavernStep turned it off and was cut short
		// before restoring it.
		if ( _upgradingDisabled && _building != null )
		{
			_building.EnableForUpgrading();
			_building.RefreshUpgradeButtonsState();
			_upgradingDisabled = false;
		}
		if ( _goArrowController != null )
		{
			_goArrowController.Dispose();
		}
		if ( _dialog != null )
		{
			_dialog.HideAndDestroy();
		}
		if ( _hand != null )
		{
			Destroy(_hand.gameObject);
		}
        // In case there are still coroutines running, we want to stop those.
        gameObject.active = false;
    }
	
	void ConfigureAssets(string text1, string text2, Transform handFocus, bool handIsTargetInWorld, Vector2 handOffset)
	{
		// Each call replaces the dialog, the arrow and the hand fields, so callers clear the
		// previous ones first.
		_dialog = PopupUtil.CreateDialog(text1, text2, TutorialDialog.Side.Left, PortraitFace.GameAssistant);
		
		_goArrowController = new GoArrowController(LevelManager.GetInstance(), 1.2f);
		_goArrowController.SetTarget(_building.transform);
		
		_hand = PopupUtil.CreateTutorialDrag();
		// The hand starts hidden. Update shows it only while the arrow is not displayed.
		_hand.SetupAsSinglePosition(handFocus, handOffset,0f,true,handIsTargetInWorld);
		_hand.Hide();
	}
	
	void Update()
	{
		if ( _goArrowController != null )
		{
			_goArrowController.Update();
			if ( _goArrowController.IsDisplaying() )
			{
				_hand.Hide();
			}
			else
			{
				_hand.Show();
			}
		}

		// Any popup other than the tavern menu or the upgrade popup ends the tutorial at once.
		if (PopupManager.Instance.IsAnyPopupOpen())
		{
			if (PopupManager.Instance.GetPopupOfType<MenuTavernController>() == null &&
				PopupManager.Instance.GetPopupOfType<UpgradeBuildingPopup>() == null)
			{
				Terminate();
			}
		}
	}
	
	void OnDestroy()
	{
		_isActive = false;
	}
	
	#endregion
	
	#region Private Members

	Building _building;
	GoArrowController _goArrowController;
	MenuTavernController _tavernController;

	TutorialDrag _hand;
	TutorialDialog _dialog;

	bool _buildingActivated = false;
	bool _mercenaryAdded = false;
	
	/// <summary>
	/// The currency the tavern was built with is reported by the upgrade popup's EventBuild through
	/// BuildingTavern.
	/// </summary>
	Currency _buildingCurrency;
	
	/// <summary>
	/// Setting this to false makes EnterTavernStep and BattleTavernStep skip themselves.
	/// </summary>
	bool _continueSteps = true;
	bool _upgradingDisabled = false;
	
	public static IEnumerator CheckForTutorial(Building building)
	{
		// The loop polls once per frame until the saved state says the tavern tutorial is over.
		while (!CacheTutorial.IsTutorialOver(TutorialType.Tavern))
		{
			int type = (int)CacheTutorial.GetNextTavernTutorialToDo();
			
			// If there exists a building popup for this building, use it later
			MenuTavernController tavernController = PopupManager.Instance.GetPopupOfType<MenuTavernController>();

			// A tutorial starts only when none is active, and either no popup is open or the open
			// popup is the tavern menu.
			if (!IsActive && (!PopupManager.Instance.IsAnyPopupOpen() || tavernController != null))
			{
				if (CacheMercenaries.MercenaryCount > 0)
				{
					// Because && binds tighter than ||, this is four alternatives. Build is chosen
					// while the tavern is unbuilt but buildable with nothing upgrading. Enter is
					// chosen when the tavern is built and its menu is closed. Use is chosen when
					// the menu is open. End always qualifies.
					if ( type == (int)TavernTutorialType.Build && 
						CacheHomeCastle.CanBuild(BuildingType.Tavern, 0) && 
						!CacheHomeCastle.IsBuildingBuilt(BuildingType.Tavern, 0) &&
				   		CacheHomeCastle.GetBuildingOnUpgrade() == BuildingType.Invalid &&
					   	tavernController == null ||
						type <= (int)TavernTutorialType.Enter && 
				   		CacheHomeCastle.IsBuildingBuilt(BuildingType.Tavern, 0) &&
					   	tavernController == null ||
						type <= (int)TavernTutorialType.Use && 
					   	tavernController != null ||
					   	type == (int)TavernTutorialType.End
						)
					{
						Create().Init(building, tavernController);

						// The loop waits until the instance terminates, then pauses two seconds
						// before checking the conditions again.
						while (IsActive)
						{
							yield return null;
						}
						yield return new WaitForSeconds(2);

						if (CacheTutorial.IsTutorialOver(TutorialType.Tavern))
						{
							break;
						}
					}
				}
			}
			yield return null;
		}
	}
	
	IEnumerator BuildTavernStep()
	{
		// An open tavern menu means the tavern already exists, so the build stage is skipped.
		if (_tavernController != null || CacheTutorial.GetTutorialState(TutorialType.Tavern) >= (int)TavernTutorialType.Build)
		{
			yield break;
		}
		
		// A tavern that is already built marks the stage done without showing any UI.
		if (CacheHomeCastle.IsBuildingBuilt(BuildingType.Tavern, 0))
		{
			CacheTutorial.SetTutorialCompleted(TavernTutorialType.Build);
			yield break;
		}
		
		ConfigureAssets(buildTavernStepMainText, buildTavernStepActionText, _building.GetUpgradeButton().transform,false,Vector2.zero);
		
		// Wait for player to go to the build popup
		yield return StartCoroutine(OpenBuildPopup());

		// Wait for player to build
		yield return StartCoroutine(BuildTavern());

		// Building with anything but gold halts the rest of the tutorial, although the Build stage
		// is still saved.
		if (_buildingCurrency != Currency.Gold)
		{
			_continueSteps = false;	
		}
		
		CacheTutorial.SetTutorialCompleted(TavernTutorialType.Build);
	}
	
	IEnumerator OpenBuildPopup()
	{
		_buildingActivated = false;

		// UpgradeBuildingButton.OpenPopup raises EventActivate right after it creates the upgrade
		// popup, so the wait ends when that popup is open.
		_building.EventActivate += OnBuildingActivate;
		while (!_buildingActivated)
		{
			yield return null;
		}
		
		_dialog.HideAndDestroy();
		_dialog = null;
		_goArrowController.Dispose();
		_goArrowController = null;
		_hand.Hide();
		
		_building.EventActivate -= OnBuildingActivate;
	}

	IEnumerator BuildTavern()
	{
		// This relies on the popup having been created just before EventActivate fired. The loop
		// ends when Unity reports the destroyed popup as null.
		UpgradeBuildingPopup popup= PopupManager.Instance.GetPopupOfType<UpgradeBuildingPopup>();
		popup.EventBuild = BuildingTavern;
		while (popup != null)
		{
			yield return null;
		}
		
		Destroy(_hand.gameObject);
	}
	
	void BuildingTavern(Currency currency)
	{
		_buildingCurrency = currency;
	}
	
	IEnumerator EnterTavernStep()
	{
		if (!_continueSteps || CacheTutorial.GetTutorialState(TutorialType.Tavern) >= (int)TavernTutorialType.Enter)
		{
			yield break;
		}
		
		if  ( !CacheHomeCastle.IsBuildingBuilt(BuildingType.Tavern, 0))
		{
			// Only a gold build is waited on until construction finishes. Any other currency stops
			// the tutorial here.
			if (_buildingCurrency == Currency.Gold)
			{
				while ( !CacheHomeCastle.IsBuildingBuilt(BuildingType.Tavern, 0) )
				{	
					yield return null;
				}
			}
			else
			{
				_continueSteps = false;
				yield break;
				
			}
		}
		
		if ( _tavernController == null )
		{
			ConfigureAssets(enterTavernStepMainText, enterTavernStepActionText, _building.transform, true,new Vector2(0f,0.2f));
			
			_buildingActivated = false;
			
			// Turning off upgrading makes UpgradeBuildingInterface disable every floor button, so
			// the player taps the building itself. The flag lets Terminate undo this if the
			// tutorial ends early.
			_upgradingDisabled = true;
			_building.DisableForUpgrading();	
			_building.RefreshUpgradeButtonsState();
			_building.EventActivate += OnBuildingActivate;
			while (!_buildingActivated)
			{
				yield return null;
			}
			
			_dialog.HideAndDestroy();
			_dialog = null;
			_building.EventActivate -= OnBuildingActivate;
			
			_building.EnableForUpgrading();
			_building.RefreshUpgradeButtonsState();
			_upgradingDisabled = false;
	

			Destroy(_hand.gameObject);
			_hand = null;
			
			_goArrowController.Dispose();
			_goArrowController = null;
		}
		
		// The Enter stage is saved before the menu is actually found. The loop then polls until
		// the tavern menu popup exists.
		CacheTutorial.SetTutorialCompleted(TavernTutorialType.Enter);

		while ( _tavernController == null)
		{
			_tavernController = PopupManager.Instance.GetPopupOfType<MenuTavernController>();
			yield return null;
		}
	}

	IEnumerator UseTavernStep()
	{
		if ( _tavernController == null || CacheTutorial.GetTutorialState(TutorialType.Tavern) >= (int)TavernTutorialType.Use)
		{
			yield break;
		}

		if ( string.IsNullOrEmpty(CacheMercenaries.GetHiredMercenaryId) )
		{
			// The step waits until the menu offers a mercenary, then points the hand at that
			// mercenary's equip button.
			while ( _tavernController.GetMercenaryToAdd()==null)
			{
				yield return null;
			}
		
			_hand = PopupUtil.CreateTutorialDrag();
			_hand.SetupAsSinglePosition(_tavernController.GetMercenaryToAdd()._equipButton.transform,Vector2.zero,110f,true,false);
			_hand.transform.position = new Vector3(0f,0f,-10f);
	
			_mercenaryAdded = false;
			_tavernController.EventAddMercenary += OnAddMercenary;
			// The wait also ends if the tavern menu is closed without adding a mercenary.
			while (!_mercenaryAdded && _tavernController!=null)
			{
				yield return null;
			}
			
			_tavernController.EventAddMercenary -= OnAddMercenary;
			Destroy(_hand.gameObject);
		}
		
		// Use is saved only when a mercenary was added during this step. Otherwise the final step
		// is halted.
		if (_mercenaryAdded)
		{
			CacheTutorial.SetTutorialCompleted(TavernTutorialType.Use);
		}
		else
		{
			_continueSteps = false;
		}
		// The step does not finish until the tavern menu is closed.
		while (_tavernController!=null)
		{
			yield return null;
		}
	}
	
	void OnAddMercenary()
	{
		_mercenaryAdded = true;
	}
	
	IEnumerator BattleTavernStep()
	{
		// This step runs only when the saved stage is exactly Use, so it is shown at most once.
		if (!_continueSteps || CacheTutorial.GetTutorialState(TutorialType.Tavern) != (int)TavernTutorialType.Use)
		{
			yield break;
		}
		
		_dialog = PopupUtil.CreateDialog(battleTavernStepMainText, battleTavernStepActionText,
		TutorialDialog.Side.Left, PortraitFace.GameAssistant);

		yield return StartCoroutine(_dialog.WaitForClickAndHide(false)); // Wait until the player Accepts

		_dialog.HideAndDestroy();
		_dialog = null;
		
		CacheTutorial.SetTutorialCompleted(TavernTutorialType.End);
	}
	
	#endregion

}
