// Stand-in for EZ GUI (SpriteText): a text label's text, colour, character size, anchor and wrap width, and
// the extent the text takes. No font is loaded, so every glyph is taken as CharWidth character sizes wide.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class SpriteText : MonoBehaviour
{
    public enum Anchor_Pos { Upper_Left, Upper_Center, Upper_Right, Middle_Left, Middle_Center, Middle_Right, Lower_Left, Lower_Center, Lower_Right }

    private const float CharWidth = 0.5f;

    public string text = "";
    public Color color = Color.white;
    public float characterSize = 1f;
    public float maxWidth;
    public bool parseColorTags;
    public Camera renderCamera;
    protected Anchor_Pos anchor = Anchor_Pos.Upper_Left;

    public string Text
    {
        get { return this.text; }
        set { this.text = value; }
    }

    public Color Color
    {
        get { return this.color; }
        set { this.SetColor(value); }
    }

    public Anchor_Pos Anchor
    {
        get { return this.anchor; }
        set { this.anchor = value; }
    }

    public void SetColor(Color c)
    {
        this.color = c;
    }

    public void SetCharacterSize(float size)
    {
        this.characterSize = size;
    }

    // Width of the widest line of the given text at this label's size, without wrapping.
    public float GetWidth(string s)
    {
        float widest = 0f;
        foreach (string line in this.Plain(s).Split('\n'))
        {
            widest = Mathf.Max(widest, line.Length * CharWidth * this.characterSize);
        }
        return widest;
    }

    public float TotalWidth
    {
        get
        {
            float widest = 0f;
            foreach (string line in this.Lines())
            {
                widest = Mathf.Max(widest, this.GetWidth(line));
            }
            return widest;
        }
    }

    public float TotalHeight
    {
        get { return this.Lines().Count * this.characterSize; }
    }

    public Vector3 UnclippedTopLeft
    {
        get { return this.Corner(true); }
    }

    public Vector3 UnclippedBottomRight
    {
        get { return this.Corner(false); }
    }

    // Nothing clips a label, so its extent is its unclipped one.
    public Vector3 BottomRight
    {
        get { return this.Corner(false); }
    }

    private string Plain(string s)
    {
        s = s ?? "";
        return this.parseColorTags ? Regex.Replace(s, @"\[#[0-9A-Fa-f]{6}\]", "") : s;
    }

    // The text broken into lines at newlines and, when maxWidth is set, between words that would pass it.
    private List<string> Lines()
    {
        List<string> lines = new List<string>();
        foreach (string para in this.Plain(this.text).Split('\n'))
        {
            string line = "";
            foreach (string word in para.Split(' '))
            {
                string next = line.Length == 0 ? word : line + " " + word;
                if (this.maxWidth > 0f && line.Length > 0 && this.GetWidth(next) > this.maxWidth)
                {
                    lines.Add(line);
                    next = word;
                }
                line = next;
            }
            lines.Add(line);
        }
        return lines;
    }

    // A corner of the text's box in local space, placed by the anchor.
    private Vector3 Corner(bool topLeft)
    {
        float w = this.TotalWidth, h = this.TotalHeight;
        int col = (int)this.anchor % 3, row = (int)this.anchor / 3;
        float left = -w * col * 0.5f, top = h * row * 0.5f;
        return topLeft ? new Vector3(left, top, 0f) : new Vector3(left + w, top - h, 0f);
    }
}
