/*
 * TeamDisplay variant with a fourth slot that shows a separate object per team. SetObjectAtButton
 * replaces the current team's object, destroying the old one. FocusObject then moves the object to
 * a team-specific position under the character container, aims the fourth camera at it and shows
 * the X button only while an object is set. Switching tabs refocuses on the other team's object.
 * AnimateXButton plays the X button's press and release animations and shows a red arrow until a
 * deadline that Update checks.
 */
using System.Collections;
using UnityEngine;

public class TeamDisplayPlus : TeamDisplay
{

    public UIButton _xButton;
    public SpriteText _title;
    public GameObject _redArrow;

    private GameObject _mainObject;
    private Vector3 _mainObjectOffset;
    private GameObject _defenseObject;
    private Vector3 _defenseObjectOffset;

    private float _lastAnimationTime;

    private GameObject CurrentObject
    {
        get
        {
            if (IsMainTeamSelected)
                return _mainObject;
            else
                return _defenseObject;
        }
        set
        {
            if (IsMainTeamSelected)
                _mainObject = value;
            else
                _defenseObject = value;
        }
    }

    private Vector3 CurrentOffset
    {
        get
        {
            if (IsMainTeamSelected)
                return _mainObjectOffset;
            else
                return _defenseObjectOffset;
        }
        set
        {
            if (IsMainTeamSelected)
                _mainObjectOffset = value;
            else
                _defenseObjectOffset = value;
        }
    }

    /// <summary>
    /// Main team objects sit at y -5 and defense objects at y -7.
    /// </summary>
    private Vector3 CameraOffset
    {
        get
        {
            if (IsMainTeamSelected)
            {
                return new Vector3(0, -5, 0);
            }
            else
            {
                return new Vector3(0, -7, 0);
            }
        }
    }

    private void Awake()
    {
        // Runs the base setup first so the lineups, the first three buttons and ptvs exist before
        // the fourth slot is added.
        base.Awake();
        // The fourth button gets a newly added TeamDisplayButton with index 3, so its presses
        // reach OnButtonPress and the listener as 3.
        TeamDisplayButton button = buttons[3].gameObject.AddComponent<TeamDisplayButton>();
        button.Init(this, 3);
        heroesCamera[3].GetComponent<CameraSelection>().SetSelected(true);

        _xButton.gameObject.SetActiveRecursively(false);
        _redArrow.SetActiveRecursively(false);
    }

    protected override void Update()
    {
        base.Update();
        // Hides the arrow once the deadline set by AnimateXButton has passed.
        if (_redArrow.active && Time.time > _lastAnimationTime)
        {
            _redArrow.SetActiveRecursively(false);
        }
    }

    public void SetObjectAtButton(GameObject obj, Vector3 offset)
    {
        // Only the current team's object is destroyed; the other team's object stays.
        if (CurrentObject != null)
        {
            Destroy(CurrentObject);
        }
        CurrentObject = obj;
        CurrentOffset = offset;

        FocusObject();
    }

    public void SetTitle(string title)
    {
        _title.Text = title;
    }

    private void FocusObject()
    {
        _xButton.gameObject.SetActiveRecursively(CurrentObject != null);
        if (CurrentObject == null)
        {
            // With nothing set, the camera is placed at the team's object position.
            heroesCamera[3].transform.position = CameraOffset;
            return;
        }

        CurrentObject.transform.parent = charControllerMenuContainer.transform;
        CurrentObject.transform.position = CameraOffset;
        CharCameraOffset.AimCameraAtObject(heroesCamera[3], 
            CurrentObject, CurrentOffset);
    }

    public void AnimateXButton()
    {
        if (_xButton.gameObject.active)
        {
            // The arrow stays up for 1.5 seconds from now.
            _lastAnimationTime = Time.time + 1.5f;
            _redArrow.SetActiveRecursively(true);
            StartCoroutine(AnimateButton());
        }
    }

    private IEnumerator AnimateButton()
    {
        ButtonAnimFeedback feedback = _xButton.GetComponent<ButtonAnimFeedback>();
        _xButton.animation.Play(feedback._pressAnimation.name);
        // The release clip starts after waiting the press clip's length.
        yield return new WaitForSeconds(feedback._pressAnimation.length);
        _xButton.animation.Play(feedback._releaseAnimation.name);
    }

    protected override void OnSelectMainTeam()
    {
        base.OnSelectMainTeam();
        FocusObject();
    }

    protected override void OnSelectDefenseTeam()
    {
        base.OnSelectDefenseTeam();
        FocusObject();
    }

    public bool HasObjectSelected
    {
        get
        {
            if (IsMainTeamSelected)
                return _mainObject != null;
            else
                return _defenseObject != null;
        }
    }
}
