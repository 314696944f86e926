// Stand-in for EZ GUI (EZScreenPlacement): keeps an object at a screen position (pixels from the bottom left,
// z the distance from the camera) through its render camera.
using UnityEngine;

public class EZScreenPlacement : MonoBehaviour
{
    public Vector3 screenPos;
    public Camera renderCamera;

    public void SetCamera(Camera c)
    {
        this.renderCamera = c;
        this.PositionOnScreen();
    }

    public void PositionOnScreen()
    {
        Camera cam = this.renderCamera != null ? this.renderCamera : Camera.main;
        if (cam != null)
        {
            this.transform.position = cam.ScreenToWorldPoint(this.screenPos);
        }
    }

    public void PositionOnScreenRecursively()
    {
        foreach (EZScreenPlacement p in this.GetComponentsInChildren<EZScreenPlacement>(true))
        {
            p.PositionOnScreen();
        }
    }
}
