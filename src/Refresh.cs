using UnityEngine;

/// <summary>
/// Step that stays active until the RefreshComponent reports Ready; each Act passes the frame's
/// delta time to ConsumeRefresh and turns the character toward its target.
/// </summary>
public class Refresh : ActionStep {

    RefreshComponent refresher;

	// Use this for initialization
	void Start() {
        refresher = gameObject.GetComponent<RefreshComponent>();

        if (refresher == null) {
            refresher = gameObject.AddComponent<RefreshComponent>();
        }
	}

    public override void Act() {
        refresher.ConsumeRefresh(Time.deltaTime);
        controller.LookToMyTarget();
    }

    public override bool Think() {
        // Adds the component if Think runs before Start has set it.
        if (refresher == null) {
            refresher = gameObject.AddComponent<RefreshComponent>();
        }

        if (refresher.Ready) {
            return false;
        }
        else {
            return true;
        }
    }        
}
