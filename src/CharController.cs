/*
 * Drives one character in or out of battle: it holds its stats, inventory, buffs and behaviour
 * list, and forwards movement, attacks and skills to a MotionController. Set-up runs in a fixed
 * order. Awake resets hit state. Init (or InitOutBattle) builds status, buffs, model, weapon
 * effects and the motion controller. Start then adds animation and, in battle, physics, behaviours
 * and the life bar, so Init must come before Start. Each Update may skip work when the character
 * is off camera, then advances animation, motion, memory, buffs and status, and triggers death
 * once. The isEnemy flag picks the Unity layer and the friend and enemy masks that tell the two
 * sides apart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharController : Targetable, MovementControllerListener
{
	public CharFunction groupRole;

	public GameObject modelPrefab;

	public bool invertModel = true;

	public bool debugCanControl = true;

	public float height = 0.4f;

	public bool canMove = true;

	public Vector2 capsuleSize = new Vector2(0.08f, 0.3f);

	public Vector3 capsuleOffset = new Vector3(0f, 0.12f, 0f);

	public Vector2 tintColliderSize = new Vector2(0.25f, 0.4f);

	public Vector2 tintColliderOffset = new Vector2(0f, 0.16f);

	[HideInInspector]
	public CharacterController controller;

	private BuffList buffs;

	public BehaviourList mind;

	public bool isEnemy;

	public StatusController status;

	public CharAnimationController animationController;

	[HideInInspector]
	public bool ghost;

	public Inventory inventory;

	public CharStats charStats;

	public CharacterModelContainer modelContainer;

	public GameObject model;

	public Radar radar;

	/// <summary>
	/// Defaults to true; InitOutBattle clears it before calling Init, so the model gets no shadow
	/// and Start skips the physics and behaviour set-up.
	/// </summary>
	private bool isInBattle = true;

	private bool castShadow = true;

	/// <summary>
	/// Set at the end of Init; Start logs an error if it is still false.
	/// </summary>
	private bool initd;

	private List<ICharControllerListener> listeners;

	public BossController bossController;

	public MotionController motionController;

	public float onHitAnimationSpeed = 1.3f;

	/// <summary>
	/// Zero or below means no override, and CastSpeed then reports 1.
	/// </summary>
	public float castSpeed = -1f;

	private Pet _pet;

	private bool isDead;

	private bool isUntouchable;

	private bool _isKnockBacking;

	public bool HasMemory;

	private Memory _memory;

	public bool outsideScreenUpdate;

	private float floorOffset;

	/// <summary>
	/// Added to the computed floorOffset by FloorOffset, so the placement height can be shifted
	/// without changing GetHeight.
	/// </summary>
	public float _floorOffesetCorrection;

	private bool _canPlayOnHitSound = true;

	private StatusFeedbackController _statusFeedbackController;

	public float virtualZPosition = 1f;

	public bool _useFixedVirtualZ;

	protected bool _pacifist;

	public float easyStaggerImmunity = 0.3f;

	public float hardStaggerImmunity = 0.6f;

	public float timeBetweenHits = 0.1f;

	/// <summary>
	/// Times of the three most recent hits, oldest first; AddHitStamp shifts them left.
	/// </summary>
	public float[] hitStamps;

	public float lastHitDirection;

	private const float justHitTimer = 0.6f;

	/// <summary>
	/// Deadline for JustHit; HitTimer sets it 0.6 seconds ahead of the current time.
	/// </summary>
	private float hitCounter;

	public AudioClip _onHitSound;

	public float _onHitVolume = 1f;

	public float OnHitSoundPercentage = 0.5f;

	public bool _soundOnlyWhenCriticalHit;

	public float _onHitWaitTimeMin = 0.7f;

	public float _onHitWaitTimeMax = 1.3f;

	public AudioClip _deathSFX;

	private List<GameObject> weaponParticleEffects;

	private const float terrainSpeedVariation = 1.5f;

	public StatusFeedbackController StatusFeedbackController
	{
		get
		{
			return _statusFeedbackController;
		}
	}

	public bool IsInBattle
	{
		get
		{
			return isInBattle;
		}
	}

	public bool IsPacifist
	{
		get
		{
			return _pacifist;
		}
	}

	/// <summary>
	/// Height above the terrain used when the knockback and throw routines place the character.
	/// With the default height of 0.4 the base part is 0.4 / 3.5, about 0.114. It stays 0 until
	/// InitializePhysicsController runs, which happens only in battle.
	/// </summary>
	public float FloorOffset
	{
		get
		{
			return floorOffset + _floorOffesetCorrection;
		}
	}

	public float CastSpeed
	{
		get
		{
			// The default of -1 and any zero give 1; a positive value is returned unchanged.
			return (!(castSpeed <= 0f)) ? castSpeed : 1f;
		}
	}

	public virtual CharType CharType
	{
		get
		{
			return CharType.NotPlayerType;
		}
	}

	public virtual EnemyCharType EnemyType
	{
		get
		{
			return EnemyCharType.NotEnemyType;
		}
	}

	public bool FlipBlock { get; set; }

	public bool JustHit
	{
		get
		{
			// True for 0.6 seconds after the last HitTimer call; before the first hit it is false.
			return Time.time < hitCounter;
		}
	}

	protected virtual void Awake()
	{
		FlipBlock = false;
		// Seeded with past times so all three slots hold values before any real hit lands.
		hitStamps = new float[3] { -5f, -3f, -1f };
		if (HasMemory)
		{
			// Memory is created only when HasMemory is set before Awake; the queries below check
			// HasMemory before using it.
			_memory = new Memory(8f, base.name);
		}
		initd = false;
	}

	public Memory GetMemory()
	{
		return _memory;
	}

	public bool AntiGravity
	{
		get
		{
			return motionController.AntiGravity;
		}
		set
		{
			motionController.AntiGravity = value;
		}
	}

	public bool CastShadow
	{
		get
		{
			return castShadow;
		}
		set
		{
			castShadow = value;
		}
	}

	public float LifePercentageLostLastSeconds(float seconds)
	{
		// Returns NaN without memory. Otherwise it returns damage taken in the window divided by
		// max life, so 50 damage against 200 max life gives 0.25.
		return (!HasMemory) ? float.NaN : (_memory.DamageTakenLastSeconds(seconds) / GetMaxLife());
	}

	public bool UseSkillLastSeconds(float seconds)
	{
		return HasMemory && _memory.SkillUsedLastSeconds(seconds);
	}

	public void HitTimer(float direction)
	{
		AddHitStamp(Time.time);
		hitCounter = Time.time + 0.6f;
		lastHitDirection = direction;
	}

	private void AddHitStamp(float time)
	{
		// Drops the oldest stamp: {-5, -3, -1} with a hit at time 10 becomes {-3, -1, 10}.
		hitStamps[0] = hitStamps[1];
		hitStamps[1] = hitStamps[2];
		hitStamps[2] = time;
	}

	public void Init(CharStats charStatsParam)
	{
		Init(charStatsParam, null, null);
	}

	public void Init(CharStats charStatsParam, Inventory inventoryParam, Pet pet)
	{
		charStats = charStatsParam;
		inventory = inventoryParam;
		_pet = pet;
		// Each equipped piece adds its passive skills before the StatusController is built from
		// the same inventory and pet.
		if (inventory != null)
		{
			if (inventory.Weapon != null)
			{
				inventory.Weapon.AddPassiveSkillsToChar(this);
			}
			if (inventory.Helm != null)
			{
				inventory.Helm.AddPassiveSkillsToChar(this);
			}
			if (inventory.Armor != null)
			{
				inventory.Armor.AddPassiveSkillsToChar(this);
			}
			if (inventory.Accessory != null)
			{
				inventory.Accessory.AddPassiveSkillsToChar(this);
			}
			if (inventory.Sidearm != null)
			{
				inventory.Sidearm.AddPassiveSkillsToChar(this);
			}
		}
		ItemSetUtility.AddPassiveSkillsToChar(this, inventory, pet);
		status = new StatusController(this, charStats, inventory, pet);
		ItemSet currentEventItemSet = CacheThemedSeason.GetCurrentEventItemSet();
		// The themed-event bonus is skipped when the event set is the enum's zero value; otherwise
		// it scales damage in the freshly built stats.
		if (currentEventItemSet != 0)
		{
			int itemSetPartsCount = ItemSetUtility.GetItemSetPartsCount(currentEventItemSet, inventory, pet);
			// The bonus grows linearly with the number of set parts, a full set being 6. With a
			// multiplier of 1.5 and 3 parts, setCompletion is 0.5 and damage is multiplied by 1.25; with 0
			// parts it stays at 1.
			float setCompletion = (float)itemSetPartsCount / 6f;
			float setMultiplier = Mathf.Lerp(1f, CacheThemedSeason.GetCurrentEventSetMultiplier(), setCompletion);
			status.currentStats.damage *= setMultiplier;
		}
		buffs = new BuffList(this);
		InitializeModel();
		InitializeWeaponEffects();
		// Start, Flip and most public movement methods go through motionController, so they need
		// Init to have run.
		motionController = new MotionController(this);
		listeners = new List<ICharControllerListener>();
		isDead = false;
		initd = true;
		// Memory stays on only in PVP, PVPCastle and Barbarian modes. In any other mode with a
		// known mode descriptor, HasMemory is cleared, so the memory queries return NaN or false
		// and Update stops updating the memory.
		if (HasMemory && LevelManager.GetInstance() != null && LevelManager.GetInstance().modeDescriptor != null && LevelManager.GetInstance().modeDescriptor.mode != IngameMode.PVP && LevelManager.GetInstance().modeDescriptor.mode != IngameMode.PVPCastle && LevelManager.GetInstance().modeDescriptor.mode != IngameMode.Barbarian)
		{
			HasMemory = false;
		}
	}

	public StatSet GetStatsWithInventory(Inventory inv)
	{
		// Computes stats for another inventory without touching the live status, reusing the
		// stored stats, type and pet.
		return StatusController.CalculateInitialStats(charStats, inv, CharType, _pet);
	}

	public void EnableAnimation(bool active)
	{
		base.GetComponentInChildren<Animation>().enabled = active;
	}

	private Pet GetEquipedPet()
	{
		// Returns null when no pet is equipped; otherwise the bank's prefab is set up with the
		// equipped pet's level and attribute.
		if (CacheTeamInfo.GetPetEquiped == PetType.Invalid)
		{
			return null;
		}
		Pet petPrefab = PrefabBankChar.Instance.GetPetPrefab(CacheTeamInfo.GetPetEquiped);
		if (petPrefab != null)
		{
			PetInformation equippedPetInformation = CacheTeamInfo.GetEquippedPetInformation();
			petPrefab.Setup(null, false, equippedPetInformation.level, equippedPetInformation.attribute, false);
		}
		return petPrefab;
	}

	public void InitOutBattle(CharStats charStatsParam, Inventory inventoryParam, bool ghostMode)
	{
		// Both flags are set before Init so InitializeModel sees them: shadow strength 0 and no
		// StatusFeedbackController.
		isInBattle = false;
		_pacifist = true;
		Init(charStatsParam, inventoryParam, GetEquipedPet());
		// Called after Init because the motion controller exists only once Init has run.
		motionController.SetDirection(-1);
		ghost = ghostMode;
	}

	private void InitializeModel()
	{
		if (modelPrefab != null)
		{
			modelContainer = new GameObject("ModelContainer").AddComponent<CharacterModelContainer>();
			// Shadow strength is 1 only in battle with CastShadow on, else 0.
			model = modelContainer.Setup(base.gameObject, modelPrefab, (!isInBattle || !castShadow) ? 0f : 1f, invertModel, 0f);
		}
		// Only non-pacifists get status feedback; RemoveDebuffs calls into it.
		if (!_pacifist)
		{
			_statusFeedbackController = modelContainer.gameObject.AddComponent<StatusFeedbackController>();
			_statusFeedbackController.Init(this);
		}
	}

	public void Reinit(CharStats charStatsParam, Inventory inventoryParam)
	{
		charStats = charStatsParam;
		inventory = inventoryParam;
		// Rebuilds status and weapon effects for the new stats and inventory. Buffs, motion
		// controller and listeners are kept, and the pet from Init is reused.
		status = new StatusController(this, charStats, inventory, _pet);
		InitializeWeaponEffects();
		CharacterModelBase characterModel = base.GetComponent<CharacterModelBase>();
		characterModel.Refresh();
	}

	private void Start()
	{
		if (!initd)
		{
			Debug.LogError("CharController " + base.name + " has not been Init'd");
		}
		// The animation controller is created here, not in Init, so TestUpdate relies on Start
		// having run.
		InitializeAnimation();
		if (!isInBattle)
		{
			CharacterController characterController = base.gameObject.GetComponent<CharacterController>();
			if (characterController != null)
			{
				// Out of battle the collider is turned off and none of the battle set-up runs.
				characterController.collider.enabled = false;
			}
		}
		else
		{
			InitializePhysicsController();
			InitializeActions();
			InitializeBehaviours();
			InitializeLifeBar();
			Flip();
		}
	}

	private void InitializePhysicsController()
	{
		controller = base.gameObject.GetComponent<CharacterController>();
		// An existing CharacterController keeps its own shape. capsuleSize (x radius, y height)
		// and capsuleOffset apply only to one added here.
		if (controller == null)
		{
			controller = base.gameObject.AddComponent<CharacterController>();
			controller.height = capsuleSize.y;
			controller.radius = capsuleSize.x;
			controller.center = capsuleOffset;
		}
		floorOffset = GetHeight() / 3.5f;
	}

	private void InitializeBehaviours()
	{
		// A mind assigned beforehand is left as is, including its stagger settings.
		if (!(mind != null))
		{
			mind = base.gameObject.AddComponent<BehaviourList>();
			mind.Initialize();
			mind.SetupStagger(timeBetweenHits, easyStaggerImmunity, hardStaggerImmunity);
			mind.SortBehaves();
		}
	}

	protected virtual void InitializeActions()
	{
	}

	protected virtual void InitializeAnimation()
	{
		animationController = new CharAnimationController(this);
	}

	public void Stun(float time = float.MaxValue)
	{
		if (mind != null)
		{
			mind.Stun(time);
		}
	}

	public void RemoveStun()
	{
		if (mind != null)
		{
			mind.RemoveStun();
		}
	}

	public void ApplyStagger(float time)
	{
		if (mind != null)
		{
			mind.ApplyStagger(time);
		}
	}

	public void Incapacitate()
	{
		// Adds a HoldPosition step at priority 10000. Capacitate removes that same priority, so
		// the two calls pair up.
		mind.AddActionStep(base.gameObject.AddComponent<HoldPosition>().Create(10000, this));
		mind.SortBehaves();
	}

	public void Capacitate()
	{
		mind.DestroyBehaviourByPriority(10000);
		mind.SortBehaves();
	}

	public void LookToTarget(float position)
	{
		// Mathf.Sign returns 1 for zero, so a target at the same X gives direction 1.
		motionController.SetDirection((int)Mathf.Sign(position - base.X));
	}

	public void LookToMyTarget()
	{
		if (mind.Target != null)
		{
			LookToTarget(mind.Target.X);
		}
	}

	public void StopAndLookToMyTarget()
	{
		motionController.StopMovement();
		LookToMyTarget();
	}

	public void StopAndLookToDirection(int direction)
	{
		motionController.StopMovement();
		motionController.SetDirection(direction, true);
	}

	public void Stop()
	{
		motionController.Stop();
	}

	public CharShadow GetShadow()
	{
		return modelContainer.GetShadow();
	}

	public virtual void Spawn()
	{
		if (base.GetComponentInChildren<Animation>() != null)
		{
			base.GetComponentInChildren<Animation>().Stop();
		}
		isDead = false;
		motionController.ResetMovement();
		// Buffs exist only after Init; without them the scroll buffs are skipped too.
		if (buffs != null)
		{
			buffs.Reset();
			motionController.StartStatEffectSkills();
			// Scroll buffs go only to non-enemy, non-escorted characters. The damage buff takes
			// the scroll bonus as its value. The life buff's value is maxLife times the bonus, so
			// 500 max life with a bonus of 0.1 gives 50.
			if (!isEnemy && CharType != CharType.Escorted)
			{
				if (CacheScrolls.IsActive(ScrollAsset.scrollHeroDmg))
				{
					float damageBuffDuration = (float)CacheScrolls.TimePassed(ScrollAsset.scrollHeroDmg).TotalSeconds;
					AddBuffToMyself(new Buff(damageBuffDuration, EffectType.Damage, CacheScrolls.EffectBonus(ScrollAsset.scrollHeroDmg)));
				}
				if (CacheScrolls.IsActive(ScrollAsset.scrollHeroHp))
				{
					float lifeBuffDuration = (float)CacheScrolls.TimePassed(ScrollAsset.scrollHeroHp).TotalSeconds;
					AddBuffToMyself(new Buff(lifeBuffDuration, EffectType.Life, status.currentStats.maxLife * CacheScrolls.EffectBonus(ScrollAsset.scrollHeroHp)));
				}
			}
		}
	}

	public void OnDeath()
	{
		// Set first so IsActing and the Update death check see the character as dead while the
		// rest runs; listeners are told last.
		isDead = true;
		HandleDeath();
		animationController.Die();
		modelContainer.OnDeath();
		base.gameObject.layer = 12;
		if (_deathSFX != null)
		{
			SoundManager.Instance.PlaySoundEffect(_deathSFX);
		}
		NotifyDeath();
	}

	protected virtual void HandleDeath()
	{
	}

	public virtual void Ressurect(Vector3 spawnPoint)
	{
		// The base version only warns when the character is still alive; it neither moves nor
		// revives it.
		if (!isDead)
		{
			Debug.LogWarning("Trying to ressurect " + this + ", but it's still alive");
		}
	}

	public bool Attack()
	{
		return motionController.UseBasicAttack();
	}

	public void Walk(float direction, bool interruptable, bool skipLimitCheck = false)
	{
		motionController.Walk(direction, interruptable, skipLimitCheck);
	}

	public void Walk(float direction, float speedMultiplier, bool hasTarget, float targetX, bool interruptable)
	{
		motionController.Walk(direction, speedMultiplier, hasTarget, targetX, interruptable);
	}

	public void WalkBack(float direction)
	{
		motionController.WalkBack(direction);
	}

	public void Jump(float limitY)
	{
		motionController.Jump(limitY);
	}

	public bool JumpHasReachedAppex()
	{
		return motionController.JumpHasReachedAppex();
	}

	public IEnumerator ApplyKnockBack(Vector3 range, float time)
	{
		// The stun covers the whole duration, and IsKnockBacking stays true until the loop ends.
		_isKnockBacking = true;
		float t = 0f;
		Stun(time);
		while (t <= time)
		{
			// scale falls linearly from 1 at t = 0 to 0 at t = time, so the push slows to a stop.
			// With time 0.5, a frame at t = 0.25 moves range.x × deltaTime × 0.5.
			float scale = Mathf.InverseLerp(time, 0f, t);
			t += Time.deltaTime;
			float x = range.x * Time.deltaTime * scale + base.X;
			// The vertical part is a per-frame offset above the terrain, not an accumulated
			// height, and is never below 0.
			float y = range.y * Time.deltaTime * scale;
			if (y < 0f)
			{
				y = 0f;
			}
			// X is held within the mode's character limits, and Y follows the terrain at the new
			// X.
			x = Mathf.Clamp(x, LevelManager.GetInstance().modeController.MinCharacterX, LevelManager.GetInstance().modeController.MaxCharacterX);
			base.gameObject.transform.position = new Vector3(x, LevelManager.GetInstance().terrain.GetYAtX(x) + y + FloorOffset, base.gameObject.transform.position.z);
			yield return null;
		}
		_isKnockBacking = false;
	}

	public virtual void MindControl(bool active)
	{
		// The active argument is not read: each call toggles the side, then assigns layer 10 for
		// enemies and 8 otherwise. The radar is flushed and the target cleared.
		isEnemy = !isEnemy;
		base.gameObject.layer = ((!isEnemy) ? 8 : 10);
		if (radar != null)
		{
			radar.Flush();
		}
		mind.Target = null;
	}

	public void SetAsEnemy()
	{
		// This also toggles rather than sets, so two calls restore the original side.
		isEnemy = !isEnemy;
		base.gameObject.layer = ((!isEnemy) ? 8 : 10);
	}

	public void Throw(float x, float y, float timeX, float timeY)
	{
		StartCoroutine(ThrowRoutine(x, y, timeX, timeY));
	}

	private IEnumerator ThrowRoutine(float x, float y, float timeX, float timeY)
	{
		float t = 0f;
		// The stun lasts as long as the shorter time, which is also when the loop ends.
		Stun(Mathf.Min(timeX, timeY));
		while (t < timeX && t < timeY)
		{
			t += Time.deltaTime;
			if (t > timeX)
			{
				x = 0f;
			}
			if (t > timeY)
			{
				y = 0f;
			}
			// The per-frame step is kept apart from x and y, so the same rate applies every
			// frame.
			float stepX = x * Time.deltaTime;
			float stepY = y * Time.deltaTime;
			// Negative vertical steps become 0, so the character is placed no lower than terrain
			// height plus FloorOffset.
			if (stepY < 0f)
			{
				stepY = 0f;
			}
			float newX = base.gameObject.transform.position.x + stepX;
			newX = Mathf.Clamp(newX, LevelManager.GetInstance().modeController.MinCharacterX, LevelManager.GetInstance().modeController.MaxCharacterX);
			base.gameObject.transform.position = new Vector3(newX, LevelManager.GetInstance().terrain.GetYAtX(newX) + stepY + FloorOffset, base.gameObject.transform.position.z);
			yield return null;
		}
	}

	public void UpdatePassiveSkills()
	{
		if (motionController != null)
		{
			motionController.Refresh();
		}
	}

	public virtual bool UseSkill(Vector3 targetPos, CharController target)
	{
		// Passes the skill effect layer's slowdown factor, or 1 when no layer exists.
		float slowdownFactor = ((!(SkillEffectLayer.Instance == null)) ? SkillEffectLayer.Instance.slowdownFactor : 1f);
		return motionController.UseSkill(targetPos, target, slowdownFactor, true);
	}

	public void UseAnySkill(Vector3 targetPos)
	{
		UseAnySkill(targetPos, null);
	}

	public void UseAnySkill(Vector3 targetPos, CharController target)
	{
		motionController.UseAnySkill(targetPos, target);
	}

	protected virtual void Update()
	{
		LevelManager levelManager = LevelManager.GetInstance();
		if (!outsideScreenUpdate && levelManager != null && levelManager.camController != null)
		{
			// Unless outsideScreenUpdate is set, a character more than 4 units in X from the
			// camera is not updated. In escort mode it still updates while within 3 units of the
			// escort: camera at 0, escort at 3 and character at 5 still updates.
			bool isFarFromCamera = Distance.X(levelManager.camController.X, base.X) > 4f;
			bool isEscortMode = levelManager.modeDescriptor.mode == IngameMode.Escort;
			if (isFarFromCamera && !isEscortMode)
			{
				return;
			}
			if (isEscortMode && isFarFromCamera && Distance.X((levelManager.modeController as IngameModeEscort).EscortX, base.X) > 3f)
			{
				return;
			}
		}
		TestUpdate();
	}

	protected void TestUpdate()
	{
		// Animation advances even out of battle; everything after this needs isInBattle.
		animationController.Update();
		if (!isInBattle)
		{
			return;
		}
		if (motionController != null && !AntiGravity)
		{
			// Motion updates pause while AntiGravity is set.
			motionController.Update();
		}
		if (!_pacifist)
		{
			if (HasMemory)
			{
				_memory.UpdateMemory();
			}
			// Fires when life reaches 0 or the character falls below y = -10; the isDead flag set
			// by OnDeath stops repeats.
			if (!isDead && (status.currentLife <= 0f || base.transform.position.y < -10f))
			{
				OnDeath();
			}
			if (buffs != null)
			{
				buffs.Update();
			}
			status.Update();
			// The radar is updated only when this character is its owner.
			if (radar != null && radar.ownerObject == this)
			{
				radar.Update();
			}
		}
	}

	public void AddBuffToMyself(Buff b)
	{
		buffs.Add(b);
	}

	public bool HasBuff(EffectType buffType)
	{
		return buffs.HasBuff(buffType);
	}

	public void RemoveBuff(EffectType buffType)
	{
		buffs.Remove(buffType);
	}

	public void RemoveDebuffs()
	{
		buffs.RemoveDebuffs();
		// Also clears the status icons, which needs the StatusFeedbackController created for
		// non-pacifists.
		_statusFeedbackController.RemoveAllStatus();
	}

	public Buff GetBuff(EffectType buffType)
	{
		return buffs.GetBuffByType(buffType);
	}

	public void Flip()
	{
		if (!FlipBlock)
		{
			int direction;
			// Traces: Direction.x = 0.5 makes direction -1, so SetDirection gets 1. Direction.x =
			// -0.5 gives -1. With Direction.x 0, LastDirection 1 becomes -1. Nothing happens while
			// FlipBlock is set.
			if (motionController.Direction.x == 0f)
			{
				direction = (int)motionController.LastDirection;
			}
			else
			{
				direction = ((!(motionController.Direction.x > 0f)) ? 1 : (-1));
			}
			motionController.SetDirection(-direction);
		}
	}

	public virtual bool IsMoving
	{
		get
		{
			return motionController.IsMoving && canMove;
		}
	}

	public bool IsAttacking
	{
		get
		{
			return motionController.CurrentState == CharacterState.Attacking;
		}
	}

	public bool IsUsingSkill
	{
		get
		{
			return motionController.IsUsingSkill();
		}
	}

	public StatSet CurrentStats
	{
		get
		{
			return status.currentStats;
		}
	}

	public bool IsActing
	{
		get
		{
			// A dead or inactive object also counts as acting.
			return IsAttacking || isDead || !base.gameObject.active || IsUsingSkill;
		}
	}

	public void SetMovementSpeed(float speed)
	{
		motionController.SetSpeed(speed);
	}

	public Vector3 Direction
	{
		get
		{
			return motionController.Direction;
		}
		set
		{
			motionController.Direction = value;
		}
	}

	public float CurrentDirection
	{
		get
		{
			return motionController.LastDirection;
		}
	}

	public CollisionFlags GetCollisionFlags()
	{
		return motionController.GetCollisionFlags();
	}

	public override bool IsDead()
	{
		return isDead;
	}

	public override float GetRadius()
	{
		// Half the collider's width, or 0 when no controller has been set up, as out of battle.
		if (controller != null)
		{
			return controller.bounds.extents.x;
		}
		return 0f;
	}

	public override float GetHeight()
	{
		return height;
	}

	public override bool TryToDodge()
	{
		return status.GetDodgeChance();
	}

	public override bool HitByCharacter(CharController attacker, float multiplier, DamageType type)
	{
		return status.HitByCharacter(attacker, multiplier, type);
	}

	public override bool HealedByCharacter(CharController healer, float multiplier)
	{
		return status.HealedByCharacter(healer, multiplier);
	}

	public override float TakeDamageOnArmor(DamageInfos damageInfo, DamageType type, CharController enemy = null)
	{
		// CalculateDamageTaken first adjusts damageInfo by reference; TakeDamage below skips that
		// step and applies the damage as given.
		DamageManager.Instance.CalculateDamageTaken(this, ref damageInfo, enemy);
		return DamageManager.Instance.TakeDirectDamage(this, ref damageInfo);
	}

	public override float TakeDamage(DamageInfos damage, CharController enemy = null)
	{
		return DamageManager.Instance.TakeDirectDamage(this, ref damage);
	}

	public void PlayOnHitSound()
	{
		// After playing, the sound stays blocked until OnHitTimer waits a random delay, 0.7 to 1.3
		// seconds by default.
		if (_canPlayOnHitSound)
		{
			SoundManager.Instance.PlaySoundEffect(_onHitSound);
			_canPlayOnHitSound = false;
			StartCoroutine(OnHitTimer());
		}
	}

	private IEnumerator OnHitTimer()
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(_onHitWaitTimeMin, _onHitWaitTimeMax));
		_canPlayOnHitSound = true;
	}

	public override Transform GetEffectsParentTransform()
	{
		return base.transform;
	}

	public override float GetLifePercentage()
	{
		return status.LifePercentageHealable;
	}

	public override float GetMaxLifePercentage()
	{
		return status.LifePercentageMax;
	}

	public override float GetCurrentLife()
	{
		return status.currentLife;
	}

	public override float GetCurrentHealableLife()
	{
		return status.currentHealableLife;
	}

	public override float GetMaxLife()
	{
		return status.currentStats.maxLife;
	}

	public override float GetArmor()
	{
		return status.currentStats.armor;
	}

	public override Vector3 GetModelPosition()
	{
		return modelContainer.transform.position;
	}

	public override Vector3 GetModelLocalPosition()
	{
		return modelContainer.transform.localPosition;
	}

	public override Vector3 GetModelCenter()
	{
		return modelContainer.GetCenter();
	}

	public CollisionLayers FriendLayer
	{
		get
		{
			return (!isEnemy) ? CollisionLayers.CHARACTER_LAYER_MY : CollisionLayers.CHARACTER_LAYER_ENEMY;
		}
	}

	public CollisionLayers EnemyLayer
	{
		get
		{
			return (!isEnemy) ? CollisionLayers.CHARACTER_LAYER_ENEMY : CollisionLayers.CHARACTER_LAYER_MY;
		}
	}

	public CollisionLayers FriendBuildingLayer
	{
		get
		{
			return (!isEnemy) ? CollisionLayers.BUILDING_TEAM_8 : CollisionLayers.BUILDING_TEAM_7;
		}
	}

	public CollisionLayers EnemyBuildingLayer
	{
		get
		{
			return (!isEnemy) ? CollisionLayers.BUILDING_TEAM_7 : CollisionLayers.BUILDING_TEAM_8;
		}
	}

	public CollisionLayers ProjectileLayer
	{
		get
		{
			return (!isEnemy) ? CollisionLayers.PROJECTILE_LAYER_0 : CollisionLayers.PROJECTILE_LAYER_1;
		}
	}

	public int GetFriendsMask()
	{
		// Sets one bit for the side's character layer and one for its building layer.
		// ConsidersFriend and ConsidersEnemy test an object's layer against these masks.
		return 1 << (int)FriendLayer | 1 << (int)FriendBuildingLayer;
	}

	public int GetEnemiesMask()
	{
		return 1 << (int)EnemyLayer | 1 << (int)EnemyBuildingLayer;
	}

	public bool ConsidersFriend(Targetable targetable)
	{
		return targetable != null && targetable.gameObject != null && (1 << targetable.gameObject.layer & GetFriendsMask()) != 0;
	}

	public bool ConsidersEnemy(Targetable targetable)
	{
		return targetable != null && (1 << targetable.gameObject.layer & GetEnemiesMask()) != 0;
	}

	public virtual bool CanMoveTo(float x)
	{
		return true;
	}

	public bool CanMoveTo(Targetable c)
	{
		return CanMoveTo(c.X);
	}

	public virtual float GetWalkSpeed()
	{
		return CurrentStats.walkSpeed;
	}

	public float GetCurrentWalkSpeed()
	{
		// Unlike GetWalkSpeed, this applies the terrain multiplier: a stat of 2 with multiplier
		// 0.5 gives 1.
		return CurrentStats.walkSpeed * motionController.MovementTerrainMultiplier;
	}

	public virtual bool IsMovementBlocked()
	{
		return false;
	}

	public void SetUntouchable()
	{
		isUntouchable = true;
	}

	public bool Untouchable
	{
		get
		{
			return isUntouchable;
		}
	}

	public bool IsKnockBacking
	{
		get
		{
			return _isKnockBacking;
		}
	}

	public Vector3 GetPosition()
	{
		return base.transform.position;
	}

	public float GetSpeed()
	{
		return GetWalkSpeed();
	}

	public void RegisterCharControllerListener(ICharControllerListener listener)
	{
		// Allows registering before Init, but Init replaces the list with an empty one, so
		// listeners added earlier are dropped.
		if (listeners == null)
		{
			listeners = new List<ICharControllerListener>();
		}
		// Duplicates are ignored, so each listener is notified once per event.
		if (!listeners.Contains(listener))
		{
			listeners.Add(listener);
		}
	}

	public void UnRegisterCharControllerListener(ICharControllerListener listener)
	{
		if (listeners != null)
		{
			listeners.Remove(listener);
		}
	}

	private void NotifyDeath()
	{
		if (listeners != null)
		{
			foreach (ICharControllerListener listener in listeners)
			{
				listener.NotifyDeath(this);
			}
		}
	}

	public void NotifyKill(CharController charKilled)
	{
		if (listeners != null)
		{
			foreach (ICharControllerListener listener in listeners)
			{
				listener.NotifyKill(charKilled);
			}
		}
	}

	public void DestroyWeaponEffects()
	{
		if (!isEnemy && weaponParticleEffects != null)
		{
			VisualEffectsDamageUtil.DestroyWeaponParticleEffects(ref weaponParticleEffects);
		}
	}

	private void InitializeWeaponEffects()
	{
		// Enemy types get no weapon effects.
		if (EnemyType != EnemyCharType.NotEnemyType)
		{
			return;
		}
		// Old effects are destroyed before rebuilding, so Reinit does not stack them.
		if (weaponParticleEffects != null)
		{
			VisualEffectsDamageUtil.DestroyWeaponParticleEffects(ref weaponParticleEffects);
		}
		else
		{
			weaponParticleEffects = new List<GameObject>();
		}
		VisualEffectsDamageUtil.InitializeWeaponParticleEffects(this, ref weaponParticleEffects);
	}
}
