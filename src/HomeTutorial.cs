/*
 * Runs two scripted home-castle tutorials as Unity coroutines: each class's Start runs a fixed
 * order of steps, and each step waits for its nested coroutine before the next begins. A typical
 * step points a go-arrow and a hand at a target, shows a dialog, then loops on `yield return null`
 * until an event handler sets a flag or a popup opens or closes. It then unsubscribes, records
 * completion in CacheTutorial and logs an analytics step. The static Instance is set in Awake and
 * cleared in OnDestroy. HasFinished lets a caller wait for the sequence to end, and the object is
 * destroyed once it has.
 */
using System.Collections;
using UnityEngine;

public class TutorialHomeCastle1 : MonoBehaviour
{
    /// <summary>
    /// The three buildings are assigned by Init. Init must be called before Start runs, because
    /// Start and every step dereference these fields and _levelManager without null checks.
    /// </summary>
    Building _buildingSilvermint;
    Building _buildingStonecutter;
    Building _buildingArmory;
    /// <summary>
    /// One flag serves every building wait. OnBuildingActivate sets it, and each Force* coroutine
    /// resets it first, so only one such wait may be running at a time.
    /// </summary>
    bool _buildingActivated;
    bool _enteredBalloon;
    /// <summary>
    /// Set true only at the very end of Start. HasFinished polls it.
    /// </summary>
    bool _finished;
    WorldMapBoard _balloon;
    /// <summary>
    /// Created in Init and replaced in TutorialMission. Update ticks whichever instance is current
    /// every frame.
    /// </summary>
    GoArrowController _goArrowController;
    HeraldController _herald;

    LevelManager _levelManager;
    TutorialDrag _hand;
    TutorialDialog _dialog;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so Instance is null whenever no tutorial object is
    /// alive.
    /// </summary>
    private static TutorialHomeCastle1 _instance = null;
    public static TutorialHomeCastle1 Instance
    {
        get { return _instance; }
    }

    public void Init(Building silvermint, Building stonecutter, Building armory, WorldMapBoard balloon, HeraldController herald)
    {
        _buildingSilvermint = silvermint;
        _buildingStonecutter = stonecutter;
        _buildingArmory = armory;
        _balloon = balloon;
        _herald = herald;

        _levelManager = LevelManager.GetInstance();
        _goArrowController = new GoArrowController(_levelManager, -1);
    }

    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine. Home-castle interaction stays disabled for
    /// the whole sequence and is re-enabled only after the balloon step returns.
    /// </summary>
    IEnumerator Start()
    {
        _finished = false;
        DisableHomeCastleInteraction();


        Debug.Log(CacheTutorial.GetMainTutorialStateEnum());

        // The truce dialog appears only in state PeaceTreaty under version A. Movement is blocked
        // with a float.MaxValue duration, and the block holds until StepCollectAndBuild, the else
        // branch below, or StepEnterArmory unblocks it.
        if (CacheTutorial.GetMainTutorialStateEnum () == MainTutorialType.PeaceTreaty && CacheTutorial.GetTutorialVersion() == TutorialVersion.tutorialA)
        {
            _levelManager.team.BlockAllMovement(float.MaxValue);
            yield return StartCoroutine(StepPeaceTreaty());
        }

        // Floor 0 at level 0 means the armory is not built yet, so the full collect-and-build step
        // runs. Otherwise movement is freed and the arrow points straight at the armory.
        if (!CacheTutorial.IsTutorialCompleted(MainTutorialType.HomeCastle1))
        {
            BuildingBasicInfo buildingInfo = CacheHomeCastle.GetBuildingBasicInfo(BuildingType.Armory);
            BuildingFloorInfo bfi = buildingInfo.GetFloorInfo(0);

            if(bfi.schemaBuildingFloors.current.level == 0) {
                yield return StartCoroutine(StepCollectAndBuild());
            }
            else {
                _levelManager.team.UnblockAllMovement();
                _goArrowController.SetTarget(_buildingArmory.transform);
            }
        }

        // Runs on every path; its own completion checks skip the parts already done.
        yield return StartCoroutine(StepEnterArmory());

        // The herald mission intro runs only under version B and only until HeraldBStart is
        // recorded.
        if (!CacheTutorial.IsTutorialCompleted(MainTutorialType.HeraldBStart) && CacheTutorial.GetTutorialVersion() == TutorialVersion.tutorialB) {
            yield return StartCoroutine(TutorialMission());
        }

        yield return StartCoroutine(StepGotoWorldMap());

        _finished = true;
        EnableHomeCastleInteraction();
    }

