/*
 * Keeps a SpriteText label within _limitWidth by shrinking its uniform scale. This happens every
 * frame in Update, and at once when text is set through SetTextAndResize. Labels are only shrunk,
 * never enlarged above scale one. With _debugMode on, a gizmo wire box shows the allowed width,
 * placed according to the label's anchor.
 */
using UnityEngine;

public class LabelResize : MonoBehaviour
{
    public float _limitWidth;
    public bool _debugMode;

    SpriteText _label;

    /// <summary>
    /// Sets the text and resizes immediately when a LabelResize is on the same object, so the new
    /// width applies before the next Update. Without one, only the text changes.
    /// </summary>
    public static void SetTextAndResize(SpriteText label, string text)
    {
        label.Text = text;

        LabelResize labelResizer = label.GetComponent<LabelResize>();
        if (labelResizer != null)
        {
            labelResizer.Resize(label);
        }
    }

    void Awake()
    {
        _label = GetComponent<SpriteText>();
    }

    public void Update()
    {
        Resize(_label);
    }

    void Resize(SpriteText label)
    {
        if (label == null)
        {
            return;
        }

        // Reset before measuring so the shrink factor is not applied on top of last frame's scale.
        label.transform.localScale = Vector3.one;

        if (label.TotalWidth > _limitWidth)
        {
            // Example: a limit of 2 and a width of 3 give a scale of about 0.67.
            label.transform.localScale *= (_limitWidth / label.TotalWidth);
        }
    }

    void OnDrawGizmos()
    {
        if (_debugMode && GetComponent<SpriteText>() != null)
        {
            var label = GetComponent<SpriteText>();

            Vector3 pos = Vector3.zero;
            // Half sizes in world units, using the label's world scale.
            float halfWidth = _limitWidth * 0.5f * label.transform.lossyScale.x;
            float halfHeight = label.characterSize * 0.5f * label.transform.lossyScale.y;

            // Moves the box centre from the anchor point toward the text. A left anchor shifts it
            // right by half the width; an upper anchor shifts it down by half the character
            // height.
            switch (label.Anchor)
            {
                case SpriteText.Anchor_Pos.Lower_Center:
                    pos = label.transform.position + new Vector3(0.0f, halfHeight, 0.0f);
                    break;
                case SpriteText.Anchor_Pos.Lower_Left:
                    pos = label.transform.position + new Vector3(halfWidth, halfHeight, 0.0f);
                    break;
                case SpriteText.Anchor_Pos.Lower_Right:
                    pos = label.transform.position + new Vector3(-halfWidth, halfHeight, 0.0f);
                    break;
                case SpriteText.Anchor_Pos.Middle_Center:
                    pos = label.transform.position;
                    break;
                case SpriteText.Anchor_Pos.Middle_Left:
                    pos = label.transform.position + new Vector3(halfWidth, 0, 0.0f);
                    break;
                case SpriteText.Anchor_Pos.Middle_Right:
                    pos = label.transform.position + new Vector3(-halfWidth, 0, 0.0f);
                    break;
                case SpriteText.Anchor_Pos.Upper_Center:
                    pos = label.transform.position + new Vector3(0.0f, -halfHeight, 0.0f);
                    break;
                case SpriteText.Anchor_Pos.Upper_Left:
                    pos = label.transform.position + new Vector3(halfWidth, -halfHeight, 0.0f);
                    break;
                case SpriteText.Anchor_Pos.Upper_Right:
                    pos = label.transform.position + new Vector3(-halfWidth, -halfHeight, 0.0f);
                    break;
            }

            Gizmos.DrawWireCube(pos, new Vector3(halfWidth * 2.0f, halfHeight * 2.0f, label.transform.position.z));
        }
    }
}
