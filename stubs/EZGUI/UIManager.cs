// Stand-in for EZ GUI (UIManager): the one input manager, which control has the keyboard focus, and the input
// lock (while locked, EZInput.SimulatePress reaches no control).
using UnityEngine;

public class UIManager : MonoBehaviour
{
    private static UIManager _instance;
    internal bool inputLocked;

    public static UIManager instance
    {
        get { return _instance; }
    }

    public IUIObject FocusObject;

    private void Awake()
    {
        _instance = this;
    }

    public void LockInput()
    {
        this.inputLocked = true;
    }

    public void UnlockInput()
    {
        this.inputLocked = false;
    }

    public void HideKeyboard()
    {
        this.FocusObject = null;
    }
}
