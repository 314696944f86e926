/*
 * Popup telling the player their Keep level is too low to build or upgrade a building. Init
 * chooses the wording from whether the building can already be built on that floor, wires the
 * close button to destroy the popup and plays the in-animation. EnableHUDMode can move it to the
 * GUI layer and enlarge it.
 */
using UnityEngine;

public class NotEnoughLevelPopup : MonoBehaviour
{
    public SpriteText titleLabel;
    public SpriteText currentTextLabel;
    public UIButton closeButton;
    public InOutAnimation inOutAnimation;
    
    private void Awake()
    {
        PopupManager.Instance.RegisterPopup(this, false, true);
    }

    private void OnDestroy()
    {
        PopupManager.UnregisterPopup(this);
    }

    public void Init(BuildingType buildingType, int currentLevel, int nextLevel, int floor = 0)
    {
        int minLevel = nextLevel;
        titleLabel.Text = "Not enough level".ToUpper();        
        // Says upgrade only when the building is buildable and already has a level above zero;
        // otherwise it says build.
        string actionType = CacheHomeCastle.CanBuild(buildingType, floor) && currentLevel > 0 ? "upgrade" : "build";
        if (floor == 0)
        {
			if (!CacheHomeCastle.CanBuild(buildingType, floor))
			{
				// When the ground floor can't be built yet, the shown level comes from the
				// building table's Keep minimum instead of nextLevel.
				minLevel = TBTable.Info.Building.GetKeepMinLevel(buildingType, -1);
			}
            currentTextLabel.Text = "Upgrade your Keep to level " + minLevel + " to " + actionType + " your " + buildingType.ToString() + "!";
        }
        else
        {
            currentTextLabel.Text = "Upgrade your Keep to build a new " + buildingType.ToString() + " floor!";
        }

        closeButton.scriptWithMethodToInvoke = this;
        closeButton.methodToInvoke = "OnCancelClick";

        inOutAnimation.PlayInAnimation(0f);
    }

    private void OnCancelClick()
    {
        Destroy(gameObject);
    }

    public void EnableHUDMode()
    {
        Hierarchy.SetLayerRecursively(gameObject, CollisionLayers.GUI);
        // Multiplies x and y by 5 and leaves z unchanged, e.g. an x of 0.2 becomes 1.
        transform.localScale = new Vector3(transform.localScale.x * (10.0f / 2.0f), transform.localScale.y * (10.0f / 2.0f), transform.localScale.z);
    }
}
