/*
 * Armory menu controller that lets the player place heroes in the main or defense team. Start
 * waits for the central cache, reloads gear when flagged, loads missing hero scenes, snapshots
 * both teams and builds one ArmoryContent per sorted base hero. List and team-display callbacks
 * edit the team through teamDisplay and write it to CacheTeamInfo at once; OnCloseButton compares
 * the cache with the snapshots and queues a save for each team that changed. It can also start the
 * armory tutorial and point a hand at a hero worth training.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuArmoryController : MenuBaseController, ArmoryTeamDisplayListener, ContentListListener, DescriptionAreaTarget, TeamDisplayListener
{
    private const float _loadingDelay = 0.1f;

    public ContentList contentList;
    public DescriptionArea descriptionArea;
    public ArmoryTeamDisplay teamDisplay;
    public CharControllerMenuContainer charControllerMenuContainer;
    public ArmoryContent armoryContentPrefab;
    public string _feedbackText;
    public GameObject _trainHeroPopupPrafab;

    private ArmoryContent[] contents;
    private ArmoryContent selectedContent;
    private int selectedButtonIndex;
    private bool firstContentSelected;
    private float _lastFeedbackTime;
    private CharType[] charOrder;

    /// <summary>
    /// Snapshots taken in Start (main also in UpdateSavedTeam) and used by OnCloseButton to decide
    /// which teams to send to the server.
    /// </summary>
    private CharType[] _mainTeamSaved;
    private CharType[] _defenseTeamSaved;

    private TutorialArmory _tutorial;

    /// <summary>
    /// Building description shown until a hero description is available; GetDescription drops it
    /// for good after that.
    /// </summary>
    private Description tempDescription = GetMenuDescription(BuildingType.Armory);
    private TutorialDrag _focusHand;
    private ArmoryContent _contentFocus;

    public MenuArmoryController() : base()
    {
    }

    public ArmoryContent[] Contents
    {
        get
        {
            return contents;
        }
    }

    public CharType[] InitialTeam 
    {
        get
        {
            return _mainTeamSaved;      
        }
    }

    /// <summary>
    /// Resets the main-team baseline, so changes made before this call no longer trigger a save on
    /// close.
    /// </summary>
    public void UpdateSavedTeam()
    {
        _mainTeamSaved = Copy(CacheTeamInfo.GetPartyMembers());
    }

    /// <summary>
    /// Returns a scene name for each base hero whose prefab is not loaded yet; an empty array means
    /// nothing to load.
    /// </summary>
    public static string[] GetAdditiveScenes() {
        List<string> additiveScenes = new List<string>();
        foreach (CharType playerChar in CharTypeUtil.baseHeroes) {
            if (!PrefabBankChar.Instance.IsLoaded(playerChar)) {
                additiveScenes.Add(AdditiveSceneLoader.GetAdditiveLevelForPlayerChar(playerChar));
            }
        }
        return additiveScenes.ToArray();
    }

    private IEnumerator Start()
    {
		// Startup
        Init(BuildingTypeUtil.GetName(BuildingType.Armory));
        descriptionArea.Init(this);

        // Wait for Central cache
        while(CentralCache.HasLoaded() == false) 
        {
            yield return null;
        }

		// Request gear data when it is dirty
		if (CacheTeamInfo.TeamGearDirty)
		{
			CacheTeamInfo.TeamGearDirty = false;
			LoadArmoryRequest request = new LoadArmoryRequest();
			RequestQueue.Instance.Add(request);
			yield return StartCoroutine(request.WaitForCompletion());
		}

        yield return StartCoroutine(LoadAdditiveScenes(GetAdditiveScenes()));

        _mainTeamSaved = Copy(CacheTeamInfo.GetPartyMembers());
        _defenseTeamSaved = Copy(CacheTeamInfo.GetDefensePartyMembers());
        charOrder = CharTypeUtil.GetSortedBaseHeroes();
        contents = new ArmoryContent[charOrder.Length];

        charControllerMenuContainer.Init(charOrder);
        for (int i = 0; i < charOrder.Length; i++)
        {
            contents[i] = CreateContent(i);
        }

        // Starts at the first filled slot of the main team; FindIndex gives -1 when every slot is
        // empty.
        selectedButtonIndex = Array.FindIndex(_mainTeamSaved, obj => obj != CharType.NotPlayerType);
        contentList.Init(contents);
        teamDisplay.Init(charControllerMenuContainer, _mainTeamSaved, _defenseTeamSaved, this);
        firstContentSelected = true;
        Refresh();

        if (!CacheTutorial.IsTutorialCompleted(MainTutorialType.Armory)) {
            _tutorial = new GameObject("TutorialArmory").AddComponent<TutorialArmory>();
            _tutorial.Init(this);
        }

        if(MissionPopup.UseScrollFocus)
        {
            // Picks, among contents at indices from TeamCount on, the highest-level hero still
            // below the training cap; ties keep the earlier index. Example with cap 7 and levels
            // 5, 7, 6 at indices 3, 4, 5: index 3 is taken, index 4 is skipped at the cap, index 5
            // replaces it as 6 > 5.
            int maxCharLevelIndex = -1;
            UpgradeableWrapper<SchemaArmoryFloor> armoryInfo = CacheHomeCastle.GetBuildingSpecificInfos().Armory[0];
            SchemaTBTableBuilding.SchemaArmory armoryBuilding = TBTable.Info.Building.GetBuilding(armoryInfo.current) as SchemaTBTableBuilding.SchemaArmory;
            int maxLevelForTraining = armoryBuilding.trainingLevelCap;
            for(int i = 0; i < contents.Length; i++)
            {
                if (i >= teamDisplay.TeamCount)
                {
                    if ((maxCharLevelIndex < 0)
                    || (contents[maxCharLevelIndex].CharInfo.level < contents[i].CharInfo.level))
                    {
                        if (contents[i].CharInfo.level < maxLevelForTraining) //Making sure the char is not maxed out
                            maxCharLevelIndex = i;
                    }
                }

                // Every content gets the handler, so training any hero removes the focus hand.
                contents[i].TrainEvent += OnTrainEvent;
            }

            if(maxCharLevelIndex >= 0)
            {
                _contentFocus = contents[maxCharLevelIndex];
                contentList.FocusContentAtElement(contents[maxCharLevelIndex]);

                _focusHand = PopupUtil.CreateTutorialDrag();
                _focusHand.transform.position = _focusHand.transform.position.MoveZ(-8.0f);
                _focusHand.transform.localScale = Vector3.one;
                _focusHand.SetupAsSinglePosition(contents[maxCharLevelIndex]._trainButton.transform, Vector2.zero, 0.0f, true);
            }
        }

        InitFinished();
    }

    private void OnTrainEvent(ArmoryContent content)
    {
        if(_focusHand != null)
            GameObject.Destroy(_focusHand.gameObject);
    }

    private CharType[] Copy(CharType[] team)
    {
        // Makes a new array so later edits to the array returned by the cache do not alter the
        // snapshot.
        CharType[] copyTeam = new CharType[team.Length];
        for(int i = 0; i < team.Length; i++)
        {
            copyTeam[i] = team[i];
        }

        return copyTeam;
    }

    private ArmoryContent CreateContent(int i)
    {
        ArmoryContent item = Instantiate(armoryContentPrefab) as ArmoryContent;
        item.Init(this, charOrder[i], teamDisplay, charControllerMenuContainer);
        item.transform.position = new Vector3(0, 5, 0);
        return item;
    }

    private void Refresh()
    {
        Array.ForEach(contents, obj => obj.Refresh());
    }

    public override void OnCloseButton()
    {
        // Each team is checked separately; a change to either marks the team and inventory dirty
        // and queues SetPartyMemberRequest, true for main and false for defense.
        if (HasModifications(_mainTeamSaved, CacheTeamInfo.GetPartyMembers()))
		{
			LevelManager.GetInstance().IsTeamDirty = true;
			CacheTeamInfo.InventoryDirty = true;
			RequestQueue.Instance.Add(new SetPartyMemberRequest(true));
        }

        //Defense Party
        if (HasModifications(_defenseTeamSaved, CacheTeamInfo.GetDefensePartyMembers()))
        {
            LevelManager.GetInstance().IsTeamDirty = true;
            CacheTeamInfo.InventoryDirty = true;
            RequestQueue.Instance.Add(new SetPartyMemberRequest(false));
        }

        base.OnCloseButton();
    }

    /// <summary>
    /// Compares only the first three slots, so both arrays need at least three entries; null for
    /// either array counts as unchanged.
    /// </summary>
    public bool HasModifications(CharType[] team1, CharType[] team2)
    {
        if (team1 != null && team2 != null)
        {
            for (int i = 0; i < 3; i++)
            {
                if (team1[i] != team2[i])
                {
                    return true;
                }
            }
        }

        return false;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (_tutorial != null) {
            Destroy(_tutorial.gameObject);
        }

        if(_focusHand != null)
            Destroy(_focusHand.gameObject);
    }

	#region ArmoryTeamDisplayListener implementation
	public void HeroButtonPressed(int index)
	{
		selectedButtonIndex = index;
        // Finds the content whose hero sits in the pressed slot of the team now shown; with no
        // match the selection stays as it was.
        ArmoryContent heroContent = Array.Find(contents, obj => obj.Type == teamDisplay.CurrentTeam[selectedButtonIndex]);
        if (heroContent != null)
        {
            ContentSelected(heroContent);
        }
	}

	public void ChangeTeam()
	{
		Array.ForEach(contents, obj => obj.Refresh());
	}

	public void XButtonPressed(int index)
	{
		teamDisplay.SetHeroAtButton(index, CharType.NotPlayerType);
		Refresh();
		CacheTeamInfo.SetPartyMembers(teamDisplay.CurrentTeam,teamDisplay.IsMainTeamSelected);
	}
	#endregion

	#region ContetListListener implementation
	public void ContentSelected(BaseContent content) 
    {
        // Once a hero is picked, GetDescription stops preferring the building description.
        firstContentSelected = false;
        selectedContent = content as ArmoryContent;
    }

    public void ButtonClicked(BaseContent content)
    {
		ContentSelected(content);
        // A full team cannot take another hero: the X buttons animate and a message appears, at
        // most once per second since _lastFeedbackTime is pushed one second ahead.
        if (teamDisplay.TeamCount == 3)
        {
            if (Time.time > _lastFeedbackTime)
            {
                _lastFeedbackTime = Time.time + 1.0f;
                teamDisplay.AnimateXButtons();
                ShowFeedback(_feedbackText, selectedContent._equipButton.transform.position + Vector3.back);
            }
        }
        else
        {
            // Fills the highest empty slot first, scanning 2 down to 0: with slots [hero, empty,
            // empty] the new hero goes to slot 2.
            for (int i = 2; i > -1; i--)
            {
                if (teamDisplay.CurrentTeam[i] == CharType.NotPlayerType)
                {
                    teamDisplay.SetHeroAtButton(i, selectedContent.Type);

                    if(_focusHand != null && content == _contentFocus)
                            GameObject.Destroy(_focusHand.gameObject);
                    break;
                }
            }
        
            Refresh();
            // The edited team is written to the cache right away; the server only learns of it
            // through OnCloseButton.
            CacheTeamInfo.SetPartyMembers(teamDisplay.CurrentTeam,teamDisplay.IsMainTeamSelected);
        }
    }
	#endregion

	#region DescriptionAreaTarget implementation
	public Description GetDescription()
	{
        Description description = null;
        // Uses the selected hero's description once the user has picked one; otherwise, or when it
        // is null, falls back to the building description. After a hero description is returned
        // the fallback is set to null, so later calls without a hero return null.
        if (selectedContent != null && !firstContentSelected)
        {
            description = selectedContent.GetDescription();
        }

        if (description == null && tempDescription != null)
        {
            description = tempDescription;
        }
        else
        {
            tempDescription = null;
        }

		return description;
	}
	
	public void DescriptionButtonClicked()
	{

	}
	
	
	public Item GetSelectedItem()
	{
		return null;
	}
	
	
	public CharInformation GetCharInformation()
	{
		return (selectedContent != null) ? CacheTeamInfo.GetCharInformationForHero(selectedContent.Type) : null;
	}
	#endregion

}
