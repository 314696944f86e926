/*
 * Keeps a wagon following a character controller along the terrain each frame: it sits half a unit
 * behind the controller's x, at the terrain height there, tilted to the slope plus a small Perlin
 * wobble. Wheels are spun from their world x, links are stretched and turned to reach the escorted
 * object's anchor, and a sound effect starts when movement begins and stops whenever the
 * controller is still. Setup must run before the first Update, because Update reads the
 * controller, escort object and terrain it stores.
 */
using UnityEngine;

// as the name suggests, it's a wagon :))
// carry the ObjectToEscort when to move
public class Wagon : MonoBehaviour
{
    public Transform[] _wheels;
    public float _wheelRadius;

    public PackedSprite[] _links;
    
    public AudioClip _sfx;
    
    private CharController _controller;

    private bool wasMoving;

    private ObjectToEscort _objectToEscort;
    private Terrain _terrain;
    
    public void Setup(ObjectToEscort objectToEscort, CharController controller)
    {
        _controller = controller;
        _objectToEscort = objectToEscort;
        _terrain = LevelManager.GetInstance().terrain;
    }

    private void Update()
    {
        UpdateWagonPosition();
        UpdateWheelsPosition();
        UpdateLinksPosition();

        if (JustStartedMoving() && _sfx != null)
        {
            SoundManager.Instance.PlaySoundEffect(_sfx, true);
        }
    }

    /// <summary>
    /// Stops the effect on every idle frame and returns true only on the frame IsMoving turns from
    /// false to true, so the effect is started once per start of movement rather than every frame.
    /// </summary>
    private bool JustStartedMoving()
    {
        if (_controller.IsMoving == false)
        {
            SoundManager.Instance.StopSFX(_sfx);
        }

        // if the wagon is moving now, and wasn't moving before
        if (_controller.IsMoving && !wasMoving)
        {
            wasMoving = _controller.IsMoving;
            return true;
        }

        wasMoving = _controller.IsMoving;
        return false;
    }

    private void UpdateWagonPosition()
    {
        float x = _controller.transform.position.x - .5f;
        float y = _terrain.GetYAtX(x);
        float slope = _terrain.GetSlopeAtX(x);
		// Noise sampled at x*4 adds roughly 0 to 4 degrees of tilt that changes smoothly with
		// position, so the wagon rocks as it travels.
		float noiseValue = Mathf.PerlinNoise(x*4f,0) * 4f;
        float angle = Mathf.Atan(slope) * Mathf.Rad2Deg + noiseValue;

        transform.position = new Vector3(x, y, 0) + ModelContainer.GetVirtualZOffset(0.85f);
        transform.rotation = Quaternion.Euler(0, 0, angle);
    }

    private void UpdateWheelsPosition()
    {
        foreach (Transform wheel in _wheels)
        {
            UpdateWheelPosition(wheel);
        }
    }

    private void UpdateWheelPosition(Transform wheel)
    {
        // Angle is distance over circumference times 360: radius 0.5 and x 1.57 give -180 degrees.
        wheel.rotation = Quaternion.Euler(0, 0, -(wheel.position.x / _wheelRadius * 360 / ((float)System.Math.PI * 2)) % 360);
    }

    private void UpdateLinksPosition()
    {
        foreach (PackedSprite link in _links)
        {
            UpdateLinkPosition(link);
        }
    }
    
    private void UpdateLinkPosition(PackedSprite link)
    {
        Transform linkAnchor = _objectToEscort.LinkAnchor;
        Vector2 deltaPos = linkAnchor.position - link.transform.position;
        // Width becomes the distance to the anchor while height is kept, and the rotation below
        // points the link along that same delta in degrees.
        link.SetSize(deltaPos.magnitude, link.height);

        float angle = Mathf.Atan2(deltaPos.y, deltaPos.x) * 180 / (float)System.Math.PI;
        link.transform.rotation = Quaternion.Euler(0, 0, angle);
    }
}
