/*
 * ActionStep is the base for one AI behaviour with a priority, a Think test and an Act effect.
 * BehaviourList collects a character's steps, and on each decision it runs the highest-priority
 * step whose Think returns true. Stun, stagger and a step's own acting time suspend decisions and
 * hold the owner still. The target is dropped once it dies, changes layer or leaves radar memory.
 * Initialize must run first, because it creates the list and adds the fallback Wait step.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public abstract class ActionStep : MonoBehaviour
{
	public int Priority;
	protected float actionTimer = 0.0f;

	[HideInInspector]
	public CharController controller;

	public abstract bool Think();
	public abstract void Act();

	/// <summary>
	/// Sets the priority and owner, then returns the same component so builders can add it in one
	/// expression.
	/// </summary>
	public virtual ActionStep Create(int priority, CharController controller)
	{
		Priority = priority;
		this.controller = controller;
		return this;
	}

	/// <summary>
	/// True while a deadline set by SetActingTime lies ahead. UpdateBehaves keeps this step and
	/// stops the owner until then.
	/// </summary>
	public bool IsRunning()
	{
		return actionTimer > Time.time;
	}

	protected void SetActingTime(float timess)
	{
		actionTimer = Time.time + timess;
	}

	/// <summary>
	/// A negative direction is checked against the level's minimum X, and zero or positive against
	/// the maximum X.
	/// </summary>
	protected bool CanMoveTowards(float direction)
	{
		IngameModeController imcontroller = LevelManager.GetInstance().modeController;

		if (direction < 0)
		{
			return controller.X > imcontroller.MinCharacterX;
		}
		else
		{
			return controller.X < imcontroller.MaxCharacterX;
		}
	}

	protected float RandomDirectionConsideringBounds()
	{
		return ReflectDirectionIfTowardsDeadEnd(RandomExtended.RandomDirection());
	}

	/// <summary>
	/// Flips the sign when the character already sits at the bound in that direction, so -1 at the
	/// minimum X becomes 1.
	/// </summary>
	protected float ReflectDirectionIfTowardsDeadEnd(float d)
	{
		return CanMoveTowards(d) ? d : -d;
	}

	public virtual string Log()
	{
		return this.ToString();
	}
}

public class BehaviourList : MonoBehaviour
{
	public const int IncapacitatePrior = 10000;

	public AILog _log;
	/// <summary>
	/// debug CharController state
	/// </summary>
	public bool _newLog;
	[NonSerialized]
	public List<ActionStep> behaviours;
	public ActionStep lastStep;
	public ActionStep debugStep;
	public bool debugVerbose;

	public CharController owner;
	
	/// <summary>
	/// Stun, stagger and stagger immunity are absolute Time.time deadlines, active while they lie
	/// in the future.
	/// </summary>
	float stunCounter;
	float staggerCounter;
	float staggerImmuneCounter;

	public AILog Log
	{
		get
		{
			if (_log == null)
			{
				_log = new AILog();
			}

			return _log;
		}
	}

	public float easyStaggerImmunity = 0.3f;
	public float hardStaggerImmunity = 0.5f;
	public float staggerLimitBetweenHits = 0.1f;
	public Targetable target;
	int targetLayer;

	public Targetable Target
	{
		get { return target; }
		set
		{
			target = value;
			// The layer at assignment is remembered so CheckInvalidTarget can drop a target whose
			// layer later changes.
			if (target != null) targetLayer = target.gameObject.layer;
		}
	}

	public CharController CharControllerTarget
	{
		get
		{
			return this.Target != null ? (this.Target as CharController) : null;
		}
	}

	public bool IsStunned
	{
		get { return stunCounter > Time.time; }
	}
	bool IsStagged()
	{
		return staggerCounter > Time.time;
	}
	public CharController GetValidCharTarget()
	{
		return this.GetValidTarget() as CharController;
	}
	
	public Targetable GetValidTarget()
	{
		if (this.Target != null && !this.Target.IsDead())
		{
			return this.Target;
		}
		return null;
	}

	public void SetupStagger(float staggerLimitBetweenHits, float easyStaggerImmunity, float hardStaggerImmunity)
	{
		staggerCounter = 0;
		staggerImmuneCounter = 0;
		this.easyStaggerImmunity = easyStaggerImmunity;
		this.hardStaggerImmunity = hardStaggerImmunity;
		this.staggerLimitBetweenHits = staggerLimitBetweenHits;
	}

	/// <summary>
	/// Toggled on each Update, so non-hero characters that see no enemies think only every second
	/// frame.
	/// </summary>
	bool skipFrame = false;

	public bool IsMyTargetTargetingMe()
	{
		CharController cTarget = this.CharControllerTarget;
		return cTarget != null && cTarget.mind.Target == owner;
	}

	public bool AnyoneIsTargetingMe()
	{
		foreach(CharController cc in owner.radar.EnemiesMemory)
		{
			if(cc.mind.Target == owner)
			{
				return true;
			}
		}
		return false;
	}

	bool Acounter = false;
	float timelog;

	void Start()
	{
		owner = gameObject.GetComponent<CharController>();
		isHero = owner is Hero;
	}

	public void Initialize()
	{
		behaviours = new List<ActionStep>();
		ActionStep[] acts = gameObject.GetComponents<ActionStep>();

		foreach (ActionStep act in acts)
		{
			act.controller = gameObject.GetComponent<CharController>();
			AddActionStep(act);
		}

		// Wait is added at priority 1 and its Think is always true, so once sorted it is the
		// fallback when no other step applies.
		behaviours.Add(gameObject.AddComponent<Wait>().Create(1, gameObject.GetComponent<CharController>()));

		StrategyStep[] strategies = gameObject.GetComponents<StrategyStep>();

		foreach (StrategyStep step in strategies)
		{
			step.Init();
		}
	}

	public void SortBehaves()
	{
		// Sorts ascending by priority. UpdateBehaves scans from the end, so the highest priority
		// is tried first.
		behaviours.Sort(delegate(ActionStep b1, ActionStep b2)
		{ 
			return (b1.Priority).CompareTo(b2.Priority); 
		});
	}

	public void AddActionStep(ActionStep s)
	{
		behaviours.Add(s);
	}

	public void Stun(float time)
	{
		// Only extends a stun; a shorter stun never cuts one already running.
		if (Time.time + time > stunCounter)
		{
			stunCounter = Time.time + time;
		}
	}

	public void RemoveStun()
	{
		stunCounter = 0;
	}

	public void ApplyStagger(float time)
	{
		// A hit that lands while already staggered first grants easy immunity and is then ignored.
		// For example, staggered at 10.0 for 0.5 and hit at 10.2, the character is immune until
		// 10.5 and the stagger is not extended.
		AlternativeStaggerImmunity();
		if (IsStaggerImmune())
		{
			return;
		}
		if (Time.time + time > staggerCounter)
		{
			staggerCounter = Time.time + time;
		}
	}
	bool IsStaggerImmune()
	{
		return Time.time < staggerImmuneCounter;
	}
	public void GiveStaggerImmunity(float time)
	{
		if (Time.time + time > staggerImmuneCounter)
		{
			staggerImmuneCounter = Time.time + time;
		}
	}

	void AlternativeStaggerImmunity()
	{
		if (IsStagged()) GiveStaggerImmunity(easyStaggerImmunity);
	}

	void TryGiveStaggerImmunity()
	{
		// Compares the gaps between the three hit stamps. With a limit of 0.1, stamps 1.00, 1.05
		// and 1.12 give gaps of 0.05 and 0.07, so hard immunity applies. If only the later gap is
		// short, easy immunity applies.
		if (owner.hitStamps[2] - owner.hitStamps[1] < staggerLimitBetweenHits)
		{
			if (owner.hitStamps[1] - owner.hitStamps[0] < staggerLimitBetweenHits)
			{
				if (Time.time + hardStaggerImmunity > staggerImmuneCounter)
				{
					staggerImmuneCounter = Time.time + hardStaggerImmunity;
				}
			}
			else
			{
				if (Time.time + easyStaggerImmunity > staggerImmuneCounter)
				{
					staggerImmuneCounter = Time.time + easyStaggerImmunity;
				}
			}
		}
	}

	public void DestroyBehaviour(ActionStep ac)
	{
		for (int i = 0; i < behaviours.Count; i++)
		{
			// Matches on exact runtime type, so every step of that class is destroyed. The i--
			// revisits the index the next element shifted into.
			if (behaviours[i].GetType().Equals(ac.GetType()))
			{
				Destroy(behaviours[i]);
				behaviours.Remove(behaviours[i]);
				i--;
			}
		}
	}

	public void DestroyBehaviourByPriority(int prior)
	{
		for (int i = 0; i < behaviours.Count; i++)
		{
			if (behaviours[i].Priority == prior)
			{
				Destroy(behaviours[i]);
				behaviours.Remove(behaviours[i]);
				i--;
			}
		}
	}

	public bool HasBehaviourInPriority(int prior)
	{
		for (int i = 0; i < behaviours.Count; i++)
		{
			if (behaviours[i].Priority == prior)
			{
				return true;
			}
		}

		return false;
	}

	void Update()
	{
		if (isHero || skipFrame || owner.radar.HasEnemies)
		{
			CheckInvalidTarget();
			UpdateBehaves();
		}
		skipFrame = !skipFrame;
	}

	void CheckInvalidTarget()
	{
		if (this.Target == null) return;
		// The target is cleared if it died, changed layer since assignment, or, as an enemy or
		// friend, no longer appears in the matching radar memory.
		if (this.Target.IsDead())
		{
			this.Target = null;
		}
		else if (this.Target.gameObject.layer != targetLayer)
		{
			this.Target = null;
		}
		else if (owner.ConsidersEnemy(this.Target) && !owner.radar.TargetsMemory.Contains(this.Target))
		{
			this.Target = null;
		}
		else
		{
			CharController hc = this.Target as CharController;
			if (owner.ConsidersFriend(this.Target) && !owner.radar.FriendsMemory.Contains(hc))
			{
				this.Target = null;
			}
		}
	}

	private void UpdateBehaves()
	{
		if (IsStunned || IsStagged())
		{
			owner.Stop();
			return;
		}
		if (owner.IsDead() || behaviours.Count == 0)
		{
			return;
		}
		// A step still inside its acting time keeps control; no other step is consulted until it
		// ends.
		if (lastStep != null && lastStep.IsRunning())
		{
			owner.Stop();
			return;
		}

		// Highest priority first; the first step whose Think returns true wins. If none does,
		// lastStep keeps the previous choice.
		for (int i = behaviours.Count - 1; i >= 0; i--)
		{
			if (behaviours[i].Think())
			{
				lastStep = behaviours[i];
				break;
			}
		}
		lastStep.Act();
		// The step's Log string feeds the run-length AILog, so consecutive frames of one step add
		// to one entry.
		Log.Log(lastStep.Log());

		if (debugVerbose && lastStep != debugStep)
		{ 
			Debug.Log(lastStep.ToString());
			debugStep = lastStep;
		}
	}

	public bool isHero = false;

	//not used
	private void UpdateBossInput()
	{
		if (Input.GetKey(KeyCode.P))
		{
			owner.Walk(2f, false, false);
		}

		if (Input.GetKey(KeyCode.O))
		{
			owner.Walk(-2f, false, false);
		}

		if (Input.GetKey(KeyCode.M))
		{
			owner.GetComponent<CastleBossCreateSpawnerSkill>().Use();
		}

		if (Input.GetKey(KeyCode.L))
		{
			CastleBossBombardSkill skill = owner.GetComponent<CastleBossBombardSkill>();

			if (target != null)
			{
				skill.SetTargetX(target.transform.position.x);
			}
			else
			{
				skill.SetTargetX(owner.transform.position.x);
			}

			skill.rainMode = RainMode.rainModeLeftRight;
			skill.Use();
		}

		Type b = BehaviourForInputString(Input.inputString);

		foreach (ActionStep r in behaviours)
		{
			if (r.GetType().Equals(b))
			{
				r.Think();
				lastStep = r;
			}
		}
	}

	Type BehaviourForInputString(string inputString)
	{
		foreach (var t in inputString)
		{
			switch (t)
			{
			case 'j':
				Debug.Log("trying to use jump attack");
				return typeof(CastleBossJumpAttack);
			case 't':
				return typeof(SelectTarget);
			case 'r':
				return typeof(CastleBossRangedAttack);
			case 'u':
				Targetable target = owner.mind.GetValidTarget();

				if (target != null)
				{
					CastleBossSummonSkill skill = owner.GetComponent<CastleBossSummonSkill>();
					List<EnemyCharType> types = new List<EnemyCharType>();
					types.Add(EnemyCharType.CastleMelee);
					types.Add(EnemyCharType.CastleMounted);
					types.Add(EnemyCharType.CastleShortRanged);
					skill.SetSummonTypes(types);
					skill.Use(target.transform.position, null);
				}

				return typeof(Wait);
			default:
				return typeof(Wait);
			}
		}
		return typeof(Wait);
	}
}
