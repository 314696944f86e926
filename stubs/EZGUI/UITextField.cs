// Stand-in for EZ GUI (UITextField): an editable text, its length limit, validation delegates and the method
// invoked when the text is committed. Keys come through TypeText, which the host calls in place of a keyboard.
using UnityEngine;

public class UITextField : MonoBehaviour, IUIObject
{
    public SpriteText spriteText;
    public int maxLength;
    public bool controlIsEnabled = true;
    public MonoBehaviour scriptWithMethodToInvoke;
    public string methodToInvoke = "";
    protected string text = "";
    protected EZValidationDelegate validationDelegate;

    public string Text
    {
        get { return this.text; }
        set
        {
            this.text = value;
            if (this.spriteText != null)
            {
                this.spriteText.Text = value;
            }
        }
    }

    public void SetValidationDelegate(EZValidationDelegate del)
    {
        this.validationDelegate = del;
    }

    public void AddValidationDelegate(EZValidationDelegate del)
    {
        this.validationDelegate += del;
    }

    // A tap gives the field the keyboard focus.
    public void OnInput(ref POINTER_INFO ptr)
    {
        if (this.controlIsEnabled && ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && UIManager.instance != null)
        {
            UIManager.instance.FocusObject = this;
        }
    }

    // Types the characters one by one at the end of the text: each is cut to maxLength and passed through
    // the validation delegates in turn; a newline commits the text, invoking methodToInvoke.
    public void TypeText(string typed)
    {
        if (!this.controlIsEnabled)
        {
            return;
        }
        foreach (char c in typed)
        {
            if (c == '\n')
            {
                EZInput.Invoke(this.scriptWithMethodToInvoke, this.methodToInvoke);
                continue;
            }
            string s = this.text + c;
            if (this.maxLength > 0 && s.Length > this.maxLength)
            {
                s = s.Substring(0, this.maxLength);
            }
            int insertion = s.Length;
            if (this.validationDelegate != null)
            {
                foreach (EZValidationDelegate del in this.validationDelegate.GetInvocationList())
                {
                    s = del(this, s, ref insertion);
                }
            }
            this.Text = s;
        }
    }
}
