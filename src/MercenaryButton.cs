/*
 * Handles dragging to place a mercenary. Init puts the button in a slot and registers OnPress with
 * the UIButton, and Ready must be called before presses count. OnPress records the touch id, and
 * Update follows that touch each frame to show feedback. A tap or release away from the button
 * spawns the mercenary at the touch's world position. After spawning, the button flies up off
 * screen and destroys itself.
 */
using System.Collections;
using UnityEngine;

public class MercenaryButton:MonoBehaviour
{
    public Transform[] _slots;
    public SkillButtonFeedback _skillButtonFeedback;
    public InOutAnimation _inOutAnimation;

    private TeamController _team;

    private bool _mercenaryCreated;
    private bool _used;
    private bool _ready;
    private int _touchId = -1;

    public void Init(TeamController team)
    {
        // Only set here, so IsUsed reports whether the button was initialised for this battle.
        _used = true;
        _ready = false;
        _team = team;

        SetButtonPosition(team);

        UIButton button = GetComponent<UIButton>();
        button.scriptWithMethodToInvoke = this;
        button.methodToInvoke = "OnPress";
        button.whenToInvoke = POINTER_INFO.INPUT_EVENT.PRESS;
    }

    public void Ready()
    {
        _ready = true;
    }

    public bool IsUsed()
    {
        return _used;
    }

    private void SetButtonPosition(TeamController team)
    {
        //we use this because heros aren't killed instantly when hp drops to 0
        var aliveHeroes = team.teamList.Length;

        // Fewer heroes use later slots: three use slot 0, two use slot 1 and one uses slot 2. Any
        // other count leaves the parent unchanged.
        switch (aliveHeroes)
        {
            case 3:
                transform.parent = _slots[0];
                break;
            case 2:
                transform.parent = _slots[1];
                break;
            case 1:
                transform.parent = _slots[2];
                break;
            default:
                Debug.LogWarning("It's not possible to init a battle without alive heroes!");
                break;
        }

        transform.localPosition = Vector3.zero;
        _skillButtonFeedback.Init(gameObject.transform.position, GUICamera.Instance.camera);
    }

    private void Update()
    {
        // Necessary because of PrimaryButton...
        if (!_mercenaryCreated && _touchId >= 0)
        {
            var touch = InputInfo.Instance.TouchForId(_touchId);
            // A lost touch cancels the drag without spawning.
            if (touch == null)
            {
                _skillButtonFeedback.OnRelease();
                _touchId = -1;
                return; 
            }

            _skillButtonFeedback.OnPress(touch, BattleColorPalette.mainFriendlyTarget, 0.0f);
            OnInputRelease(touch);
        }
    }

    public void OnPress()
    {
        // Ignored until Ready, after spawning, or while another touch is being tracked.
        if (_ready && !_mercenaryCreated && _touchId < 0)
            _touchId = InputInfo.Instance.TouchForObject(GUICamera.Instance.camera, gameObject).id;
    }

    private void OnInputRelease(TouchInfo touch)
    {
        if (touch.evt == POINTER_INFO.INPUT_EVENT.TAP || touch.evt == POINTER_INFO.INPUT_EVENT.RELEASE)
        {
            // Spawns only when the release is no longer over the button, so releasing on the
            // button cancels.
            if (InputInfo.Instance.TouchForObject(GUICamera.Instance.camera, gameObject) != touch)
            {
                CreateMercenary(touch.TouchToWorldPosition);
            }

            _skillButtonFeedback.OnRelease();
            _touchId = -1;
        }
    }

    private void CreateMercenary(Vector3 pos)
    {
        _mercenaryCreated = true;
        _team.CreateMercenary(pos);
        StartCoroutine(LeaveScreen());
    }

    IEnumerator LeaveScreen()
    {
        // Rises 8 units per second until y reaches 7, then the object is destroyed.
        while (transform.position.y < 7.0f)
        {
            transform.position += Vector3.up * Time.deltaTime * 8;
            yield return null;
        }
        Destroy(gameObject);
    }
}
