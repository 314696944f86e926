// Stand-in for EZ GUI (SpriteRoot): a flat sprite's size, colour, anchor, offset, truncation, UVs and camera.
// Nothing is drawn; the values are kept for the code that reads them back. A sprite is a mesh, so it has a renderer.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class SpriteRoot : MonoBehaviour
{
    public enum ANCHOR_METHOD { UPPER_LEFT, UPPER_CENTER, UPPER_RIGHT, MIDDLE_LEFT, MIDDLE_CENTER, MIDDLE_RIGHT, BOTTOM_LEFT, BOTTOM_CENTER, BOTTOM_RIGHT }

    public float width;
    public float height;
    public Color color = Color.white;
    public Vector2 bleedCompensation;
    public Camera renderCamera;
    protected ANCHOR_METHOD anchor = ANCHOR_METHOD.MIDDLE_CENTER;
    protected Vector3 offset;
    protected float truncateTop = 1f;
    protected float truncateBottom = 1f;
    protected Vector2 pixelDimensions;
    protected Rect uvRect = new Rect(0f, 0f, 1f, 1f);

    public ANCHOR_METHOD Anchor
    {
        get { return this.anchor; }
        set { this.anchor = value; }
    }

    public Color Color
    {
        get { return this.color; }
        set { this.SetColor(value); }
    }

    public virtual void SetSize(float width, float height)
    {
        this.width = width;
        this.height = height;
    }

    public virtual void SetColor(Color c)
    {
        this.color = c;
    }

    public void SetOffset(Vector3 offset)
    {
        this.offset = offset;
    }

    // The share (0..1) of the sprite left showing when cut from the top or the bottom.
    public void TruncateTop(float pct)
    {
        this.truncateTop = Mathf.Clamp01(pct);
    }

    public void TruncateBottom(float pct)
    {
        this.truncateBottom = Mathf.Clamp01(pct);
    }

    // Sprites without animation states ignore a state change.
    public virtual void SetState(int index)
    {
    }

    public void SetCamera(Camera c)
    {
        this.renderCamera = c;
        this.UpdateCamera();
    }

    // Pixel-perfect sizing: the pixel dimensions become world size through the camera's pixels per unit.
    public void UpdateCamera()
    {
        Camera cam = this.renderCamera != null ? this.renderCamera : Camera.main;
        if (cam != null && cam.orthographic && this.pixelDimensions != Vector2.zero)
        {
            float unitsPerPixel = cam.orthographicSize * 2f / Screen.height;
            this.SetSize(this.pixelDimensions.x * unitsPerPixel, this.pixelDimensions.y * unitsPerPixel);
        }
    }

    public void SetPixelDimensions(Vector2 size)
    {
        this.pixelDimensions = size;
    }

    public void SetBleedCompensation(Vector2 bleed)
    {
        this.bleedCompensation = bleed;
    }

    public Rect GetUVs()
    {
        return this.uvRect;
    }

    public void SetUVs(Rect uvs)
    {
        this.uvRect = uvs;
    }

    // UVs cover the pixel dimensions of the material's texture, less the bleed compensation.
    public void UpdateUVs()
    {
        Renderer r = this.GetComponent<Renderer>();
        Texture tex = r != null && r.sharedMaterial != null ? r.sharedMaterial.mainTexture : null;
        if (tex != null && tex.width > 0 && tex.height > 0 && this.pixelDimensions != Vector2.zero)
        {
            float bx = this.bleedCompensation.x / tex.width, by = this.bleedCompensation.y / tex.height;
            this.uvRect = new Rect(bx, by, this.pixelDimensions.x / tex.width - 2f * bx, this.pixelDimensions.y / tex.height - 2f * by);
        }
    }
}
