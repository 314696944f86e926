/*
 * Three-slot hero team picker that keeps separate main and defense lineups and shows one at a
 * time. IsMainTeamSelected routes CurrentTeam, the level labels and character info lookups to the
 * chosen lineup, and the team tab buttons toggle it and refresh. Each slot has a camera aimed at
 * the hero model from the character container. Each slot also has a TeamDisplayButton whose
 * presses come back here, which plays a selection sound and forwards the index to the listener.
 * Awake must run before Init, which copies the passed lineups, wires the tabs, selects the main
 * team and clears slot highlighting.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeamDisplay : MonoBehaviour
{
    public Camera[] heroesCamera;
    /// <summary>
    /// PositionToViewport components cached in Awake, parallel to heroesCamera.
    /// </summary>
    private PositionToViewport[] ptvs;
    public TeamDisplayButton[] buttons;
    public UIButton _mainTeamButton;
    public UIButton _defenseTeamButton;
    protected CharControllerMenuContainer charControllerMenuContainer;
    protected TeamDisplayListener listener;
    protected CharType[] _mainTeam;
    protected CharType[] _defenseTeam;
    /// <summary>
    /// World z of the main tab at Init. The unselected tab is pushed back from it by
    /// _teamButtomNotSelectedZ.
    /// </summary>
    private float _teamButtomInitialZ;
    /// <summary>
    /// -1 means no single slot is chosen and every camera is highlighted.
    /// </summary>
    protected int _selectedIndex = -1;
    public float _teamButtomNotSelectedZ = 0.2f;

    /// <summary>
    /// Reads and writes whichever lineup the selected tab points to, so SetHeroAtButton edits only
    /// that team.
    /// </summary>
    public CharType[] CurrentTeam
    {
        get
        {
            if (IsMainTeamSelected)
                return _mainTeam;
            else
                return _defenseTeam;
        }
        protected set
        {
            if (IsMainTeamSelected)
                _mainTeam = value;
            else
                _defenseTeam = value;
        }
    }

    public int GetSelectedIndex
    {
        get { return _selectedIndex; }
    }

    public bool IsMainTeamSelected { get; protected set; }
    /// <summary>
    /// Counts the first three slots not holding NotPlayerType, e.g. two heroes and one empty slot
    /// give 2.
    /// </summary>
    public int TeamCount
    {
        get
        {
            int count = 0;
            for (int i = 0; i < 3; i++)
            {
                if (CurrentTeam[i] != CharType.NotPlayerType)
                    count++;
            }

            return count;
        }
    }

    protected virtual void Awake()
    {
        // Three-element lineups stand in until Init copies the real ones.
        IsMainTeamSelected = true;
        _mainTeam = new CharType[3];
        _defenseTeam = new CharType[3];

        // Only the first three buttons are set up here; TeamDisplayPlus adds a fourth.
        for (int i = 0; i < 3; ++i)
        {
            buttons[i].Init(this, i);
        }
        ptvs = new PositionToViewport[heroesCamera.Length];
        for (int i = 0; i < heroesCamera.Length; ++i)
        {
            ptvs[i] = heroesCamera[i].GetComponent<PositionToViewport>();
        }
    }

    public void Init(CharControllerMenuContainer charControllerMenuContainer, CharType[] mainTeam, CharType[] defenseTeam,
        TeamDisplayListener listener)
    {
        _mainTeamButton.scriptWithMethodToInvoke = this;
        _mainTeamButton.methodToInvoke = "OnSelectMainTeam";

        _defenseTeamButton.scriptWithMethodToInvoke = this;
        _defenseTeamButton.methodToInvoke = "OnSelectDefenseTeam";

        _teamButtomInitialZ = _mainTeamButton.transform.position.z;
        Hierarchy.PositionZ(_defenseTeamButton.transform, _teamButtomInitialZ + _teamButtomNotSelectedZ);

        this.charControllerMenuContainer = charControllerMenuContainer;
        this.listener = listener;

        // Cloned so slot edits don't write into the caller's arrays.
        _mainTeam = mainTeam.Clone() as CharType[];
        _defenseTeam = defenseTeam.Clone() as CharType[];

        // OnSelectMainTeam calls listener.ChangeTeam, so the listener has to be assigned first, as
        // it is above.
        OnSelectMainTeam();
        SetButtonSelection(-1);
    }

    protected virtual void Update()
    {
    }

    protected void LateUpdate()
    {
        // Re-applied every frame after updates so tab states follow IsMainTeamSelected: the active
        // tab gets state 2, the other state 0.
        _defenseTeamButton.SetState(IsMainTeamSelected ? 0 : 2);
        _mainTeamButton.SetState(IsMainTeamSelected ? 2 : 0);
    }

    protected virtual void Refresh()
    {
        for (int i = 0; i < 3; ++i)
        {
            // Missing character info hides the level label and resets it to 0.
            CharInformation charInfo = GetCharInfoBasedOnSelectedTeam(CurrentTeam[i]);
            buttons[i].ShowLevel(charInfo != null);
            if (charInfo != null)
            {
                buttons[i].SetLevel(charInfo.level);
            }
            else
            {
                buttons[i].SetLevel(0);
            }

            // Model aiming and retiering are skipped when no container was given.
            if (charControllerMenuContainer != null)
            {
                GameObject model = charControllerMenuContainer.GetCharacterByType(CurrentTeam[i]);
                CharCameraOffset.AimCameraAtCharacter(ptvs[i], model, CurrentTeam[i], CameraOffsetType.TeamDisplay);
                RefreshHero(charInfo, model);
            }
        }
    }

    public void RefreshHero(CharType charType)
    {
        if (charControllerMenuContainer != null)
        {
            CharInformation charInfo = GetCharInfoBasedOnSelectedTeam(charType);
            GameObject model = charControllerMenuContainer.GetCharacterByType(charType);
            RefreshHero(charInfo, model);
        }
    }

    public void SetButtonSelection(int selectedIndex)
    {
        _selectedIndex = selectedIndex;
        for (int i = 0; i < 3; ++i)
        {
            // Highlights only the chosen slot's camera, or all three when selectedIndex is -1,
            // then re-aims each camera at its current model.
            heroesCamera[i].GetComponent<CameraSelection>().SetSelected(i == selectedIndex || selectedIndex == -1);
            GameObject model = charControllerMenuContainer.GetCharacterByType(CurrentTeam[i]);
            CharCameraOffset.AimCameraAtCharacter(ptvs[i], model, CurrentTeam[i], CameraOffsetType.TeamDisplay);
        }
    }

    public void SetHeroAtButton(int cameraIndex, CharType type)
    {
        CurrentTeam[cameraIndex] = type;
        Refresh();
    }

    public CharType GetHeroAtButton(int index)
    {
        return CurrentTeam[index];
    }

    public List<CharType> GetHeroesAtButtons()
    {
        List<CharType> res = new List<CharType>();

        res.Add(GetHeroAtButton(0));
        res.Add(GetHeroAtButton(1));
        res.Add(GetHeroAtButton(2));

        return res;
    }

    public void OnButtonPress(int index)
    {
        // The bounds check guards only the sound lookup. Indexes beyond the team, such as the
        // fourth button's 3, still reach the listener.
        if (index < CurrentTeam.Length)
        {
            SoundManager.Instance.PlaySoundEffect(MenuPrefabBank.Instance.GetCharSelectionSound(CurrentTeam[index]));
        }

        if (listener != null)
        {
            listener.HeroButtonPressed(index);
        }
    }

    public void SetCameraSize(int index, float size)
    {
        heroesCamera[index].orthographicSize = size;
    }

    #region private methods

    protected virtual void OnSelectMainTeam()
    {
        _mainTeamButton.controlIsEnabled = false;
        _defenseTeamButton.controlIsEnabled = true;
        IsMainTeamSelected = true;
        Hierarchy.PositionZ(_mainTeamButton.transform, _teamButtomInitialZ);
        Hierarchy.PositionZ(_defenseTeamButton.transform, _teamButtomInitialZ + _teamButtomNotSelectedZ);
        Refresh();

        listener.ChangeTeam();
    }

    protected virtual void OnSelectDefenseTeam()
    {
        _mainTeamButton.controlIsEnabled = true;
        _defenseTeamButton.controlIsEnabled = false;
        IsMainTeamSelected = false;
        Hierarchy.PositionZ(_mainTeamButton.transform, _teamButtomInitialZ + _teamButtomNotSelectedZ);
        Hierarchy.PositionZ(_defenseTeamButton.transform, _teamButtomInitialZ);
        Refresh();

        listener.ChangeTeam();
    }

    /// <summary>
    /// The main team uses the hero's current info; the defense team uses a fully restored version
    /// of it.
    /// </summary>
    private CharInformation GetCharInfoBasedOnSelectedTeam(CharType charType)
    {
        CharInformation charInfo = null;

        if (IsMainTeamSelected)
        {
            charInfo = CacheTeamInfo.GetCharInformationForHero(charType);
        }
        else
        {
            charInfo = CacheTeamInfo.GetCharInformationFullyRestored(charType);
        }

        return charInfo;
    }

    private void RefreshHero(CharInformation charInfo, GameObject model)
    {
        // Without a model there is nothing to retier.
        if (model != null)
        {
            PrefabBankChar.Instance.UpdateModelTier(model, charInfo, PrefabBankChar.TextureLevel);
        }
    }

    #endregion

}
