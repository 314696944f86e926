/*
 * Shows a floating name, guild crest, spoils and peace-treaty countdown over a castle tile on the
 * world map. Init binds the label to an UpperTileInfoCastle. Update then scales it in or out with
 * InOutAnimation as the castle enters or leaves camera range, and refreshes texts only while it is
 * in range or animating. Layout is rebuilt from positions captured in Awake, and only when the
 * info's Version rises. The local player's own castle is green, shows no crest, spoils or treaty,
 * and ignores range.
 */
using System;
using UnityEngine;

public class CastleInfoLabel : MapInfoLabel
{
    private const float CAMERA_RANGE_SQR = 25f;

    public SpriteText _nameLabel;
    public GuildCrest _guildCrest;
    public GameObject _nameGuildCrestGroup;
    public SpriteText _honorLabel;
    public GameObject _honorGroup;
    public SpriteText _silverLabel;
    public GameObject _silverGroup;
    public SpriteText _stoneLabel;
    public GameObject _stoneGroup;
    public GameObject _spoilsGroup;
    public PeaceTreatyLabel _peaceTreatyLabel;

    public InOutAnimation _inOutAnimation;

    public AudioClip _inAnimationSound;

    /// <summary>
    /// Tile position as a Vector2, used for the camera-range test each frame.
    /// </summary>
    private Vector2 _position;

    /// <summary>
    /// Layout positions captured in Awake. ResetLabelPosition restores them before every relayout
    /// so the offsets added in UpdateDynamicInfo don't accumulate.
    /// </summary>
    private Vector3 _nameLocalPos;
    private Vector3 _guildCrestLocalPos;
    private Vector3 _silverLocalPos;
    private Vector3 _stoneLocalPos;
    private Vector3 _honorLocalPos;

    private UpperTileInfoCastle _info;
    /// <summary>
    /// Highest info Version already drawn. Init sets it to -1 so the first UpdateDynamicInfo call
    /// with any version of 0 or more redraws.
    /// </summary>
    private int _infoVersionDisplayed;

    /// <summary>
    /// _enabledOrEnabling follows the camera-range state. _visible is the external switch set
    /// through Enable; when it is false, Update does nothing.
    /// </summary>
    private bool _enabledOrEnabling = true;
    private bool _visible = true;

    public void Awake()
    {
        _nameLocalPos = _nameLabel.transform.localPosition;
        _guildCrestLocalPos = _guildCrest.transform.localPosition;
        _silverLocalPos = _silverGroup.transform.localPosition;
        _stoneLocalPos = _stoneGroup.transform.localPosition;
        _honorLocalPos = _honorGroup.transform.localPosition;
    }

    public void OnDisable()
    {
        ResetLabelPosition();
    }

    public void Init(GameObject parent, UpperTileInfoCastle info)
    {
        this._info = info;

        Init(parent);

        _position = _info.Position.ToVector2();
        _infoVersionDisplayed = -1;

        _nameLabel.Text = info.Name;

        if (IsLocalPlayer())
        {
            _nameLabel.Color = Color.green;
            _guildCrest.gameObject.SetActiveRecursively(false);
            _spoilsGroup.SetActiveRecursively(false);
            _peaceTreatyLabel.gameObject.SetActiveRecursively(false);
            _inOutAnimation.PlayInAnimation();
        }
        else
        {
            _nameLabel.Color = Color.white;
            UpdateDynamicInfo();
        }

        // Out of range, the animated root starts at zero scale, so the label stays hidden until
        // Update sees it enter range and plays the in animation.
        _enabledOrEnabling = IsLocalPlayer() || IsInsideShowLabelRange();
        if (!_enabledOrEnabling)
            _inOutAnimation.transform.localScale = Vector3.zero;
        else
            _inOutAnimation.PlayInAnimation();
    }

    /// <summary>
    /// Acts only when the value changes, so repeated calls don't restart the animation.
    /// </summary>
    public void Enable(bool enable)
    {
        if (_visible != enable)
        {
            _visible = enable;

            if (!enable)
                _inOutAnimation.PlayOutAnimation();
            else
                _inOutAnimation.PlayInAnimation();
        }
    }

    private bool IsLocalPlayer()
    {
        return _info.Id == PlayerId.CoreUserId;
    }

    private bool IsInsideShowLabelRange()
    {
        return MapController.Instance.IsInsideRange(_position, CAMERA_RANGE_SQR);
    }

    private bool IsShowing()
    {
        return IsInsideShowLabelRange() || _inOutAnimation.IsPlayingAnimation();
    }

    protected override float XOffset
    {
        get { return 0f; }
    }

