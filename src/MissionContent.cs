/*
 * Shows the current mission's progress. Init stores the counts and a description. Setup, run by
 * both Init and OnEnable, rebuilds the display: it hides the varying parts, attaches the mission's
 * icon, and shows either the complete layout or a progress bar with a count. The mission itself
 * comes from the level's mode descriptor, not from Init's arguments.
 */
using UnityEngine;
using System.Collections;

public class MissionContent : MonoBehaviour
{
    public InOutAnimation conditionLabelAnim;
    public GameObject _labelMissionComplete;
    public Transform iconContainer;
    public SpriteText _labelMissionTitle;
    public SpriteText _labelMissionDescription;
    public GenericBar _progressBar;
    public Transform _mobAnchor;
    public MissionIconBank _missionIconBank;
    
    private int _currentAmount;
    private int _totalAmount;
    private string _description;
    private GameObject _icon;

    public void Init(int current, int total, string description)
    {
        _currentAmount = current;
        _totalAmount = total;
        _description = description;

        // Everything varying is hidden first, and Setup turns back on only what the chosen state
        // needs.
        DisableProceduralComponents();
        Setup();
    }

    void DisableProceduralComponents()
    {
        _labelMissionComplete.SetActiveRecursively(false);
        iconContainer.gameObject.SetActiveRecursively(false);
        _progressBar.gameObject.SetActiveRecursively(false);
        _labelMissionTitle.gameObject.SetActiveRecursively(false);
        _labelMissionDescription.gameObject.SetActiveRecursively(false);
    }

    void EnableCompleteMissionComponents()
    {
        _labelMissionDescription.gameObject.SetActiveRecursively(true);
        _labelMissionComplete.SetActiveRecursively(true);
        _labelMissionTitle.gameObject.SetActiveRecursively(true);
    }

    void EnableOngoingMissionComponents()
    {
        _progressBar.gameObject.SetActiveRecursively(true);
        _labelMissionTitle.gameObject.SetActiveRecursively(true);
        _labelMissionDescription.gameObject.SetActiveRecursively(true);
    }

    /// <summary>
    /// Re-applies the stored values each time the object is enabled. Before Init they are zero and
    /// null, and equal zero counts are treated as complete.
    /// </summary>
    void OnEnable()
    {
        DisableProceduralComponents();
        Setup();
    }

    IEnumerator PlayCompleteAnimation()
    {
        yield return null;
    }

    void Setup()
    {
        // A null description keeps the label's current text.
        if (_description != null)
        {
            _labelMissionDescription.Text = _description;
        }

        Mission mission = CacheMission.GetMission(LevelManager.GetInstance().modeDescriptor._missionId);

        GameObject icon = mission.GetIcon(_missionIconBank);
        // If the mission returns a different icon, the old one is destroyed; the same icon is
        // kept.
        if (_icon != null && _icon != icon)
        {
            Destroy(_icon);
        }
        _icon = icon;
        if (icon != null)
        {
            Hierarchy.ParentToAndResetLocals(icon.transform, _mobAnchor);
            Hierarchy.SetLayerRecursively(icon, CollisionLayers.GUI);
        }

        // Counted as complete only when the two counts are exactly equal.
        if (_currentAmount == _totalAmount)
        {
            EnableCompleteMissionComponents();
            StartCoroutine(PlayCompleteAnimation());
        }
        else
        {
            EnableOngoingMissionComponents();
            _progressBar.Init(3.18f, 0.45f);
            // Example: 3 of 10 gives 0.3 and the text 3/10, with both numbers formatted by
            // NumberToApproximateString.
            var percentage = (float)_currentAmount / (float)_totalAmount;
            _progressBar.SetPercentage(percentage);
            var text = NumberUtil.NumberToApproximateString(_currentAmount) + "/" + NumberUtil.NumberToApproximateString(_totalAmount);
            _progressBar.SetText(text);
        }
    }
}