    private void OnDestroy()
    {
        _instance = null;
    }

    /// <summary>
    /// Places a green arrow on the peace HUD, waits for the dialog to be hidden, then removes the
    /// arrow.
    /// </summary>
    IEnumerator StepPeaceTreaty()
    {
        HomeCastleHUD hud = ((IngameModeHomeCastle)LevelManager.GetInstance().modeController).GetHUD;
        TutorialArrow arrow = PopupUtil.CreateTutorialArrowGreen();
        arrow.Setup(hud.peaceHUD.transform, new Vector2(0, 0), 90, true, false);

        string dialogText = "There is nothing like the smell of gunpowder in the morning.\nNo one will attack us for a while.";
        string actionText = "You earned a 72h Truce";
        yield return StartCoroutine(PopupUtil.DisplayDialogAndWaitForHide(this, dialogText, actionText,TutorialDialog.Side.Right, PortraitFace.Cannoneer, 0.2f));

        Destroy(arrow.gameObject);
    }

    /// <summary>
    /// Drives the player through three targets in order: silver collection, stone collection, then
    /// the armory's build popup. Dialog td stays on screen for the whole step and is hidden only
    /// after the armory is built.
    /// </summary>
    IEnumerator StepCollectAndBuild()
    {
        _levelManager.team.UnblockAllMovement();

        string dialogText = "M'lord, it's a good time to develop our city and gather resources. Let's build a Barracks!";
        string actionText = "Collect resources and build a Barracks";
        TutorialDialog td = PopupUtil.CreateDialog(dialogText, actionText);

        TutorialDrag drag = PopupUtil.CreateTutorialDrag();
        drag.transform.position = Vector3Util.MoveZ(drag.transform.position, -10);

        Vector2 offset = new Vector2(0.0f, 0.32f);
        float angle = 0;

        // Arrow and hand move to each target in turn. The analytics step is logged only after that
        // building has been activated.
        _goArrowController.SetTarget(_buildingSilvermint.transform);
        drag.SetupAsSinglePosition(_buildingSilvermint.transform, offset, angle, true, true);
        yield return StartCoroutine(ForceCollection(_buildingSilvermint));
        AnalyticsManager.Instance.Logger.LogTutorialStep(AnalyticsLogger.TutorialStep.CollectSilver);

        _goArrowController.SetTarget(_buildingStonecutter.transform);
        drag.SetupAsSinglePosition(_buildingStonecutter.transform, offset, angle, true, true);
        yield return StartCoroutine(ForceCollection(_buildingStonecutter));
        AnalyticsManager.Instance.Logger.LogTutorialStep(AnalyticsLogger.TutorialStep.CollectStone);

        // The offset drops from 0.32 to zero because the hand now points at the upgrade button
        // itself rather than above the building.
        offset = new Vector2(0.0f, 0.0f);
        _goArrowController.SetTarget(_buildingArmory.transform);
        // 1.2 is the same distance UpdateBuildButton uses to enable upgrading.
        _goArrowController.SetDistanceToDisapoear(1.2f);
        drag.SetupAsSinglePosition(_buildingArmory.GetUpgradeButton().transform, offset, angle, true, false);
        yield return StartCoroutine(ForceToOpenBuildPopup(drag));

        // This hand is removed before ForceToBuildArmory creates its own hand on the popup's hurry
        // button.
        Destroy(drag.gameObject);


        // ForceToBuildArmory reads the open UpgradeBuildingPopup at once, so that popup must
        // already exist when this line runs.
        yield return StartCoroutine(ForceToBuildArmory());
        AnalyticsManager.Instance.Logger.LogTutorialStep(AnalyticsLogger.TutorialStep.BuildBarracks);

        _goArrowController.SetTarget(null);
        yield return StartCoroutine(PopupUtil.HideAndDestroyDialog(this, td));
    }

