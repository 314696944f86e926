/*
 * Slot button that shows a hero level. Once Init binds it, it forwards its UIButton press, with
 * its slot index, to the owning TeamDisplay.
 */
using UnityEngine;

public class TeamDisplayButton : MonoBehaviour
{

    private TeamDisplay teamDisplay;
    private int index;
    public SpriteText levelLabel;

    private void Awake()
    {
        SetLevel(0);
    }

    public void Init(TeamDisplay teamDisplay, int index)
    {
        UIButton uiButton = GetComponent<UIButton>();
        // Without a UIButton on the same object, the slot only shows a level and never reports
        // presses.
        if (uiButton != null)
        {
            uiButton.scriptWithMethodToInvoke = this;
            uiButton.methodToInvoke = "OnButtonPress";
        }
        this.teamDisplay = teamDisplay;
        this.index = index;       
    }

    private void OnButtonPress()
    {
        teamDisplay.OnButtonPress(index);
    }

    public void SetLevel(int level)
    {
        if (levelLabel != null)
        {
            // Zero or negative levels show an empty label.
            levelLabel.Text = level > 0 ? level.ToString() : string.Empty;
        }
    }

    public void ShowLevel(bool active)
    {
        Hierarchy.EnsureGameObjectActivity(levelLabel, active);
    }

}
