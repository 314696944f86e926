/*
 * Shows a title and a body text for whatever the current target describes, revealing the body a
 * few characters per frame like a typewriter. Description is the value passed around, and its
 * field-wise == keeps an unchanged description from restarting the reveal. Each Update asks the
 * target for its description, and SetDescription resets the reveal only when that description
 * differs. The reveal then advances at 50 characters per second and jumps over embedded RGBA(...)
 * color codes. Subclasses change which target data is read and which SpriteText receives the
 * revealed body through the virtual hooks.
 */
using System;
using UnityEngine;

public class Description
{
    public DescriptionArea.Mode mode;
    public string title;
    public string body;
    public DescriptionButtonType butttonType;
    public bool separateLabelsAndValues;

    public Description(DescriptionArea.Mode mode, string title, string body) {
        construct(mode, title, body, DescriptionButtonType.None, false);
    }

    public Description(DescriptionArea.Mode mode, string title, string body, DescriptionButtonType type) {
        construct(mode, title, body, type, false);
    }
    public Description(DescriptionArea.Mode mode, string title, string body, DescriptionButtonType type, bool separateLabelsAndValues) {
        construct(mode, title, body, type, separateLabelsAndValues);
    }

    /// <summary>
    /// Shared blank description; SetDescription turns its empty body into just the default color
    /// code.
    /// </summary>
    public static readonly Description emptyDescription = new Description(DescriptionArea.Mode.None, string.Empty, string.Empty);


    void construct(DescriptionArea.Mode mode, string title, string body, DescriptionButtonType type, bool separateLabelsAndValues) {
        this.mode = mode;
        this.title = title;
        this.body = body;
        this.butttonType = type;
        this.separateLabelsAndValues = separateLabelsAndValues;
    }

    /// <summary>
    /// Equals(object) matches only the same instance, whereas the == operator below compares all
    /// five fields.
    /// </summary>
    public override bool Equals(object other) {
        return (object)this == other;
    }

    /// <summary>
    /// Calls GetHashCode on title and body, so both must be non-null here.
    /// </summary>
    public override int GetHashCode() {
        return body.GetHashCode() ^ mode.GetHashCode() ^ title.GetHashCode() ^ butttonType.GetHashCode() ^ separateLabelsAndValues.GetHashCode();
    }

    public static bool operator ==(Description a, Description b) {
        if (object.ReferenceEquals(a, b)) {
            return true;
        }
        if ((object)a == null || (object)b == null) {
            return false;
        }
        return a.mode == b.mode && a.title == b.title && a.body == b.body && a.butttonType == b.butttonType && a.separateLabelsAndValues == b.separateLabelsAndValues;
    }

    public static bool operator !=(Description a, Description b) {
        return !(a == b);
    }
}

public class DescriptionArea : MonoBehaviour
{
    public enum Mode : int
    {
        Item = 0,
        ItemBackpack = 1,
        ItemEquipped = 2,
        Skill = 3,
        Mercenaries = 4,
        Pets = 5,
        WarMaster = 6,
        Keep = 7,
        Craft = 8,
        Armory = 9,
        Bazaar = 10,
        None = 11,
    }

    protected const float charactersPerSecond = 50f;
    public DescriptionAreaTarget target;
    public SpriteText title;
    public SpriteText body;

    protected string targetBody;
    /// <summary>
    /// Number of body characters revealed so far; kept fractional so that per-frame increments
    /// below one character add up.
    /// </summary>
    protected float bodyLength1; // Using float because the char rate is constant
    protected Description description;
    /// <summary>
    /// lastIndex and nextIndex bracket the next color code in targetBody, from its start to its
    /// closing parenthesis, so the reveal can jump past it in one step.
    /// </summary>
    protected int lastIndex;
    protected int nextIndex;
    private bool _descriptionResized = false;

