/*
 * A floor-level HUD button sits over a building. A click either opens the upgrade or build popup,
 * or, if that floor is already upgrading, bumps the hurry button. Init ties the button to a
 * building, a floor and a world transform, and Update keeps it positioned over that transform each
 * frame. Enable and Disable play enter and leave animations and gate clicks, while OpenPopup waits
 * for building data to be synchronized before opening. UpgradeBuildingInterface drives the
 * SetLevel, SetLabel, Enable and Disable calls.
 */
using UnityEngine;

/// <summary>
/// Upgrade building button to open a upgrade building popup.
/// Or to notify the player, the building is being upgraded.
/// </summary>
public class UpgradeBuildingButton : MonoBehaviour
{
    public SpriteText levelLabel;
    public GameObject buildIcon;
    public GameObject upgradeIcon;
    public UIButton uiButton;
    public Animation anim;

    private BuildingType buildingType;
    protected Building _building;
    private Transform _buildingTransformToTarget;
    /// <summary>
    /// This is set when a popup was asked for while building data was out of sync. Update retries
    /// OpenPopup once the data is clean.
    /// </summary>
    private bool openBuildingButtonDelayed;


	protected UpgradeBuildingPopup popup;

	/// <summary>
	/// Floor is the floor index this button acts on, used to look up the floor info.
	/// </summary>
	public int Floor {get;set;}

	/// <summary>
	/// Only a button that is Enabled reacts to clicks and is handled by
	/// UpgradeBuildingInterface.UpdateInput.
	/// </summary>
	public bool Enabled {get;protected set;}
    public BuildingType GetBuildingType { get { return buildingType; } }

    public void Init(Building building, BuildingType buildingType, int floor, Transform buildingTransformToTarget)
    {
		_buildingTransformToTarget = buildingTransformToTarget;
		Init(building, buildingType, floor);
	}

	void Awake()
    {
        uiButton.scriptWithMethodToInvoke = this;
        // UIButton calls the handler by its method name, so the string must match OnUpgradeClick.
        uiButton.methodToInvoke = "OnUpgradeClick";
	}
    
	void Init(Building building, BuildingType buildingType,int floor)
	{
		_building = building;
		this.buildingType = buildingType;
		this.Floor = floor;
		
		levelLabel.Text = string.Empty;
		Enabled = false;
		// The button starts with an empty label and disabled, posed at the start of its enter
		// animation.
		AnimationUtil.SampleInAnimationStart(anim, "levelconstenter");
	}
	
	public void SetLevel(int level)
    {
		levelLabel.Text = "LEVEL " + level;
        buildIcon.renderer.enabled = false;
        if (upgradeIcon != null)
        {
            upgradeIcon.renderer.enabled = true;
        }
    }
    
    public void SetLabel(string label)
    {
		levelLabel.Text = label;
        buildIcon.renderer.enabled = true;
        if (upgradeIcon != null)
        {
            upgradeIcon.renderer.enabled = false;
        }
	}
		
	public void OpenPopup()
    {
        // While building data is out of sync, the request is remembered instead of dropped.
        if (CacheHomeCastle.AreBuildingsDirty())
        {
			Debug.LogWarning("Wait while the buildings are synchronized");
			openBuildingButtonDelayed = true;
            return;
        }
		openBuildingButtonDelayed = false;

        // The popup opens only when no other popup is open and CacheHomeCastle grants permission
        // for this building type. Build-tutorial mode maps to popup mode 1, and everything else to
        // mode 0.
        if (!PopupManager.Instance.IsAnyPopupOpen() && CacheHomeCastle.AskRequestPermission(buildingType))
		{
            popup = Instantiate(PrefabBank.Instance.prefabBankModeHomeCastle.upgradeBuildingPopupPrefab) as UpgradeBuildingPopup;
            popup.Init(_building, buildingType, Floor,
                (UpgradeBuildingPopup.Mode)(_building.IsBuildTutorialMode? 1 : 0)
            );
            
            // EventActivate is raised after the popup exists. TutorialTavern listens to it and
            // then looks the popup up.
            if (_building.EventActivate != null)
            {
                _building.EventActivate();
            }

		}
    }
	
	void OnUpgradeClick()
	{
		if (Enabled && !CacheHomeCastle.AreBuildingsDirty())
		{
			// A floor that is already upgrading bumps the hurry button in the home castle mode
			// instead of opening a popup.
			if (!CacheHomeCastle.GetBuildingBasicInfo(buildingType).GetFloorInfo(Floor).IsUpgrading)
			{
				OpenPopup();
			}
			else
			{
				IngameModeHomeCastle mode = LevelManager.GetInstance().modeController as IngameModeHomeCastle;
				if (mode != null)
				{
					mode.BumpHurryBuildingButton();
				}
			}
		}
	}
	
    private void OnEnable()
    {
        Enabled = false;
        // Play, Sample and Stop pose the button on the first frame of the enter animation without
        // running it.
        anim.Play("levelconstenter");
        anim.Sample();
		anim.Stop();
	}

    public void Disable()
    {
        if ( !gameObject.active )
        {
            return;
        }
        // The leave animation plays only on an actual change from enabled to disabled, and
        // likewise the enter animation in Enable.
        if (Enabled)
        {
			anim.CrossFade("levelcontleave");
		}

        if (popup != null)
        {
            popup = null;
        }

		Enabled = false;
    }
    
    public void Enable()
    {
        if ( !gameObject.active )
        {
            return;
        }

        if (!Enabled)
        {
            anim.CrossFade("levelconstenter");
        }

        openBuildingButtonDelayed = false;
        // Update runs before Enabled is set, so the button is positioned, or hidden at the last
        // level, before it accepts clicks.
        Update();
		Enabled = true;
    }

    void OnDisable()
    {
        if (popup != null)
        {
            popup = null;
        }
        Enabled = false;
    }
	
	private void Update()
    {
        // At the floor's last level, the whole button hierarchy is deactivated and its animations
        // and renderers are switched off.
        if (CacheHomeCastle.GetBuildingBasicInfo(buildingType).GetFloorInfo(Floor).IsAtLastLevel())
        {
            gameObject.SetActiveRecursively(false);

            Animation[] anims = GetComponentsInChildren<Animation>();
            foreach (Animation anim in anims) anim.enabled = false;
            Renderer[] renderers = GetComponentsInChildren<Renderer>();
            foreach (Renderer renderer in renderers) renderer.enabled = false;
            return;
        }

        PositionButton();
        
        if (openBuildingButtonDelayed && !CacheHomeCastle.AreBuildingsDirty())
        {
			OpenPopup();
        }
    }

    public void PositionButton()
    {
        if (_buildingTransformToTarget != null)
        {
            // GUICamera projects the world transform into HUD space so the button follows the
            // building on screen.
            GUICamera.Instance.PositionHUDBasedOnWorldObject(gameObject, _buildingTransformToTarget, true);
        }
    }

	public void UpdateTransformHook(Transform transform)
	{
		_buildingTransformToTarget = transform;
	}

	
}
