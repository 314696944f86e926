/*
 * Shows a question pop-up with a text label, yes and no buttons and an optional third button,
 * animated in and out by an InOutAnimation. Each UIButton calls back by method name into
 * YesButton, NoButton or RecruitButton, which store 1, 0 or 2 in ButtonClicked; Show resets it to
 * -1, so callers can poll it until it changes. Show fills the texts, grows the background to fit
 * the third button and places the buttons. OnEnable then hides or shows the children according to
 * whether the in-animation has played. Hide starts the out-animation, and IsActive is cleared only
 * once it finishes.
 */
using UnityEngine;

public class ChatPlayerQuestion : MonoBehaviour
{
    public SpriteText _questionLabel;

    public UIButton _yesButton;
    public UIButton _noButton;
    public UIButton _recruitButton;

    public InOutAnimation _inOutAnimation;

    public SimpleSprite _background;

    public float _button1PosYWithoutLabel = 0.4f;

    public float _button2PosYWithoutLabel = -0.4f;

    public float _button3PosYWithoutLabel;

    public float _button1PosYWithLabel = 0.2347f;

    public float _button2PosYWithLabel = -0.4738f;

    public float _button3PosYWithLabel;

    public System.Action<bool> EventClickOption;

    private float _initialHeight;

    private bool _recruitEnabled;

    public int ButtonClicked { get; protected set; }

    public bool IsActive { get; protected set; }

    void Awake()
    {
        // The buttons find their handler by the method name string, so renaming YesButton,
        // NoButton or RecruitButton breaks the click without any compile error.
        _yesButton.scriptWithMethodToInvoke = this;
        _yesButton.methodToInvoke = "YesButton";

        _noButton.scriptWithMethodToInvoke = this;
        _noButton.methodToInvoke = "NoButton";

        _recruitButton.scriptWithMethodToInvoke = this;
        _recruitButton.methodToInvoke = "RecruitButton";

        // The children show once the frame has animated in (see OnEnable).
        _inOutAnimation.EventInAnimationFinished += OnEnable;
        _inOutAnimation.EventOutAnimationFinished += FinishedOutAnimation;
        // The height is captured once, before any Resize, and every later Show sizes from this
        // base so the growth does not add up across calls.
        _initialHeight = _background.height;
        // The whole pop-up starts inactive; only Show turns it on.
        gameObject.SetActiveRecursively(false);
    }

    void Start()
    {
        _inOutAnimation.SampleInAnimationStart();
    }

    void OnEnable()
    {
        // Children are visible only when InPlayed is true; the third button also needs the flag
        // set by the last Show.
        _yesButton.gameObject.SetActiveRecursively(_inOutAnimation.InPlayed);
        _noButton.gameObject.SetActiveRecursively(_inOutAnimation.InPlayed);

        _recruitButton.gameObject.SetActiveRecursively(_recruitEnabled && _inOutAnimation.InPlayed);

        _questionLabel.gameObject.SetActiveRecursively(_inOutAnimation.InPlayed);
        _background.gameObject.SetActiveRecursively(_inOutAnimation.InPlayed);
    }

    void YesButton()
    {
        ButtonClicked = 1;
    }

    void NoButton()
    {
        ButtonClicked = 0;
    }

    void RecruitButton()
    {
        ButtonClicked = 2;
    }

    public void Show(string title, string button1, string button2, bool recruitEnabled)
    {
        IsActive = true;

        _recruitEnabled = recruitEnabled;

        _inOutAnimation.SampleInAnimationStart();
        _inOutAnimation.PlayInAnimation(0f);

        _yesButton.Text = button1;
        _noButton.Text = button2;
        _questionLabel.Text = title;

        // With a third button the background grows by that button's height, e.g. base 1.0 and
        // button height 0.3 gives 1.3; without one it returns to the base height.
        Resize(recruitEnabled == true ? _initialHeight + _recruitButton.height : _initialHeight);

        _recruitButton.gameObject.SetActiveRecursively(recruitEnabled);

        // Half the third button's height pushes yes up and no down. Example: with a label and
        // button height 0.3, yes goes to 0.2347 + 0.15 = 0.3847 and no goes to -0.4738 - 0.15 =
        // -0.6238.
        float heightFactor = recruitEnabled == true ? _recruitButton.height * 0.5f : 0;

        // A null or empty title selects the "without label" positions, which sit further apart.
        if (string.IsNullOrEmpty(title) == true)
        {
            _yesButton.transform.localPosition = new Vector3(_yesButton.transform.localPosition.x, _button1PosYWithoutLabel + heightFactor, _yesButton.transform.localPosition.z);
            _noButton.transform.localPosition = new Vector3(_noButton.transform.localPosition.x, _button2PosYWithoutLabel - heightFactor, _noButton.transform.localPosition.z);
            _recruitButton.transform.localPosition = new Vector3(_recruitButton.transform.localPosition.x, _button3PosYWithoutLabel, _recruitButton.transform.localPosition.z);
        }
        else
        {
            _yesButton.transform.localPosition = new Vector3(_yesButton.transform.localPosition.x, _button1PosYWithLabel + heightFactor, _yesButton.transform.localPosition.z);
            _noButton.transform.localPosition = new Vector3(_noButton.transform.localPosition.x, _button2PosYWithLabel - heightFactor, _noButton.transform.localPosition.z);
            _recruitButton.transform.localPosition = new Vector3(_recruitButton.transform.localPosition.x, _button3PosYWithLabel, _recruitButton.transform.localPosition.z);
        }
        
        // -1 means no answer yet; it is set before activation so a stale answer from an earlier
        // question is not read.
        ButtonClicked = -1;
        gameObject.SetActiveRecursively(true);

        // Re-applies child visibility after the recursive activation, which turned every child on.
        OnEnable();
    }

    public void SetButtonsLabelSize(float size)
    {
        // UpdateCamera is called after each size change so every button refreshes with its new
        // text size.
        _yesButton.spriteText.SetCharacterSize(size);
        _yesButton.UpdateCamera();

        _noButton.spriteText.SetCharacterSize(size);
        _noButton.UpdateCamera();

        _recruitButton.spriteText.SetCharacterSize(size);
        _recruitButton.UpdateCamera();
    }

    void Resize(float height)
    {
        // Only the height changes; the UVs are recalculated so the sprite image matches the new
        // size.
        _background.SetSize(_background.width, height);
        _background.UpdateUVs();
    }

    public void Hide()
    {
        // IsActive stays true until FinishedOutAnimation runs.
        _inOutAnimation.PlayOutAnimation(0f);
    }

    void FinishedOutAnimation()
    {
        OnEnable();
        IsActive = false;
    }
}
