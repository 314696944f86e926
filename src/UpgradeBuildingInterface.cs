/*
 * Upgrade and build buttons for one building are created and kept in sync. Init creates one
 * UpgradeBuildingButton per floor hook, plus a separate build button when floor 0 is the next
 * floor to build. RefreshButtonsState sets each button's label and enabled state from the
 * building's visual states, and must be called after Init. Each frame, UpdateInput marks a press
 * that lands on an enabled button as taken. CapturesClickAt tells callers whether a touch belongs
 * to these buttons or to an open popup.
 */
using UnityEngine;

/// <summary>
/// Adds upgrade and build buttons next to a building.
/// </summary>
public class UpgradeBuildingInterface : MonoBehaviour
{
	protected BuildingType buildingType;
	/// <summary>
	/// Upgrade buttons are indexed by floor. Button i is created with Floor i and anchored to
	/// upgradeButtonHooks[i].
	/// </summary>
	protected UpgradeBuildingButton[] buttons;
	/// <summary>
	/// The build button is non-null only while floor 0 is the next floor to build, and GetButton
	/// prefers it for floor 0.
	/// </summary>
	protected UpgradeBuildingButton buildButton;
	protected Transform[] _buildButtonHooks;

	protected Building _building;
	
	/// <summary>
	/// Instantiates the buttons but you have to call RefreshButtonsState after it.
	/// </summary>
	public void Init(Building building, BuildingType buildingType, Transform[] upgradeButtonHooks, Transform[] buildButtonHooks)
	{
		this.buildingType = buildingType;
		buttons = new UpgradeBuildingButton[upgradeButtonHooks.Length];
		_buildButtonHooks = buildButtonHooks;
		_building = building;

        for (int i = 0; i < upgradeButtonHooks.Length; i++)
        {
            UpgradeBuildingButton button = Instantiate(PrefabBank.Instance.prefabBankModeHomeCastle.upgradeBuildingButtonPrefab) as UpgradeBuildingButton;
            Hierarchy.Hang(this, button);
			// The small offset along Vector3.back places the button slightly in front of its
			// parent.
			button.transform.localPosition = Vector3.back * 0.1f;
			button.Init(building, buildingType, i, upgradeButtonHooks[i]);
			buttons[i] = button;
        }

		int nextFloorToBuild = CacheHomeCastle.GetBuildingBasicInfo(_building.buildingType).FloorIndexToBuild;
		// The build button exists only for an unbuilt building, and it uses the floor-0 build
		// hook.
		if (nextFloorToBuild == 0)
		{
			UpgradeBuildingButton button= Instantiate(PrefabBank.Instance.prefabBankModeHomeCastle.buildBuildingButtonPrefab) as UpgradeBuildingButton;
			Hierarchy.Hang(this, button);
			button.transform.localPosition = Vector3.back * 0.1f;
    		button.Init(building, buildingType, nextFloorToBuild, buildButtonHooks[nextFloorToBuild]);
			buildButton = button;
			button.SetLabel("BUILD");
		}
    }

	void BuildButton(bool enable)
	{
		int nextFloorToBuild = CacheHomeCastle.GetBuildingBasicInfo(_building.buildingType).FloorIndexToBuild;
		if (buildButton!=null)
		{
			// Once the next floor to build moves past this button's floor, the button is destroyed
			// for good and later calls do nothing.
			if (buildButton.Floor != nextFloorToBuild)
			{
				Destroy(buildButton.gameObject);
				buildButton = null;
				return;
			}
			if (enable)
			{
				buildButton.Enable();
			}
			else
			{
				buildButton.Disable();
			}
		}
	}


	void OnEnable ()
	{
		Update();
		RefreshButtonsState();
	}

    void Update()
    {
        UpdateInput();
    }

    public void RefreshButtonsState()
    {
		if (buttons == null)
		{
			return;
		}

		// A building that is disabled for upgrading, as TutorialTavern does, disables every button
		// including the build button.
		if (!_building.IsEnabledForUpgrading())
		{
			for (int i = 0; i < buttons.Length; i++)
			{
				buttons[i].Disable();
			}
			BuildButton(false);
			return;
		}

		// previousLevel holds the level of floor i-1, so a higher floor offers BUILD only when the
		// floor below it is built. For example, levels 3, 0, 0 give floor 0 "LEVEL 3", floor 1
		// "BUILD" and floor 2 disabled.
		bool enableBuild = false;
		int previousLevel = 0;
        for (int i = 0; i < buttons.Length; i++)
        {
			// Floors that are constructing, changing state, or at their last level cannot be acted
			// on.
			if (_building.VisualStates[i].IsConstructingOrTransitioning
				|| _building.VisualStates[i].Level >= _building.VisualStates[i].LastLevel)
            {
                buttons[i].Disable();
            }
			else if (_building.VisualStates[i].Level > 0)
			{
				buttons[i].SetLevel(_building.VisualStates[i].Level);
				buttons[i].Enable();
			}
			else if (i == 0)
			{
				buttons[i].Disable();
				enableBuild = true;
			}
			else if (previousLevel>0)
			{
				buttons[i].SetLabel("BUILD");
				buttons[i].Enable();
			}
			else
			{
				buttons[i].Disable();
			}
			previousLevel = _building.VisualStates[i].Level;
			BuildButton(enableBuild);
		}
    }

    void UpdateInput()
    {
        if (buttons != null && buttons.Length > 0)
        {
			foreach(UpgradeBuildingButton button in buttons)
			{
	            if (!button.Enabled)
				{
					continue;
				}

	            // The check uses the last touch that no button has yet claimed, and only a fresh
	            // press counts.
	            TouchInfo touch = InputInfo.Instance.GetLastNonActingTouch;
	            if (touch != null
	                && touch.evt == POINTER_INFO.INPUT_EVENT.PRESS
	                && !touch.buttonActing)
	            {
	                // A ray from the GUI camera through the touch point is tested against the
	                // button collider's bounds.
	                if (button.uiButton.collider.bounds.IntersectRay((GUICamera.Instance as Component).camera.ScreenPointToRay(touch.touchPosition)))
	                {
	                    touch.buttonActing = true;
	                }
				}
			}
        }
    }

    /// <summary>
    /// Returns if on top of this button popup panels.
    /// </summary>
    public bool CapturesClickAt(TouchInfo touch)
    {
        if (buttons != null && touch!=null)
        {
	        foreach (UpgradeBuildingButton button in buttons)
			{
				// If a button is on screen and is on the way
				if ((button as Component).gameObject.active)
				{
					if (button.uiButton.collider.bounds.IntersectRay((GUICamera.Instance as Component).camera.ScreenPointToRay(touch.touchPosition)))
	                {
	                    return true;
					}
				}
			}
        }

        // Any open popup also captures the click, even one that misses every button.
        if (PopupManager.Instance.IsAnyPopupOpen())
        {
            return true;
        }

        return false;
    }

    public UpgradeBuildingButton GetButton(int floor)
    {
		// For floor 0 the separate build button is returned while it exists. Otherwise the floor
		// index goes straight into buttons.
		if (floor == 0 && buildButton!=null)
		{
			return buildButton;
		}
		return buttons[floor];
    }
}