    /// <summary>
    /// Waits until no popup is open, such as the build popup still closing, before pointing at the
    /// armory entrance.
    /// </summary>
    IEnumerator StepEnterArmory()
    {
        if (!CacheTutorial.IsTutorialCompleted(MainTutorialType.HomeCastle1))
        {
            while (PopupManager.Instance.IsAnyPopupOpen())
            {
                yield return null;
            }

            TutorialDrag drag = PopupUtil.CreateTutorialDrag();
            drag.transform.position = Vector3Util.MoveZ(drag.transform.position, -10);
            drag.SetupAsSinglePosition(_buildingArmory.transform, new Vector2(0.0f, 0.32f), 0, true, true);
            drag.SetupDelay(5);

            string dialogText = "M'lord, let's get inside, heal our heroes and meet the other champions!";
            string actionText = "Tap to enter the Barracks";
            TutorialDialog td = PopupUtil.CreateDialog(dialogText, actionText);

            yield return StartCoroutine(ForceToEnterArmory());
            // HomeCastle1 is recorded only after the player has actually entered, not when the
            // prompt appears.
            SendCompletedTutorial(MainTutorialType.HomeCastle1);

            Destroy(drag.gameObject);
            yield return StartCoroutine(PopupUtil.HideAndDestroyDialog(this, td));
        }

        // Reuses an already open barracks popup or instantiates one from the prefab. The loop then
        // ends when Unity's overloaded null comparison reports the popup object as destroyed.
        if (!CacheTutorial.IsTutorialCompleted(MainTutorialType.Armory))
        {
            MenuArmoryController menuPopup = PopupManager.Instance.GetPopupOfType<MenuArmoryController>();
            if (menuPopup == null)
            {
                menuPopup = Instantiate(PrefabBankManagement.Instance.barracksPopup) as MenuArmoryController;
            }
            //We need to force the openning of armory popup
            while (menuPopup != null)
            {
                yield return null;
            }
        }
        // Reached on every path, this releases the movement block set at the peace-treaty step or
        // by ForceToBuildArmory.
        _levelManager.team.UnblockAllMovement();
    }

    /// <summary>
    /// Points at the balloon and waits for it to be tapped. It then enables and triggers the
    /// world-map transition before clearing the hand and dialog.
    /// </summary>
    IEnumerator StepGotoWorldMap()
    {
        TutorialDrag drag = PopupUtil.CreateTutorialDrag();
        drag.transform.position = Vector3Util.MoveZ(drag.transform.position, -10);
        drag.SetupAsSinglePosition(_balloon.transform, new Vector2(0.0f, -0.42f), 0, true, true);
        drag.SetupDelay(3);

        string dialogText = "Let's stretch our legs outside the city walls and see what those creatures have got for us!";
        string actionText = "Leave the city: TAP the balloon";
        TutorialDialog td = PopupUtil.CreateDialog(dialogText, actionText);

        yield return StartCoroutine(ForceToEnterBalloon());
        // Written straight to CacheTutorial rather than through SendCompletedTutorial, which has
        // no analytics case for HomeCastle2 anyway.
        CacheTutorial.SetTutorialCompleted(MainTutorialType.HomeCastle2);

        ((IngameModeHomeCastle)LevelManager.GetInstance().modeController).EnableGotoWorldMap();
        ((IngameModeHomeCastle)LevelManager.GetInstance().modeController).OnGotoWorldMap();

        Destroy(drag.gameObject);
        yield return StartCoroutine(PopupUtil.HideAndDestroyDialog(this, td));
    }

    /// <summary>
    /// Resets the shared flag first so a true left over from an earlier wait cannot end this loop
    /// immediately. It subscribes, waits for one activation, then unsubscribes and disables
    /// activation again.
    /// </summary>
    IEnumerator ForceCollection(Building building)
    {
        _buildingActivated = false;
        building.EnableForActivating();
        building.EventActivate += OnBuildingActivate;
        while (!_buildingActivated)
        {
            yield return null;
        }
        building.EventActivate -= OnBuildingActivate;
        building.DisableForActivating();
    }

    /// <summary>
    /// The shared handler for every building wait in this class; it only raises the flag.
    /// </summary>
    private void OnBuildingActivate()
    {
        _buildingActivated = true;
    }


