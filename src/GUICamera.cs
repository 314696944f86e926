/*
 * Keeps one camera that draws the HUD over the scene and places HUD objects on it. Instance finds
 * the component lazily, and Awake registers it directly. The static main field holds this camera,
 * while Camera.main is Unity's scene camera. Positioning maps a point to Camera.main viewport
 * coordinates, then back to world space through main, so HUD objects line up with scene objects. A
 * full-screen popup event shortens main's far plane until it closes.
 */
using UnityEngine;

public class GUICamera : MonoBehaviour {
    private const float hudParallax = 0.05f;
    public static Camera main;
    private float _cameraFar;

    //Singlton
    private static GUICamera instance = null;
    public static GUICamera Instance {
        get {
            if (instance == null) {
                // Lazy lookup covers access before Awake has run or after OnDestroy has cleared
                // the field.
                instance = (GUICamera)FindObjectOfType(typeof(GUICamera));
                if (instance != null) {
                    main = instance.GetComponent<Camera>();
                }
            }
            return instance;
        }
    }

    void Awake() {
        instance = this;
        main = instance.GetComponent<Camera>();
        // Clearing only depth lets this camera draw over whatever earlier cameras rendered.
        main.clearFlags = CameraClearFlags.Depth;
        // The original far distance is cached so the popup handler can restore it.
        _cameraFar = main.far;

        // If PopupManager does not exist yet, the subscription is skipped and the far plane never
        // changes.
        if (PopupManager.Instance != null) {
            PopupManager.Instance.HasFullScreenPopupChanged += HasFullScreenPopupChanged;
        }
    }

    private void HasFullScreenPopupChanged(bool hasFullScreenPopup) {
        // With the camera at z = -10, a full-screen popup sets far to 10, so only objects within
        // that depth are drawn.
        main.far = hasFullScreenPopup ? Mathf.Abs(transform.position.z) : _cameraFar;
    }

    void OnDestroy() {
        if (PopupManager.Instance != null) {
            PopupManager.Instance.HasFullScreenPopupChanged -= HasFullScreenPopupChanged;
        }
        // Clearing the field makes the next Instance access search the scene again.
        instance = null;
    }

    public void PositionHUDBasedOnWorldObject(GameObject hud, Transform buildingTransformToTarget, bool parallax) {
        if (buildingTransformToTarget != null) {
            PositionHUDBasedOnWorldPosition(hud, buildingTransformToTarget.position, parallax);
        }
    }

    public void PositionHUDBasedOnWorldPosition(GameObject hud, Vector3 position, bool parallax) {
        // translate world position to viewport position
        Vector3 viewportPosition = Camera.main.WorldToViewportPoint(position);
        // Translate viewport position to world point bound to main camera
        Vector3 hudMoveTo = main.ViewportToWorldPoint(viewportPosition);

        // add slight offset to make HUD move a bit with building movement
        if (parallax) {
            // The offset grows with horizontal distance from the scene camera: at x 12 with the
            // camera at x 2, x becomes 12 + 0.05 * 10 = 12.5.
            hudMoveTo += Vector3.right * hudParallax * (hudMoveTo.x - Camera.main.transform.position.x);
        }
        
        // update HUD object position
        hud.transform.position = Vector3Util.MoveXY(hud.transform.position, hudMoveTo);
    }

    public void PositionHUDBasedOnWorldPosition(GameObject hud, Vector3 position) {
        PositionHUDBasedOnWorldPosition(hud, position, false);
    }

    /// <summary>
    /// Like the basic overload, but adds a fixed offset in this camera's world space instead of
    /// applying parallax.
    /// </summary>
    public void PositionHUDBasedOnWorldPosition(GameObject hud, Vector3 position, Vector3 offset) {
        // translate world position to viewport position
        Vector3 viewportPosition = Camera.main.WorldToViewportPoint(position);

        // Translate viewport position to world point bound to main camera
        Vector3 hudMoveTo = main.ViewportToWorldPoint(viewportPosition) + offset;
        hud.transform.position = Vector3Util.MoveXY(hud.transform.position, hudMoveTo);
    }

    public void PositionOnHUD(GameObject hud, HorizontalAlign horizontalAlign, VerticalAlign verticalAlign) {
        Vector2 viewportPosition = main.WorldToViewportPoint(hud.transform.position);

        // Enum values not listed here keep the coordinate taken from the object's current
        // position.
        switch(horizontalAlign) {
            case HorizontalAlign.Left: viewportPosition.x = 0f; break;
            case HorizontalAlign.Center: viewportPosition.x = 0.5f; break;
            case HorizontalAlign.Right: viewportPosition.x = 1f; break;
        }
        switch (verticalAlign) {
            case VerticalAlign.Bottom: viewportPosition.y = 0f; break;
            case VerticalAlign.Center: viewportPosition.y = 0.5f; break;
            case VerticalAlign.Top: viewportPosition.y = 1f; break;
        }

        this.PositionOnHUD(hud, viewportPosition);
    }

    public void PositionOnHUD(GameObject hud, Vector2 position) {
        // Translate viewport position to world point bound to main camera
        Vector3 hudMoveTo = main.ViewportToWorldPoint(position);
        hud.transform.position = Vector3Util.MoveXY(hud.transform.position, hudMoveTo);
    }

    public float Height {
        // For an orthographic camera this is the full visible height in world units.
        get { return camera.orthographicSize * 2f; }
    }

    public float Width {
        get { return Height * camera.aspect; }
    }
}
