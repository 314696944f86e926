/*
 * Each LateUpdate, fits this camera's viewport rect to a world-space box of size, scaled by this
 * object's lossyScale and centred on centerReference, as the reference camera sees it. The
 * reference camera is the GUI camera if there is one, otherwise the main camera. With adjustOffset
 * on, when the rect spills past the left or right screen edge, the camera is slid sideways by the
 * clipped share of the view. lastCamPos holds the unshifted position the slide is measured from.
 * The Position setter updates that base and the live position together.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class PositionToViewport : MonoBehaviour {
    public Transform centerReference;
    public Vector2 size;
	public bool adjustOffset;

	/// <summary>
	/// A zero vector doubles as "not yet recorded", so a real base position at the world origin is
	/// treated as unset.
	/// </summary>
	Vector3 lastCamPos = Vector3.zero;
	Vector3 offset = Vector3.zero;

    public bool debugGizmos = false;

    public Camera cameraReference;
    public Camera CameraReference { set { cameraReference = value; } }

    void LateUpdate() {
        UpdateViewPort();
    }

    public void UpdateViewPort() {
        if (centerReference == null) {
            return;
        }
        if (cameraReference == null && GUICamera.Instance != null) {
            cameraReference = GUICamera.Instance.camera;
        }
        if (cameraReference == null) {
            cameraReference = Camera.main;
        }
        Rect rect = new Rect();
        // Example: size (4, 3) with lossyScale (0.5, 0.5) projects a 2 × 1.5 box.
        Vector2 realSize = new Vector2(size.x * transform.lossyScale.x, size.y * transform.lossyScale.y);
        Vector3 bottomLeft = cameraReference.WorldToViewportPoint(centerReference.position + new Vector3(-realSize.x / 2f, -realSize.y / 2f, 0f));
        Vector3 topRight = cameraReference.WorldToViewportPoint(centerReference.position + new Vector3(realSize.x / 2f, realSize.y / 2f, 0f));
        rect.x = bottomLeft.x;
        rect.y = bottomLeft.y;
        rect.width = topRight.x - bottomLeft.x;
        rect.height = topRight.y - bottomLeft.y;
        // The viewport rect can extend outside 0..1 when the box is partly off screen.
        camera.rect = rect;

		// Without adjustOffset the method returns before enabling the camera below.
		if (!adjustOffset) return;
		// The view's world width, from the orthographic size and the box's aspect ratio.
		float width = camera.orthographicSize * realSize.x / realSize.y;
		if (rect.x + rect.width > 1f) {
			// Example: rect.x 0.8 and width 0.4 overflow by 0.2, half the rect, so the camera
			// moves by half of width.
			offset = new Vector3(((rect.x + rect.width) - 1f)/rect.width * width, 0f, 0f);
		} else if (rect.x < 0f) {
			// rect.x is negative here, so the offset is negative too, and subtracting it below
			// moves the camera the other way.
			offset = new Vector3(rect.x/rect.width * width, 0f, 0f);
		} else {
			offset = Vector3.zero;
		}
		// When the box is fully on screen again, the camera snaps back to the stored base, and
		// that base is refreshed from the current position.
		if (offset.magnitude == 0f) {
			if (lastCamPos.magnitude > 0f) {
				transform.position = lastCamPos;
			}
			lastCamPos = transform.position;
		} else {
			if (lastCamPos.magnitude == 0f) {
				lastCamPos = transform.position;
			}
			transform.position = lastCamPos - offset;
		}

		this.camera.enabled = true;
    }

	public Vector3 Position {
		set {
			lastCamPos = value;
			transform.position = value;
		}
	}

    void OnDrawGizmos() {
        if (!debugGizmos || centerReference == null) {
            return;
        }
        Gizmos.color = Color.white;
        Gizmos.DrawWireCube(centerReference.position, size);
    }
}