    /// <summary>
    /// While waiting for the armory tap, UpdateBuildButton runs every frame, gating the upgrade
    /// button by team distance and toggling the hand.
    /// </summary>
    IEnumerator ForceToOpenBuildPopup(TutorialDrag drag)
    {
        _buildingActivated = false;
        _buildingArmory.EnableBuildTutorialMode ();
        _buildingArmory.EnableForActivating();
        _buildingArmory.EventActivate += OnBuildingActivate;
        while(!_buildingActivated)
        {
            UpdateBuildButton(drag);
            yield return null;
        }
        _buildingArmory.EventActivate -= OnBuildingActivate;
        _buildingArmory.DisableForActivating();
        _buildingArmory.DisableBuildTutorialMode ();
    }

    /// <summary>
    /// Blocks movement for float.MaxValue and waits until the upgrade popup stops being active;
    /// StepEnterArmory later releases the block.
    /// </summary>
    IEnumerator ForceToBuildArmory()
    {
        _levelManager.team.BlockAllMovement (float.MaxValue);
        UpgradeBuildingPopup popup = PopupManager.Instance.GetPopupOfType<UpgradeBuildingPopup>();

        TutorialDrag drag = PopupUtil.CreateTutorialDrag();
        // The hand is placed one unit before the button in z; for a button at z 5 the hand goes to
        // z 4.
        drag.transform.position = Vector3Util.MoveZ(drag.transform.position, popup.hurryUpgradeButton.transform.position.z - 1.0f);
        drag.SetupAsSinglePosition(popup.hurryUpgradeButton.transform, new Vector2(0.0f, 0.0f), 0, true, false);
        drag.SetupDelay(1);

        while(popup.IsActive())
        {
            yield return null;
        }
        Destroy(drag.gameObject);
    }

    /// <summary>
    /// Upgrading is switched off before activation is enabled, because UpdateBuildButton may have
    /// left it on. Tapping the armory then only raises EventActivate.
    /// </summary>
    IEnumerator ForceToEnterArmory()
    {
        _buildingActivated = false;
        _buildingArmory.DisableForUpgrading();
        _buildingArmory.EnableForActivating();
        _buildingArmory.EventActivate += OnBuildingActivate;
        while(!_buildingActivated)
        {
            yield return null;
        }
        _buildingArmory.EventActivate -= OnBuildingActivate;
        _buildingArmory.DisableForActivating();
    }

    /// <summary>
    /// Uses the balloon's listener registration instead of EventActivate and the shared building
    /// flag. Once entered, it blocks movement for the world-map transition.
    /// </summary>
    IEnumerator ForceToEnterBalloon()
    {
        _enteredBalloon = false;
        _goArrowController.SetTarget(_balloon.transform);
        _balloon.RegisterActivateListener(OnEnterBalloon);
        _balloon.EnableActivation();
        while(!_enteredBalloon)
        {
            yield return null;
        }
        _balloon.RemoveActivateListener(OnEnterBalloon);
        _goArrowController.SetTarget(null);
        _levelManager.team.BlockAllMovement (float.MaxValue);
    }

    private void OnEnterBalloon()
    {
        _enteredBalloon = true;
    }

    /// <summary>
    /// Skips if HeraldBStart is done or there is no herald. If a mission is already cooling down or
    /// running, the step is recorded as done without being shown.
    /// </summary>
    IEnumerator TutorialMission()
    {
        if (CacheTutorial.IsTutorialCompleted(MainTutorialType.HeraldBStart) || _herald == null) {
            yield break;
        }

        if (CacheMission.HasMissionWithState(CacheMission.MissionState.CooldownMission) || CacheMission.HasMissionWithState(CacheMission.MissionState.MissionRunning)) {
            SendCompletedTutorial(MainTutorialType.HeraldBStart);
            yield break;
        }
        _dialog = PopupUtil.CreateDialog("The Royal Herald was sent to ask you one small favour in return for GOLD.", "Talk to the Herald", TutorialDialog.Side.Left, PortraitFace.Cannoneer);
        // This replaces the controller built in Init; Update ticks the new one from here on.
        _goArrowController = new GoArrowController(LevelManager.GetInstance(), 1.2f);
        _goArrowController.SetTarget(_herald.transform);
        _hand = PopupUtil.CreateTutorialDrag();
        _hand.SetupAsSinglePosition(_herald.transform, Vector2.up * 0.4f, 0, true, true);
        yield return StartCoroutine(ForceToOpenMissionPopup());
        SendCompletedTutorial(MainTutorialType.HeraldBStart);
    }