    /// <summary>
    /// Clearing description to null makes the next SetDescription call always count as a change and
    /// restart the reveal.
    /// </summary>
    public virtual void Init(DescriptionAreaTarget target) {
        this.target = target;
        targetBody = string.Empty;
        bodyLength1 = 0.0f;
        description = null;
        title.Text = string.Empty;
        body.Text = string.Empty;
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    protected virtual void Awake() {
        SetDescription(Description.emptyDescription);
    }

    /// <summary>
    /// Gets and displays the correct target description, assumes there's a target
    /// </summary>
    protected virtual void GetTargetDescription() {
        // With no target nothing changes and the last description stays on screen.
        if (target != null) {
            Description desc = target.GetDescription();
            // If the target has a description, display it
            if (desc != null) {
                SetDescription(desc);
            }
            else {
                SetDescription(Description.emptyDescription);
            }
        }
    }

    private void SetDescriptionSize() {
        // Runs ResizeSpriteText.Start at most once, on the first Update, and only when the body
        // has that component.
        if (!_descriptionResized) {
            if (body.gameObject.GetComponent<ResizeSpriteText>() != null) {
                body.gameObject.GetComponent<ResizeSpriteText>().Start();
            }
            _descriptionResized = true;
        }
    }

    /// <summary>
    /// Update and get the target description each frame.
    /// </summary>
    private void Update() {
        SetDescriptionSize();
        GetTargetDescription();

        if (bodyLength1 >= targetBody.Length) {
            return;
        }

        float bodyLength = 0.0f;
        string fixedTargetBody = string.Empty;
        SpriteText fixedBodySpriteText = null;

        if (bodyLength1 < targetBody.Length) {
            fixedTargetBody = targetBody;
            bodyLength = bodyLength1;
            fixedBodySpriteText = BodyDescription();
        }
        else {
            return;
        }

        // At 60 frames per second deltaTime is about 0.0167, so each frame adds about 0.83
        // characters.
        bodyLength += Time.deltaTime * DescriptionArea.charactersPerSecond;

        // When the revealed length lands inside the current color code, it jumps to the code's
        // closing parenthesis and looks up the next RGBA( code after it; if there is none,
        // lastIndex takes nextIndex's value.
        if (Mathf.FloorToInt(bodyLength) >= lastIndex && Mathf.FloorToInt(bodyLength) < nextIndex) {
            bodyLength += nextIndex - Mathf.FloorToInt(bodyLength);
            lastIndex = fixedTargetBody.IndexOf("RGBA(", Mathf.FloorToInt(bodyLength));
            lastIndex = lastIndex < 0 ? nextIndex : lastIndex;
            nextIndex = fixedTargetBody.IndexOf(")", lastIndex);
        }

        // Clamping keeps Substring inside the string even after a jump or a large deltaTime.
        bodyLength = Mathf.Clamp(bodyLength, 0, fixedTargetBody.Length);
        fixedBodySpriteText.Text = fixedTargetBody.Substring(0, Mathf.FloorToInt(bodyLength));

        if (bodyLength1 < targetBody.Length) {
            bodyLength1 = bodyLength;
        }
    }

    protected virtual SpriteText BodyDescription() {
        return body;
    }

    protected void SetDescription(Description description) {
        // Uses the field-wise ==, so a target that builds a new but equal Description each frame
        // does not restart the reveal.
        if (this.description != description) {
            // The body always starts with the [##] marker so it opens in the default color; [#],
            // [##] and [###] then become the value, default and passive-skill color codes.
            targetBody = "[##]" + description.body;
            this.description = description;
            string desscriptionValue = ColorPalette.descriptionAreaValue.ToString();
            string descriptionDefault = ColorPalette.descriptionAreaDefault.ToString();
            string descriptionPassiveSkill = ColorPalette.descriptionAreaPassiveSkill.ToString();
            targetBody = targetBody.Replace("[#]", desscriptionValue).Replace("[##]", descriptionDefault).Replace("[###]", descriptionPassiveSkill);
            title.Text = ColorPalette.descriptionAreaTitle.ToString() + description.title;
            SpriteText targetBodySpriteText = BodyDescription();
            targetBodySpriteText.Text = string.Empty;
            bodyLength1 = 0;
            lastIndex = 0;
            // The first bracket runs from index 0 to the first closing parenthesis in the body.
            nextIndex = targetBody.IndexOf(")", 0);
        }
    }
}
