/*
 * Runs the scripted tutorial battle as a mode controller. Start reads the gate and cannoneer spot
 * from the terrain's TutorialCombatCastleRoot, locks the gate and stuns the cannoneer, then picks
 * variant A or B and runs a fixed chain of step coroutines, each awaited before the next. The
 * steps share state through fields: _minXLimit/_maxXLimit, exposed as MinCharacterX/MaxCharacterX,
 * fence the walkable strip for each step; _enemies holds the wave last built by CreateEnemies;
 * _melee, _healer and _cannoneerHero are reused across steps. Every frame, Update drives the
 * keep-calm hint and the go-arrow, and keeps heroes above 30% and the gate above 50% life.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IngameModeTutorialBattle : IngameModeController
{
	/// <summary>
	/// X offsets added to TeamSpawnX to place walk targets, spawns and trigger points. For example,
	/// the lone enemy spawns at TeamSpawnX + 3.8 and the healer at TeamSpawnX + 9.
	/// </summary>
	const float _xWalkLeft = 1.3f;
	const float _xWalkRight = 2.4f;
	const float _xLoneEnemy = 3.8f;
	const float _xEnemyMob1 = 5.8f;
	const float _xHealer = 9f;
	const float _xMeetCannoneer = 13f;
	const float _xMobKilledByCannoneer = 12f;
	/// <summary>
	/// Ambush waves spawn at TeamSpawnX + 8.5. StepRotateGroup waits until the big enemy's X
	/// reaches TeamSpawnX + 11.
	/// </summary>
	const float _xAmbushStart = 8.5f;
	const float _xAmbushEnd = 11f;
	
	private GateTargetable _gateTargetable;
	/// <summary>
	/// Gate is read when setting _maxXLimit, so Start must assign _gate before any limit uses it.
	/// </summary>
	private HomeCastleGate _gate;		public HomeCastleGate Gate { get { return _gate; } }
	private GoArrowController _goArrowController;
	private DesperateInputDetector _desperateInputDetector;
	private List<Enemy> _enemies;
	private Hero _cannoneerHero;
	/// <summary>
	/// Created lazily on first need and then reused through ShowText/Hide, never recreated.
	/// </summary>
	private TutorialDialog _keepCalmDialog;
	/// <summary>
	/// Tracks whether the dialog is currently visible, so open and close run only on a change of
	/// state.
	/// </summary>
	private bool _keepCalmDialogDisplayed;
	/// <summary>
	/// Seconds left before the keep-calm dialog closes. It is pinned at 2 while the player is
	/// flagged desperate.
	/// </summary>
	private float _keepCalmDialogDisplayedTimer;
	/// <summary>
	/// Set to the number of silver drops in StepBasicMovementB and decremented by
	/// CollectedTutorialDrop; the step waits for it to reach zero.
	/// </summary>
	private int tutorialDropRemaining;
	private Hero _melee;
	private Hero _healer;
	/// <summary>
	/// Set by AttachChains and animated by BreakChains, so BreakChains depends on AttachChains
	/// having run first.
	/// </summary>
	private GameObject _chainInstance;
	/// <summary>
	/// Each step rewrites both limits to narrow or move the strip the team may walk in.
	/// </summary>
	private float _minXLimit;
	private float _maxXLimit;
	private TutorialCombatCastleRoot _tutorialCombatCastleRoot;
	/// <summary>
	/// Set by the team's rotation event and never reset, so StepRotateGroup can only wait for it
	/// once.
	/// </summary>
	private bool _groupRotated;


	/// <summary>
	/// Per-step movement bounds come straight from the fields the step coroutines rewrite.
	/// </summary>
	public override float MinCharacterX { get { return _minXLimit; } }
	public override float MaxCharacterX { get { return _maxXLimit; } }
	/// <summary>
	/// Half a unit past StartX. Start sets _minXLimit to TeamSpawnX - 0.5, which equals StartX, so
	/// the team can spawn before the first step tightens the bounds.
	/// </summary>
	public override float TeamSpawnX { get { return this.StartX + 0.5f; } }
	public override float ParallaxOffset { get { return 15f; } }
	/// <summary>
	/// Surrender bounds are unbounded in both directions, so position never limits surrender here.
	/// </summary>
	public override float MinCharacterXForSurrender { get { return float.MinValue; } }
	public override float MaxCharacterXForSurrender { get { return float.MaxValue; } }
	
	public override int TimeoutInSeconds { get { return int.MaxValue; } } 	// Timeout doesn't make sense for a tutorial so we set it to an infinite value
	
	public override int TimeoutDisplayTimeInSeconds { get { return 0; } }		// Hide Timeout
	public override WalkDirection DirectionToLeave() { return WalkDirection.Right; }
	
	
	/// <summary>
	/// Offsets are added to silverDropCenter in world X, not relative to TeamSpawnX. The six drops
	/// land at -8.8, -8.65, -8.5, -7.5, -7.35 and -7.2.
	/// </summary>
	float[] silverDropOffsets = new float[] { -0.8f, -0.65f, -0.5f, 0.5f, 0.65f, 0.8f };
	float silverDropCenter = -8f;
	int silverDropCurrencyAmount = 1;


	/// <summary>
	/// The camera is limited to StartX..endX. Both helpers are built here because Update
	/// dereferences them on every frame.
	/// </summary>
	public override void Init (IngameModeDescriptor descriptor)
	{
		base.Init(descriptor);
		this.gameObject.name = "IngameModeTutorialBattle";
		CameraController.Instance.SetCameraLimits( new Vector2(StartX, endX) );
		ShareEnemyLoot(0);
		_desperateInputDetector = new DesperateInputDetector();
		_goArrowController = new GoArrowController(this.levelManager, -1);
	}
	
	
	protected override void Update()
	{
		// The base update runs first; the tutorial-specific per-frame work follows.
		base.Update();

		UpdateKeepCalmDialog();
		
		_goArrowController.Update();
		
		// Runs every frame, so the life floors hold through every step, not only during combat.
		HandleCharactersLife();
	}

	
	/// <summary>
	/// Gives the keep-calm hint a 2-second hold. While the detector reports desperation the timer
	/// stays at 2. Once it stops, the timer counts down by deltaTime, so the dialog closes about 2
	/// seconds after the last desperate frame.
	/// </summary>
	void UpdateKeepCalmDialog()
	{
		_desperateInputDetector.Update();
		// The detector has to be updated before it is queried in the same frame.
		if (_desperateInputDetector.IsPlayerDesperate())
			_keepCalmDialogDisplayedTimer = 2f;
		else if (_keepCalmDialogDisplayedTimer > 0f)
			_keepCalmDialogDisplayedTimer -= Time.deltaTime;
			
		// Open and close are each idempotent, so calling one of them every frame is cheap.
		if (_keepCalmDialogDisplayedTimer > 0f)
			EnsureKeepCalmDialogOpen();
		else
			EnsureKeepCalmDialogClosed();
	}
	
	
	/// <summary>
	/// Acts only on the closed-to-open transition. The first call builds the dialog; later calls
	/// re-show the same instance with the same text.
	/// </summary>
	void EnsureKeepCalmDialogOpen()
	{
		if (!_keepCalmDialogDisplayed)
		{
			if (_keepCalmDialog == null)
				_keepCalmDialog = PopupUtil.CreateDialog("M'lord, get me close to an enemy and I'll strike him fiercely until he's dead or out of range!", "All heroes AUTO ATTACK", TutorialDialog.Side.LeftSecondary, PortraitFace.Melee, 0f);
			else
				_keepCalmDialog.ShowText("M'lord, get me close to an enemy and I'll strike him fiercely until he's dead or out of range!", "All heroes AUTO ATTACK");
			// Setting the flag stops the dialog from being re-shown on every frame while the timer
			// runs.
			_keepCalmDialogDisplayed = true;
		}
	}
	
	
	/// <summary>
	/// The flag guard also keeps Hide from running on a null dialog, because the flag only becomes
	/// true after the dialog exists.
	/// </summary>
	void EnsureKeepCalmDialogClosed()
	{
		if (_keepCalmDialogDisplayed)
		{
			_keepCalmDialog.Hide();
			_keepCalmDialogDisplayed = false;
		}
	}

	
	/// <summary>
	/// Runs as a Unity coroutine. Gate and scene wiring come first, because the movement limits and
	/// later steps read them. Then the selected tutorial variant is awaited in full. An unknown
	/// variant logs an error and runs no steps.
	/// </summary>
	IEnumerator Start()
	{
		_tutorialCombatCastleRoot = levelManager.terrain.GetComponent<TutorialCombatCastleRoot>();
		_gate = _tutorialCombatCastleRoot._gate;
		// The gate stays locked and disabled until StepResult unlocks and re-enables it.
		_gate.Lock();
		_gate.enabled = false;
		_gateTargetable = _tutorialCombatCastleRoot._gateTargetable;
		// The gate's targetable is given its values for this level here, and HandleCharactersLife
		// then keeps it from dropping below half life.
		_gateTargetable.Setup(140f, 200f, false, this.levelManager.modeDescriptor.level);
		
		_minXLimit = TeamSpawnX - 0.5f;
		// Until the first step narrows it, the team may walk from StartX up to the gate.
		_maxXLimit = Gate.transform.position.x;
		
		_cannoneerHero = CreateCannoneer();
		// An indefinite stun keeps the cannoneer idle. Variant A frees it in StepMeetCannoneer and
		// variant B only in StepHealerUseSkill.
		_cannoneerHero.Stun(float.MaxValue);
		
		// Formation rotation stays blocked until StepRotateGroup unblocks it to teach that move.
		levelManager.team.BlockRotation();

		_melee = levelManager.team.c[0];
		// Maximal toughness on the first hero works together with the life floor so the melee hero
		// survives every fight.
		_melee.CurrentStats.toughness = float.MaxValue;

		AnalyticsManager.Instance.Logger.LogTutorialStep(AnalyticsLogger.TutorialStep.TutorialStart);
		
		switch (CacheTutorial.GetTutorialVersion())
		{
			case TutorialVersion.tutorialA:
				yield return StartCoroutine(TutorialBattleA());
			break;

			case TutorialVersion.tutorialB:
				yield return StartCoroutine(TutorialBattleB());
			break;

			default:
				Debug.LogError("Invalid Tutorial Version");
			break;
		}
	}
	
	
	/// <summary>
	/// Variant A teaches movement with left/right arrows and has the cannoneer clear a small mob
	/// before the meeting.
	/// </summary>
	IEnumerator TutorialBattleA()
	{
		yield return StartCoroutine(StepBasicMovement());
		yield return StartCoroutine(StepMeleeFirstAttack());
		yield return StartCoroutine(StepMeleeUseSkill());
		yield return StartCoroutine(StepHealerJoins());
		yield return StartCoroutine(StepMeetCannoneer());
		yield return StartCoroutine(StepRotateGroup());
		yield return StartCoroutine(StepHealerUseSkill());
		yield return StartCoroutine(StepResult());
	}
	
	
	/// <summary>
	/// Variant B teaches movement by collecting silver and walks to the cannoneer with no mob, so
	/// the cannoneer stays stunned until the healer's skill step.
	/// </summary>
	IEnumerator TutorialBattleB()
	{
		yield return StartCoroutine(StepBasicMovementB());
		yield return StartCoroutine(StepMeleeFirstAttack());
		yield return StartCoroutine(StepMeleeUseSkill());
		yield return StartCoroutine(StepHealerJoins());
		yield return StartCoroutine(StepMeetCannoneerWithoutEnemies());
		yield return StartCoroutine(StepRotateGroup());
		yield return StartCoroutine(StepHealerUseSkill());
		yield return StartCoroutine(StepResult());
	}
	
	
	/// <summary>
	/// Limits the team to TeamSpawnX..TeamSpawnX + 2.6. Step one asks the player to walk right past
	/// +2.4. Step two asks the player to walk back left to +1.3. The lower limit at TeamSpawnX
	/// stops the player from overshooting further left.
	/// </summary>
	IEnumerator StepBasicMovement()
	{
		_minXLimit = TeamSpawnX;
		_maxXLimit = TeamSpawnX + _xWalkRight + 0.2f;

		string descriptionA = "My Lord, you've arrived just in time for battle! Let's cover the basics to jump straight into action.";
		string descriptionB = "TAP the RIGHT side of the screen";

		TutorialDialog dialog = PopupUtil.CreateDialog(descriptionA, descriptionB, TutorialDialog.Side.Left, PortraitFace.GameAssistant, 0f);

		GameObject arrowTarget = new GameObject("ArrowTarget");
		arrowTarget.transform.position = new Vector3(TeamSpawnX + _xWalkRight + 0.2f, 0f, 0f);
		TutorialArrow arrow = PopupUtil.CreateTutorialArrowGreen();
		arrow.Setup(arrowTarget.transform, new Vector2(0f,0.4f), 0f, true, true);
		// Arrow, input area and finger stay hidden until the team has walked in to TeamSpawnX.
		arrow.gameObject.SetActiveRecursively(false);

		GameObject inputArea = PopupUtil.CreateInputAreaRight();
		inputArea.SetActiveRecursively(false);

		GameObject fingerAnchor = CreateFingerAtInputArea(0.6f, 2f);
		fingerAnchor.SetActiveRecursively(false);

		while (_melee.X < TeamSpawnX)  yield return null;

		// The visuals appear once the melee hero reaches TeamSpawnX. The next loop then waits for
		// it to pass TeamSpawnX + 2.4.
		arrow.gameObject.SetActiveRecursively(true);
		inputArea.SetActiveRecursively(true);
		fingerAnchor.SetActiveRecursively(true);

		while (_melee.X < TeamSpawnX + _xWalkRight) yield return null;

		arrow.Hide();
		
		Object.Destroy(fingerAnchor);
		Object.Destroy(inputArea);
		
		yield return StartCoroutine(PopupUtil.HideAndDestroyDialog(this, dialog));
		
		
		descriptionA = "Well done, m'lord! Walk towards the green arrow to the left.";
		descriptionB = "TAP the LEFT side of the screen";

		dialog = PopupUtil.CreateDialog(descriptionA, descriptionB, TutorialDialog.Side.Left, PortraitFace.GameAssistant, 0f);

		// The same arrow target is reused and moved to TeamSpawnX + 1.1, just left of the +1.3
		// threshold the loop below waits for.
		arrowTarget.transform.position = new Vector3(TeamSpawnX + _xWalkLeft - 0.2f, 0f, 0f);
		arrow.Show();
		
		fingerAnchor = CreateFingerAtInputArea(-0.8f, 2f);

		inputArea = PopupUtil.CreateInputAreaLeft();

		while (_melee.X > TeamSpawnX + _xWalkLeft) yield return null;

		// The wait ends when the melee X drops to TeamSpawnX + 1.3 or below. Only then are this
		// step's helpers torn down.
		Object.Destroy(arrow.gameObject);
		Object.Destroy(fingerAnchor);
		Object.Destroy(inputArea);
		
		yield return StartCoroutine(PopupUtil.HideAndDestroyDialog(this, dialog));
	}

	
	/// <summary>
	/// Input is blocked until the team has arrived at TeamSpawnX and stopped moving. The step then
	/// scatters six silver drops 0.05 s apart, each at a random height of 0 to 0.1. It ends once
	/// every drop has been collected.
	/// </summary>
	IEnumerator StepBasicMovementB()
	{
		_minXLimit = TeamSpawnX;
		_maxXLimit = TeamSpawnX + _xWalkRight + 0.2f;

		string descriptionA = "My Lord, you've arrived just in time for battle! Let's cover the basics to jump straight into action.";
		string descriptionB = "TAP either side of the screen to move and COLLECT silver";

		TutorialDialog dialog = PopupUtil.CreateDialog(descriptionA, descriptionB, TutorialDialog.Side.Left, PortraitFace.GameAssistant, 0f);

		GameObject inputAreaRight = PopupUtil.CreateInputAreaRight();
		inputAreaRight.SetActiveRecursively(false);
		GameObject inputAreaLeft = PopupUtil.CreateInputAreaLeft();
		inputAreaLeft.SetActiveRecursively(false);
		levelManager.team.BlockInput();
		
		while (_melee.X < TeamSpawnX || _melee.IsMoving) yield return null;

		levelManager.team.UnblockInput();
		
		// The counter is set before any drop exists, so the wait loop below cannot end early.
		tutorialDropRemaining = silverDropOffsets.Length;
		CurrencyAmount dropAmount = new CurrencyAmount(Currency.Silver, silverDropCurrencyAmount);
		for (int i = 0; i < silverDropOffsets.Length; ++i)
		{
			CreateTutorialDrop(new Vector3(silverDropCenter + silverDropOffsets[i], 0f, 0f), dropAmount, Random.value * 0.1f);
			yield return new WaitForSeconds(0.05f);
		}
		
		inputAreaRight.SetActiveRecursively(true);
		inputAreaLeft.SetActiveRecursively(true);

		// The finger alternates between the left and right input areas, at 80% and 60% of the half
		// screen width.
		GameObject fingerAnchor = CreateFingerAtBothInputArea(-0.8f, 0.6f);

		while(tutorialDropRemaining>0)  yield return null;
		
		Object.Destroy(fingerAnchor);
		Object.Destroy(inputAreaLeft);
		Object.Destroy(inputAreaRight);

		yield return StartCoroutine(PopupUtil.HideAndDestroyDialog(this, dialog));
	}
	
	
	
	/// <summary>
	/// Places a finger hint on the GUI camera. aspect * orthographicSize is half the visible width,
	/// so xRelative 0.6 puts it 60% of the way from the center to the right edge. The caller owns
	/// the returned anchor and destroys it.
	/// </summary>
	GameObject CreateFingerAtInputArea(float xRelative, float delay)
	{
		Camera guiCamera = GUICamera.Instance.camera;
		
		GameObject fingerAnchor = new GameObject("FingerAnchor");
		fingerAnchor.transform.position = new Vector3(guiCamera.aspect*guiCamera.orthographicSize*xRelative, -0.2f, 0f);
		
		TutorialDrag fingerDrag = PopupUtil.CreateTutorialDrag();
		Hierarchy.Hang(fingerAnchor, fingerDrag);
		// Moves the finger to z -30 on the GUI camera so it draws in front of the input areas.
		fingerDrag.transform.position = Vector3Util.MoveZ(fingerDrag.transform.position, -30);
		fingerDrag.SetupAsSinglePosition(fingerAnchor.transform, Vector2.zero, 0f, false, false);
		fingerDrag.SetupDelay(delay);
		
		return fingerAnchor;
	}
	
	
	/// <summary>
	/// Builds a parent anchor with left and right children, hangs one drag on the parent and starts
	/// it on the left. A coroutine then moves the drag between the two sides.
	/// </summary>
	GameObject CreateFingerAtBothInputArea(float xRelativeLeft, float xRelativeRight)
	{
		Camera guiCamera = GUICamera.Instance.camera;
		
		GameObject fingerAnchor = new GameObject("FingerAnchor");
		GameObject fingerAnchorLeft = new GameObject("FingerAnchorLeft");
		GameObject fingerAnchorRight = new GameObject("FingerAnchorRight");
		Hierarchy.ParentToAndResetLocals(fingerAnchorLeft.transform, fingerAnchor.transform);
		Hierarchy.ParentToAndResetLocals(fingerAnchorRight.transform, fingerAnchor.transform);
		fingerAnchorLeft.transform.position = new Vector3(guiCamera.aspect*guiCamera.orthographicSize*xRelativeLeft, -0.2f, 0f);
		fingerAnchorRight.transform.position = new Vector3(guiCamera.aspect*guiCamera.orthographicSize*xRelativeRight, -0.2f, 0f);
		
		TutorialDrag fingerDrag = PopupUtil.CreateTutorialDrag();
		Hierarchy.Hang(fingerAnchor, fingerDrag);
		fingerDrag.transform.position = Vector3Util.MoveZ(fingerDrag.transform.position, -30);
		fingerDrag.SetupAsSinglePosition(fingerAnchorLeft.transform, Vector2.zero, 0f, false, false);
		
		StartCoroutine(FingerAtBothInputAreaCoroutine(fingerDrag, fingerAnchorLeft.transform, fingerAnchorRight.transform));
		
		return fingerAnchor;
	}
	
	/// <summary>
	/// Every 2 seconds the flag flips and the drag is re-aimed and restarted. The first flip sets
	/// it to left again, so the left side shows for about 4 s before the right side gets 2 s. The
	/// loop ends once drag compares equal to null, which for a Unity object includes after it is
	/// destroyed.
	/// </summary>
	IEnumerator FingerAtBothInputAreaCoroutine(TutorialDrag drag, Transform leftAnchor, Transform rightAnchor)
	{
		bool fingerAtLeft = false;
		
		float timer = 0f;
		while (drag != null)
		{
			timer += Time.deltaTime;
			if (timer > 2f)
			{
				timer = 0f;
				fingerAtLeft = !fingerAtLeft;
				
				if (fingerAtLeft)
					drag.SetupAsSinglePosition(leftAnchor.transform, Vector2.zero, 0f, false, false);
				else 
					drag.SetupAsSinglePosition(rightAnchor.transform, Vector2.zero, 0f, false, false);
				drag.Restart();
			}
			yield return null;
		}
	}

	
	/// <summary>
	/// The root object sits at z 0 and carries the pickup logic and callback. The visual prefab is
	/// a child raised by height and pushed to z -10. Any currency other than silver uses the stone
	/// prefab.
	/// </summary>
	void CreateTutorialDrop(Vector3 position, CurrencyAmount currencyAmount, float height)
	{
		GameObject dropObject = new GameObject(currencyAmount.currency + "Drop");
		dropObject.transform.position = new Vector3(position.x, position.y, 0f);
		
		TutorialLootDrop tld = dropObject.AddComponent<TutorialLootDrop>();
		tld.Initialize(new CurrencyAmount(currencyAmount.currency, currencyAmount.amount), CollectedTutorialDrop);

		GameObject dropInstance = Object.Instantiate((currencyAmount.currency == Currency.Silver) ? PrefabBank.Instance.silverDrop : PrefabBank.Instance.stoneDrop) as GameObject;
		dropInstance.transform.parent = dropObject.transform;
		dropInstance.transform.localPosition = new Vector3(0f, height, -10f);
	}
	
	
	/// <summary>
	/// Unity defers Destroy to the end of the frame, so the drop's transform and amount can still
	/// be read below.
	/// </summary>
	void CollectedTutorialDrop(TutorialLootDrop dropInstance)
	{
		Object.Destroy(dropInstance.gameObject);

		FeedbackLabel feedbackLabel = FeedbackLabelUtil.CreateNewLabel(1f);
		feedbackLabel.SetupCurrency(dropInstance.currencyAmount.currency, dropInstance.currencyAmount.amount, dropInstance.transform.position + Vector3.up * 0.5f, new Vector3(0f, 0.2f, 0f) );
		feedbackLabel.transform.localScale *= 2f;
		
		// Each pickup lowers the counter that StepBasicMovementB polls.
		tutorialDropRemaining--;
	}
	
	
	/// <summary>
	/// Opens the strip to TeamSpawnX + 4.0 and spawns a stunned, immobile enemy at +3.8. The step
	/// waits until the melee hero is within 1 unit on X. It then freezes the hero through the
	/// dialog, releases both characters, and waits for the enemy to die.
	/// </summary>
	IEnumerator StepMeleeFirstAttack()
	{
		_minXLimit = TeamSpawnX;
		_maxXLimit = TeamSpawnX + _xLoneEnemy + 0.2f;

		var specs = new EnemySpecification(EnemyCharType.CastleMelee, 3);
		Enemy enemy = WaveCreator.SpawnEnemy(specs, TeamSpawnX+_xLoneEnemy);
		// Zero walk speed plus an indefinite stun keep the target fixed until the dialog below is
		// dismissed.
		enemy.status.currentStats.walkSpeed = 0f;
		enemy.Stun(float.MaxValue);
		
		TutorialArrow arrow = PopupUtil.CreateTutorialArrowRed();
		arrow.Setup(enemy.transform, new Vector2(0f,0.4f), 0f, true, true);
		
		GameObject fingerAnchor = CreateFingerAtInputArea(0.6f, 2f);
		
		GameObject inputArea = PopupUtil.CreateInputAreaRight();

		string descriptionA = "Great! Now let's attack that fool over there! Charge!";
		string descriptionB = "GET CLOSE to the enemy";

		TutorialDialog dialog = PopupUtil.CreateDialog(descriptionA, descriptionB, TutorialDialog.Side.Left, PortraitFace.GameAssistant, 0f);
		
		// The check measures horizontal distance only, so reaching within 1 unit on X is enough.
		while (Distance.X(_melee, enemy) > 1f)
			yield return null;
		
		Object.Destroy(fingerAnchor);
		Object.Destroy(arrow.gameObject);
		Object.Destroy(inputArea);
		
		// The melee hero stays stunned only until the dialog closes, which delays the fight until
		// the player has read it.
		_melee.Stun(float.MaxValue);

		yield return StartCoroutine(PopupUtil.HideAndDestroyDialog(this, dialog));

		descriptionA = "I got this, M'Lord! HOLD STILL and let me do all the work.\nI cannot attack while moving!";
		descriptionB = " Hero will AUTO ATTACK \n Don't tap the enemy";

		yield return StartCoroutine(PopupUtil.DisplayDialogAndWaitForHide(this, descriptionA, descriptionB, TutorialDialog.Side.Left, PortraitFace.Melee, 0f));

		_melee.RemoveStun();
		// Walk speed is restored from initialStats because ParalyzeEnemies-style freezing
		// overwrote the current value.
		enemy.status.currentStats.walkSpeed = enemy.status.initialStats.walkSpeed;
		enemy.RemoveStun();
		
		while (!enemy.IsDead())
			yield return null;

		AnalyticsManager.Instance.Logger.LogTutorialStep(AnalyticsLogger.TutorialStep.FirstCombat);
	}
	
	
	/// <summary>
	/// Spawns five enemies around TeamSpawnX + 5.8 and paralyzes them. The step forces the team to
	/// +4.3 and waits for the melee skill to be cast. It holds the attack-speed buff during a
	/// dialog, then releases the fight and waits for the wave to die.
	/// </summary>
	IEnumerator StepMeleeUseSkill()
	{
		_minXLimit = TeamSpawnX;
		_maxXLimit = TeamSpawnX + _xEnemyMob1 + 1.5f;
		
		var specs = new EnemySpecification[]{
			new EnemySpecification(EnemyCharType.CastleMelee, 2, -1f),
			new EnemySpecification(EnemyCharType.CastleMelee, 2, -0.5f),
			new EnemySpecification(EnemyCharType.CastleMelee, 2, -0.3f),
			new EnemySpecification(EnemyCharType.CastleHealer, 3, -0.1f),
			new EnemySpecification(EnemyCharType.CastleHealer, 1, 0.4f),
		};
		
		CreateEnemies(specs, TeamSpawnX + _xEnemyMob1);
		// One frame passes between spawning and paralyzing, as with the healer spawn below.
		yield return null;
		
		ParalyzeEnemies();
		
		// TeamSpawnX + 4.3, which is 1.5 units short of the enemy group at +5.8.
		float x = TeamSpawnX + _xEnemyMob1 - 1.5f;

		GameObject goTarget = new GameObject("GoArrowTarget");
		goTarget.transform.position = Vector3.right * x;
		_goArrowController.SetTarget(goTarget.transform);
		
		TutorialArrow arrow = PopupUtil.CreateTutorialArrowGreen();
		arrow.Setup(goTarget.transform, new Vector2(0f,0.4f), 0f, true, true);

		yield return StartCoroutine(PopupUtil.ForcePositioningAt(levelManager.team, x));

		_goArrowController.SetTarget(null);
		
		Object.Destroy(arrow.gameObject);
		
		levelManager.team.BlockAllMovement(float.MaxValue);
		
		string descriptionA = "What is this? A hero outside the city walls? You will regret leaving the castle during our siege. Attack!";
		string descriptionB = "Tap to continue";
		
		yield return StartCoroutine(PopupUtil.DisplayDialogAndWaitForHide(this, descriptionA, descriptionB, TutorialDialog.Side.Right, PortraitFace.CastleEnemy, 0f));

		descriptionA = "Cast a hero's special ability by dragging the spell icon to a target!";
		descriptionB = "Spell: TAP and DRAG to hero";
		
		TutorialDialog td = PopupUtil.CreateDialog(descriptionA, descriptionB, TutorialDialog.Side.Left, PortraitFace.Melee, 0f);

		TutorialDrag drag = CreateTutorialSkillDrag(IngameInterface.Instance._skillButtonsFrame.slots[0], levelManager.team.c[0]);

		IngameInterface.Instance.PlaySkillButtonInAnimation(0);
		
		// Going on cooldown is the signal that the player has cast the primary skill.
		while (!_melee.GetPrimarySkill().onCooldown)
			yield return null;
			
		Buff buff = _melee.GetBuff(EffectType.ASPD);
		float buffDuration = buff.GetDuration();
		// The buff is made eternal so it does not tick down while the next dialog is open. Later,
		// SetDuration restores the saved length, so the full duration runs from after the dialog.
		buff.SetEternal();
		_melee.StatusFeedbackController.SetEternal(SkillType.AttackSpeedIncrease);
		
		Object.Destroy(drag.gameObject);
		yield return StartCoroutine(PopupUtil.HideAndDestroyDialog(this, td));

		td = PopupUtil.CreateDialog(
				"DON'T MOVE, I will take them all by myself. Battlefury!",
				"Hero will AUTO ATTACK.\nTap to continue",
				TutorialDialog.Side.Left, PortraitFace.Melee, 0f);

		yield return StartCoroutine(td.WaitForClickAndHide(false));
		// The 0.8 s pause after the click hide lets the hide finish before the dialog object is
		// destroyed.
		yield return new WaitForSeconds(0.8f);
		
		Object.Destroy(td.gameObject);
		
		buff.SetDuration(buffDuration);
		_melee.StatusFeedbackController.RefreshDuration(SkillType.AttackSpeedIncrease, buffDuration);
		
		UnparalyzeEnemies();

		levelManager.team.UnblockAllMovement();
		
		yield return StartCoroutine(WaitForEnemiesToDie());
		
		_goArrowController.SetTarget(null);
		Object.Destroy(goTarget);

		AnalyticsManager.Instance.Logger.LogTutorialStep(AnalyticsLogger.TutorialStep.SecondCombat);
	}
	
	
	/// <summary>
	/// Spawns the healer at TeamSpawnX + 9 chained and stunned, and brings the team to 0.2 left of
	/// it. The melee hero attacks, the chains break 0.3 s later, and the healer is freed after
	/// another 2 s. Then the healer speaks and movement is unblocked.
	/// </summary>
	IEnumerator StepHealerJoins()
	{
		_minXLimit = TeamSpawnX;
		_maxXLimit = TeamSpawnX + _xHealer + 1f;

		float x = TeamSpawnX + _xHealer;

		_healer = levelManager.team.CreateMercenary( levelManager.terrain.GetSpawnPointAtX(x, 0.3f) );
		yield return null;      // we need to wait one frame for the hero to instantiate!
		// The stun keeps the chained healer from acting until the chain animation has played.
		_healer.Stun(float.MaxValue);
		AttachChains(_healer);
		
		TutorialArrow arrow = PopupUtil.CreateTutorialArrowGreen();
		arrow.Setup(_healer.transform, new Vector2(0f,0.4f), 0f, true, true);

		_goArrowController.SetTarget( _healer.transform );
		
		// Targets 0.2 left of the healer, so the team stops just before it.
		yield return StartCoroutine(PopupUtil.ForcePositioningAt(levelManager.team, _healer.X - 0.2f));

		Object.Destroy(arrow.gameObject);
		
		_goArrowController.SetTarget(null);
		levelManager.team.BlockAllMovement(float.MaxValue);
		
		yield return new WaitForSeconds(0.8f);
		levelManager.team.c[0].Attack();
		yield return new WaitForSeconds(0.3f);
		BreakChains();
		yield return new WaitForSeconds(2f);
		
		_healer.RemoveStun();

		string descriptionA = "At last! I was caught outside the gate. Hurry, we haven't got much time, there's more of them ahead. We must defend the city!";
		string descriptionB = "New party member! A Healer";

		yield return StartCoroutine(PopupUtil.DisplayDialogAndWaitForHide( this, descriptionA, descriptionB, TutorialDialog.Side.Right, PortraitFace.Healer, 0f));
		
		levelManager.team.UnblockAllMovement();

		AnalyticsManager.Instance.Logger.LogTutorialStep(AnalyticsLogger.TutorialStep.HealerRescue);
	}
	
	
	void AttachChains(Hero hero)
	{
		_chainInstance = Object.Instantiate(PrefabBankTutorial.Instance.heroChains) as GameObject;
		// Parented to the hero model so the chains follow it, at a fixed local offset.
		_chainInstance.transform.parent = hero.model.transform;
		_chainInstance.transform.localPosition = new Vector3(0.025f, 0f, 0.0375f);
	}

	
	void BreakChains()
	{
		// Uses the legacy animation component on the chain instance and assumes AttachChains has
		// already set it.
		_chainInstance.animation.Play();
	}
	
	
	/// <summary>
	/// Raises the lower limit to TeamSpawnX + 9 so the team cannot walk back. Three weak enemies
	/// spawn at +12, the camera zoom starts without being awaited, and the cannoneer is freed to
	/// kill the mob. After the mob dies, the team is forced to +13 and the cannoneer is frozen
	/// again.
	/// </summary>
	IEnumerator StepMeetCannoneer()
	{
		_minXLimit = TeamSpawnX + 9f;
		_maxXLimit = Gate.transform.position.x;
		
		var specs = new EnemySpecification[]{
			new EnemySpecification(EnemyCharType.CastleMelee, 1, 0.4f, 1),
			new EnemySpecification(EnemyCharType.CastleMelee, 1, 0.2f, 1),
			new EnemySpecification(EnemyCharType.CastleMelee, 1, -0.2f, 1),
		};
		
		CreateEnemies(specs, TeamSpawnX + _xMobKilledByCannoneer);
		
		float x = TeamSpawnX + _xMeetCannoneer;
		
		GameObject goTarget = new GameObject("GoArrowTarget");
		goTarget.transform.position = Vector3.right * x;
		_goArrowController.SetTarget(goTarget.transform);
		
		StartCoroutine( ChangeCameraProperies() );
		
		_cannoneerHero.RemoveStun();
		// The cannoneer is the only unit released here, so this wait depends on its attacks.
		yield return StartCoroutine(WaitForEnemiesToDie());
		
		TutorialArrow arrow = PopupUtil.CreateTutorialArrowGreen();
		arrow.Setup(goTarget.transform, new Vector2(0f,0.4f), 0f, true, true);

		yield return StartCoroutine(PopupUtil.ForcePositioningAt(levelManager.team, x));
		
		_goArrowController.SetTarget(null);
		
		Object.Destroy(arrow.gameObject);
		
		levelManager.team.BlockAllMovement(float.MaxValue);
		_cannoneerHero.Stun(float.MaxValue);
		// Replaces the 10–15 damage set in GetCannoneerInformation with 6–8 for the rest of the
		// tutorial.
		_cannoneerHero.status.currentStats.damage = new DamageSet();
		_cannoneerHero.status.currentStats.damage.AddDamageRange(new DamageRange(DamageElement.Neutral, 6f, 8f));
	}
	
	
	/// <summary>
	/// Same walk and cannoneer setup as StepMeetCannoneer, but spawns no mob and never unstuns the
	/// cannoneer.
	/// </summary>
	IEnumerator StepMeetCannoneerWithoutEnemies()
	{
		_minXLimit = TeamSpawnX + 9f;
		_maxXLimit = Gate.transform.position.x;
		
		float x = TeamSpawnX + _xMeetCannoneer;
		
		GameObject goTarget = new GameObject("GoArrowTarget");
		goTarget.transform.position = Vector3.right * x;
		_goArrowController.SetTarget(goTarget.transform);
		
		StartCoroutine( ChangeCameraProperies() );
		
		TutorialArrow arrow = PopupUtil.CreateTutorialArrowGreen();
		arrow.Setup(goTarget.transform, new Vector2(0f,0.4f), 0f, true, true);

		yield return StartCoroutine(PopupUtil.ForcePositioningAt(levelManager.team, x));
		
		_goArrowController.SetTarget(null);
		
		Object.Destroy(arrow.gameObject);
		
		levelManager.team.BlockAllMovement(float.MaxValue);
		_cannoneerHero.Stun(float.MaxValue);
		_cannoneerHero.status.currentStats.damage = new DamageSet();
		_cannoneerHero.status.currentStats.damage.AddDamageRange(new DamageRange(DamageElement.Neutral, 6f, 8f));
	}
	
	
	/// <summary>
	/// Over 2.5 s, moves the TutorialBattle entry's camera size toward 1.4 and its small-screen
	/// scalar toward 1, starting from the values read at the start. Clamping t makes the last frame
	/// land exactly on the targets; at t = 1.25 each value is halfway.
	/// </summary>
	IEnumerator ChangeCameraProperies()
	{
		float t = 0f, tLimit = 2.5f;
		CameraController controller = Camera.main.GetComponent<CameraController>();
		CameraProperties properties = System.Array.Find(controller.gameModeCameraProperties, cameraProperties => cameraProperties.gameMode == IngameMode.TutorialBattle);
		float mainCameraSize = properties.mainCameraSize;
		float scalarSizeToSmallScreens = properties.scalarSizeToSmallScreens;
		while (t<tLimit)
		{
			t += Time.deltaTime;
			t = Mathf.Min(t, tLimit);
			properties.mainCameraSize = Mathf.Lerp(mainCameraSize, 1.4f, t/tLimit);
			properties.scalarSizeToSmallScreens = Mathf.Lerp(scalarSizeToSmallScreens, 1f, t/tLimit);
			yield return null;
		}
	}
	
	
	/// <summary>
	/// Freezes the camera while an ambush wave walks in from TeamSpawnX + 8.5, driven by
	/// WaveDirectionWalk with vision 0. When the big enemy reaches +11 the wave is restored and
	/// paralyzed. The team can then only rotate, and the step waits for the player to rotate it
	/// once.
	/// </summary>
	IEnumerator StepRotateGroup()
	{
		levelManager.camController.Freeze();

		_minXLimit = TeamSpawnX + _xMeetCannoneer - 1.5f;
		_maxXLimit = Gate.transform.position.x;
		
		var specs = new EnemySpecification[]{
			new EnemySpecification(EnemyCharType.CastleMelee, 6, 0.5f, 1),
			new EnemySpecification(EnemyCharType.CastleMelee, 2, 0.25f, 1),
			new EnemySpecification(EnemyCharType.CastleMelee, 2, -0.25f, 1),
		};
		
		CreateEnemies(specs, TeamSpawnX + _xAmbushStart);
		
		// The first spec is the leader. StepHealerUseSkill later reads the same _enemies[0] as the
		// mind-control target.
		Enemy bigEnemy = _enemies[0];
		
		bigEnemy.gameObject.AddComponent<Enlarge>().ratio = 1.4f;
		
		foreach (Enemy e in _enemies)
		{
			WaveDirectionWalk wdw = e.gameObject.AddComponent<WaveDirectionWalk>();
			wdw.Priority = 30;	//Avoid other controllers from overiding walking
			// Keeps the walkers updating while they are off screen, so the wave reaches the
			// trigger point.
			e.outsideScreenUpdate = true;
			e.status.currentStats.vision = 0f;
		}
		
		while (bigEnemy.X < TeamSpawnX + _xAmbushEnd)
			yield return null;

		foreach (Enemy e in _enemies)
		{
			e.outsideScreenUpdate = false;
			Object.Destroy(e.gameObject.GetComponent<WaveDirectionWalk>());
			e.status.currentStats.vision = e.status.initialStats.vision;
			// Vision and walking control are restored before paralysis, so the wave can fight
			// normally when UnparalyzeEnemies runs later.
			e.gameObject.GetComponent<FollowTarget>().followDistance = 2f;
		}
		
		ParalyzeEnemies();
		levelManager.camController.Unfreeze();

		string descriptionA = "Wait, it's an ambush! Change battle formation and stay close to the gate.";
		string descriptionB = "Change formation: TAP on a HERO";

		TutorialDialog td = PopupUtil.CreateDialog(descriptionA, descriptionB, TutorialDialog.Side.Left, PortraitFace.GameAssistant, 0f);

		TutorialDrag drag = PopupUtil.CreateTutorialDrag();
		drag.SetupAsSinglePosition(levelManager.team.c[0].transform, Vector2.up*0.12f, 0f, true, true);
		drag.SetupDelay(3f);
		
		// The order leaves rotation as the only allowed action: stun all, block walking, unblock
		// rotation.
		levelManager.team.UnblockAllMovement();
		levelManager.team.StunAll(float.MaxValue);
		levelManager.team.BlockWalking ();
		levelManager.team.UnblockRotation();
		
		levelManager.team.EventPlayerRotatedTeam += OnRotateGroup;
		while (!_groupRotated) yield return null;
		// The handler is unsubscribed as soon as the flag is seen, so later rotations no longer
		// touch it.
		levelManager.team.EventPlayerRotatedTeam -= OnRotateGroup;
		
		levelManager.team.RemoveAllStun ();
		levelManager.team.UnblockWalking();
		
		Object.Destroy(drag.gameObject);
		
		yield return StartCoroutine(PopupUtil.HideAndDestroyDialog(this, td));
	}
	
	
	void OnRotateGroup()
	{
		_groupRotated = true;
	}
	
	
	/// <summary>
	/// Blocks movement and guides the player to drag the mercenary skill onto the ambush leader. It
	/// waits for the cast, then frees the team, the wave and the cannoneer, and waits for every
	/// ambush enemy to die. It relies on _enemies still holding the ambush wave, because
	/// StepRotateGroup never clears it.
	/// </summary>
	IEnumerator StepHealerUseSkill()
	{
		levelManager.team.BlockAllMovement(float.MaxValue);

		string descriptionA = "We won't stand a chance against them with just a sword. I'll confuse their leader!";
		string descriptionB = "Spell: TAP and DRAG to target";

		TutorialDialog td = PopupUtil.CreateDialog(descriptionA, descriptionB, TutorialDialog.Side.Left, PortraitFace.Healer, 0f);
		
		IngameInterface.Instance.PlayMercenarySkillButtonInAnimation();
		Enemy bigEnemy = _enemies[0];
		TutorialDrag drag = CreateTutorialSkillDrag(IngameInterface.Instance._skillButtonsFrame.slots[1], bigEnemy);
		drag.SetupDelay(3f);
		// The tutorial mind-control skill is attached to the healer with the big enemy as its
		// target.
		TutorialMindControlSkill.AddMyselfToCharacterWithTarget(_healer, bigEnemy);
		
		while (!_healer.GetPrimarySkill().onCooldown)
			yield return null;
			
		Object.Destroy(drag.gameObject);
		yield return StartCoroutine(PopupUtil.HideAndDestroyDialog(this, td));
		
		levelManager.team.UnblockAllMovement();

		UnparalyzeEnemies();
		_cannoneerHero.RemoveStun();
		
		yield return StartCoroutine(WaitForEnemiesToDie());
	}
	
	
	/// <summary>
	/// Declares victory first, then unlocks the gate and disables its targetable. It waits for the
	/// result screen, blocks its close button, and points at the award item until the card board
	/// state has been entered and left. Then it unblocks closing, points at the castle button, and
	/// waits for the screen to go away.
	/// </summary>
	IEnumerator StepResult()
	{
		DeclareFinished(QuestOutcome.Victory);
		
		_gate.Unlock();
		_gate.enabled = true;
		_gateTargetable.enabled = false;
		
		while (levelManager.ResultScreen == null) yield return null;
		levelManager.ResultScreen.CloseButtonBlocked = true;

		TutorialDrag drag = PopupUtil.CreateTutorialDrag();
		drag.transform.position = Vector3Util.MoveZ(drag.transform.position, -10);
		drag.SetupAsSinglePosition(levelManager.ResultScreen.AwardContent.itemButton.transform, new Vector2(0f, 0f), 0f, true, false);
		drag.SetupDelay(3f);
		
		// Two loops are needed: the first waits for the card board state to begin, the second for
		// it to end.
		while (!levelManager.ResultScreen.IsInCardBoardState())
			yield return null;

		Object.Destroy(drag.gameObject);

		while (levelManager.ResultScreen.IsInCardBoardState())
			yield return null;
			
		levelManager.ResultScreen.CloseButtonBlocked = false;
		
		drag = Object.Instantiate(PrefabBankTutorial.Instance.drag) as TutorialDrag;
		// Depth -85 and a 125 value in the setup place this finger for the result screen's castle
		// button.
		drag.transform.position = Vector3Util.MoveZ(drag.transform.position, -85);
		drag.SetupAsSinglePosition(levelManager.ResultScreen.CastleButton.transform, new Vector2(0f, 0f), 125f, true, false);
		drag.SetupDelay(3f);
		
		while (levelManager.ResultScreen != null)
			yield return null;
			
		Object.Destroy(drag.gameObject);
		
		AnalyticsManager.Instance.Logger.LogTutorialStep(AnalyticsLogger.TutorialStep.ThirdCombat);
	}
	
	
	/// <summary>
	/// Builds a drag hint that starts at the skill slot, offset by -0.04, and ends on the target,
	/// offset by +0.04. The end point follows the target's transform, so it tracks a moving
	/// character.
	/// </summary>
	TutorialDrag CreateTutorialSkillDrag(Transform skillSlot, CharController target)
	{
		TutorialDrag drag = PopupUtil.CreateTutorialDrag();
		drag.transform.position = Vector3Util.MoveZ(drag.transform.position, drag.transform.position.z - 3f);
		drag.SetupDelay(3f);
		
		drag.StartingPosition.Setup(skillSlot, new Vector2(-0.04f, -0.04f), 0f, true, false);
		drag.EndingPosition.Setup(target.transform, new Vector2(0.04f, 0.04f), 0f, true, true);
		
		drag.SetupDelay(3f);
		
		return drag;
	}

	
	/// <summary>
	/// Replaces _enemies with a new list, so paralyze, unparalyze and wait helpers only see the
	/// latest wave. All specs share the same base x; each spec's own offset spreads the enemies
	/// out.
	/// </summary>
	void CreateEnemies(EnemySpecification[] specs, float x)
	{
		_enemies = new List<Enemy>();
		foreach (EnemySpecification spec in specs)
		{
			Enemy enemy = WaveCreator.SpawnEnemy(spec, x);
			_enemies.Add(enemy);
		}
	}
	
	
	/// <summary>
	/// Zero walk speed plus an indefinite stun; UnparalyzeEnemies reverses both from initialStats.
	/// </summary>
	void ParalyzeEnemies()
	{
		foreach (Enemy e in _enemies)
		{
			e.status.currentStats.walkSpeed = 0f;
			e.Stun(float.MaxValue);
		}
	}
	
	
	void UnparalyzeEnemies()
	{
		foreach (Enemy e in _enemies)
		{
			e.status.currentStats.walkSpeed = e.status.initialStats.walkSpeed;
			e.RemoveStun();
		}
	}
	
	
	/// <summary>
	/// Polls once per frame until every enemy in _enemies is dead; an empty list finishes at once.
	/// Afterwards _enemies is null, so helpers that loop over it must not run again until
	/// CreateEnemies builds a new wave.
	/// </summary>
	IEnumerator WaitForEnemiesToDie()
	{	
		while (true)
		{
			bool finish = _enemies.TrueForAll( (Enemy e) => e.IsDead() );
			if (finish) break;
			yield return null;
		}
		
		_enemies = null;
	}

	
	
	/// <summary>
	/// Builds a fixed award: each hero, and the mercenary and pet when not null, goes from level 1
	/// to 2 with 42 XP. Heroes fill awardForChar by index, so that array must hold at least
	/// heroes.Length entries. The pet entry gets no id.
	/// </summary>
	public XPAward TutorialReward(Hero[] heroes, Hero mercenary, Pet pet)
	{
		int startingLevel = 1;
		int finalLevel = 2;
		int amountOfXP = 42;

		XPAward award = new XPAward();

		for (int i = 0; i < heroes.Length; i++)
		{
			award.awardForChar[i] = new XPAwardForChar();
			award.awardForChar[i]._id = CacheTeamInfo.GetHeroId( heroes[i].CharType );
			award.awardForChar[i].starting.level = startingLevel;
			award.awardForChar[i].final.level = finalLevel;
			award.awardForChar[i].totalAmount = amountOfXP;
		}
		
		if (mercenary != null)
		{
			award.awardForMerc = new XPAwardForChar();
			award.awardForMerc._id = CacheTeamInfo.GetHeroId( mercenary.CharType );
			award.awardForMerc.starting.level = startingLevel;
			award.awardForMerc.final.level = finalLevel;
			award.awardForMerc.totalAmount = amountOfXP;
		}
		
		if (pet != null)
		{
			award.awardForPet = new XPAwardForChar();
			award.awardForPet.starting.level = startingLevel;
			award.awardForPet.final.level = finalLevel;
			award.awardForPet.totalAmount = amountOfXP;
		}
		
		return award;
	}
	
	
	/// <summary>
	/// Instantiates the cannoneer prefab at the castle root's archer position and initializes it
	/// from GetCannoneerInformation. The returned TowerArcher is stored as a Hero.
	/// </summary>
	TowerArcher CreateCannoneer()
	{
		ArcherPosition archerPosition = _tutorialCombatCastleRoot._cannoneerPosition;
		TowerArcher cannoneerHero = archerPosition.InstantiateArcher(PrefabBank.Instance.prefabBankModeCombatTutorial.cannoneer);
		cannoneerHero.Init(GetCannoneerInformation(), false, false);
		return cannoneerHero;
	}
	
	
	/// <summary>
	/// Starts from level-1 progression stats and then overrides them. Vision and attack distance
	/// become 4, walk speed 0, and damage a single 10–15 neutral range, so the cannoneer stays in
	/// place and fires at range.
	/// </summary>
	CharInformation GetCannoneerInformation()
	{
		CharInformation info = new CharInformation();
		info.charType = CharType.Cannoneer;
		info.level = 1;
		info.skill = SkillId.Invalid;
		info.inventory = new Inventory();
		info.inventory.CreateDummyItems(0);
		info.lifePercentage = 1.0f;
		info.dead = false;
		info.baseStats = LevelProgressionPlayer.GetCharStats(info.charType, info.level).statSet;
		info.baseStats.vision = 4f;
		info.baseStats.attackDistance = 4f;
		info.baseStats.walkSpeed = 0f;
		info.baseStats.damage = new DamageSet();
		info.baseStats.damage.ranges = new DamageRange[]{ new DamageRange(DamageElement.Neutral, 10f, 15f) };
		
		return info;
	}
	
	
	/// <summary>
	/// Life floors: below 30% of max, life is reset to exactly 30%. With a max of 200 and life at
	/// 40, life becomes 60. The healer is skipped while null, before StepHealerJoins. The gate's
	/// targetable is held at 50% or more.
	/// </summary>
	void HandleCharactersLife()
	{
		if (_melee.GetMaxLifePercentage() < 0.3f)
			_melee.status.currentLife = _melee.GetMaxLife()*0.3f;
		
		if (_healer != null && _healer.GetMaxLifePercentage() < 0.3f)
			_healer.status.currentLife = _healer.GetMaxLife()*0.3f;
		
		if (_gateTargetable.GetLifePercentage() < 0.5f)
			_gateTargetable.SetLifePercentage(0.5f);
	}
}