    /// <summary>
    /// Herald input is enabled only while waiting for the mission popup to appear. The hand and
    /// dialog are then cleared, and after the popup closes a one-second pause follows.
    /// </summary>
    IEnumerator ForceToOpenMissionPopup()
    {
        if(_herald != null) {
            _herald.ProcessInput(true);
        }

        while (PopupManager.Instance.GetPopupOfType<MissionPopup>() == null)
        {
            yield return null;
        }

        if(_herald != null) {
            _herald.ProcessInput(false);
        }

        Destroy(_hand.gameObject);
        _dialog.Hide();
        while (PopupManager.Instance.GetPopupOfType<MissionPopup>() != null)
        {
            yield return null;
        }
        yield return new WaitForSeconds(1.0f);
    }

    /// <summary>
    /// Ticks the arrow every frame whether or not a step is waiting.
    /// </summary>
    protected void Update()
    {
        if (_goArrowController != null)
        {
            _goArrowController.Update();
        }
    }

    /// <summary>
    /// Gates the armory upgrade button by team position. If Distance.X gives 0.8 for the armory's
    /// and team's x, upgrading is enabled; if it gives 2.0, upgrading is disabled.
    /// </summary>
    private void UpdateBuildButton(TutorialDrag drag)
    {
        float d = Distance.X(_buildingArmory.transform.position.x, _levelManager.team.GetMiddleTeamPositionOnTerrain ().x);
        if (d < 1.2f)
        {
            _buildingArmory.EnableForUpgrading();
        }
        else
        {
            _buildingArmory.DisableForUpgrading();
        }
        // The hand is hidden while the go-arrow shows, so only one pointer is visible at a time.
        if (_goArrowController.IsDisplaying ())
        {
            drag.Hide();
        }
        else
        {
            drag.Show();
        }
    }

    /// <summary>
    /// Records completion, then logs the matching analytics step. HeraldBStart and Herald both log
    /// AcceptMission, and any type without a case logs nothing.
    /// </summary>
    private void SendCompletedTutorial(MainTutorialType type) {
        CacheTutorial.SetTutorialCompleted (type);

        switch (type) {
        case MainTutorialType.Blacksmith:
            AnalyticsManager.Instance.Logger.LogTutorialStep(AnalyticsLogger.TutorialStep.BuildBlacksmith);
            break;
        case MainTutorialType.HeraldBStart:
            AnalyticsManager.Instance.Logger.LogTutorialStep(AnalyticsLogger.TutorialStep.AcceptMission);
            break;
        case MainTutorialType.HeraldBComplete:
            AnalyticsManager.Instance.Logger.LogTutorialStep(AnalyticsLogger.TutorialStep.CompleteMission);
            break;
        case MainTutorialType.Herald:
            AnalyticsManager.Instance.Logger.LogTutorialStep(AnalyticsLogger.TutorialStep.AcceptMission);
            break;
        }
    }

    private void EnableHomeCastleInteraction()
    {
        ((IngameModeHomeCastle)LevelManager.GetInstance().modeController).EnableInteraction();
    }

    private void DisableHomeCastleInteraction()
    {
        ((IngameModeHomeCastle)LevelManager.GetInstance().modeController).DisableInteraction();
    }

    /// <summary>
    /// A coroutine a caller can yield on. Destroying the GameObject also triggers OnDestroy, which
    /// clears Instance.
    /// </summary>
    public IEnumerator HasFinished()
    {
        while (!_finished)
        {
            yield return null;
        }
        Destroy(gameObject);
    }
}


/// <summary>
/// The later home-castle tutorial. Version A teaches the blacksmith and then the herald mission;
/// version B covers mission completion and then the truce. Both versions end with a daily reward
/// check.
/// </summary>
public class TutorialHomeCastle3 : MonoBehaviour
{
    Building _building;
    HeraldController _herald;

