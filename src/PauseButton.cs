/*
 * Toggles pause on each press, setting Time.timeScale to zero and restoring the saved scale on the
 * next press.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour
{
    private float prevTimeScale;

    public void Init()
    {
        UIButton button = GetComponent<UIButton>();
        button.scriptWithMethodToInvoke = this;
        button.methodToInvoke = "OnPress";
    }

    private void OnPress()
    {
        var isPaused = (Time.timeScale == 0);
        if (isPaused)
        {
            Time.timeScale = prevTimeScale;
        }
        else
        {
            // Saved so that a timeScale other than one is restored exactly.
            prevTimeScale = Time.timeScale;
            Time.timeScale = 0;
        }
    }
}