    protected override float YOffset
    {
        get { return -0.25f; }
    }

    public void Update()
    {
        if (!_visible || IsLocalPlayer())
            return;

        bool insideRange = IsInsideShowLabelRange();
        // Animations fire only on a change of range state, not every frame, and the sound plays
        // only on entering.
        if (insideRange != _enabledOrEnabling)
        {
            _enabledOrEnabling = insideRange;
            if (_enabledOrEnabling)
            {
                _inOutAnimation.PlayInAnimation();
                if (_inAnimationSound != null)
                    SoundManager.Instance.PlaySoundEffect(_inAnimationSound);
            }
            else
                _inOutAnimation.PlayOutAnimation();
        }

        // IsShowing also counts a running animation, so values keep updating while the label
        // scales out.
        if (IsShowing())
        {
            UpdatePeaceTreaty();
            UpdateDynamicInfo();
        }
    }

    private void UpdatePeaceTreaty()
    {
        if (_info.HasValidPeaceTreaty())
        {
            _peaceTreatyLabel.SetValues((int)_info.GetPeaceTreatyRemainingTimeInSeconds(), (int)_info.GetPeaceTreatyLengthInSeconds());
            Hierarchy.EnsureGameObjectActivity(_peaceTreatyLabel.gameObject, true);
            Hierarchy.EnsureGameObjectActivity(_spoilsGroup, false);
        }
        else
        {
            Hierarchy.EnsureGameObjectActivity(_peaceTreatyLabel.gameObject, false);
            Hierarchy.EnsureGameObjectActivity(_spoilsGroup, true);
        }
        
    }

    private void UpdateDynamicInfo()
    {
        if (_info.Version <= _infoVersionDisplayed)
            return;

        // Positions go back to the Awake layout first because the group offsets below are added
        // with +=.
        ResetLabelPosition();

        int potentialHonor = HonorCalculator.GetBestPossibleResult(_info.HonorPoints, _info.HonorCredit);

        _honorLabel.Text = NumberUtil.NumberToApproximateString(potentialHonor);
        _silverLabel.Text = NumberUtil.NumberToApproximateString(_info.SilverSpoils);
        _stoneLabel.Text  = NumberUtil.NumberToApproximateString(_info.StoneSpoils);

        if (_info.GuildCrest != null)
        {
            _guildCrest.gameObject.SetActiveRecursively(true);
            _guildCrest.Setup(_info.GuildCrest);

            // With a crest, the name moves to the crest's original spot. The crest moves to the
            // name's original spot, shifted left by half the name width; a name width of 2 puts
            // the crest 1 unit left of it.
            float nameWidth = _nameLabel.GetWidth(_nameLabel.Text);
            _nameLabel.transform.localPosition = _guildCrestLocalPos;
            _guildCrest.transform.localPosition = _nameLocalPos + new Vector3(-0.5f * nameWidth, 0, 0);
        }
        else
        {
            _guildCrest.gameObject.SetActiveRecursively(false);
        }

        _infoVersionDisplayed = _info.Version;

        float honorWidth = _honorLabel.GetWidth(_honorLabel.Text);
        float silverWidth = _silverLabel.GetWidth(_silverLabel.Text);
        float stoneWidth = _stoneLabel.GetWidth(_stoneLabel.Text);

        // Centres the three groups. For example, original stone x 1 and widths 1, 2, 3 give
        // groupWidth 7 and start -3.5, so honor, silver and stone shift by -3.5, -2.5 and -0.5.
        float groupWidth = _stoneGroup.transform.localPosition.x + honorWidth + silverWidth + stoneWidth;
        float groupStartX = -0.5f * groupWidth;

        _honorGroup.transform.localPosition += new Vector3(groupStartX, 0, 0);
        _silverGroup.transform.localPosition += new Vector3(groupStartX + honorWidth, 0, 0);
        _stoneGroup.transform.localPosition += new Vector3(groupStartX + honorWidth + silverWidth, 0, 0);
    }

    /// <summary>
    /// Each reference is null-checked because this also runs from OnDisable, and Unity reports
    /// destroyed objects as null.
    /// </summary>
    private void ResetLabelPosition()
    {
        if (_nameLabel != null)
            _nameLabel.transform.localPosition = _nameLocalPos;

        if (_guildCrest != null)
            _guildCrest.transform.localPosition = _guildCrestLocalPos;

        if (_honorGroup != null)
            _honorGroup.transform.localPosition = _honorLocalPos;

        if (_silverGroup != null)
            _silverGroup.transform.localPosition = _silverLocalPos;

        if (_stoneGroup != null)
            _stoneGroup.transform.localPosition = _stoneLocalPos;
    }
}