    private GoArrowController _goArrowController;

    private TutorialDrag _hand;
    private TutorialDialog _dialog;

    private bool _finished;
    /// <summary>
    /// The shared activation flag, raised by OnBuildingActivate and reset by ForceToOpenBuildPopup.
    /// </summary>
    private bool _buildingActivated;

    private static TutorialHomeCastle3 _instance = null;
    public static TutorialHomeCastle3 Instance
    {
        get { return _instance; }
    }

    public void Init(Building building, HeraldController herald)
    {
        _building = building;
        _herald = herald;
    }

    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// Unlike TutorialHomeCastle1, interaction is not disabled for the whole sequence. Each step
    /// disables it around its own prompt and re-enables it afterwards.
    /// </summary>
    IEnumerator Start ()
    {
        _finished = false;

        if(CacheTutorial.GetTutorialVersion() == TutorialVersion.tutorialA) {
            yield return StartCoroutine (TutorialBlacksmith ());
            yield return StartCoroutine (TutorialMission ());
        }
        else if(CacheTutorial.GetTutorialVersion() == TutorialVersion.tutorialB) {
            yield return StartCoroutine (TutorialMissionCompleteB ());
            yield return StartCoroutine (TutorialPeaceTreatyB ());
        }

		yield return StartCoroutine (CheckDailyReward ());
        _finished = true;

    }

    private void OnDestroy()
    {
        _instance = null;
    }

    /// <summary>
    /// Skips when the main state is Blacksmith. When the blacksmith floor to build is not 0, it is
    /// already upgrading, or the main state is past Blacksmith, the step is only recorded as done.
    /// </summary>
    IEnumerator TutorialBlacksmith()
    {
        if (CacheTutorial.GetMainTutorialStateEnum() == MainTutorialType.Blacksmith) {
            yield break;
        }
        if (CacheHomeCastle.GetBuildingBasicInfo(_building.buildingType).FloorIndexToBuild != 0 ||
            CacheHomeCastle.GetBuildingBasicInfo(_building.buildingType).IsUpgrading() ||
            CacheTutorial.GetTutorialState(TutorialType.Main) > CacheTutorial.TutorialStateFromTutorialType(MainTutorialType.Blacksmith)) {
            SendCompletedTutorial(MainTutorialType.Blacksmith);
            yield break;
        }
        DisableHomeCastleInteraction();
        _dialog = PopupUtil.CreateDialog("Build the Blacksmith to craft new gear and greatly improve your heroes' stats.", "Build a Blacksmith", TutorialDialog.Side.Left, PortraitFace.GameAssistant);
        _goArrowController = new GoArrowController(LevelManager.GetInstance(), 1.2f);
        _goArrowController.SetTarget(_building.transform);
        _hand = PopupUtil.CreateTutorialDrag();
        // The hand points at the upgrade button with zero offset; Update hides it while the arrow
        // shows.
        _hand.SetupAsSinglePosition(_building.GetUpgradeButton().transform, Vector2.zero, 0, true, false);
        yield return StartCoroutine(ForceToOpenBuildPopup());
        yield return StartCoroutine(ForceToBuildBlacksmith());
        yield return StartCoroutine(WaitToEndTutorial());
        EnableHomeCastleInteraction();
        SendCompletedTutorial(MainTutorialType.Blacksmith);
    }

    /// <summary>
    /// Skips in state Herald or without a herald. As in the version-B intro, an existing cooldown
    /// or running mission only marks the step done.
    /// </summary>
    IEnumerator TutorialMission()
    {
        if (CacheTutorial.GetMainTutorialStateEnum() == MainTutorialType.Herald || _herald == null) {
            yield break;
        }

        if (CacheMission.HasMissionWithState(CacheMission.MissionState.CooldownMission) || CacheMission.HasMissionWithState(CacheMission.MissionState.MissionRunning)) {
            SendCompletedTutorial(MainTutorialType.Herald);
            yield break;
        }
        DisableHomeCastleInteraction();
        _dialog = PopupUtil.CreateDialog("The Royal Herald was sent to ask you one small favour in return for GOLD.", "Talk to the Herald", TutorialDialog.Side.Left, PortraitFace.Cannoneer);
        _goArrowController = new GoArrowController(LevelManager.GetInstance(), 1.2f);
        _goArrowController.SetTarget(_herald.transform);
        _hand = PopupUtil.CreateTutorialDrag();
        _hand.SetupAsSinglePosition(_herald.transform, Vector2.up * 0.4f, 0, true, true);
        yield return StartCoroutine(ForceToOpenMissionPopup());
        EnableHomeCastleInteraction();
        SendCompletedTutorial(MainTutorialType.Herald);
    }

