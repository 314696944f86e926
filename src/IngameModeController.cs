/*
 * Base for every in-game mode. Create picks the subclass from the descriptor's mode, adds it to a
 * new GameObject and calls Init, which copies the bounds, timers and resource total. Subclasses
 * spawn enemies through SpawnAndAddGroup, SpawnAmbushList or RegisterEnemy, which count them and
 * register as their listener. NotifyDeath then lowers the living count and drops loot from the
 * slots ShareEnemyLoot filled. Each Update calls the subclass's CheckFinishCondition before
 * testing for a dead team or surrender, and DeclareFinished fixes the outcome that OnFinish and
 * the result queries read.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class IngameModeController : MonoBehaviour, ICharControllerListener
{
	#region Const Fields
	
	/// <summary>
	/// With relative level difference capped at 0.4 below, enlargement never exceeds 1 + 0.4 × 0.5
	/// = 1.2.
	/// </summary>
	private const float enlargeFactorPerLevelDifference = 0.5f;
	private const float maxLevelDifference = 0.4f;

	#endregion

	#region Members

	protected LevelManager levelManager;

	private bool finished = false;

	private QuestOutcome outcome;

	private float startX = 0f;
	/// <summary>
	/// Added to startX for MinCharacterX. SetStartXOffset accumulates into it rather than replacing
	/// it.
	/// </summary>
	protected float startXOffset = 0f;
	public float endX = 0f;

	public IngameModeDescriptor virtualDescriptor;

	public List<Ambush> ambushes;

	public List<CharController> enemies;
	protected int enemiesAlive = 0;
	protected int enemiesSpawned = 0;

	public float totalTimeTofinish = 160;
	public float remainingTimeToWarning = 60;

	private int totalResources = 0;
	private int totalSilverLoot = 0;
	private int totalStoneLoot = 0;

	/// <summary>
	/// One slot per expected enemy, filled by ShareEnemyLoot. A null slot means that enemy drops no
	/// currency of that kind.
	/// </summary>
	public CurrencyAmount[] silverDropList;
	public CurrencyAmount[] stoneDropList;

	/// <summary>
	/// Index into both drop lists, advanced once per dying enemy that carries loot, so slots are
	/// consumed in death order.
	/// </summary>
	private int currentEnemy = 0;
	private int silverDropsCollected = 0;
	private int stoneDropsCollected = 0;

	public Action<float> EventEnemyGroupSpawned;

	#endregion

	#region Methods
	
	public int EnemiesAlive { get { return enemiesAlive; } }
	
	public int EnemiesSpawned { get { return enemiesSpawned; } }
	
	/// <summary>
	/// Unity runs Awake during AddComponent, so levelManager is set before Init. Subclass Start
	/// methods run later, after Init has stored the descriptor.
	/// </summary>
	public static IngameModeController Create(IngameModeDescriptor modeDescriptor)
	{
		GameObject trashcan = new GameObject();
		IngameModeController ing;
		
		switch (modeDescriptor.mode)
		{
			case IngameMode.Empty:
				ing = trashcan.AddComponent<IngameModeEmpty>();
				break;
			case IngameMode.HackAndSlash:
				ing = trashcan.AddComponent<IngameModeHackAndSlash>();
				break;
			case IngameMode.Defense:
				ing = trashcan.AddComponent<IngameModeDefense>();
				break;
			case IngameMode.Carry:
				ing = trashcan.AddComponent<IngameModeCarry>();
				break;
			case IngameMode.Escort:
				ing = trashcan.AddComponent<IngameModeEscort>();
				break;
			case IngameMode.Boss:
				ing = trashcan.AddComponent<IngameModeBoss>();
				break;
			case IngameMode.HomeCastle:
				ing = trashcan.AddComponent<IngameModeHomeCastle>();
				break;
			case IngameMode.PVP:
				ing = trashcan.AddComponent<IngameModePVP>();
				break;
			case IngameMode.PVPCastle:
				ing = trashcan.AddComponent<IngameModePVPCastle>();
				break;
			case IngameMode.TutorialBattle:
				ing = trashcan.AddComponent<IngameModeTutorialBattle>();
				break;
			case IngameMode.Barbarian:
				ing = trashcan.AddComponent<IngameModeBarbarian>();
				break;
			default:
				return null;
		}

		ing.Init(modeDescriptor);
		return ing;
	}

	public virtual void Init(IngameModeDescriptor imd)
	{
		virtualDescriptor = imd;
		startX = imd.StartX;
		endX = imd.EndX;

		enemiesAlive = 0;
		enemiesSpawned = 0;
		enemies = new List<CharController>();
		ambushes = new List<Ambush>();

		totalTimeTofinish = imd.totalTimeTofinish;
		remainingTimeToWarning = imd.timeToCounterWarning;

		// Loot totals come from this table value, not from the descriptor's own totalResources
		// field.
		totalResources = TBTable.Info.Quest.GetTotalResourcesFromLevel(imd.level);
	}

	protected virtual void Awake()
	{
		finished = false;

		levelManager = LevelManager.GetInstance();
	}

	public virtual float MinCharacterX
	{
		get { return 0.5f + StartXWithOffset; }
	}

	public virtual float MaxCharacterX
	{
		get { return endX - 0.5f; }
	}

	public virtual float MaxCharacterXForSurrender
	{
		get { return this.MaxCharacterX; }
	}

	public virtual float MinCharacterXForSurrender
	{
		get { return this.MinCharacterX; }
	}
	
	public float StartX
	{
		get { return startX; }
	}

	public float EndX
	{
		get { return endX; }
	}

	public float StartXWithOffset { get { return startX + startXOffset; } }

	public virtual float TeamSpawnX
	{
		get { return this.MinCharacterX + 0.5f; }
	}

	public virtual bool Pacifist
	{
		get { return false; }
	}

	public virtual float ParallaxOffset
	{
		get { return 0f; }
	}

	public virtual int TimeoutInSeconds
	{
		get { return 300; }
	}

	public virtual int TimeoutDisplayTimeInSeconds
	{
		get { return 30; }
	}

	public void DeclareFinished(QuestOutcome outcome)
	{
		this.finished = true;
		this.outcome = outcome;
	}

	public bool IsFinished()
	{
		return finished;
	}

	public bool IsVictorious()
	{
		return outcome == QuestOutcome.Victory || outcome == QuestOutcome.SurrenderVictory;
	}

	public QuestOutcome GetOutcome()
	{
		return outcome;
	}

	public virtual int GetVictoryType()
	{
		return 0;
	}

	public virtual string[] GetVictoryReasons()
	{
		return null;
	}

	public void SetStartXOffset(float offset)
	{
		// Offsets add up, so calls with 1 and 2 shift MinCharacterX by 3.
		this.startXOffset += offset;
	}

	public void SpawnAndAddGroup(EnemyGroup eg, float x, bool alert)
	{
		// Enemies above the mode's level are enlarged by their relative level gap. With player
		// level 10, enemy 13 gives (13-10)/10 = 0.3 and ratio 1 + 0.3 × 0.5 = 1.15, while enemy 20
		// gives 1.0, clamped to 0.4, for ratio 1.2.
		float playerLevel = LevelManager.GetInstance().modeDescriptor.level;
        List<Enemy> list = eg.Spawn(x);
        foreach (Enemy enemy in list)
        {
            if (enemy.status.level > playerLevel)
            {
                float levelDifference = (enemy.status.level - playerLevel) / playerLevel;
                levelDifference = Mathf.Clamp(levelDifference, 0f, maxLevelDifference);
                float ratio = 1 + levelDifference * enlargeFactorPerLevelDifference;

                enemy.gameObject.AddComponent<Enlarge>().ratio = ratio;
            }

            RegisterEnemy(enemy);

            // Alerted enemies get a walk behaviour with priority 30 and keep updating while off
            // screen.
            if (alert)
            {
                WaveDirectionWalk offscreenWalk = enemy.gameObject.AddComponent<WaveDirectionWalk>();
                offscreenWalk.Priority = 30;
                enemy.outsideScreenUpdate = true;
            }
        } 

        if (EventEnemyGroupSpawned != null)
        {
            EventEnemyGroupSpawned(x);
        }
	}

	public void RegisterEnemy(CharController enemy)
	{
		++enemiesSpawned;
		++enemiesAlive;
		enemies.Add(enemy);
		
		// Registers this controller as the character's listener; the ICharControllerListener
		// methods below are the receiving side.
		enemy.RegisterCharControllerListener(this);
	}

	/// <summary>
	/// Same as RegisterEnemy, but also sets hasLoot when the character is an Enemy; other
	/// characters are counted without a loot flag.
	/// </summary>
	public void RegisterEnemy(CharController enemy, bool hasLoot)
	{
		RegisterEnemy(enemy);

		if (enemy is Enemy)
		{
			enemy.GetComponent<Enemy>().hasLoot = hasLoot;
		}
	}

	public void NotifyDeath(CharController charController)
	{
        // Report 
        CacheMission.TryReportProgress(1, charController.EnemyType, levelManager.modeDescriptor.level);

		Enemy enemy = charController as Enemy;
		--enemiesAlive;
		enemies.Remove(charController);

		/// Give drop to enemy
		if (enemy != null && enemy.hasLoot == true)
		{
			// If we create silver loot for current enemy
			if (silverDropList.Length > 0 && silverDropList[currentEnemy] != null)
			{
				CreateDrop(enemy, silverDropList[currentEnemy]);
			}
			// If we create stone loot for the current enemy
			if (stoneDropList.Length > 0 && stoneDropList[currentEnemy] != null)
			{
				CreateDrop(enemy, stoneDropList[currentEnemy]);
			}
			// Advanced even when both slots are null, so each loot-bearing death uses one slot.
			// The Length checks skip drops when ShareEnemyLoot ran with zero enemies.
			currentEnemy += 1;
		}
	}
	
	public void NotifyKill(CharController charKilled)
	{
	}

	public void SpawnAmbushList(List<AmbushDescriptor> ambushDescriptorList)
	{
		foreach (AmbushDescriptor ambushDescriptor in ambushDescriptorList)
		{
			// Each ambush gets its own GameObject named from its x and is kept in ambushes so that
			// OnFinish can destroy it.
			var ambushName = "Ambush " + ambushDescriptor.x;
			Ambush ambush = new GameObject(ambushName).AddComponent<Ambush>();
			ambush.Init(levelManager, this, ambushDescriptor);
			ambushes.Add(ambush);
		}
	}
	
	private void CreateDrop(Enemy enemy, CurrencyAmount currencyAmount)
	{
		// Create the loot drop
		GameObject go =  new GameObject(currencyAmount.currency + "Drop");
		// The drop sits at the enemy's model centre, and its visual child takes the model
		// container's local offset at z -10.
		go.transform.position = new Vector3(enemy.GetModelCenter().x, enemy.GetModelCenter().y, 0);
		LootDrop lootDrop = go.AddComponent<LootDrop>();
		// A new CurrencyAmount is passed, so the LootDrop does not share the object held in the
		// drop list.
		lootDrop.Initialize(new CurrencyAmount(currencyAmount.currency, currencyAmount.amount), Collected, true);

		// Create the drop visual as a child of the loot drop
		var listOfPrefabs = (currencyAmount.currency == Currency.Silver) ? PrefabBank.Instance.silverDrop : PrefabBank.Instance.stoneDrop;
		GameObject drop = Instantiate(listOfPrefabs) as GameObject;
		drop.transform.parent = go.transform;
		Vector3 offsetLocalPosition = enemy.modelContainer.transform.localPosition;
		drop.transform.localPosition = new Vector3(offsetLocalPosition.x,offsetLocalPosition.y, -10);

		lootDrop.render = drop.renderer;
	}

	private void Collected(LootDrop dropInstance, bool collided)
	{
		// Unity defers Destroy to the end of the frame, so dropInstance can still be read below.
		Destroy(dropInstance.gameObject);
		
		// Add the amount dropped
		if (dropInstance.currencyAmount.currency == Currency.Silver)
		{
			silverDropsCollected += dropInstance.currencyAmount.amount;
		}
		else if (dropInstance.currencyAmount.currency == Currency.Stone)
		{
			stoneDropsCollected += dropInstance.currencyAmount.amount;
		}
		
		// Create the feedback label if the team collided with the loot.
		if (collided == true)
		{
			// The label appears only when the team touched the drop; drops collected otherwise
			// still add to the totals.
			FeedbackLabel feedbackLabel = FeedbackLabelUtil.CreateNewLabel(1f);
			feedbackLabel.SetupCurrency(dropInstance.currencyAmount.currency, dropInstance.currencyAmount.amount, dropInstance.transform.position + (Vector3.up * 0.5f), new Vector3(0f, 0.2f, 0f));
			feedbackLabel.transform.localScale *= 2f; // Make the currency labels bigger
		}
	}

	protected void ShareEnemyLoot(int enemyCount)
	{
		// The arrays are created even for zero enemies or resources, so NotifyDeath finds them
		// non-null.
		silverDropList = new CurrencyAmount[enemyCount];
		stoneDropList = new CurrencyAmount[enemyCount];
		
		if (totalResources <= 0 || enemyCount <= 0)
		{
			return;
		}

		// total currency minimum is 20% (int resources) and max is 80%
		float sharedPercentage = 0.2f + UnityEngine.Random.value * 0.6f;
		
		//total currency shared among members
		totalSilverLoot = (int)(totalResources * sharedPercentage);
		
		// get the slots and filled the empties
		SetCurrencyList(Currency.Silver, ref silverDropList, enemyCount, totalSilverLoot);

		//Get the left lot and give it to everyone else
		totalStoneLoot = totalResources - totalSilverLoot;
		// Stone gets whatever silver left, and the silver share ranges from 20% to 80%. With 100
		// resources and a random 0.5, silver is 20% + 30% = 50 and stone is 50.
		SetCurrencyList(Currency.Stone, ref stoneDropList, enemyCount, totalStoneLoot);
	}

	private void SetCurrencyList(Currency currency, ref CurrencyAmount[] currencyDropList, int enemyCount, int totalSharedResource)
	{
		//get the amount of positions to fill
		int amount = UnityEngine.Random.Range(3, 6);
		
		// typically 1/3rd of mobs will get currency, but less mobs can still have more stuff
		int numberToShare = enemyCount < amount ? enemyCount : enemyCount / amount;
		// Range(3, 6) yields 3, 4 or 5. With 12 enemies and a draw of 4, three slots get 50/3 = 16
		// each, because integer division drops the remainder; with fewer enemies than the draw,
		// every enemy gets a slot. Capping at the resource total keeps each share at least 1, and
		// a total of 0 fills no slot. The filled slots are then shuffled and written back through
		// ref.
		numberToShare = totalSharedResource < numberToShare ? totalSharedResource : numberToShare;

		// to the first "n" positions in the array, we assign an equal share of the currency
		for (int i = 0; i < numberToShare; i++)
		{
			currencyDropList[i] = new CurrencyAmount(currency, totalSharedResource/numberToShare);
		}
		
		// shuffle the array
		currencyDropList = RandomExtended.Shuffle(currencyDropList);
	}

	public int SilverLoot
	{
		// Collected amounts are capped at the shared total.
		get { return Math.Min(silverDropsCollected, totalSilverLoot); }
    }

	public int StoneLoot
	{
		get { return Math.Min(stoneDropsCollected, totalStoneLoot); }
    }

	public virtual WalkDirection DirectionToLeave()
	{
        // Leaves toward whichever edge is nearer to the team.
        if (Distance.X(levelManager.team.X, MinCharacterX) < Distance.X(levelManager.team.X, MaxCharacterX))
			return WalkDirection.Left;
		return WalkDirection.Right;
	}

	public void StunEnemies(float time)
	{
		foreach (CharController enemy in enemies)
		{
			if (enemy.isEnemy)
			{
				enemy.Stun(time);

				// If AI will stop too for certain time
				Hero h = enemy as Hero;
				// Heroes that belong to an AI team also stop that team for the same time.
				if(h != null && h.team != null && h.team is AITeamController)
					(h.team as AITeamController).StopForSeconds(time);
			}
		}
	}

	public virtual void OnFinish()
	{
		// On victory the remaining enemies run left; on defeat or surrender they run right. In
		// both cases the run has priority 100 and their behaviours are re-sorted.
		if (IsVictorious())
		{
			foreach (CharController enemy in enemies)
			{
				ActionStep runAway = enemy.gameObject.AddComponent<RunAway>().Create(100, enemy);
				enemy.gameObject.GetComponent<RunAway>().SetDirection(WalkDirection.Left);
				enemy.mind.AddActionStep(runAway);
				enemy.mind.SortBehaves();
			}
		}
		else
		{
			foreach (CharController enemy in enemies)
			{
				ActionStep runAway = enemy.gameObject.AddComponent<RunAway>().Create(100, enemy);
				enemy.gameObject.GetComponent<RunAway>().SetDirection(WalkDirection.Right);
				enemy.mind.AddActionStep(runAway);
				enemy.mind.SortBehaves();
			}
		}
		
		foreach (var ambush in ambushes)
		{
			if (ambush != null)
			{
				Destroy(ambush.gameObject);
			}
		}
	}

	protected virtual void Update()
	{
		if (IsFinished() == false)
		{
			// The subclass check runs first, so a victory in the same frame wins over a dead team
			// or surrender.
			CheckFinishCondition();

			if (IsFinished() == false)
			{
				if (levelManager.team.IsDead == true)
				{
					OnHeroesDead();
				}
				else if (levelManager.surrender == true)
				{
					OnSurrender();
				}
			}
		}
	}

	protected virtual void CheckFinishCondition()
	{
		// Should be overriden
	}

	protected virtual void OnSurrender()
	{
		DeclareFinished(QuestOutcome.SurrenderDefeat);
	}

	protected virtual void OnHeroesDead()
	{
		DeclareFinished(QuestOutcome.Defeat);
	}

	#endregion
}