    /// <summary>
    /// Runs only when HeraldBComplete is the next main tutorial and some mission is in state
    /// Completed. Otherwise it returns without recording anything.
    /// </summary>
    IEnumerator TutorialMissionCompleteB()
    {

        if (CacheTutorial.GetNextMainTutorialToDo() != MainTutorialType.HeraldBComplete || _herald == null) {
            yield break;
        }
        
        if (!CacheMission.HasMissionWithState(CacheMission.MissionState.Completed)) {
            yield break;
        }
        DisableHomeCastleInteraction();
        _dialog = PopupUtil.CreateDialog("You've finished your first Quest! Talk to the Herald to collect your prize and learn what else is being requested.", "Tap the Herald", TutorialDialog.Side.Left, PortraitFace.Cannoneer);
        _goArrowController = new GoArrowController(LevelManager.GetInstance(), 1.2f);
        _goArrowController.SetTarget(_herald.transform);
        _hand = PopupUtil.CreateTutorialDrag();
        _hand.SetupAsSinglePosition(_herald.transform, Vector2.up * 0.4f, 0, true, true);
        yield return StartCoroutine(ForceToOpenMissionPopup());
        EnableHomeCastleInteraction();
        SendCompletedTutorial(MainTutorialType.HeraldBComplete);
    }

    /// <summary>
    /// Runs only when End is the next main tutorial. The truce dialog appears only if truce seconds
    /// remain, but End is recorded either way.
    /// </summary>
    IEnumerator TutorialPeaceTreatyB() {
        if (CacheTutorial.GetNextMainTutorialToDo() != MainTutorialType.End) {
            yield break;
        }

        if (CachePeaceTreaties.GetPeaceTreatyRemainingSeconds() > 0) {
            HomeCastleHUD hud = ((IngameModeHomeCastle)LevelManager.GetInstance().modeController).GetHUD;
            TutorialArrow arrow = PopupUtil.CreateTutorialArrowGreen();
            arrow.Setup(hud.peaceHUD.transform, new Vector2(0, 0), 90, true, false);

            string dialogText = "You've mastered the skills of battle M'lord. Use your 72h truce to prepare your defences against your neighbours.";
            string actionText = "Tap to continue.";
            yield return StartCoroutine(PopupUtil.DisplayDialogAndWaitForHide(this, dialogText, actionText,TutorialDialog.Side.Right, PortraitFace.Cannoneer, 0.2f));

            Destroy(arrow.gameObject);
        }

        SendCompletedTutorial (MainTutorialType.End);
    }

    private void EnableHomeCastleInteraction()
    {
        ((IngameModeHomeCastle)LevelManager.GetInstance().modeController).EnableInteraction();
    }

    private void DisableHomeCastleInteraction()
    {
        ((IngameModeHomeCastle)LevelManager.GetInstance().modeController).DisableInteraction();
    }


    public IEnumerator HasFinished()
    {
        while (!_finished)
        {
            yield return null;
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Assumes _hand exists whenever _goArrowController is set. This holds because each step
    /// creates the hand in the same frame as the controller, and the controller is nulled before
    /// any hand is destroyed.
    /// </summary>
    void Update()
    {
        if (_goArrowController != null)
        {
            _goArrowController.Update();
            if(_goArrowController.IsDisplaying())
            {
                _hand.Hide();
            }
            else
            {
                _hand.Show();
            }
        }
    }

    /// <summary>
    /// Unlike the armory version, upgrading is enabled at once with no distance check. On
    /// activation the dialog is hidden and the arrow disposed, while the hand is kept for the
    /// popup.
    /// </summary>
    IEnumerator ForceToOpenBuildPopup()
    {
        _buildingActivated = false;
        _building.EnableBuildTutorialMode ();
        _building.EnableForActivating();
        _building.EnableForUpgrading();
        _building.EventActivate += OnBuildingActivate;
        while(!_buildingActivated)
        {
            yield return null;
        }
        _dialog.Hide();
        _goArrowController.Dispose();
        _goArrowController = null;
        _building.EventActivate -= OnBuildingActivate;
        _building.DisableForActivating();
        _building.DisableForUpgrading();
        _building.DisableBuildTutorialMode ();
    }

    /// <summary>
    /// Reuses _hand and moves it one unit before the hurry button in z. After the popup closes, the
    /// hand is destroyed and a one-second wait follows.
    /// </summary>
    IEnumerator ForceToBuildBlacksmith()
    {
        LevelManager.GetInstance().team.BlockAllMovement (float.MaxValue);
        UpgradeBuildingPopup popup = PopupManager.Instance.GetPopupOfType<UpgradeBuildingPopup>();

        _hand.transform.position = Vector3Util.MoveZ(_hand.transform.position, popup.hurryUpgradeButton.transform.position.z - 1.0f);
        _hand.SetupAsSinglePosition(popup.hurryUpgradeButton.transform, new Vector2(0.0f, 0.0f), 0, true, false);
        _hand.SetupDelay(1);
       
        while(popup.IsActive())
        {
            yield return null;
        }
        Destroy(_hand.gameObject);
        yield return new WaitForSeconds (1);
    }

    /// <summary>
    /// Waits one frame, then releases the movement block set in ForceToBuildBlacksmith.
    /// </summary>
    IEnumerator WaitToEndTutorial()
    {
        yield return null;
        LevelManager.GetInstance().team.UnblockAllMovement();
    }

    private void OnBuildingActivate()
    {
        _buildingActivated = true;
    }


    IEnumerator ForceToOpenMissionPopup()
    {
        if(_herald != null) {
            _herald.ProcessInput(true);
        }

        while (PopupManager.Instance.GetPopupOfType<MissionPopup>() == null)
        {
            yield return null;
        }

        if(_herald != null) {
            _herald.ProcessInput(false);
        }

        _dialog.Hide();
        _goArrowController.Dispose();
        _goArrowController = null;
        Destroy(_hand.gameObject);
        while (PopupManager.Instance.GetPopupOfType<MissionPopup>() != null)
        {
            yield return null;
        }
        yield return new WaitForSeconds(1.0f);
    }

	/// <summary>
	/// If a daily reward is available but none is cached, it queues a UseDailyRewardRequest and
	/// waits for it, with interaction off meanwhile.
	/// </summary>
	IEnumerator CheckDailyReward()
	{
		if (CentralCache.info.HasDailyReward() && CentralCache.info.DailyReward == null) {
            DisableHomeCastleInteraction();
			UseDailyRewardRequest request = new UseDailyRewardRequest();
			RequestQueue.Instance.Add(request);
			yield return StartCoroutine(request.WaitForCompletion());
            EnableHomeCastleInteraction();
		}
	}

    /// <summary>
    /// Same mapping as in TutorialHomeCastle1, plus End, which logs tutorial completion instead of
    /// a step.
    /// </summary>
    private void SendCompletedTutorial(MainTutorialType type) {
        CacheTutorial.SetTutorialCompleted(type);

        switch (type) {
        case MainTutorialType.Blacksmith:
            AnalyticsManager.Instance.Logger.LogTutorialStep(AnalyticsLogger.TutorialStep.BuildBlacksmith);
            break;
        case MainTutorialType.HeraldBStart:
            AnalyticsManager.Instance.Logger.LogTutorialStep(AnalyticsLogger.TutorialStep.AcceptMission);
            break;
        case MainTutorialType.HeraldBComplete:
            AnalyticsManager.Instance.Logger.LogTutorialStep(AnalyticsLogger.TutorialStep.CompleteMission);
            break;
        case MainTutorialType.Herald:
            AnalyticsManager.Instance.Logger.LogTutorialStep(AnalyticsLogger.TutorialStep.AcceptMission);
            break;
        case MainTutorialType.End:
            AnalyticsManager.Instance.Logger.LogTutorialComplete();
            break;
        }
    }

}
